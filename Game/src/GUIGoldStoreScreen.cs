/*
 * On enable, shows the discount banner only for a positive currency bonus, fills its localized
 * text, then sets the shell line, skater flag and analytics screen name.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIGoldStoreScreen : GUIScreenBase
{
    public GameObject screen_discount;

    public BitmapTextRenderer text_discount;

    public static GUIGoldStoreScreen instance
    {
        get
        {
            return DisabledSingleton<GUIGoldStoreScreen>.instance;
        }
    }

    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            float currencyBonus = PurchaseManager.instance.currencyBonus;
            this.screen_discount.SetActive(currencyBonus > 0f);
            // A bonus of 0.25 becomes "25", since N0 rounds to a whole number.
            this.text_discount.SetText(Util.GetLocalizedString((ManagedEntryRef)250712428, new object[]
		    {
			    (currencyBonus * 100f).ToString("N0")
		    }));
            GameManager.instance.SetupShellLine(1143917405);
            // The controller may be null, so the flag is then skipped.
            if (GameManager.skaterAnimationController != null)
            {
                GameManager.skaterAnimationController.Shell_CurrencyList = true;
            }
            Analytics.Screen("Gold Store");
        }
    }
}
