/*
 * Base for the game's inventory: a concrete subclass supplies item counts, currencies, upgrades
 * and purchasing. The single-item purchase overloads put the item into a shared one-entry listing
 * and pass it to the abstract array overload, and addItem defaults to true. GetDefaultInventory
 * merges the equipment defaults with the JSON inventory defaults and returns the starting
 * currencies through out parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InventoryManager : Saveable {
    internal static InventoryManager instance //accessor for instance
    {
        get {
            return Singleton<InventoryManager>.instance;
        }
    }

    /// <summary>
    /// Shared buffer reused by every single-item purchase, with its id overwritten on each call, so
    /// the array overload's implementation must not keep the array after it returns.
    /// </summary>
    private ItemListing[] singleListing = new ItemListing[1] { new ItemListing(0, 1) };
    internal bool AttemptPurchase(int baseCurrencyCost, int premiumCurrencyCost, int item) {
        return AttemptPurchase(baseCurrencyCost, premiumCurrencyCost, item, true);
    }

    internal bool AttemptPurchase(int baseCurrencyCost, int premiumCurrencyCost, int item, bool addItem) {
        singleListing[0].id = item;
        return AttemptPurchase(baseCurrencyCost, premiumCurrencyCost, singleListing, addItem);
    }

    internal bool AttemptPurchase(int baseCurrencyCost, int premiumCurrencyCost, ItemListing[] items) {
        return AttemptPurchase(baseCurrencyCost, premiumCurrencyCost, items, true);
    }

    internal abstract bool AttemptPurchase(int baseCurrencyCost, int premiumCurrencyCost, ItemListing[] items, bool addItem);

    internal abstract int GetCountItemCost(int item);

    internal abstract int GetItemCount(int item);

    internal abstract int GetNumberOfItemsForSlot(int slot);

    internal abstract void SetItemCount(int item, int count);

    internal abstract void AddItems(int item, int count);

    internal abstract int baseCurrency { get; set; }
    internal abstract int premiumCurrency { get; set; }

    internal abstract UpgradableItemEntry GetUpgradableItemEntry(int item);
    internal abstract int GetUpgradableItemLevel(int item);
    internal abstract int GetNextUpgradeCost(int id);
    internal abstract int GetMinimumItemLevel();
    internal abstract ManagedEntry GetItem(int item);

    protected static Dictionary<int, int> GetDefaultInventory(out int outBaseCurrency, out int outPremiumCurrency) {
        Dictionary<int, int> defaultInventory = new Dictionary<int, int>();

        //first read in default equipment and assign those to the slots
        if(EquipmentManager.instance != null) {
            Dictionary<int, int> defaultEquipment = EquipmentManager.instance.GetDefaultInventory();
            foreach(var equipment in defaultEquipment) {
                defaultInventory.Add(equipment.Key, equipment.Value);
            }
        }

        //then read in defaults in the json for the inventory data - this will prevent defaults set here from overriding equipment manager things
        InventoryData defaultInvetoryData = (InventoryData)JsonManager.GetJsonData(typeof(InventoryData));
        if (defaultInvetoryData != null) {
            var defaultItems = defaultInvetoryData.defaultItems;
            foreach (var item in defaultItems) {
                // Equipment entries win: if equipment gives item 7 a count of 1 and the JSON lists
                // item 7 with 3, the result keeps 1.
                if(!defaultInventory.ContainsKey(item.id)) {
                    defaultInventory.Add(item.id, item.numberOfItems);
                }
            }

            outBaseCurrency = defaultInvetoryData.defaultBaseCurrency;
            outPremiumCurrency = defaultInvetoryData.defaultPremiumCurrency;
        } else {
            // Missing inventory JSON gives zero of both currencies and a warning, and the result
            // holds only the equipment defaults.
            outBaseCurrency = 0;
            outPremiumCurrency = 0;
            GeneratedPlugin.DebugLogWarning("default inventory data isn't defined in - you should create an InventoryDataWrapper json file and put your default inventory there");
        }
        return defaultInventory;
    }
}
