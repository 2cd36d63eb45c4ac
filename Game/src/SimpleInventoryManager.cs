/*
 * Keeps the player's two currencies and item counts in save-data entries and answers shop and
 * upgrade queries against item tables held by JsonManager. Currencies are integer entries whose
 * setters raise CurrencyUpdated; the inventory is one string of colon-separated id and count
 * pairs, which the nested accessor parses into a dictionary and writes back when disposed.
 * AttemptPurchase charges currencies, adds listed items and saves; other lookups read definitions
 * from JsonManager.ManagedEntriesDictionary and return 0 or null when an item is not found.
 */
using System;
using System.Collections.Generic;

public class SimpleInventoryManager : InventoryManager
{
	private SaveDataInterface.DataEntry _baseCurrency;
	private SaveDataInterface.DataEntry _premiumCurrency;
	private SaveDataInterface.DataEntry _inventory;
    /// <summary>
    /// Raised by each currency setter and again after a successful purchase, so listeners can hear
    /// it several times for one purchase.
    /// </summary>
    public static event System.Action CurrencyUpdated;

    internal override int baseCurrency
    {
        get { return (int)(_baseCurrency.Get()); }
		set
		{
			_baseCurrency.Set(value);
            if (CurrencyUpdated != null) CurrencyUpdated();
		}
	}
    internal override int premiumCurrency
    {
        get { return (int)(_premiumCurrency.Get()); }
		set
		{
			_premiumCurrency.Set(value);
            if (CurrencyUpdated != null) CurrencyUpdated();
		}
	}
	/// <summary>
	/// Meant for a using block: the constructor parses the stored string and Dispose writes it
	/// back, so even a read-only use rewrites the entry.
	/// </summary>
	private class InventoryAccesor : IDisposable
	{
        private SaveDataInterface.DataEntry entry;
        private System.Collections.Generic.Dictionary<int, int> inventoryDict;

        public InventoryAccesor(SaveDataInterface.DataEntry entryIn)
        {
            entry = entryIn;
            inventoryDict = StringToDictionary((string)entry.Get());
		}
		public void Dispose()
        {
            entry.Set(DictionaryToString(inventoryDict));
		}
		public void Set(int key, int value)
        {
            inventoryDict[key] = value;
		}

		public int Get(int key)
        {
            // Throws KeyNotFoundException for an unknown key, so callers test HasItem first.
            return inventoryDict[key];
		}

		public bool HasItem(int key)
		{
			return inventoryDict.ContainsKey(key);
		}

		/// <summary>
		/// Counts distinct owned item ids whose equippable definition has the given slot, not their
		/// quantities: three of one helmet and one of another give 2.
		/// </summary>
		public int GetNumberOfItemsForSlot(int slot)
		{
			int itemCount = 0;
			foreach(System.Collections.Generic.KeyValuePair<int, int> kvp in inventoryDict)
			{
				int key = kvp.Key;
				if(JsonManager.ManagedEntriesDictionary[typeof(EquippableItem)].ContainsKey(key))
				{
					EquippableItem equippableEntry = JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)][key] as EquippableItem; 
					if(equippableEntry != null && equippableEntry.slot == (ManagedEntryRef)slot)
					{
						itemCount++;
					}
				}
			}

			return itemCount;
		}
    }

	void AddItemListing(ItemListing[] items)
	{
        using(InventoryAccesor accesor = new InventoryAccesor(_inventory))
		{
			foreach(ItemListing item in items)
			{
				// Adds to an existing count or starts a new one; every change is written back
				// once, when the using block disposes the accessor.
				if(accesor.HasItem((int)item.id))
					accesor.Set((int)item.id, accesor.Get((int)item.id)+item.numberOfItems);
				else
                    accesor.Set((int)item.id, item.numberOfItems);
			}
		}
	}

	/// <summary>
	/// Each currency is checked on its own: a nonzero cost the player can afford is deducted and
	/// the items are added. Example: base cost 50 with 120 held leaves 70 and returns true; with 30
	/// held nothing changes and it returns false. If both costs are nonzero and affordable, both
	/// branches run and the items are added twice; if only one is affordable, that one is still
	/// charged and the result is true. With both costs zero the items are added for free.
	/// </summary>
	internal override bool AttemptPurchase(int baseCurrencyCost, int premiumCurrencyCost, ItemListing[] items, bool addItem)
	{
		bool anyPurchaseMade = false;

        if(baseCurrencyCost != 0 && baseCurrencyCost <= baseCurrency)
		{
            AnalyticsManager.IncrementKey("InGameCurrencyPurchase");
			baseCurrency -= baseCurrencyCost;
			if(addItem)
			{
				AddItemListing(items);
			}
			anyPurchaseMade = true;
		}
        if (premiumCurrencyCost != 0 && premiumCurrencyCost <= premiumCurrency)
		{
			premiumCurrency -= premiumCurrencyCost;
			if(addItem)
			{
				AddItemListing(items);
			}
			anyPurchaseMade = true;
		}
		if(baseCurrencyCost == 0 && premiumCurrencyCost == 0)
		{
			if(addItem)
			{
				AddItemListing(items);
			}
			anyPurchaseMade = true;
		}
		// A successful purchase notifies listeners and persists save data straight away.
		if(anyPurchaseMade)
		{
            if (CurrencyUpdated != null) CurrencyUpdated();
			SaveDataInterface.Save();
		}
		return anyPurchaseMade;
	}

	internal override int GetItemCount(int item)
	{
        using (InventoryAccesor accesor = new InventoryAccesor(_inventory))
		{
            // Returning inside the using block still runs Dispose, so the entry is rewritten
            // before the count is returned.
            if(accesor.HasItem(item))
                return accesor.Get(item);
		}
		return 0;
	}

	internal override int GetNumberOfItemsForSlot(int slot)
	{
        using(InventoryAccesor accesor = new InventoryAccesor(_inventory))
		{
			return accesor.GetNumberOfItemsForSlot(slot);
		}
	}

	internal override int GetCountItemCost(int item)
	{
		if(JsonManager.ManagedEntriesDictionary[typeof(PurchasableCountEntry)].ContainsKey(item))
		{
			PurchasableCountEntry purchasableCountEntry = JsonManager.ManagedEntriesDictionary[typeof(PurchasableCountEntry)][item] as PurchasableCountEntry; 
			if(purchasableCountEntry != null)
			{
				return purchasableCountEntry.baseCurrencyCost;
			}
		}
		
		return 0;
	}

	internal override int GetUpgradableItemLevel(int item)
	{
		if(JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)].ContainsKey(item))
		{
			UpgradableItemEntry upgradableItemEntry = JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)][item] as UpgradableItemEntry; 
			if(upgradableItemEntry != null)
			{
				return upgradableItemEntry.GetLevelIndex();
			}
		}
		
		return 0;
	}

	internal override UpgradableItemEntry GetUpgradableItemEntry(int item)
	{
		if(JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)].ContainsKey(item))
		{
			UpgradableItemEntry upgradableItemEntry = JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)][item] as UpgradableItemEntry; 
			if(upgradableItemEntry != null)
				return upgradableItemEntry;
		}

		return null;
	}

	internal override int GetMinimumItemLevel()
	{
		// 100 is a sentinel: with no upgradable entries, or none below level 100, the result is 0.
		// Example: levels 3, 1 and 5 give 1.
		int min = 100;
		foreach (ManagedEntry me in JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)].Values)
        {
			UpgradableItemEntry upgradableItemEntry = me as UpgradableItemEntry; 
			if(upgradableItemEntry != null && upgradableItemEntry.GetLevelIndex() < min)
            {
				min = upgradableItemEntry.GetLevelIndex();
			}
		}
		if(min == 100)
			return 0;
		return min;
	}

	internal override int GetNextUpgradeCost(int item)
	{
		if(JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)].ContainsKey(item))
		{
			UpgradableItemEntry upgradableItemEntry = JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)][item] as UpgradableItemEntry; 
			if(upgradableItemEntry != null)
			{
				return upgradableItemEntry.GetNextUpgradeCost();
			}
		}
		
		return 0;
	}

	internal override ManagedEntry GetItem(int item)
	{
		using(InventoryAccesor accesor = new InventoryAccesor(_inventory))
		{
			// Null unless the item is both owned and defined in the ManagedEntry table.
			if(!accesor.HasItem(item))
				return null;
			if (JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)].ContainsKey(item))
			{
				return JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)][item];
			}
		}
		
		return null;
	}

	internal override void SetItemCount(int item, int count)
	{
		using(InventoryAccesor accesor = new InventoryAccesor(_inventory))
		{
			accesor.Set(item, count);
		}
	}
	
	internal override void AddItems(int item, int count)
	{
		// Opens the inventory twice in turn: once to read the current count, then again to write
		// the sum.
		SetItemCount(item, GetItemCount(item) + count);
	}

	/// <summary>
	/// Writes each pair as key:value: with a trailing colon, e.g. {5:2, 7:1} becomes "5:2:7:1:"; an
	/// empty dictionary gives an empty string.
	/// </summary>
	public static string DictionaryToString(Dictionary<int, int> d)
	{
		string s = string.Empty;
		foreach (KeyValuePair<int, int> pair in d)
		{
			s += pair.Key;
			s += ":";
			s += pair.Value;
			s += ":";
		}
		return s;
	}
	
	public static Dictionary<int, int> StringToDictionary(string s)
	{
		// Empty pieces, including the one after the trailing colon, are dropped so pieces pair up
		// as id then count; an odd number of pieces, a non-number or a repeated id makes this
		// throw.
		string[] split1 = s.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
		Dictionary<int, int> d = new Dictionary<int, int>();
        for (int i = 0; i < split1.Length; i += 2 )
		{
			d.Add(int.Parse(split1[i]), int.Parse(split1[i+1]));
		}
		return d;
	}

	public override void AddDefaults()
	{
		base.AddDefaults();
		int baseCurrencyValue = 0;
        int premiumCurrencyValue = 0;
        // The inventory entry is built directly under the "inventory" key, and GetDefaultInventory
        // also returns the starting amounts that become the two currency defaults.
        _inventory = new SaveDataInterface.DataEntry(DictionaryToString(GetDefaultInventory(out baseCurrencyValue, out premiumCurrencyValue)), "inventory");
		_baseCurrency = AddDictionaryValue("baseCurrency", baseCurrencyValue);
		_premiumCurrency = AddDictionaryValue("premiumCurrency", premiumCurrencyValue);
	}

	public override void Load()
	{
		base.Load();
	}

	public override void Save()
	{
		base.Save();
	}
}
