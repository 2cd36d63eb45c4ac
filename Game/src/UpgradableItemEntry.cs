/*
 * Defines a shop entry whose upgrade level is derived from which items in individualItems the
 * player already owns. GetLevelIndex is the core of it: Refresh, the purchase callback,
 * GetUpgradeValue and GetNextUpgradeCost all start from it, so the level is recomputed from
 * inventory on every call rather than stored. Refresh fills a pooled UI template through a
 * name-to-value replacement dictionary. A purchase buys the step at the current level index,
 * raises UpgradableItemPurchased, reports analytics and refreshes the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One upgrade step: the inventory item whose ownership marks it done, its description and price,
/// and the value GetUpgradeValue returns once it is the highest owned step.
/// </summary>
[Serializable]
public class UpgradableItemPartialEntry
{
	[DefaultNameField]
	[RequireType(typeof(Item))]
	public ManagedEntryRef item;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef descriptionEntry;
	
	public int baseCurrencyCost;
	public float upgradeValue = 1;
}

[Serializable]
public class UpgradableItemEntry : InGamePurchasableData
{
	[DefaultNameField]
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef headerEntry;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef fullyUpgradedDescriptionEntry;

	[RequireType(typeof(Texture2D))]
	public AssetManagerRef icon;

	/// <summary>
	/// Index 0 is the starting level and is never checked against inventory, so purchasable steps
	/// begin at index 1.
	/// </summary>
	public UpgradableItemPartialEntry[] individualItems = new UpgradableItemPartialEntry[0];
	
	public static event Action UpgradableItemPurchased;
	
	protected override Transform CreateIfValid()
	{
		return Pool.Instantiate(AssetManager.GetAsset<Transform>("UpgradeEntry"));
	}
	
	public override void Refresh(Transform t)
	{
		int levelIndex = GetLevelIndex();
		string descriptionText = "";
		string priceText = "";
		string moneyIcon = "";
		MUIButton.ButtonReplacementData buttonData = null;
		
		// When every step is owned, the price is blanked, the money icon is hidden and the button
		// gets a null callback.
		if(levelIndex == individualItems.Length)
		{
			priceText = "";
			moneyIcon = "mui_hide";
			
			descriptionText = Util.GetLocalizedString(fullyUpgradedDescriptionEntry);
			buttonData = new MUIButton.ButtonReplacementData(null, this);
		}
		else
		{
			descriptionText = Util.GetLocalizedString(individualItems[levelIndex].descriptionEntry);
			// N0 formats with group separators and no decimals in the current culture, so 1500
			// becomes 1,500 in an English culture, after a literal } prefix.
			priceText = "}" + individualItems[levelIndex].baseCurrencyCost.ToString("N0");
			moneyIcon = "mui_show";
			buttonData = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);
		}
		
		var dictionary = new Dictionary<string, object>();
		
		dictionary["icon"] = 		icon.name;
		dictionary["heading"] = 	headerEntry;
		dictionary["description"] =	descriptionText;
		dictionary["price"] = 		priceText;
		dictionary["button"] = 		buttonData;
		dictionary["money_icon"] = 	moneyIcon;
		
		// Sets one pip per purchasable step. With levelIndex 3, upgrade1 and upgrade2 show and
		// later pips hide, matching the two owned steps.
		for(int i = 1; i < individualItems.Length; ++i)
		{
			if(levelIndex > i)
			{
				dictionary["upgrade"+i] = 	"mui_show";
			}
			else
			{
				dictionary["upgrade"+i] = 	"mui_hide";
			}
		}
		
		Util.DoReplacements(t, dictionary);
	}

	public void PurchaseClickCallback(MUIElement element)
	{
		// Recomputed at click time so the purchase targets the step that is next right now.
		int levelIndex = GetLevelIndex();

		if(levelIndex < individualItems.Length)
		{
			if(InventoryManager.instance.AttemptPurchase(individualItems[levelIndex].baseCurrencyCost, 0, individualItems[levelIndex].item.id))
			{
				if(UpgradableItemPurchased != null)
				{
					UpgradableItemPurchased();
				}

				// newValue is the level after the purchase, normally levelIndex + 1, while price
				// still reads the step just bought.
				var newValue = GetLevelIndex();
				var price = individualItems[levelIndex].baseCurrencyCost.ToString("N0");
				var englishString 	= 	Util.GetEnglishString(headerEntry);
				var valueString =		"" + newValue + " ($" + price + ")";
				var fuseValue =			"($" + price + ")";
				string analyticsEvent = englishString + " " + valueString;
				
				AnalyticsManager.SessionStart();
				AnalyticsManager.GlobalEvent("ItemPurchase.Upgrade", analyticsEvent);
				AnalyticsManager.SessionEvent("ItemPurchase.Upgrade", analyticsEvent);
				AnalyticsManager.ReportSession();
				
				Analytics.FuseEvent("Item Purchase", "Upgrade", englishString + " " + newValue, fuseValue, 1d);
				AnalyticsManager.FuseParameter("ItemPurchase.Upgrade", analyticsEvent);
				
				// Only the purchase that completes the last step reports score 1 to this fixed
				// challenge id. SetScore clamps it to that challenge's requiredScore and ignores
				// an unchanged score.
				if(newValue == individualItems.Length)
				{
					ChallengeManager.instance.SetScore(111778434, 1);
				}
			}
			else
			{
				PurchaseFailure();
			}
			
			// Runs on both success and failure.
			ListEntryData.RefreshEntries(element);
		}
	}
	
	public float GetUpgradeValue()
	{
		// levelIndex - 1 is the highest owned step, or 0 when no step is owned. For example,
		// levelIndex 3 reads individualItems[2].
		int levelIndex = GetLevelIndex()-1;

		return individualItems[levelIndex].upgradeValue;
	}
	
	public int GetLevelIndex()
	{
		// Counts consecutive owned steps from index 1 and stops at the first missing one. For
		// example, four steps with 1 and 2 owned but 3 not gives 3, and all owned gives Length.
		// Owning step 3 without step 2 still gives 2.
		int levelIndex = 1;

		levelIndex = 1;
		for(; levelIndex < individualItems.Length; ++levelIndex)
		{
			var individualItem = individualItems[levelIndex];

			if(InventoryManager.instance.GetItemCount((int)individualItem.item) == 0)
			{
				break;
			}
		}

		return levelIndex;
	}
	
	// Get cost to upgrade a stat to next level
	public int GetNextUpgradeCost()
	{
		int levelIndex = GetLevelIndex();
	
		if(levelIndex < individualItems.Length)
		{
			return individualItems[levelIndex].baseCurrencyCost;
		}
		// Zero means fully upgraded.
		return 0;
	}
}

[Serializable]
public class UpgradableItemEntryData
{
	public UpgradableItemEntry[] entries;
}
