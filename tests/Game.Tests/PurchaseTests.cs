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
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		using System.Net.HttpListener verifier = new System.Net.HttpListener();
		verifier.Prefixes.Add("http://127.0.0.1:" + port + "/");
		verifier.Start();
		verifier.BeginGetContext(result => { var context = verifier.EndGetContext(result); context.Response.StatusCode = 403; context.Response.Close(); }, null);
		MasterObject.build.receiptVerifierDev = "http://127.0.0.1:" + port + "/verify";
		int gold = InventoryManager.instance.premiumCurrency;

		Prime31.GoogleIAB.testStoreAnswersPaid = true;
		PurchaseManager.Purchase(Util.ReferenceToUint("gold_pack"));
		for (int i = 0; i < 500 && !DialogManager.instance.IsDialogActive(); i++)
		{
			GameHost.RunFrames(1);
			System.Threading.Thread.Sleep(5);
		}

		Assert.True(DialogManager.instance.IsDialogActive());
		Assert.Equal(gold, InventoryManager.instance.premiumCurrency);
	}
}
