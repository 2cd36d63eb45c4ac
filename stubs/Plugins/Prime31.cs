// Stand-in for the Prime31 Google billing and Facebook plug-ins. Billing is not rebuilt and answers
// unpaid: a purchase ends, a frame later, in purchaseFailedEvent and the inventory holds no
// purchases. Only test code may set the store to paid (GoogleIAB.testStoreAnswersPaid). Facebook
// does nothing and logs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string orderId;
		public string developerPayload;
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
	}

	public static class GoogleIABManager
	{
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void Supported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void Purchased(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
		internal static void Inventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
		internal static void Consumed(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	public static class GoogleIAB
	{
		// Set by test code only: the store then grants what is bought.
		public static bool testStoreAnswersPaid;
		static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
		static int orders;

		/// <summary>
		/// Raises billingSupportedEvent at once and ignores the key; on a device the plug-in
		/// answers later, from Google Play, with billingSupportedEvent or billingNotSupportedEvent.
		/// </summary>
		public static void init(string publicKey) { GoogleIABManager.Supported(); }

		// The store answers a purchase in a later frame, once the player has left its screen.
		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (answers == null)
			{
				answers = new GameObject("GoogleIABManager").AddComponent<StoreAnswers>();
				UnityEngine.Object.DontDestroyOnLoad(answers.gameObject);
			}
			bool paid = testStoreAnswersPaid;
			answers.pending.Add(() =>
			{
				if (!paid)
				{
					Debug.Log("billing stand-in: " + sku + " not paid");
					GoogleIABManager.PurchaseFailed("User canceled", 1);
					return;
				}
				GooglePurchase p = new GooglePurchase { productId = sku, orderId = "order." + (++orders), developerPayload = developerPayload };
				owned.Add(p);
				GoogleIABManager.Purchased(p);
			});
		}

		static StoreAnswers answers;

		class StoreAnswers : MonoBehaviour
		{
			internal readonly List<Action> pending = new List<Action>();

			void Update()
			{
				Action[] due = pending.ToArray();
				pending.Clear();
				foreach (Action answer in due)
					answer();
			}
		}

		/// <summary>
		/// Answers within the same call, where the plug-in reports the consumption from the store
		/// in a later callback.
		/// </summary>
		public static void consumeProduct(string sku)
		{
			GooglePurchase p = owned.FirstOrDefault(o => o.productId == sku);
			if (p == null)
			{
				GoogleIABManager.ConsumeFailed("not owned: " + sku);
				return;
			}
			owned.Remove(p);
			GoogleIABManager.Consumed(p);
		}

		public static void consumeProducts(string[] skus)
		{
			foreach (string sku in skus)
				consumeProduct(sku);
		}

		public static void queryInventory(string[] skus)
		{
			// The SKU details list is always empty; the real plug-in returns store details, such
			// as the price, for each requested SKU.
			GoogleIABManager.Inventory(owned.Where(p => skus.Contains(p.productId)).ToList(), new List<GoogleSkuInfo>());
		}
	}

	public static class FacebookAndroid
	{
		public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl) { Debug.Log("Facebook stand-in: app invite " + appLinkUrl); }
	}
}
