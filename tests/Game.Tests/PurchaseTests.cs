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
}
