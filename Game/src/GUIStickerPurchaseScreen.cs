/*
 * Screen for buying one sticker, which is set through stickerEntry before the screen is enabled.
 * Enabling it shows the cash and gold buttons only for positive prices and fills the prices and
 * image from the entry. Both buttons go straight to DoCashPurchase or DoGoldPurchase. A successful
 * purchase updates the owned count, sends analytics, applies the sticker's stat and
 * cash-multiplier bonuses, adds purchase XP, and then asks whether to apply the sticker. A failed
 * attempt offers a jump to the matching currency store.
 */
using UnityEngine;

public class GUIStickerPurchaseScreen : GUIScreenBase
{
	public MUIButton button_cash;
	public MUIButton button_gold;
	public MUIButton button_back;
	public BitmapTextRenderer text_cash;
	public BitmapTextRenderer text_gold;
	public MUIImage image_sticker;
	
	/// <summary>
	/// Must be set before the screen is enabled, because every handler reads it.
	/// </summary>
	internal StickerEntry stickerEntry;

    public static GUIStickerPurchaseScreen instance
    {
        get{ return DisabledSingleton<GUIStickerPurchaseScreen>.instance; }
    }
   
	protected void Start()
	{
		button_cash.SetClickCallback(DoCashPurchase);
		button_gold.SetClickCallback(DoGoldPurchase);
		// The back button uses GUIManager's back handling, as GoBack does.
		button_back.SetClickCallback((element) => { GUIManager.BackButtonClicked(); });
	}
	
	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			GameManager.instance.SetupShellLine(1004278007);
			
			if(GameManager.skaterAnimationController != null)
			{
				GameManager.skaterAnimationController.Shell_Purchase_Sticker = true;
			}
			
			// A price of zero hides that currency's button, so a sticker may offer one currency or
			// both.
			button_cash.gameObject.SetActive(stickerEntry.baseCurrencyCost > 0);
			button_gold.gameObject.SetActive(stickerEntry.premiumCurrencyCost > 0);
			
			// Prices are formatted with N0 and wrapped in color tags, with '}' marking cash and
			// '{' marking gold.
			text_cash.SetText(@"<#A0EBF7>}" + stickerEntry.baseCurrencyCost.ToString("N0") + @"<#>");
			text_gold.SetText(@"<#F0CC22>{" + stickerEntry.premiumCurrencyCost.ToString("N0") + @"<#>");
			
			image_sticker.SetImageTexture( AssetManager.GetAsset<MUITextureAsset>( stickerEntry.icon ));
			
			Analytics.Screen("Purchase Sticker");
		}
	}

	/// <summary>
	/// Confirms a cash purchase when the balance covers the price and otherwise shows the
	/// not-enough-cash dialog; GoldClicked mirrors this for premium currency.
	/// </summary>
	private void CashClicked(MUIElement elem)
	{
		if (InventoryManager.instance.baseCurrency >= stickerEntry.baseCurrencyCost)
		{
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.PURCHASE_BUTTON2, @"<#A0EBF7>}" + stickerEntry.baseCurrencyCost.ToString("N0") + @"<#>"),
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.YES), DoCashPurchase,
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.NO), null,
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.PURCHASE_BUTTON1));
		}
		else
		{
			DoNotEnoughCashDialog();
		}
	}
	
	private void GoldClicked(MUIElement elem)
	{
		if (InventoryManager.instance.premiumCurrency >= stickerEntry.premiumCurrencyCost)
		{
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.PURCHASE_BUTTON2, @"<#F0CC22>{" + stickerEntry.premiumCurrencyCost.ToString("N0") + @"<#>"),
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.YES), DoGoldPurchase,
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.NO), null,
				Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.PURCHASE_BUTTON1));
		}
		else
		{
			DoNotEnoughGoldDialog();
		}
	}
	
	/// <summary>
	/// The button paired with GetCash opens the cash store; the other button has no callback.
	/// </summary>
	private void DoNotEnoughCashDialog()
	{
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_CURRENCY1),
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_CURRENCY2), GetCash,
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.GET_CURRENCY1), null,
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.PURCHASE_BUTTON1));
	}
	
	private void DoNotEnoughGoldDialog()
	{
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_PREMIUM_CURRENCY1),
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_PREMIUM_CURRENCY2), GetGold,
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.GET_PREMIUM_CURRENCY1), null,
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.PURCHASE_BUTTON1));
	}
	
	/// <summary>
	/// After a purchase, one choice applies the sticker through SelectSticker and the other just
	/// goes back.
	/// </summary>
	private void DoSelectStickerDialog()
	{
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.DIALOG_IDS.CONGRATULATIONS),
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.DIALOG_IDS.APPLY_STICKER), SelectSticker,
			Util.GetLocalizedString(497877695), GoBack,
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.CONGRATULATIONS));
	}
	
	private void SelectSticker(MUIElement elem)
	{
		SoundManager.PlayOneShot("Sticker_Slap_03");
		InventoryManager.instance.AddItems(stickerEntry.item, 1);
		GUICustomizeScreen.instance.SelectItem(stickerEntry.item);
		GUICustomizeScreen.instance.RefreshList();
		GoBack(elem);
	}
	
	private void GoBack(MUIElement elem)
	{
		GUIManager.BackButtonClicked();
	}

	private void DoCashPurchase(MUIElement elem)
	{
		int itemCount = InventoryManager.instance.GetItemCount(stickerEntry.item.id);
		// If the sticker is already owned (count above zero), the tap does nothing.
		if (itemCount == 0)
        {
            // AttemptPurchase gets the cash cost and zero premium; a false result shows the
            // not-enough-cash dialog.
            if (!InventoryManager.instance.AttemptPurchase(stickerEntry.baseCurrencyCost, 0, stickerEntry.item.id))
            {
				DoNotEnoughCashDialog();
			}
			else
			{
				// track stat
				int totalOwned = (int)SaveDataInterface.Get( "Total_StickersOwned" ) + 1;
				SaveDataInterface.Set( "Total_StickersOwned", totalOwned );
				GameManager.instance.UpdateStats();
				
				// The event label is the display name plus a cost tag, e.g. a 500-cash sticker
				// named Flame gives 'Flame (C500)'; the gold path uses G.
				string eventName = stickerEntry.displayName + " (C" + stickerEntry.baseCurrencyCost + ")";
				AnalyticsManager.GlobalEvent("ItemPurchase.Sticker", eventName);
				AnalyticsManager.SessionEvent("ItemPurchase.Sticker", eventName);
				Analytics.FuseEvent("Item Purchase", "Sticker", stickerEntry.displayName, "(C" + stickerEntry.baseCurrencyCost + ")", 1);
                AnalyticsManager.FuseParameter("ItemPurchase.Sticker", eventName);

                SoundManager.PlayOneShot("Tally_Cash_02");
				
				// cashMultiplierBonus is a percentage: a bonus of 5 adds 0.05 to the running
				// multiplier.
				RPGManager.cashMultiplier = RPGManager.cashMultiplier + stickerEntry.cashMultiplierBonus / 100.0f;
				RPGManager.AddStat(RPGStatType.Up, stickerEntry.stat_up);
				RPGManager.AddStat(RPGStatType.Down, stickerEntry.stat_down);
				RPGManager.AddStat(RPGStatType.Tap, stickerEntry.stat_tap);
				RPGManager.AddStat(RPGStatType.Hold, stickerEntry.stat_hold);
				// The XP bonus per purchase comes from RPGManager, not from the sticker.
				RPGManager.xp += RPGManager.GetXPPurchaseBonusValue();
				
                // The apply-sticker prompt is shown only after all the bookkeeping above has run.
                DoSelectStickerDialog();
			}
		}
	}
	
	/// <summary>
	/// Same sequence as DoCashPurchase, but it charges premium currency only, uses G-tagged
	/// analytics and shows the gold shortfall dialog.
	/// </summary>
	private void DoGoldPurchase(MUIElement elem)
	{
		int itemCount = InventoryManager.instance.GetItemCount(stickerEntry.item.id);
		if (itemCount == 0)
        {
			if (!InventoryManager.instance.AttemptPurchase(0, stickerEntry.premiumCurrencyCost, stickerEntry.item.id))
            {
				DoNotEnoughGoldDialog();
			}
            else
			{
				// track stat
				int totalOwned = (int)SaveDataInterface.Get( "Total_StickersOwned" ) + 1;
				SaveDataInterface.Set( "Total_StickersOwned", totalOwned );
				GameManager.instance.UpdateStats();
				
				string eventName = stickerEntry.displayName + " (G" + stickerEntry.premiumCurrencyCost + ")";
				AnalyticsManager.GlobalEvent("ItemPurchase.Sticker", eventName);
				AnalyticsManager.SessionEvent("ItemPurchase.Sticker", eventName);
				Analytics.FuseEvent("Item Purchase", "Sticker", stickerEntry.displayName, "(G" + stickerEntry.premiumCurrencyCost + ")", 1);
                AnalyticsManager.FuseParameter("ItemPurchase.Sticker", eventName);

                SoundManager.PlayOneShot("Tally_Cash_02");
				
				RPGManager.cashMultiplier = RPGManager.cashMultiplier + stickerEntry.cashMultiplierBonus / 100.0f;
				RPGManager.AddStat(RPGStatType.Up, stickerEntry.stat_up);
				RPGManager.AddStat(RPGStatType.Down, stickerEntry.stat_down);
				RPGManager.AddStat(RPGStatType.Tap, stickerEntry.stat_tap);
				RPGManager.AddStat(RPGStatType.Hold, stickerEntry.stat_hold);
				RPGManager.xp += RPGManager.GetXPPurchaseBonusValue();
                    
                DoSelectStickerDialog();
			}
		}
	}

	private void GetGold(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUIGoldStoreScreen.instance, true, true);
	}

	private void GetCash(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUICashStoreScreen.instance, true, true);
	}
}
