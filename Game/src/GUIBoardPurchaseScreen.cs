/*
 * Shows one board from the shop with its price and stat bonus, and grants it for cash, for gold,
 * or after a camera scan that GUIBoardScanScreen reports through BoardScanned. Each path first
 * checks that the board isn't already owned. It then either back-orders the board for delivery and
 * leaves at once, or equips it and runs a coroutine that flies the stat icon onto the persistent
 * stats bar before going back. boardEntry must be set before the screen is enabled. The running
 * animation is kept in _statIncreaseAnimCoroutine so that leaving the screen can run it to its end
 * at once through CancelStatPurchaseAnimation.
 */
using System.Collections;
using UnityEngine;

public class GUIBoardPurchaseScreen : GUIScreenBase
{

    public MUIButton button_scan;

    public MUIButton button_cash;

    public MUIButton button_gold;

    public MUIButton button_back;

    public MUIImage image_stat_tap;

    public MUIImage image_stat_hold;

    public MUIImage image_stat_up;

    public MUIImage image_stat_down;

    public MUIImage image_button_back;

    public BitmapTextRenderer text_stat;

    public BitmapTextRenderer text_scan;

    public BitmapTextRenderer text_cash;

    public BitmapTextRenderer text_gold;

    public BitmapTextRenderer text_back;

    public BitmapTextRenderer text_purchase_board;

    public MUIImage image_board;

    public MUIImage image_background;

    public GameObject statAnimationParent;

    /// <summary>
    /// Cached in OnScreenEnabled, one flag for each of the four stats the board raises. The stat
    /// label, the animated icon and the flares all follow these flags.
    /// </summary>
    private bool hasStatUp;

    private bool hasStatDown;

    private bool hasStatTap;

    private bool hasStatHold;

    /// <summary>
    /// The board on show. It is internal and never assigned in this class. OnScreenEnabled and all
    /// three purchase paths read it with no null check.
    /// </summary>
    internal EquippableEntry boardEntry;

    /// <summary>
    /// When true, a purchase equips the board straight away instead of asking through
    /// DoEquipBoardDialog. Nothing in this class changes it.
    /// </summary>
    private bool bypassDialog = true;

    /// <summary>
    /// Set only for the length of CancelStatPurchaseAnimation. It tells PurchaseStatIncreaseAnim to
    /// stop at its next resume and to skip the flares and the return to the previous screen.
    /// </summary>
    private bool cancelStatPurchaseAnimation;

    /// <summary>
    /// The enumerator handed to StartCoroutine, kept so it can be stepped by hand. It is cleared
    /// when the animation ends or is cancelled.
    /// </summary>
    private IEnumerator _statIncreaseAnimCoroutine;

    private static MUICallback gk;

    public static GUIBoardPurchaseScreen instance => DisabledSingleton<GUIBoardPurchaseScreen>.instance;

    protected void Start()
    {
        // The scan button is wired here but deactivated every time the screen opens. The cash and
        // gold buttons call the purchase methods directly, so a tap buys at once with no
        // confirmation dialog.
        button_scan.SetClickCallback(ScanClicked);
        button_cash.SetClickCallback(DoCashPurchase);
        button_gold.SetClickCallback(DoGoldPurchase);
        button_back.SetClickCallback(delegate
        {
            GUIManager.BackButtonClicked();
        });
    }

    public override void OnScreenEnabled(bool on)
    {
        // The persistent stats bar is visible only while this screen is up, because the purchase
        // animation flies onto it.
        GUIPersistentScreen.instance.screen_stats.SetActive(on);
        if (on)
        {
            GUIDeckShopCollectionScreen.skipInit = true;
            GameManager.instance.SetupShellLine(1459065954);
            if ((bool)GameManager.skaterAnimationController)
            {
                GameManager.skaterAnimationController.Shell_Purchase_Board = true;
            }
            button_scan.gameObject.SetActive(value: false);
            // Alpha and active state use different tests. Alpha checks for a cost of zero or more,
            // while the button is active only for a positive cost, unless both prices are zero.
            // Example: costs 0 and 0 show an active cash button reading Free; 500 and 0 show cash
            // only; 0 and 20 hide the cash button.
            button_cash.GetComponent<MUIImage>().color.a = ((boardEntry.baseCurrencyCost >= 0) ? 1f : 0f);
            text_cash.color.a = ((boardEntry.baseCurrencyCost >= 0) ? 1f : 0f);
            button_gold.GetComponent<MUIImage>().color.a = ((boardEntry.premiumCurrencyCost > 0) ? 1f : 0f);
            text_gold.color.a = ((boardEntry.premiumCurrencyCost > 0) ? 1f : 0f);
            image_button_back.color.a = 1f;
            text_back.color.a = 1f;
            image_board.color.a = 1f;
            image_background.color.a = 1f;
            text_purchase_board.color.a = 1f;
            button_cash.gameObject.SetActive(boardEntry.baseCurrencyCost > 0);
            button_gold.gameObject.SetActive(boardEntry.premiumCurrencyCost > 0);
            if (boardEntry.baseCurrencyCost == 0 && boardEntry.premiumCurrencyCost == 0)
            {
                text_cash.SetText("<#A0EBF7>Free<#>");
                button_cash.gameObject.SetActive(true);
            }
            else
            {
                // N0 formats with group separators and no decimals in the current culture, for
                // example 12500 becomes 12,500 under en-US. The gold label is filled the same way
                // even when its button is inactive.
                text_cash.SetText("<#A0EBF7>}" + boardEntry.baseCurrencyCost.ToString("N0") + "<#>");
            }
            text_gold.SetText("<#F0CC22>{" + boardEntry.premiumCurrencyCost.ToString("N0") + "<#>");
            image_board.SetImageTexture(AssetManager.GetAsset<MUITextureAsset>(boardEntry.icon));
            // A stat counts as present only when positive; zero or negative values leave its icon
            // hidden.
            hasStatUp = boardEntry.stat_up > 0f;
            hasStatDown = boardEntry.stat_down > 0f;
            hasStatTap = boardEntry.stat_tap > 0f;
            hasStatHold = boardEntry.stat_hold > 0f;
            // The label shows only one number: the first present stat in the order up, down, tap,
            // hold, which is the same order PurchaseStatIncreaseAnim uses to pick its icon.
            // Example: stat_tap 2 and stat_hold 1 give +2, while both the tap and hold icons are
            // shown. A board with no stats leaves the label empty.
            string text = string.Empty;
            if (hasStatUp)
            {
                text = "+" + boardEntry.stat_up;
            }
            else if (hasStatDown)
            {
                text = "+" + boardEntry.stat_down;
            }
            else if (hasStatTap)
            {
                text = "+" + boardEntry.stat_tap;
            }
            else if (hasStatHold)
            {
                text = "+" + boardEntry.stat_hold;
            }
            // Icons are hidden by alpha rather than deactivated. Setting alpha here also undoes
            // the fade to zero that the previous purchase animation left behind.
            image_stat_up.color.a = (hasStatUp ? 1f : 0f);
            image_stat_down.color.a = (hasStatDown ? 1f : 0f);
            image_stat_tap.color.a = (hasStatTap ? 1f : 0f);
            image_stat_hold.color.a = (hasStatHold ? 1f : 0f);
            text_stat.color.a = 1f;
            text_stat.SetText(text);
            Analytics.Screen("Purchase Board");
        }
        else
        {
            // The flares belong to GUIPersistentScreen rather than to this screen, so closing this
            // screen switches them all off here.
            GameObject[] flares_stat_tap = GUIPersistentScreen.instance.flares_stat_tap;
            foreach (GameObject gameObject in flares_stat_tap)
            {
                gameObject.SetActive(value: false);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_hold;
            foreach (GameObject gameObject2 in flares_stat_tap)
            {
                gameObject2.SetActive(value: false);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_up;
            foreach (GameObject gameObject3 in flares_stat_tap)
            {
                gameObject3.SetActive(value: false);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_down;
            foreach (GameObject gameObject4 in flares_stat_tap)
            {
                gameObject4.SetActive(value: false);
            }
        }
    }

    private void Scan(MUIElement elem = null)
    {
        // Opens the camera scan screen, which calls BoardScanned back on a matching board.
        GUIManager.ChangeScreen(GUIBoardScanScreen.instance, true, true);
    }

    private void ScanClicked(MUIElement elem)
    {
        // With no network the scan is refused by a dialog whose retry button calls this method
        // again. The check therefore repeats until the network is reachable or the player cancels.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(747098060), Util.GetLocalizedString(1523656748), ScanClicked, Util.GetLocalizedString(CommonLocalizedStrings.instance.Retry), null, Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel));
        }
        else
        {
            Scan();
        }
    }

    private void CashClicked(MUIElement elem)
    {
        // This balance check only decides which dialog appears. DoCashPurchase, run by the confirm
        // button, relies on AttemptPurchase for the actual check.
        if (InventoryManager.instance.baseCurrency >= boardEntry.baseCurrencyCost)
        {
            DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(1750431409, "<#A0EBF7>}" + boardEntry.baseCurrencyCost.ToString("N0") + "<#>"), Util.GetLocalizedString(1010299905), DoCashPurchase, Util.GetLocalizedString(437861262), null, Util.GetLocalizedString(1063156142));
        }
        else
        {
            DialogGenerator.DoNotEnoughCashDialog();
        }
    }

    private void GoldClicked(MUIElement elem)
    {
        // Same flow as CashClicked, using the premium currency and its colour tag.
        if (InventoryManager.instance.premiumCurrency >= boardEntry.premiumCurrencyCost)
        {
            DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(1750431409, "<#F0CC22>{" + boardEntry.premiumCurrencyCost.ToString("N0") + "<#>"), Util.GetLocalizedString(1010299905), DoGoldPurchase, Util.GetLocalizedString(437861262), null, Util.GetLocalizedString(1063156142));
        }
        else
        {
            DialogGenerator.DoNotEnoughGoldDialog();
        }
    }

    /// <summary>
    /// With goBack true, confirming equips and then returns, and declining also returns. With
    /// goBack false, confirming equips and stays, and declining just closes the dialog with no
    /// callback.
    /// </summary>
    public void DoEquipBoardDialog(bool goBack = true)
    {
        MUICallback mUICallback = EquipBoard;
        MUICallback cancelCallback = GoBack;
        if (!goBack)
        {
            cancelCallback = null;
            mUICallback = EquipBoardNoBack;
        }
        DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(331314131), Util.GetLocalizedString(40108501), mUICallback, Util.GetLocalizedString(497877695), cancelCallback, Util.GetLocalizedString(1655337133));
    }

    private void EquipBoardNoBack(MUIElement elem = null)
    {
        // Adapter so the two-argument EquipBoard fits the single-argument callback used by the
        // dialog.
        EquipBoard(elem, goBack: false);
    }

    public void EquipBoard(MUIElement elem, bool goBack)
    {
        // Writes the board's item into the board slot, applies it to the skater and saves at once,
        // so the equip is stored whichever caller invoked it.
        SoundManager.PlayOneShot("Character_Equip");
        EquipmentManager.instance.SetSlot(GameManager.slot_Board, (int)boardEntry.item);
        GameManager.instance.SetSkateboard(boardEntry);
        SaveDataInterface.Save();
        if (goBack)
        {
            GoBack(elem);
        }
    }

    /// <summary>
    /// Single-argument form matching the callback type, used as the default confirm action in
    /// DoEquipBoardDialog.
    /// </summary>
    public void EquipBoard(MUIElement elem)
    {
        EquipBoard(elem, goBack: true);
    }

    private void GoBack(MUIElement elem)
    {
        GUIManager.BackButtonClicked();
    }

    public override bool HandleBackButtonClick()
    {
        // Any running stat animation is first run to its end. This puts the icon and label back in
        // place and skips the animation's own GoBack before the base class navigates.
        CancelStatPurchaseAnimation();
        return base.HandleBackButtonClick();
    }

    /// <summary>
    /// An owned board (count not zero) makes the tap do nothing. AttemptPurchase both checks the
    /// balance and buys, and any failure is reported as not enough cash.
    /// </summary>
    private void DoCashPurchase(MUIElement elem)
    {
        var itemCount = InventoryManager.instance.GetItemCount(boardEntry.item.id);
        if (itemCount != 0)
        {
            return;
        }
        if (!InventoryManager.instance.AttemptPurchase(boardEntry.baseCurrencyCost, 0, boardEntry.item.id, !boardEntry.requiresDelivery))
        {
            DialogGenerator.DoNotEnoughCashDialog();
            return;
        }
        // The analytics label is the name plus C and the cash price, so a price of 500 gives "Name
        // (C500)".
        var displayName = boardEntry.displayName + " (C" + boardEntry.baseCurrencyCost + ")";
        AnalyticsManager.GlobalEvent("ItemPurchase.Deck", displayName);
        AnalyticsManager.SessionEvent("ItemPurchase.Deck", displayName);
        ProgressionManager.instance.CompleteRule(473903341);
        bool isBackOrdered = false;
        // On this path a board that needs delivery gets no stats, XP, sound or owned count here.
        if (!boardEntry.requiresDelivery)
        {
            RPGManager.AddStat(RPGStatType.Up, boardEntry.stat_up);
            RPGManager.AddStat(RPGStatType.Down, boardEntry.stat_down);
            RPGManager.AddStat(RPGStatType.Tap, boardEntry.stat_tap);
            RPGManager.AddStat(RPGStatType.Hold, boardEntry.stat_hold);
            RPGManager.xp += RPGManager.GetXPPurchaseBonusValue();
            SoundManager.PlayOneShot("Tally_Cash_02");
            // The stored value is unboxed with a cast, so the key must hold an int.
            var boardsOwned = (int)SaveDataInterface.Get("Total_BoardsOwned");
            boardsOwned++;
            SaveDataInterface.Set("Total_BoardsOwned", boardsOwned);
            GameManager.instance.UpdateStats();
        }
        // There are three outcomes. A delivery board is back-ordered, shows the delivery dialog
        // and leaves at once. Otherwise the board is equipped without leaving (bypassDialog is
        // true), or the equip dialog is offered. Only the non-delivery outcomes run the stat
        // animation, which goes back itself when done.
        if (boardEntry.requiresDelivery)
        {
            RPGManager.AddBackOrderedItem(boardEntry);
            isBackOrdered = true;
            DialogGenerator.DoBoardDeliveryDialog(boardEntry);
        }
        else if (bypassDialog)
        {
            EquipBoard(null, goBack: false);
            isBackOrdered = false;
        }
        else
        {
            DoEquipBoardDialog();
        }
        // Saves the purchase and stat changes whichever branch ran.
        SaveDataInterface.Save();
        if (!isBackOrdered)
        {
            // The enumerator is stored before StartCoroutine runs it, so
            // CancelStatPurchaseAnimation can find it from the first frame.
            StartCoroutine(_statIncreaseAnimCoroutine = PurchaseStatIncreaseAnim(elem));
        }
        else
        {
            GoBack(elem);
        }
    }

    /// <summary>
    /// Stops the animation by finishing it synchronously. With the flag set, MoveNext resumes the
    /// enumerator, which breaks at its next check, restores the icon and label transforms and ends
    /// without GoBack. The flag is cleared afterwards so the next purchase animates normally. If no
    /// animation is stored, the call only toggles the flag.
    /// </summary>
    private void CancelStatPurchaseAnimation()
    {
        cancelStatPurchaseAnimation = true;
        IEnumerator statIncreaseAnimCoroutine = _statIncreaseAnimCoroutine;
        if (statIncreaseAnimCoroutine != null)
        {
            while (statIncreaseAnimCoroutine.MoveNext())
            {
            }
            _statIncreaseAnimCoroutine = null;
        }
        cancelStatPurchaseAnimation = false;
    }

    public override void OnDisable()
    {
        CancelStatPurchaseAnimation();
    }

    /// <summary>
    /// Flies the icon of the first present stat (up, down, tap, hold) and its number onto the
    /// matching label on the persistent stats bar, fading both out. It then lights the matching
    /// flares, waits for the label's own animation and returns to the previous screen. At least one
    /// stat flag must be set, because the chosen transforms are used without a null check.
    /// </summary>
    private IEnumerator PurchaseStatIncreaseAnim(MUIElement elem)
    {
        Transform activeStatImageTransform = null;
        MUIImage activeStatImage = null;
        Transform targetStatImage = null;
        float targetStatImageOffset = 0f;
        if (hasStatUp)
        {
            activeStatImage = image_stat_up;
            activeStatImageTransform = activeStatImage.transform;
            targetStatImage = GUIPersistentScreen.instance.text_stat_up.transform;
            targetStatImageOffset = 0.35f;
        }
        else if (hasStatDown)
        {
            activeStatImage = image_stat_down;
            activeStatImageTransform = activeStatImage.transform;
            targetStatImage = GUIPersistentScreen.instance.text_stat_down.transform;
            targetStatImageOffset = 0.35f;
        }
        else if (hasStatTap)
        {
            activeStatImage = image_stat_tap;
            activeStatImageTransform = activeStatImage.transform;
            targetStatImage = GUIPersistentScreen.instance.text_stat_tap.transform;
            targetStatImageOffset = 0.425f;
        }
        else if (hasStatHold)
        {
            activeStatImage = image_stat_hold;
            activeStatImageTransform = activeStatImage.transform;
            targetStatImage = GUIPersistentScreen.instance.text_stat_hold.transform;
            targetStatImageOffset = 0.375f;
        }
        // The starting transforms are saved so they can be restored after the flight, ready for
        // the next purchase.
        Vector3 imageStartPos = activeStatImageTransform.position;
        Vector3 textStartPos = text_stat.transform.position;
        Vector3 imageStartScale = activeStatImageTransform.localScale;
        Vector3 textStartScale = text_stat.transform.localScale;
        Vector3 targetPos = new Vector3(targetStatImage.position.x - targetStatImageOffset, targetStatImage.position.y, targetStatImage.position.z);
        // The horizontal local gap between icon and label, held constant so the label rides along
        // with the icon.
        float textOffset = activeStatImageTransform.localPosition.x - text_stat.transform.localPosition.x;
        // Icon and label shrink to 90% in x and y during the flight; z is unchanged.
        Vector3 targetImageScale = new Vector3(activeStatImageTransform.localScale.x * 0.9f, activeStatImageTransform.localScale.y * 0.9f, activeStatImageTransform.localScale.z);
        Vector3 targetTextScale = new Vector3(text_stat.transform.localScale.x * 0.9f, text_stat.transform.localScale.y * 0.9f, text_stat.transform.localScale.z);
        statAnimationParent.GetComponent<Animation>().Play();
        // t advances by half of deltaTime each frame, so the loop lasts at most about two seconds.
        // At 60 fps, t grows by about 0.0083 per frame.
        float inverseTime = 0.5f;
        float t = 0f;
        while (t <= 1f)
        {
            t += Time.deltaTime * inverseTime;
            // Each frame lerps from the current value rather than the start, by a growing t.
            // Motion therefore eases out sharply and lands on the target once t reaches 1.
            activeStatImageTransform.position = Vector3.Lerp(activeStatImageTransform.position, targetPos, t);
            text_stat.transform.localPosition = new Vector3(activeStatImageTransform.localPosition.x - textOffset, activeStatImageTransform.localPosition.y, activeStatImageTransform.localPosition.z);
            activeStatImageTransform.localScale = Vector3.Lerp(activeStatImageTransform.localScale, targetImageScale, t);
            text_stat.transform.localScale = Vector3.Lerp(text_stat.transform.localScale, targetTextScale, t);
            // The fade runs twice as fast as t. t*2 reaches 1 when t is 0.5, about one second in,
            // and alpha stays 0 after that.
            activeStatImage.color.a = Mathf.Lerp(1f, 0f, t * 2f);
            text_stat.color.a = Mathf.Lerp(1f, 0f, t * 2f);
            // Stops early once within 0.01 of the target on both x and y, forcing both icon and
            // label fully transparent.
            if (Mathf.Abs(activeStatImageTransform.position.x - targetPos.x) < 0.01f && Mathf.Abs(activeStatImageTransform.position.y - targetPos.y) < 0.01f)
            {
                activeStatImage.color.a = 0f;
                text_stat.color.a = 0f;
                break;
            }
            yield return null;
            // The flag is checked right after a resume, which is exactly where the MoveNext in
            // CancelStatPurchaseAnimation lands.
            if (cancelStatPurchaseAnimation)
            {
                break;
            }
        }
        // Position and scale snap back but alpha stays 0. OnScreenEnabled restores the alpha the
        // next time the screen opens.
        activeStatImageTransform.position = imageStartPos;
        activeStatImageTransform.localScale = imageStartScale;
        text_stat.transform.position = textStartPos;
        text_stat.transform.localScale = textStartScale;
        // On cancel, lighting the flares, waiting for the label animation and going back are all
        // skipped.
        if (!cancelStatPurchaseAnimation)
        {
            GameObject[] flares_stat_tap = GUIPersistentScreen.instance.flares_stat_tap;
            foreach (GameObject gameObject in flares_stat_tap)
            {
                gameObject.SetActive(hasStatTap);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_hold;
            foreach (GameObject gameObject2 in flares_stat_tap)
            {
                gameObject2.SetActive(hasStatHold);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_up;
            foreach (GameObject gameObject3 in flares_stat_tap)
            {
                gameObject3.SetActive(hasStatUp);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_down;
            foreach (GameObject gameObject4 in flares_stat_tap)
            {
                gameObject4.SetActive(hasStatDown);
            }
            // The wait happens only if the target label has an Animation component. Without one,
            // the flares are switched off in the same frame they were lit.
            if (targetStatImage.GetComponent<Animation>() != null)
            {
                targetStatImage.GetComponent<Animation>().Play();
                while (targetStatImage.GetComponent<Animation>().isPlaying)
                {
                    yield return null;
                    if (cancelStatPurchaseAnimation)
                    {
                        break;
                    }
                }
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_tap;
            foreach (GameObject gameObject5 in flares_stat_tap)
            {
                gameObject5.SetActive(value: false);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_hold;
            foreach (GameObject gameObject6 in flares_stat_tap)
            {
                gameObject6.SetActive(value: false);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_up;
            foreach (GameObject gameObject7 in flares_stat_tap)
            {
                gameObject7.SetActive(value: false);
            }
            flares_stat_tap = GUIPersistentScreen.instance.flares_stat_down;
            foreach (GameObject gameObject8 in flares_stat_tap)
            {
                gameObject8.SetActive(value: false);
            }
        }
        // Cleared before GoBack, which may disable this screen and reach
        // CancelStatPurchaseAnimation. With the field already null, that call won't step this
        // enumerator while it is still running.
        _statIncreaseAnimCoroutine = null;
        if (!cancelStatPurchaseAnimation)
        {
            GoBack(elem);
        }
    }

    /// <summary>
    /// Same flow as DoCashPurchase, with the premium price, the G analytics tag and the
    /// not-enough-gold dialog.
    /// </summary>
    private void DoGoldPurchase(MUIElement elem)
    {
        int itemCount = InventoryManager.instance.GetItemCount(boardEntry.item.id);
        if (itemCount != 0)
        {
            return;
        }
        if (!InventoryManager.instance.AttemptPurchase(0, boardEntry.premiumCurrencyCost, boardEntry.item.id, !boardEntry.requiresDelivery))
        {
            DialogGenerator.DoNotEnoughGoldDialog();
            return;
        }
        string displayName = boardEntry.displayName + " (G" + boardEntry.premiumCurrencyCost + ")";
        AnalyticsManager.GlobalEvent("ItemPurchase.Deck", displayName);
        AnalyticsManager.SessionEvent("ItemPurchase.Deck", displayName);
        ProgressionManager.instance.CompleteRule(473903341);
        bool isBackOrdered = false;
        if (!boardEntry.requiresDelivery)
        {
            RPGManager.AddStat(RPGStatType.Up, boardEntry.stat_up);
            RPGManager.AddStat(RPGStatType.Down, boardEntry.stat_down);
            RPGManager.AddStat(RPGStatType.Tap, boardEntry.stat_tap);
            RPGManager.AddStat(RPGStatType.Hold, boardEntry.stat_hold);
			RPGManager.xp += RPGManager.GetXPPurchaseBonusValue();
			SoundManager.PlayOneShot("Tally_Cash_02");
            int boardsOwned = (int)SaveDataInterface.Get("Total_BoardsOwned");
            boardsOwned++;
            SaveDataInterface.Set("Total_BoardsOwned", boardsOwned);
            GameManager.instance.UpdateStats();
        }
        if (boardEntry.requiresDelivery)
        {
            RPGManager.AddBackOrderedItem(boardEntry);
            isBackOrdered = true;
            DialogGenerator.DoBoardDeliveryDialog(boardEntry);
        }
        else if (bypassDialog)
        {
            EquipBoard(null, goBack: false);
            isBackOrdered = false;
        }
        else
        {
            DoEquipBoardDialog();
        }
        SaveDataInterface.Save();
        if (!isBackOrdered)
        {
            StartCoroutine(_statIncreaseAnimCoroutine = PurchaseStatIncreaseAnim(elem));
        }
        else
        {
            GoBack(elem);
        }
    }

    /// <summary>
    /// Called by GUIBoardScanScreen after a matching scan; it does nothing if the board is already
    /// owned. It grants the board without payment by setting its count to 1 directly and raising
    /// both the owned and scanned totals. Unlike the purchase methods, it adds stats and XP even
    /// when the board needs delivery.
    /// </summary>
    public void BoardScanned()
    {
        int itemCount = InventoryManager.instance.GetItemCount(boardEntry.item.id);
        if (itemCount != 0)
        {
            return;
        }
        bool isBackOrdered = false;
        int boardsOwned = (int)SaveDataInterface.Get("Total_BoardsOwned");
        int boardsScanned = (int)SaveDataInterface.Get("Total_BoardsScanned");
        boardsOwned++;
        boardsScanned++;
        SaveDataInterface.Set("Total_BoardsOwned", boardsOwned);
        SaveDataInterface.Set("Total_BoardsScanned", boardsScanned);
        GameManager.instance.UpdateStats();
        InventoryManager.instance.SetItemCount(boardEntry.item.id, 1);
        RPGManager.AddStat(RPGStatType.Up, boardEntry.stat_up);
        RPGManager.AddStat(RPGStatType.Down, boardEntry.stat_down);
        RPGManager.AddStat(RPGStatType.Tap, boardEntry.stat_tap);
        RPGManager.AddStat(RPGStatType.Hold, boardEntry.stat_hold);
        RPGManager.xp += RPGManager.GetXPPurchaseBonusValue();
        if (boardEntry.requiresDelivery)
        {
            RPGManager.AddBackOrderedItem(boardEntry);
            isBackOrdered = true;
            DialogGenerator.DoBoardDeliveryDialog(boardEntry);
        }
        else if (bypassDialog)
        {
            EquipBoard(null, goBack: false);
            isBackOrdered = false;
        }
        else
        {
            DoEquipBoardDialog();
        }
        SaveDataInterface.Save();
        // Ends like the purchases but passes no element on. A delivery board goes straight back;
        // otherwise the stat animation goes back when it finishes.
        if (isBackOrdered)
        {
            GoBack(null);
        }
        else
        {
            StartCoroutine(_statIncreaseAnimCoroutine = PurchaseStatIncreaseAnim(null));
        }
    }
}
