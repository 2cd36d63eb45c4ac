/*
 * When shown, sets up the cash store: a discount banner appears only for a positive currency bonus
 * from PurchaseManager, the shell line and skater animation are set, and the screen view is
 * logged.
 */
using UnityEngine;

public class GUICashStoreScreen : GUIScreenBase
{

    public GameObject screen_discount;

    public BitmapTextRenderer text_discount;

    public static GUICashStoreScreen instance => DisabledSingleton<GUICashStoreScreen>.instance;

    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            float currencyBonus = PurchaseManager.instance.currencyBonus;
            screen_discount.SetActive(currencyBonus > 0f);
            // The bonus is a fraction shown as a whole percentage, so 0.25 becomes 25. The text is
            // set even while the banner is hidden.
            text_discount.SetText(Util.GetLocalizedString(250712428, (currencyBonus * 100f).ToString("N0")));
            GameManager.instance.SetupShellLine(1143917405);
            if ((bool)GameManager.skaterAnimationController)
            {
                GameManager.skaterAnimationController.Shell_CurrencyList = true;
            }
            Analytics.Screen("Cash Store");
        }
    }
}
