/*
 * Sells real-money products through Google Play in-app billing via the Prime31 plugin, then grants
 * the bought currency and items. Start waits for MasterObject to initialize, subscribes to the
 * plugin's events and calls init. When billing is supported, an inventory query records localized
 * prices and consumes owned purchases. A purchase sets state to PurchasingItem and calls
 * purchaseProduct. Success goes through optional server receipt verification, then consumption,
 * then PurchaseSuccessful; failures go to PurchaseFailed. Update animates the status dialog, and
 * the dialog callbacks return state to Idle and raise the static events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class PurchaseManager : MonoBehaviour
{
  /// <summary>
  /// Raised by BackToIdleCallback, so it fires whenever a success, failure or cancel dialog hands
  /// control back to Idle, before purchaseFailed or purchaseCanceled.
  /// </summary>
  public static event Action                  purchaseDone;
  /// <summary>
  /// Id of the dialog this class currently owns; -1 means none, which lets CloseDialog do nothing
  /// when called twice.
  /// </summary>
  private       int                           activeDialogId      = -1;
  /// <summary>
  /// Fraction added on top of granted currency in PurchaseSuccessful; 0.25 turns a 100 coin pack
  /// into 125.
  /// </summary>
  internal      float                         currencyBonus;
  /// <summary>
  /// Product id to localized price string from the last inventory query; a repeat query overwrites
  /// existing keys instead of adding duplicates.
  /// </summary>
  internal      Dictionary<string, string>    skuPriceInfo        = new Dictionary<string, string>();
  /// <summary>
  /// Purchase flow state; PurchaseItem only starts a store purchase from Idle or Failure, and
  /// PurchaseFailed and PurchaseCanceled only act while PurchasingItem.
  /// </summary>
  internal      PurchaseState                 state;
  /// <summary>
  /// Entry being bought; PurchaseSuccessful replaces it when a success arrives for a different
  /// product id.
  /// </summary>
  internal      RealCurrencyPurchaseEntry     item;
                                              
  internal static PurchaseManager             instance            { get { return Singleton<PurchaseManager>.instance; } }
  public static event Action                  purchaseSuceeded;
  public static event Action                  purchaseFailed;
  public static event Action                  purchaseCanceled;

  /// <summary>
  /// Number of dots shown after the status text, cycling 1, 2, 3, 0 in Update.
  /// </summary>
  private int                                 statusUpdateStep = 0;
  private const float                         statusUpdateTime = 0.8f;
  /// <summary>
  /// Seconds left until Update next refreshes the status dialog text.
  /// </summary>
  private float                               timer = 0;
  internal bool                               restoreMode;
  /// <summary>
  /// Previous state seen by Update, used only to log transitions.
  /// </summary>
  private PurchaseState                       lastState;
  /// <summary>
  /// True while a Play purchase is outstanding; RemoteSyncManager reads it to skip a resync when
  /// the app resumes during the purchase flow.
  /// </summary>
  public  static bool                         purchasing;
  /// <summary>
  /// Set only once the inventory query succeeds, not on the plugin's billing-supported event alone.
  /// </summary>
  public  static bool                         succeededBillingSupport;
  /// <summary>
  /// Set when any billing answer, good or bad, has arrived; together with the next flag it makes
  /// Update show the enable-billing dialog once.
  /// </summary>
  public  static bool                         checkedBillingSupport;
  public  static bool                         reportedBillingFailure;
  protected static bool                       debug = true;

  /// <summary>
  /// Runs as a coroutine; the remote sync subscription is made before the wait so a sync that
  /// completes meanwhile still reaches RemoteSyncCallback.
  /// </summary>
  protected virtual IEnumerator Start()
  {
    state = PurchaseState.Idle;

    RemoteSyncManager.RemoteSyncCallback += new Action(RemoteSyncCallback);
    // Yields a frame per loop, because the build settings read below (amazonIAP, the public key)
    // come from MasterObject.
    while (!MasterObject.initialized)
    {
      yield return 0;
    }

    // register for our billing related events
    if (MasterObject.build.amazonIAP == false)
    {
      Prime31.GoogleIABManager.purchaseSucceededEvent                     += PurchaseSuccessfulAndroid;
      Prime31.GoogleIABManager.purchaseFailedEvent                        += PurchaseFailedAndroid;

      Prime31.GoogleIABManager.billingSupportedEvent                      += PlayBillingSupportedEvent;
      Prime31.GoogleIABManager.billingNotSupportedEvent                   += PlayBillingNotSupportedEvent;
      Prime31.GoogleIABManager.queryInventorySucceededEvent               += PlayQueryInventorySucceededEvent;
      Prime31.GoogleIABManager.queryInventoryFailedEvent                  += PlayQueryInventoryFailedEvent;
      Prime31.GoogleIABManager.consumePurchaseSucceededEvent              += consumePurchaseSucceededEventAndroid;
      Prime31.GoogleIABManager.consumePurchaseFailedEvent                 += consumePurchaseFailedEventAndroid;
      // After init, the plugin reports billing support through the events above; the supported
      // handler starts the inventory query.
      Prime31.GoogleIAB.init(MasterObject.build.AndroidPublicKey);
    }
    else
    {
      // With amazonIAP set no handlers are registered, so the billing flags stay false and
      // PurchaseItem shows the enable-billing dialog.
      GeneratedPlugin.DebugLogError("to use AmazonIAP define USE_ANDROID_AMAZON_STOREKIT");
    }
  }

  /// <summary>
  /// Grants the stored item's items and currencies, without currencyBonus, then saves;
  /// productIdentifier is only logged, so item must already be set.
  /// </summary>
  internal void RestorePurchase(string productIdentifier)
  {
    if (debug)
    {
      GeneratedPlugin.DebugLog("purchased product: " + productIdentifier);
    }
    
    GeneratedPlugin.DebugLog("1");
    
    if (InventoryManager.instance != null)
    {
      GeneratedPlugin.DebugLog("InventoryManager.instance != null");
      if (item.items != null)
      {
        GeneratedPlugin.DebugLog("1a");
        // Called with two zeros and the entry's items, the same way PurchaseSuccessful grants
        // items.
        InventoryManager.instance.AttemptPurchase(0, 0, item.items);
        GeneratedPlugin.DebugLog("1b");
      }
      InventoryManager.instance.baseCurrency += item.baseCurrencyAmount;
      InventoryManager.instance.premiumCurrency += item.premiumCurrencyAmount;
    }

    GeneratedPlugin.DebugLog("2");
    SaveDataInterface.Save();
    GeneratedPlugin.DebugLog("3");
  }

  public void RestorePurchases()
  {
  }

  private void CloseDialog()
  {
    if (activeDialogId != -1)
    {
      DialogManager.instance.CloseDialog(activeDialogId);
      activeDialogId = -1;
    }
  }
  
  
  /// <summary>
  /// Chooses the production verifier for final builds and the dev verifier otherwise; an empty
  /// setting yields null, which makes PurchaseSuccessfulAndroid consume without verification.
  /// </summary>
  private string verifyReceiptServer
  {
    get
    {
      switch (GeneratedBuildData.instance.type)
      {
        case BuildMode.final:
          if (string.IsNullOrEmpty(MasterObject.build.receiptVerifierProd)) return null;
          else return MasterObject.build.receiptVerifierProd;
        default:
          if (string.IsNullOrEmpty(MasterObject.build.receiptVerifierDev)) return null;
          else return MasterObject.build.receiptVerifierDev;
      }
    }
  }


  /// <summary>
  /// Static entry points; they do nothing when no PurchaseManager instance exists.
  /// </summary>
  public static void Purchase(int id)
  {
    if (instance != null) instance.PurchaseItem(id);
  }
  
  public static void Purchase(RealCurrencyPurchaseEntry entry)
  {
    if (instance != null) instance.PurchaseItem(entry);
  }

  /// <summary>
  /// Scans the loaded RealCurrencyPurchaseData for the first entry with a matching id; no match
  /// only logs a warning.
  /// </summary>
  private void PurchaseItem(int id)
  {
    RealCurrencyPurchaseData data = (RealCurrencyPurchaseData)JsonManager.GetJsonData(typeof(RealCurrencyPurchaseData));

    if (data == null)
    {
      GeneratedPlugin.DebugLogError("unable to get RealCurrencyPurchaseData");
      return;
    }

    for (int i = 0; i < data.entries.Length; i++)
    {
      if (data.entries[i].id == id)
      {
        PurchaseItem(data.entries[i]);
        return;
      }
    }
    
    GeneratedPlugin.DebugLogWarning("Failed to find item to purchase with id " + id);
  }


  /// <summary>
  /// In the editor the store is skipped and the product is granted at once; on device a second
  /// purchase is refused unless state is Idle or Failure, and Failure is allowed so
  /// RetryPurchaseCallback can start again.
  /// </summary>
  protected virtual void PurchaseItem(RealCurrencyPurchaseEntry entry)
  {
    if (entry == null)
    {
      GeneratedPlugin.DebugLogError("PurchaseManager: Attempt to purchase item with null entry.");
      return;
    }
    
    this.item = entry;
    
    // currently for testing skip the store in play editor
    if (Application.isEditor)
    {
      state = PurchaseState.PurchasingItem;
      PurchaseSuccessful(item.ProductIdentifier);
    }
    else
    {
      if (debug)
      {
        GeneratedPlugin.DebugLog("PurchaseItem(): " + item.ProductIdentifier);
      }
      
      if (state != PurchaseState.Idle && state != PurchaseState.Failure)
      {
        GeneratedPlugin.DebugLogWarning("Unable to purchase item with Product Identifier: " + item.ProductIdentifier + " since we are already trying to purchase an item!");
      }
      else
      {
        if (succeededBillingSupport)
        {
          // Resets the dot animation so Update first rewrites the status text 0.8 seconds after
          // the dialog opens.
          timer = statusUpdateTime;
          statusUpdateStep = 0;
          
          string status = String.Empty;
          
          // Set before calling the plugin so failure callbacks, which check for PurchasingItem,
          // are not ignored.
          state = PurchaseState.PurchasingItem;

          if (MasterObject.build.amazonIAP == false)
          {
            purchasing = true;
            Prime31.GoogleIAB.purchaseProduct(item.ProductIdentifier, DeveloperPayload(item.ProductIdentifier));
          }
          
          status = Util.GetLocalizedString(CommonLocalizedStrings.instance.StatusPurchasingItemText);
          
          // Id kept so Update can animate this dialog and CloseDialog can close it when the result
          // arrives.
          activeDialogId = DialogManager.instance.DoStatusDialog(status);
        }
        else
        {
          // Billing not confirmed yet: state stays unchanged and only the enable-billing dialog is
          // shown.
          activeDialogId = DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessagePleaseEnableBilling), 
                                                                    Util.GetLocalizedString(CommonLocalizedStrings.instance.TitlePleaseEnableBilling), 
                                                                    null);
        }
      }
    }
  }
  
  public static bool CanPurchase()
  {
    return true;
  }

  /// <summary>
  /// Prefixes the product id with a fixed key; "coins_100" gives "devPaycoins_100".
  /// </summary>
  public string DeveloperPayload(string productId)
  {
    string key = "devPay";
    return key + productId;
  }

  


  /// <summary>
  /// Clears purchasing, then either verifies the order with the server or consumes directly; the
  /// grant only happens once consumption succeeds.
  /// </summary>
  protected virtual void PurchaseSuccessfulAndroid(Prime31.GooglePurchase purchase)
  {
    purchasing = false;
    // we can do validation here
    if (verifyReceiptServer != null)
    {
      StartCoroutine(VerifyPurchaseAndroid(verifyReceiptServer, purchase.productId, purchase.orderId));
    }
    else
    {
      Prime31.GoogleIAB.consumeProduct(purchase.productId);
    }
  }

  /// <summary>
  /// Consumption success is the point where currency is granted, through PurchaseSuccessful.
  /// </summary>
  private void consumePurchaseSucceededEventAndroid(Prime31.GooglePurchase purchase)
  {
    if (debug)
    {
      GeneratedPlugin.DebugLog("Google Consumption Succeeded " + purchase.productId);
    }
    PurchaseSuccessful(purchase.productId);
  }

  /// <summary>
  /// Routed to PurchaseFailed, which ignores it unless a purchase is in progress.
  /// </summary>
  private void consumePurchaseFailedEventAndroid(string error)
  {
    if (debug)
    {
      GeneratedPlugin.DebugLog("Google Consumption FAILED " + error);
    }
    PurchaseFailed(error);
  }

  /// <summary>
  /// Posts {orderId, productId} as ASCII JSON to the verifier and consumes or fails depending on
  /// the reply.
  /// </summary>
  IEnumerator VerifyPurchaseAndroid(string url, string productId, string orderId)
  {
    Hashtable json = new Hashtable();
    json["orderId"] = orderId;
    json["productId"] = productId;
    ASCIIEncoding encoding = new ASCIIEncoding();
    byte[] postData = encoding.GetBytes(MiniJSON.jsonEncode(json));
    Hashtable headers = new Hashtable();
    headers.Add("Content-Type", "application/json");
    WWW request = new WWW(url, postData, headers);
    yield return request;
    // Defaults to 200, so any error without a STATUS header, such as a dropped connection, is
    // handled as verified.
    int status = 200;
    // A header like "HTTP/1.1 403 Forbidden" maps to 403, "HTTP/1.1 500 ..." to 500; other error
    // codes keep 200.
    if (request.error != null && request.responseHeaders.ContainsKey("STATUS") == true)
    {
      if (request.responseHeaders["STATUS"].Contains("403"))
      {
        status = 403;
      }
      else if (request.responseHeaders["STATUS"].Contains("500"))
      {
        status = 500;
      }
    }

    switch (status)
    {
      case 200:
        // we should be verified so we can complete the purchase
        Prime31.GoogleIAB.consumeProduct(productId);
        if (debug)
        {
          GeneratedPlugin.DebugLog("Server 200 purchased product: " + productId);
        }
        yield break;
      // No consumption here, so PurchaseFailed runs and nothing is granted.
      case 403:
        // the server denied the receipt
        PurchaseFailed("Server Rejected Receipt");
        if (debug)
        {
          GeneratedPlugin.DebugLog("Server 403 failed: " + productId);
        }
        yield break;
      case 500:
        // server is down, the purchase still needs a consumption
        Prime31.GoogleIAB.consumeProduct(productId);
        if (debug)
        {
          GeneratedPlugin.DebugLog("Server 500 Server Down: " + productId);
        }
        yield break;
      default:
        Prime31.GoogleIAB.consumeProduct(productId);
        if (debug)
        {
          GeneratedPlugin.DebugLog("Default purchased product: " + productId);
        }
        yield break;
    }
  }

  /// <summary>
  /// Closes the status dialog, marks Success, resolves which entry was bought, grants currency with
  /// bonus, reports analytics, saves, then shows a success dialog; state stays Success until that
  /// dialog's button calls BackToIdleCallback, so new purchases are refused meanwhile.
  /// </summary>
  protected void PurchaseSuccessful(string productIdentifier)
  {
    if (debug)
    {
      GeneratedPlugin.DebugLog("purchased product: " + productIdentifier);
    }
    
    CloseDialog();
    
    AnalyticsManager.IncrementKey("IAP");
    
    state = PurchaseState.Success;
    
    if (this.item == null || this.item.ProductIdentifier != productIdentifier)
    {
      // after a restore we don't know which transaction this callback is for,
      // so we look the product up in the list of entries
      GeneratedPlugin.DebugLog("looking up product id in list " + productIdentifier);
      bool found = false;
      // Linear scan of all managed purchase entries; the first entry with the same product id
      // wins.
      foreach (ManagedEntry entry in JsonManager.ManagedEntriesDictionary[typeof(RealCurrencyPurchaseEntry)].Values)
      {
        RealCurrencyPurchaseEntry rcpEntry = (RealCurrencyPurchaseEntry)entry;

        if (rcpEntry.ProductIdentifier == productIdentifier)
        {
          this.item = rcpEntry;
          found = true;
          break;
        }
      }

      // When nothing matches, item keeps its previous value and the grant below uses it.
      if (found == false)
      {
        Debug.LogError("failed to get item " + productIdentifier);
      }
    }
    
    // Bonus is rounded with Mathf.RoundToInt, which rounds halves to even: 100 with 0.15 gives
    // 115, 5 with 0.5 gives 5 + 2 = 7.
    int currency = item.baseCurrencyAmount + Mathf.RoundToInt(item.baseCurrencyAmount * currencyBonus);
    int premiumCurrency = item.premiumCurrencyAmount + Mathf.RoundToInt(item.premiumCurrencyAmount * currencyBonus);
    
    if (InventoryManager.instance != null)
    {
      if (item.items != null)
      {
        InventoryManager.instance.AttemptPurchase(0, 0, item.items);
      }
      InventoryManager.instance.baseCurrency += currency;
      InventoryManager.instance.premiumCurrency += premiumCurrency;
    }

    // analytics
    string productName = item.displayName;
    
    // Both sections append to the same string, so the premium event also carries the base part:
    // "Pack (C100 +20%)" and then "Pack (C100 +20%) (G10 +20%)".
    if (item.baseCurrencyAmount > 0)
    {
      productName += " (C" + item.baseCurrencyAmount;
      if (currencyBonus > 0f)
      {
        productName += " +" + (currencyBonus * 100f).ToString("N0") + "%";
      }
      productName += ")";
      
      Analytics.FuseEvent("IAP", "Base Currency", productName, "Successful", 1);
    }
    
    if (item.premiumCurrencyAmount > 0)
    {
      productName += " (G" + item.premiumCurrencyAmount;
      if (currencyBonus > 0f)
      {
        productName += " +" + (currencyBonus * 100f).ToString("N0") + "%";
      }
      productName += ")";
      
      Analytics.FuseEvent("IAP", "Premium Currency", productName, "Successful", 1);
    }
    
    // The session calls use the final productName, which includes both currency sections.
    AnalyticsManager.SessionStart();
    AnalyticsManager.GlobalEvent("IAP.Successful", productName);
    AnalyticsManager.SessionEvent("IAP.Successful", productName);
    AnalyticsManager.ReportSession();
    
    // Saved before the dialog so the grant persists even if the dialog is never dismissed.
    SaveDataInterface.Save();
    DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageSuccessfulPurchase) + " " + Util.GetLocalizedString(item.headingEntry) + "!",
                                             Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleSuccessfulPurchase),
                                             BackToIdleCallback);
    
    // other indicators of purchase success
    if (purchaseSuceeded != null)
    {
      purchaseSuceeded();
    }
  }

  /// <summary>
  /// Returns to Idle first, so purchaseDone fires before purchaseCanceled.
  /// </summary>
  private void CanceledCallback(MUIElement element)
  {
    BackToIdleCallback(element);

    if (purchaseCanceled != null)
    {
      purchaseCanceled();
    }
  }

  /// <summary>
  /// Shared by all result dialogs; resetting to Idle is what lets the next PurchaseItem call
  /// through.
  /// </summary>
  private void BackToIdleCallback(MUIElement element)
  {
    state = PurchaseState.Idle;

    if (purchaseDone != null)
    {
      purchaseDone();
    }
  }

  /// <summary>
  /// Returns to Idle first, so purchaseDone fires before purchaseFailed.
  /// </summary>
  private void FailedCallback(MUIElement element)
  {
    BackToIdleCallback(element);

    if (purchaseFailed != null)
    {
      purchaseFailed();
    }
  }

  /// <summary>
  /// Forgets the failure dialog id so the status dialog opened by PurchaseItem takes its place; the
  /// Failure state lets the retry pass the state check.
  /// </summary>
  private void RetryPurchaseCallback(MUIElement element)
  {
    activeDialogId = -1;
    PurchaseItem(item);
  }
  
  /// <summary>
  /// The numeric error code is not used; only the message reaches PurchaseFailed.
  /// </summary>
  private void PurchaseFailedAndroid(string error, int errNum)
  {
    purchasing = false;
    PurchaseFailed(error);
  }

  /// <summary>
  /// Acts only while PurchasingItem, so a failure arriving after success, a cancel or an earlier
  /// failure just logs.
  /// </summary>
  protected void PurchaseFailed(string error)
  {
    if (debug)
    {
      GeneratedPlugin.DebugLog("purchase failed with error: " + error);
    }
    
    // tell our user of the error

    if (state == PurchaseState.PurchasingItem)
    {
      state = PurchaseState.Failure;
      
      if (item != null && MasterObject.build.amazonIAP == false)
      {
        // The retry dialog is opened first, then CloseDialog closes the status dialog still held
        // in activeDialogId, and only then is the id replaced; assigning first would make
        // CloseDialog close the new dialog.
        int diagId = DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageFailedToPurchase),
                                                              Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleFailedToPurchase),
                                                              RetryPurchaseCallback, Util.GetLocalizedString(CommonLocalizedStrings.instance.Retry),
                                                              FailedCallback, Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel));
        
        CloseDialog();
        activeDialogId = diagId;
      }
      else
      {
        // can't retry if we don't have the item :(
        CloseDialog();
        // No dialog is left to call BackToIdleCallback, so state remains Failure, which
        // PurchaseItem still accepts.
        activeDialogId = -1;
      }
      
      AnalyticsManager.GlobalEvent("IAP.FailedToPurchaseItem", error);

      // Android specific errors
      if (string.IsNullOrEmpty(error) == false && error.Contains("Null data in IAB result"))
      {
        AnalyticsManager.GlobalEvent("IAP.ANDROID_NULL_DATA", error);
      }

      if (string.IsNullOrEmpty(error) == false && error.Contains("you have attempted to purchase an item that has already been purchased."))
      {
        AnalyticsManager.GlobalEvent("IAP.ANDROID_ALREADY_PURCHASED", error);
      }
    }
  }

  /// <summary>
  /// Mirrors PurchaseFailed for a cancel: only while PurchasingItem, it swaps the status dialog for
  /// a cancel dialog whose button returns to Idle and raises purchaseCanceled.
  /// </summary>
  private void PurchaseCanceled(string error)
  {
    if (debug)
    {
      GeneratedPlugin.DebugLog("purchase canceled with error: " + error);
    }
    
    // tell our user of the error
    if (state == PurchaseState.PurchasingItem)
    {
      state = PurchaseState.Canceled;
      
      AnalyticsManager.GlobalEvent("IAP.Canceled", error);
      
      int diagId = DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessagePurchaseCancelled),
                                                            Util.GetLocalizedString(CommonLocalizedStrings.instance.TitlePurchaseCancelled),
                                                            CanceledCallback);
      
      CloseDialog();
      activeDialogId = diagId;
    }
  }

  private void restoreTransactionsFailed(string error)
  {
    GeneratedPlugin.DebugLog("restoreTransactionsFailed: " + error);
  }
  
  private void restoreTransactionsFinished()
  {
    GeneratedPlugin.DebugLog("restoreTransactionsFinished");
  }

  /// <summary>
  /// Collects the product ids of every purchase entry with a non-empty id and asks the plugin for
  /// inventory; the answer arrives at PlayQueryInventorySucceededEvent or
  /// PlayQueryInventoryFailedEvent.
  /// </summary>
  public void PlayBillingSupportedEvent()
  {
    // need to send in the product IDs for product details
    List<string> items = new List<string>();
    
    foreach (ManagedEntry entry in JsonManager.ManagedEntriesDictionary[typeof(RealCurrencyPurchaseEntry)].Values)
    {
      RealCurrencyPurchaseEntry purchaseEntry = (RealCurrencyPurchaseEntry)entry;

      if (string.IsNullOrEmpty(purchaseEntry.ProductIdentifier) == false)
      {
        items.Add(purchaseEntry.ProductIdentifier);
      }
    }
    
    Prime31.GoogleIAB.queryInventory(items.ToArray());
  }

  /// <summary>
  /// Called when billing is not supported on this device.
  /// </summary>
  /// <param name="message">Message.</param>
  public void PlayBillingNotSupportedEvent(string message)
  {
    // Marks the check as done and failed, so Update shows the enable-billing dialog on its next
    // frame.
    GeneratedPlugin.DebugLogError("billing not supported " + message);
    checkedBillingSupport = true;
    succeededBillingSupport = false;
  }
  
  /// <summary>
  /// Stores the localized prices of the products and consumes any owned purchases.
  /// </summary>
  private void PlayQueryInventorySucceededEvent(List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> skus)
  {
    // A successful query is what enables PurchaseItem to reach the store.
    checkedBillingSupport = true;
    succeededBillingSupport = true;

    foreach (Prime31.GoogleSkuInfo skuInfo in skus)
    {
      // Updates existing keys and adds new ones.
      if (skuPriceInfo.ContainsKey(skuInfo.productId))
      {
        skuPriceInfo[skuInfo.productId] = skuInfo.price;
      }
      else
      {
        skuPriceInfo.Add(skuInfo.productId, skuInfo.price);
      }
    }

    SetupLocalizedCurrencyPrices(skuPriceInfo);

    List<string> restorePurchases = new List<string>();
    foreach (Prime31.GooglePurchase purchase in purchases)
    {
      restorePurchases.Add(purchase.productId);
    }

    // Any consumption success event this triggers goes to PurchaseSuccessful, which finds the
    // entry by product id when it differs from item.
    Prime31.GoogleIAB.consumeProducts(restorePurchases.ToArray());
  }
  
  /// <summary>
  /// Treated the same as billing not supported.
  /// </summary>
  private void PlayQueryInventoryFailedEvent(string error)
  {
    GeneratedPlugin.DebugLogError("queryInventoryFailedEvent: " + error);
    checkedBillingSupport = true;
    succeededBillingSupport = false;
  }


      
  /// <summary>
  /// Copies each known price onto every entry with the same product id; entries with no price in
  /// the dictionary keep their previous localizedCurrencyString.
  /// </summary>
  private void SetupLocalizedCurrencyPrices(Dictionary<string, string> priceInfo)
  {
    foreach (ManagedEntry entry in JsonManager.ManagedEntriesDictionary[typeof(RealCurrencyPurchaseEntry)].Values)
    {
      RealCurrencyPurchaseEntry purchase = (RealCurrencyPurchaseEntry)entry;

      if (string.IsNullOrEmpty(purchase.ProductIdentifier) == false)
      {
        foreach (KeyValuePair<string, string> keyPair in priceInfo)
        {
          if (purchase.ProductIdentifier == keyPair.Key)
          {
            GeneratedPlugin.DebugLog("SetupLocalizedCurrencyPrices for " + keyPair.Key + " = " + keyPair.Value);
            purchase.localizedCurrencyString = keyPair.Value;
          }
        }
      }
    }
  }


  /// <summary>
  /// After remote data is applied, resets to Idle and re-queries inventory so prices reach the
  /// reloaded entries; skipped while a purchase or info fetch is running so it does not cut into
  /// that flow.
  /// </summary>
  void RemoteSyncCallback()
  {
    if (state != PurchaseState.PurchasingItem && state != PurchaseState.GettingProductInfo)
    {
      state = PurchaseState.Idle;
      
      PlayBillingSupportedEvent();
    }
  }


  public void Update()
  {
    if( lastState != state )
    {
      GeneratedPlugin.DebugLog( "Purchase Transition: " + lastState + " => " + state );
      lastState = state;
    }

    if (state == PurchaseState.GettingProductInfo || state == PurchaseState.PurchasingItem)
    {
      timer -= Time.deltaTime;
      if (timer <= 0)
      {
        // With 0.8 s per step the text shows 1, 2, 3 then 0 dots, repeating every 3.2 seconds.
        statusUpdateStep++;
        
        if (statusUpdateStep > 3)
        {
          statusUpdateStep = 0;
        }
        
        string dots = string.Empty;
        for (int i = 0; i < statusUpdateStep; i++)
        {
          dots += ". ";
        }
        
        if (state == PurchaseState.PurchasingItem)
        {
          DialogManager.instance.UpdateDialogData(activeDialogId, "message", Util.GetLocalizedString(CommonLocalizedStrings.instance.StatusPurchasingItemText) + dots);
        }
        else
        {
          DialogManager.instance.UpdateDialogData(activeDialogId, "message", Util.GetLocalizedString(CommonLocalizedStrings.instance.StatusGettingInfoText) + dots);
        }
        
        timer = statusUpdateTime;
      }
    }

    // reportedBillingFailure is static and never reset here, so the dialog appears at most once
    // per run.
    if (checkedBillingSupport == true && succeededBillingSupport == false && reportedBillingFailure == false)
    {
      DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessagePleaseEnableBilling), Util.GetLocalizedString(CommonLocalizedStrings.instance.TitlePleaseEnableBilling), null);
      reportedBillingFailure = true;
    }
  }
}
