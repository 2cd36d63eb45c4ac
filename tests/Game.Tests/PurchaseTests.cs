/*
 * Buys a real-money gold pack through PurchaseManager against the test store, whose answer follows
 * Prime31.GoogleIAB.testStoreAnswersPaid. An unpaid answer grants nothing and a paid one adds the
 * pack's 50 gold once. A verifier that refuses the receipt keeps a paid purchase from granting
 * gold and leaves a dialog up. The flag is reset in finally so later tests meet an unpaid store.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	[Fact]
	public void RealMoneyPurchaseGrantsNothingUnpaidAndTheGoldOnceWhenPaid()
	{
		TestData.Boot();
		int pack = Util.ReferenceToUint("gold_pack");
		int gold = InventoryManager.instance.premiumCurrency;

		PurchaseManager.Purchase(pack);
		GameHost.RunFrames(2);
		Assert.Equal(gold, InventoryManager.instance.premiumCurrency);

		Prime31.GoogleIAB.testStoreAnswersPaid = true;
		try
		{
			PurchaseManager.Purchase(pack);
			GameHost.RunFrames(2);
		}
		finally
		{
			Prime31.GoogleIAB.testStoreAnswersPaid = false;
		}
		Assert.Equal(gold + 50, InventoryManager.instance.premiumCurrency);
	}

	[Fact]
	public void PaidPurchaseWhoseReceiptTheVerifierRefusesGrantsNothing()
	{
		TestData.Boot();
		using LocalServer verifier = new LocalServer(LocalServer.FreePort(), path => new System.Collections.Generic.KeyValuePair<int, byte[]>(403, new byte[0]));
		// The verifier answers every path with 403 and an empty body; the build's dev verifier
		// address points at its verify path.
		MasterObject.build.receiptVerifierDev = verifier.url + "verify";
		int gold = InventoryManager.instance.premiumCurrency;

		Prime31.GoogleIAB.testStoreAnswersPaid = true;
		PurchaseManager.Purchase(Util.ReferenceToUint("gold_pack"));
		// The verifier answers over a real socket, so frames alone may not bring the result: each
		// of up to 500 frames also waits 5 ms for the dialog.
		for (int i = 0; i < 500 && !DialogManager.instance.IsDialogActive(); i++)
		{
			GameHost.RunFrames(1);
			System.Threading.Thread.Sleep(5);
		}

		Assert.True(DialogManager.instance.IsDialogActive());
		Assert.Equal(gold, InventoryManager.instance.premiumCurrency);
	}
}
