/*
 * Gathers references to the localized strings used by shared dialogs: button labels, purchase
 * status and outcomes, the review prompt, network errors, Twitter posting, exiting, and opening
 * external pages. Each field is a ManagedEntryRef holding only the id of a LocalizedStringEntry.
 * DefaultLocalizedString supplies the English text, and RequireType limits what the reference may
 * point to. Most messages come as a Title and Message pair for one dialog. A single shared copy is
 * loaded lazily from JsonManager through instance.
 */
using System;
using UnityEngine;
/// <summary>
/// FilePath: Assets/Resources/CommonLocalizedStrings.asset
/// 
/// Common localized strings that do not belong to any scene
///   DoNotDelete:
///      Bundle_LocalizedStrings/Prefab/Resources_OnDemand/CommonLocalizedStrings.asset,
///      Bundle_ScreenMenu/Script/Resources_OnDemand/ScreenMenu.cs
/// </summary>
[Serializable]
public class CommonLocalizedStrings
{
    private static CommonLocalizedStrings _instance = null;

    /// <summary>
    /// Short button labels, reused by several of the dialogs below.
    /// </summary>
    [DefaultLocalizedString("OK")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef OK;
    [DefaultLocalizedString("Retry")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef Retry;
    [DefaultLocalizedString("Cancel")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef Cancel;

    /// <summary>
    /// Status texts whose defaults describe fetching item info and purchasing an item.
    /// </summary>
    [DefaultLocalizedString("Getting item info")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef StatusGettingInfoText;

    [DefaultLocalizedString("Purchasing item")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef StatusPurchasingItemText;

    /// <summary>
    /// Title and message pair for when in-app purchases are unavailable; the default message refers
    /// to the Market.
    /// </summary>
    [DefaultLocalizedString("In App Purchases Not Available")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitlePleaseEnableBilling;
    [DefaultLocalizedString("Please make sure you have access to the Market to fully enjoy this app.")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessagePleaseEnableBilling;

    /// <summary>
    /// Outcome texts for a purchase that succeeded or was cancelled.
    /// </summary>
    [DefaultLocalizedString("Item Purchased")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleSuccessfulPurchase;
    [DefaultLocalizedString("You have successfully purchased")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageSuccessfulPurchase;

    [DefaultLocalizedString("PURCHASE CANCELED")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitlePurchaseCancelled;
    [DefaultLocalizedString("Your purchase has been canceled.")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessagePurchaseCancelled;

    [DefaultLocalizedString("FAILED TO CONNECT")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleConnectionFailed;
    /// <summary>
    /// The default contains \n\n, so the message shows a blank line before the retry prompt.
    /// </summary>
    [DefaultLocalizedString("We're sorry, but we are having trouble connecting to store.\n\nClick RETRY to try your purchase again.")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageConnectionFailed;

    [DefaultLocalizedString("FAILED TO PURCHASE")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleFailedToPurchase;
    /// <summary>
    /// The default text is identical to MessageConnectionFailed, but the two are separate
    /// references and can be localized differently.
    /// </summary>
    [DefaultLocalizedString("We're sorry, but we are having trouble connecting to store.\n\nClick RETRY to try your purchase again.")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageFailedToPurchase;

    /// <summary>
    /// Title and message pair asking the player for a review.
    /// </summary>
    [DefaultLocalizedString("Do you like this game?")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleAskForReview;
    [DefaultLocalizedString("Please review the game if you do!")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageAskForReview;

    /// <summary>
    /// The default message also uses \n\n to separate the problem from the advice to check the
    /// connection.
    /// </summary>
    [DefaultLocalizedString("Network Error")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleNetworkError;
    [DefaultLocalizedString("We are having difficulty connecting to the Internet.\n\nPlease check your network connection and try again.")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageNetworkError;

    /// <summary>
    /// Texts for the Twitter flow: login required, post succeeded, and post failed.
    /// </summary>
    [DefaultLocalizedString("TWITTER LOG IN")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleTwitterLogin;
    [DefaultLocalizedString("You must first log into Twitter!")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageTwitterLogin;

    [DefaultLocalizedString("TWEET SUCCESSFUL")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleTwitterPostSuccessful;
    [DefaultLocalizedString("Your Tweet has been sent!")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageTwitterPostSuccessful;

    [DefaultLocalizedString("UNABLE TO TWEET")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleTwitterError;
    [DefaultLocalizedString("We were unable to send your Tweet due to an error:")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageTwitterError;

    /// <summary>
    /// Confirmation pair shown before leaving the game; the default warns that unsaved progress is
    /// lost.
    /// </summary>
    [DefaultLocalizedString("Exit the game?")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef TitleExitGame;
    [DefaultLocalizedString("Any unsaved progress will be lost.")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef MessageExitGame;

    /// <summary>
    /// Warning pair shown before an external webpage opens; the default message ends by asking
    /// whether to continue.
    /// </summary>
    [DefaultLocalizedString("External Webpage")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef OpenUrlWarningTitle;
    [DefaultLocalizedString("Warning: You are opening an external webpage. The content on external webpages is out of our control.\n\nWould you like to continue?")]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef OpenUrlWarningMessage;

    /// <summary>
    /// Deserializes the strings on first access and caches them in the static field; if loading
    /// returns null, each later access tries again.
    /// </summary>
    public static CommonLocalizedStrings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (CommonLocalizedStrings)JsonManager.GetJsonData(typeof(CommonLocalizedStrings));
            }

            return _instance;
        }
    }
}
