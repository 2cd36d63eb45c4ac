/*
 * Opens the board scan screen for the board set on the purchase screen, then feeds recognised
 * targets to its cloud recognition component. A target that doesn't match shows the bad-match
 * panel and grants nothing. The matching one shows the good-match panel, and the board reaches the
 * inventory only after 90 more frames.
 */
using UnityEngine;
using Xunit;

public class ScanTests
{
	[Fact]
	public void ScanningTheBoardBeingBoughtUnlocksItAndAnotherShowsTheBadMatch()
	{
		TestData.Boot();
		EquippableEntry board = JsonManager.GetItem<EquippableEntry>(Util.ReferenceToUint("scan_deck"));
		GUIBoardPurchaseScreen.instance.boardEntry = board;
		GUIBoardScanScreen scan = GUIBoardScanScreen.instance;
		GUIManager.ChangeScreen(scan, true, true);
		GameHost.RunFrames(1);
		CloudRecoBehaviour cloudReco = scan.GetComponentInChildren<CloudRecoBehaviour>();

		cloudReco.Recognise("Other_Deck");
		Assert.True(scan.screen_badMatch.activeSelf);
		Assert.Equal(0, InventoryManager.instance.GetItemCount(board.item));

		cloudReco.Recognise("Deck_Maker");
		Assert.True(scan.screen_goodMatch.activeSelf);
		GameHost.RunFrames(90);
		Assert.Equal(1, InventoryManager.instance.GetItemCount(board.item));
	}
}
