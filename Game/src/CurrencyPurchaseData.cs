/*
 * Renders up to three real-money currency packs in one row and forwards a tap to PurchaseManager.
 * Each pack's shown amount includes the current PurchaseManager bonus rate, and the bonus line
 * shows only the added part.
 */
using System;
using UnityEngine;

[Serializable]
public class CurrencyPurchaseEntry : ListEntryData
{
    [DefaultNameField]
    [RequireType( typeof( RealCurrencyPurchaseEntry ) )]
    public ManagedEntryRef[] currencyEntries;

    [RequireType( typeof( Transform ) )]
    public AssetManagerRef prefab;

    protected override Transform CreateIfValid()
    {
        return Pool.Instantiate( AssetManager.GetAsset<Transform>( prefab ) );
    }

    public override void Refresh( Transform t )
    {
        var dict = new System.Collections.Generic.Dictionary<string, object>();

        for ( int i=0; i<3; i++)
        {
            // Slots at or beyond the array length are hidden and get no other keys.
            bool displayButton = i < currencyEntries.Length;

            dict["button"+i+"_toggle"] = displayButton;

            if ( displayButton)
            {
                RealCurrencyPurchaseEntry entry = JsonManager.GetItem<RealCurrencyPurchaseEntry>(currencyEntries[i]);

                dict["icon"+i] = entry.icon;
                dict["heading"+i] = entry.headingEntry;
                float currencyBonus = PurchaseManager.instance.currencyBonus;
                // A pack carries either a base or a premium amount. Base wins when it is positive,
                // and the '}' or '{' prefix below follows the same test.
                int baseCurrencyAmount = entry.baseCurrencyAmount > 0 ? entry.baseCurrencyAmount : entry.premiumCurrencyAmount;
                // Worked example: an amount of 1000 with a bonus of 0.25 gives 1000 +
                // RoundToInt(250) = 1250, shown as '}1,250', with bonusCurrencyAmount 250.
                int totalCurrencyAmount = baseCurrencyAmount + Mathf.RoundToInt(baseCurrencyAmount * currencyBonus);
                
                if (entry.extraCurrencyAmount > 0)
                {
                    dict["extra"+i] = "(+"+(entry.baseCurrencyAmount > 0 ? "}" : "{")+entry.extraCurrencyAmount.ToString("N0")+")";
                }
                else
                {
                    dict["extra"+i] = string.Empty;
                }
                
                dict["localizedCurrency" + i] = entry.localizedCurrencyString;
                dict["description"+i] = (entry.baseCurrencyAmount > 0 ? "}" : "{")+totalCurrencyAmount.ToString("N0");
                
                int bonusCurrencyAmount = totalCurrencyAmount - baseCurrencyAmount;
                // The bonus text appears only while the bonus rate is positive; otherwise it is
                // blanked.
                dict["bonus"+i] = currencyBonus > 0 ? Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.BONUS_CASH, bonusCurrencyAmount.ToString("N0")) : string.Empty;
 
                dict["button"+i] = new MUIButton.ButtonReplacementData(PurchaseClickCallback, entry);
            }
        }

        Util.DoReplacements(t, dict);
    }

    /// <summary>
    /// Being static, it takes everything from the button's custom data, which Refresh set to the
    /// RealCurrencyPurchaseEntry.
    /// </summary>
    public static void PurchaseClickCallback( MUIElement element )
    {
        RealCurrencyPurchaseEntry entry = element.customData as RealCurrencyPurchaseEntry;
        PurchaseManager.Purchase(entry);
    }
}


[Serializable]
public class CurrencyPurchaseData
{
    public CurrencyPurchaseEntry[] entries;
}
