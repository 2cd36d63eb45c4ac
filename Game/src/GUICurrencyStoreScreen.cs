/*
 * The store hub screen: its buttons lead to the cash store, the gold store, the board scanner and
 * an info page. When shown, it displays the current currency bonus as a percentage. If
 * scannedBoardId is set, it also offers a dialog whose OK grants the scan reward in gold.
 */
using UnityEngine;

[SerializeField]
public class GUICurrencyStoreScreen : GUIScreenBase
{
	internal static string scannedBoardId = string.Empty;
	public MUIButton button_cash;
	public MUIButton button_gold;
	public MUIButton button_scan;
	public MUIButton button_website;

	public GameObject screen_discount;
	public BitmapTextRenderer text_discount;

	public static GUICurrencyStoreScreen instance
	{
		get { return DisabledSingleton<GUICurrencyStoreScreen>.instance; }
	}

	private void Start()
	{
		this.button_cash.SetClickCallback((MUIElement elem) => GUIManager.ChangeScreen(GUICashStoreScreen.instance));
		this.button_gold.SetClickCallback((MUIElement elem) => GUIManager.ChangeScreen(GUIGoldStoreScreen.instance));
		this.button_scan.SetClickCallback(this.ScanClicked);
		this.button_website.SetClickCallback((MUIElement elem) => URLOpener.OpenURL(GameManager.tuningData.URL_GarviVelScanInfoPage, true));
		return;
	}

	private void Scan(MUIElement elem = null)
	{
		GUIBoardScanScreen.instance.EnableGoldScanner();
		GUIManager.ChangeScreen(GUIBoardScanScreen.instance);
		return;
	}

	private void ScanClicked(MUIElement elem)
	{
		// Without a network it shows a Retry/Cancel dialog, and Retry calls this method again, so
		// the check repeats until the device is connected or the player cancels.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			DialogManager.instance.DoTwoButtonDialog(
				Util.GetLocalizedString(747098060), Util.GetLocalizedString(1523656748),
				ScanClicked, Util.GetLocalizedString(CommonLocalizedStrings.instance.Retry), 
				null, Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel)
			);
		}
		else
		{
			this.Scan();
		}
		return;
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			float cashBonus = PurchaseManager.instance.currencyBonus;

			this.screen_discount.SetActive(cashBonus > 0f);
			// The bonus is a fraction shown as a whole percent: 0.25 gives "25".
			this.text_discount.SetText(Util.GetLocalizedString(250712428, new object[] { (cashBonus * 100f).ToString("N0") }));

			// Skater lecture
			GameManager.instance.SetupShellLine(204686021);

			if (GameManager.skaterAnimationController != null)
			{
				GameManager.skaterAnimationController.Shell_Currency = true;
			}

			// A non-empty scannedBoardId means a scanned board's reward is still unclaimed.
			if (!string.IsNullOrEmpty(scannedBoardId))
			{
				DialogGenerator.DoDialog(711909701, null, GiveGoldReward,
					"<#F0CC22>{" + GameManager.tuningData.Reward_ForScanningEligibleDeck + "<#>");
			}

			Analytics.Screen("Currency");
		}
		else
		{
			// Exit gamestate
		}
	}

	/// <summary>
	/// Clearing scannedBoardId after granting and saving keeps the next OnScreenEnabled from
	/// offering the same reward again.
	/// </summary>
	private void GiveGoldReward(MUIElement elem)
	{
		RPGManager.ScannedBoard(scannedBoardId);

		InventoryManager.instance.premiumCurrency += GameManager.tuningData.Reward_ForScanningEligibleDeck;
		SaveDataInterface.Save();
		scannedBoardId = string.Empty;

		return;
	}
}
