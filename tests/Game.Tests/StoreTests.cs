/*
 * Drives the store and options screens from the persistent top bar and the landing screen, and
 * checks the changes to currency, volume and boosts. The test store's paid flag and the system
 * language are reset in finally blocks, so a failing assertion still leaves the next test the
 * defaults. The slider test drags with the mouse through MUISystem's camera, then reboots the same
 * folder to read the volume back.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
	[Fact]
	public void CashStoreListsItsPacksAndAPaidPackAddsItsCash()
	{
		TestData.BootPastTutorials();
		int cash = InventoryManager.instance.baseCurrency;
		TestData.Click(GUIPersistentScreen.instance.button_cash);
		TestData.Click(GUICurrencyStoreScreen.instance.button_cash);
		Transform packs = TestData.ListEntry(GUICashStoreScreen.instance.GetComponentInChildren<MUIList>(), 0);
		Assert.True(packs.Find("button1").gameObject.activeSelf);
		Assert.False(packs.Find("button2").gameObject.activeSelf);

		Prime31.GoogleIAB.testStoreAnswersPaid = true;
		try
		{
			// button0 buys the pack worth 1000 cash while the store answers paid.
			TestData.Click(packs.Find("button0"));
		}
		finally
		{
			Prime31.GoogleIAB.testStoreAnswersPaid = false;
		}
		Assert.Equal(cash + 1000, InventoryManager.instance.baseCurrency);
	}

	[Fact]
	public void UnpaidGoldPackLeavesTheGoldAndNoDialogOpen()
	{
		TestData.BootPastTutorials();
		int gold = InventoryManager.instance.premiumCurrency;
		TestData.Click(GUIPersistentScreen.instance.button_cash);
		TestData.Click(GUICurrencyStoreScreen.instance.button_gold);

		// The first row's button is the gold pack; while unpaid it opens a dialog, and cancel
		// closes it without granting gold.
		TestData.Click(TestData.ListEntry(GUIGoldStoreScreen.instance.GetComponentInChildren<MUIList>(), 0).Find("button"));
		Assert.True(DialogManager.instance.IsDialogActive());
		TestData.ClickDialog("cancel_button");
		Assert.False(DialogManager.instance.IsDialogActive());
		Assert.Equal(gold, InventoryManager.instance.premiumCurrency);
	}

	[Fact]
	public void DraggingTheMusicSliderSetsAVolumeKeptAcrossARestart()
	{
		string folder = TestData.NewFolder();
		TestData.BootPastTutorials(folder);
		TestData.Click(GUILandingScreen.instance.button_options);
		MUISlider slider = GUIOptionsScreen.instance.sliderMusic.GetComponent<MUISlider>();
		Camera camera = MUISystem.instance.camera;

		// The drag starts 1.4 units left of the slider's centre and ends 0.75 left. Two frames
		// between steps let the position, press, move and release register separately, and the
		// volume lands between 0.2 and 0.3.
		Input.SetMousePosition(camera.WorldToScreenPoint(slider.transform.position - new Vector3(1.4f, 0, 0)));
		GameHost.RunFrames(2);
		Input.SetMouseButton(0, true);
		GameHost.RunFrames(2);
		Input.SetMousePosition(camera.WorldToScreenPoint(slider.transform.position - new Vector3(0.75f, 0, 0)));
		GameHost.RunFrames(2);
		Input.SetMouseButton(0, false);
		GameHost.RunFrames(2);
		float volume = MusicManager.GetVolume();
		Assert.InRange(volume, 0.2f, 0.3f);

		TestData.Boot(folder);
		// Exact equality after the reboot shows the volume was stored, with no Save call in this
		// test.
		Assert.Equal(volume, MusicManager.GetVolume());
	}

	[Fact]
	public void TuneUpShowsItsBoostsInTheTopBar()
	{
		TestData.BootPastTutorials();
		TestData.Click(GUIPersistentScreen.instance.button_boosts);
		TestData.Click(GUITuneUpScreen.instance.button_small);
		TestData.ClickDialog("ok_button");

		// The small tune-up sets tuneUps to its tuning duration, and the top bar shows that
		// number.
		Assert.Equal(GameManager.tuningData.Time_TuneUpDurationSmall, RPGManager.tuneUps);
		Assert.Equal(RPGManager.tuneUps.ToString(), GUIPersistentScreen.instance.text_boosts.text);
	}
}

public class LocalizationTests
{
	[Fact]
	public void CommonDialogShowsItsTextAlsoForALanguageWithoutItsColumn()
	{
		try
		{
			// The language is set before booting so the dialogs load in German, which has no
			// column for this dialog; the English text appears instead.
			Application.systemLanguage = SystemLanguage.German;
			TestData.BootPastTutorials();
			// Escape on the landing screen opens the exit dialog.
			TestData.Press(KeyCode.Escape);

			Transform dialog = DialogManager.instance.activeDialog.transform;
			Assert.Equal("Exit the game?", dialog.Find("title").GetComponent<BitmapTextRenderer>().text);
			Assert.Equal("Cancel", dialog.Find("cancel_button/cancelbuttontext").GetComponent<BitmapTextRenderer>().text);
		}
		finally
		{
			Application.systemLanguage = SystemLanguage.English;
		}
	}
}
