using UnityEngine;
using Xunit;

public class ScanTests
{
	static T Screen<T>(Transform parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static GameObject Part(string name, Component owner)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = owner.transform;
		return go;
	}

	[Fact]
	public void ScanningTheBoardBeingBoughtUnlocksItAndAnotherShowsTheBadMatch()
	{
		GameHost.Start(TestData.NewFolder());
		GameHost.RunFrames(10);
		new GameObject("Game Manager").AddComponent<GameManager>().enabled = false;
		new GameObject("Dialogs", typeof(DialogManager));
		Transform ui = new GameObject("Shell UI", typeof(ParentOfDisabled)).transform;
		GUIPersistentScreen persistent = Screen<GUIPersistentScreen>(ui);
		persistent.screen_everythingButBack = Part("EverythingButBack", persistent);
		EquippableEntry board = JsonManager.GetItem<EquippableEntry>(Util.ReferenceToUint("scan_deck"));
		Screen<GUIBoardPurchaseScreen>(ui).boardEntry = board;
		GUIBoardScanScreen scan = Screen<GUIBoardScanScreen>(ui);
		scan.screen_scanning = Part("Scanning", scan);
		scan.screen_scanningForDeck = Part("ScanningForDeck", scan);
		scan.screen_badMatch = Part("BadMatch", scan);
		scan.screen_goodMatch = Part("GoodMatch", scan);
		scan.screen_info = Part("Info", scan);
		scan.button_info = Part("InfoButton", scan).AddComponent<MUIButton>();
		scan.button_closeinfo = Part("CloseInfoButton", scan).AddComponent<MUIButton>();
		scan.image_board = Part("Board", scan).AddComponent<MUIImage>();

		GameObject arCamera = new GameObject("AR Camera");
		arCamera.SetActive(false);
		CloudRecoBehaviour cloudReco = arCamera.AddComponent<CloudRecoBehaviour>();
		CustomCloudRecoEventHandler handler = arCamera.AddComponent<CustomCloudRecoEventHandler>();
		handler.text_board = Part("BoardName", handler).AddComponent<BitmapTextRenderer>();
		handler.text_status = Part("Status", handler).AddComponent<BitmapTextRenderer>();
		arCamera.SetActive(true);
		GUIManager.ChangeScreen(GUIBoardScanScreen.instance, true, true);
		GameHost.RunFrames(1);

		cloudReco.Recognise("Other_Deck");
		Assert.True(scan.screen_badMatch.activeSelf);
		Assert.Equal(0, InventoryManager.instance.GetItemCount(board.item));

		cloudReco.Recognise("Deck_Maker");
		Assert.True(scan.screen_goodMatch.activeSelf);
		GameHost.RunFrames(90);
		Assert.Equal(1, InventoryManager.instance.GetItemCount(board.item));
	}
}
