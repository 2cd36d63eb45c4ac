/*
 * Drives the menus as a player would, by clicking widgets through TestData, and checks what each
 * choice or purchase changes in the managers. Most tests boot a player past the tutorials and go
 * from the landing screen to the main menu, then on to one screen. Dismiss clears the dialogs a
 * screen opens on arrival before anything else is clicked. List rows come from TestData.ListEntry,
 * which waits until the list has filled that far.
 */
using UnityEngine;
using Xunit;

public class MenuListTests
{
	// Answers the dialogs that a screen shows on its way in: no to offers, OK to notices.
	static void Dismiss()
	{
		// Clicks until no dialog is active, so each click has to close its dialog or replace it
		// with another.
		while (DialogManager.instance.IsDialogActive())
		{
			Transform dialog = DialogManager.instance.activeDialog.transform;
			Transform cancel = dialog.Find("cancel_button");
			TestData.Click(cancel != null ? cancel : dialog.Find("ok_button"));
		}
	}

	static void Click(Transform entry, string widget)
	{
		Transform t = entry.Find(widget);
		// The widget must exist and be active in the hierarchy, so a missing or hidden one fails
		// with its path in the message; the && keeps a null from being dereferenced.
		Assert.True(t != null && t.gameObject.activeInHierarchy, widget + " is not shown");
		TestData.Click(t);
	}

	// From the landing screen of a player past the tutorials to the main menu.
	static void OpenMainMenu()
	{
		TestData.BootPastTutorials();
		TestData.Click(GUILandingScreen.instance.button_next);
		Dismiss();
	}

	[Fact]
	public void MapEventIsPickedAndItsPlayButtonStartsTheRun()
	{
		OpenMainMenu();
		TestData.Click(GUIMainMenuScreen.instance.button_next);
		Dismiss();
		Assert.True(GUIMapScreen.instance.gameObject.activeSelf);

		// Row 0 is the first location, whose unlocked panel holds both the ladder and play
		// buttons.
		Transform location = TestData.ListEntry(GUIMapScreen.instance.list, 0);
		Click(location, "screen_unlocked/button_ladder");
		Assert.Equal(EventCategory.Ladder, GameManager.activeEventCategory);
		Assert.Equal("location1_ladder_final", GameManager.activeEvent.entry.displayName);
		// The event chosen by the ladder button is checked again once the warm-up shows, so
		// starting the run keeps it.
		Click(location, "screen_unlocked/button_play");
		TestData.RunUntil(() => Object.FindObjectOfType(typeof(GUIWarmupScreen)) != null);
		Assert.Equal("location1_ladder_final", GameManager.activeEvent.entry.displayName);
	}

	[Fact]
	public void SkaterIsBoughtWithGoldAndSelectedButNotWithTooLittleGold()
	{
		OpenMainMenu();
		TestData.Click(GUIMainMenuScreen.instance.button_skater);
		Dismiss();
		Transform skaters = TestData.ListEntry(GUICharacterScreen.instance.list, 0);
		// The test expects button1 of the first row to be this skater; its premium cost gives the
		// expected gold after buying.
		CharacterEntry second = JsonManager.GetItem<CharacterEntry>(Util.ReferenceToUint("second_skater"));
		int gold = InventoryManager.instance.premiumCurrency;

		Click(skaters, "button1");
		Assert.True(GUICharacterPurchaseScreen.instance.gameObject.activeSelf);
		TestData.Click(GUICharacterPurchaseScreen.instance.button_gold);
		// Two OK dialogs follow the gold button before the purchase is finished.
		TestData.ClickDialog("ok_button");
		TestData.ClickDialog("ok_button");
		Assert.Equal(gold - second.premiumCurrencyCost, InventoryManager.instance.premiumCurrency);
		Assert.Equal((int)second.item, EquipmentManager.instance.GetSlot(GameManager.slot_Character));
		Assert.True(GUICharacterScreen.instance.gameObject.activeSelf);

		gold = InventoryManager.instance.premiumCurrency;
		// With too little gold left, the gold button opens a dialog and cancelling it changes
		// nothing: gold, the item count and the equipped skater stay as before.
		Click(skaters, "button2");
		TestData.Click(GUICharacterPurchaseScreen.instance.button_gold);
		Assert.True(DialogManager.instance.IsDialogActive());
		TestData.ClickDialog("cancel_button");
		Assert.Equal(gold, InventoryManager.instance.premiumCurrency);
		Assert.Equal(0, InventoryManager.instance.GetItemCount(Util.ReferenceToUint("third_character")));
		Assert.Equal((int)second.item, EquipmentManager.instance.GetSlot(GameManager.slot_Character));
	}

	[Fact]
	public void DeckShopBoardIsBoughtAndEquippedAndCompletesItsCollection()
	{
		OpenMainMenu();
		TestData.Click(GUIMainMenuScreen.instance.button_deckShop);
		Dismiss();
		GUIDeckShopCollectionScreen shop = GUIDeckShopCollectionScreen.instance;
		TestData.Click(shop.button_downtown);
		Assert.True(shop.screen_locked.activeSelf);
		Assert.False(shop.list.gameObject.activeSelf);
		ProgressionManager.instance.CompleteRule(318692004); // location2's unlock rule
		// The downtown button is clicked again so the shop redraws with the unlock rule now
		// complete.
		TestData.Click(shop.button_downtown);
		Assert.False(shop.screen_locked.activeSelf);
		Transform collection = TestData.ListEntry(shop.list, 0);
		EquippableEntry board = JsonManager.GetItem<EquippableEntry>(Util.ReferenceToUint("downtown_deck"));
		int cash = InventoryManager.instance.baseCurrency;

		// This is the first board slot of the first collection row; a cash purchase opens no
		// dialog and takes exactly the board's base cost.
		Click(collection.Find("Screen_Board1").GetChild(0), "button_select_board");
		TestData.Click(GUIBoardPurchaseScreen.instance.button_cash);
		Assert.Equal(cash - board.baseCurrencyCost, InventoryManager.instance.baseCurrency);
		Assert.Equal((int)board.item, EquipmentManager.instance.GetSlot(GameManager.slot_Board));
		// The collection-complete screen appears over later frames, so it is waited for rather
		// than asserted at once.
		TestData.RunUntil(() => GUICollectionCompleteScreen.instance.gameObject.activeSelf);
	}

	[Fact]
	public void StickerIsBoughtAndAppliedToTheActiveSlot()
	{
		OpenMainMenu();
		TestData.Click(GUIMainMenuScreen.instance.button_customize);
		Dismiss();
		Transform stickers = TestData.ListEntry(GUICustomizeScreen.instance.list, 0);
		StickerEntry sticker = JsonManager.GetItem<StickerEntry>(Util.ReferenceToUint("sticker_star"));
		int cash = InventoryManager.instance.baseCurrency;

		// The test expects button0 to be sticker_star; after the cash purchase one OK dialog
		// closes it.
		Click(stickers, "button0");
		Assert.True(GUIStickerPurchaseScreen.instance.gameObject.activeSelf);
		TestData.Click(GUIStickerPurchaseScreen.instance.button_cash);
		TestData.ClickDialog("ok_button");

		Assert.Equal(cash - sticker.baseCurrencyCost, InventoryManager.instance.baseCurrency);
		Assert.Equal((int)sticker.item, EquipmentManager.instance.GetSlot(GameManager.slot_Sticker1));
		Assert.True(GUICustomizeScreen.instance.gameObject.activeSelf);
		// The owned marker inside button0 shows that the row was redrawn after the purchase.
		Assert.True(stickers.Find("button0/screen_owned0").gameObject.activeSelf);
	}

	[Fact]
	public void StatsScreenShowsThePlayersStats()
	{
		TestData.BootPastTutorials();
		// The count is set before the stats screen opens, so its rows are built with 12 games.
		SaveDataInterface.Set("Total_Games", 12);
		TestData.Click(GUILandingScreen.instance.button_stats);
		MUIList list = GUIStatsScreen.instance.list;

		// There are four rows: row 0 holds stat values such as tap, and row 1's left details show
		// the 12 total games.
		Assert.Equal(4, list.GetDynamicLength());
		Transform main = list.GetDynamicElement(0).transform;
		Assert.Equal(RPGManager.GetStat(RPGStatType.Tap).ToString(), main.Find("text_tap").GetComponent<BitmapTextRenderer>().text);
		Transform row = list.GetDynamicElement(1).transform;
		Assert.Equal("12", row.Find("left_details").GetComponent<BitmapTextRenderer>().text);
	}
}
