/*
 * Sells timed tune-ups for premium currency in three sizes, whose prices and durations come from
 * GameManager.tuningData. A size button stores its price and duration in fields, then
 * DoConfirmationDialog either asks for confirmation or, when the balance is short, offers the gold
 * store. Confirming runs DoTuneUp, which charges the stored price, adds the stored duration to
 * RPGManager.tuneUps, records a challenge score, saves and leaves the screen.
 */
using UnityEngine;

public class GUITuneUpScreen : GUIScreenBase
{
    public MUIButton button_small;
    public MUIButton button_medium;
    public MUIButton button_large;
    public BitmapTextRenderer text_priceSmall;
    public BitmapTextRenderer text_priceMedium;
    public BitmapTextRenderer text_priceLarge;
    public BitmapTextRenderer text_durationSmall;
    public BitmapTextRenderer text_durationMedium;
    public BitmapTextRenderer text_durationLarge;
    public BitmapTextRenderer text_description;
    
    /// <summary>
    /// Set by the last size tapped and read later by the dialog and by DoTuneUp, so a size handler
    /// must run before either of them.
    /// </summary>
    private int price;
    private int duration;

    public static GUITuneUpScreen instance
    {
        get{ return DisabledSingleton<GUITuneUpScreen>.instance; }
    }
   
	protected void Start()
	{
        button_small.SetClickCallback(TuneUpSmallClicked);
        button_medium.SetClickCallback(TuneUpMediumClicked);
        button_large.SetClickCallback(TuneUpLargeClicked);
	}

	private void TuneUpSmallClicked(MUIElement elem)
	{
        price = GameManager.tuningData.Price_ForTuneUpSmall;
        duration = GameManager.tuningData.Time_TuneUpDurationSmall;
		DoConfirmationDialog();
 	}

    private void TuneUpMediumClicked(MUIElement elem)
    {
        price = GameManager.tuningData.Price_ForTuneUpMedium;
        duration = GameManager.tuningData.Time_TuneUpDurationMedium;
		DoConfirmationDialog();
	}

    private void TuneUpLargeClicked(MUIElement elem)
    {
        price = GameManager.tuningData.Price_ForTuneUpLarge;
        duration = GameManager.tuningData.Time_TuneUpDurationLarge;
		DoConfirmationDialog();
	}
    
    private void DoConfirmationDialog()
    {
        // The balance is compared with the stored price here, when the dialog opens.
        if (InventoryManager.instance.premiumCurrency >= price)
        {
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.PRICE_TIME, @"{" + price, 1584220784, duration.ToString()),
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.YES), DoTuneUp,
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.NO), null,
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ACTIVATE_TUNEUP));
        }
        else
        {
			// When the balance is short, the button wired to GetGold opens the gold store and the
			// other button has no callback.
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(337924130),
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_PREMIUM_CURRENCY2), GetGold,
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.GET_PREMIUM_CURRENCY1), null,
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ACTIVATE_TUNEUP));
        }
    }
    
    private void GetGold(MUIElement elem)
    {
        GUIManager.ChangeScreen(GUIGoldStoreScreen.instance, true, true);
    }
    
    private void DoTuneUp(MUIElement elem)
    {
        SoundManager.PlayOneShot("Tune_Up_02");		
		// Charges premium currency directly and extends tune-up time by the chosen duration; the
		// challenge score and save follow.
		InventoryManager.instance.premiumCurrency -= price;
        RPGManager.tuneUps += duration;
        ChallengeManager.instance.SetScore(1181399324, 1);
        SaveDataInterface.Save();
        GUIManager.BackButtonClicked();
        
        // The event name embeds the price, e.g. 'Tune Up 10 Clicked' for a price of 10.
        Analytics.Event("Tune Up "+price.ToString()+" Clicked");
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
            // The collection bonus is a multiplier; e.g. 1.2 becomes (1.2 - 1) * 100 = 20, shown
            // as '20' in the description.
            float per = (RPGManager.GetCollectionBonusValue(CollectionBonus.BonusTuneUp) - 1.0f) * 100.0f;
            text_description.SetText(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.WORKHARDER_DESC, per.ToString("N0")));
			// Prices get the '{' premium prefix, and durations get a space plus the localized
			// minutes word.
			text_priceSmall.SetText(@"{" + GameManager.tuningData.Price_ForTuneUpSmall);
            text_priceMedium.SetText(@"{" + GameManager.tuningData.Price_ForTuneUpMedium);
            text_priceLarge.SetText(@"{" + GameManager.tuningData.Price_ForTuneUpLarge);
            text_durationSmall.SetText(GameManager.tuningData.Time_TuneUpDurationSmall + " " + Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.MINUTES));
            text_durationMedium.SetText(GameManager.tuningData.Time_TuneUpDurationMedium + " " + Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.MINUTES));
            text_durationLarge.SetText(GameManager.tuningData.Time_TuneUpDurationLarge + " " + Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.MINUTES));

			Analytics.Screen("TuneUp");
		}
	}
}
