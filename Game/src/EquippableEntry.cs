/*
 * Describes a purchasable equippable item, such as a skateboard, with its slot, text, icons, stat
 * bonuses, level requirement and delivery settings. IsLocked, IsOwned and IsEquipped answer from
 * the level, inventory and equipment state. PurchaseClickCallback buys the item when none is owned
 * or equips it when exactly one is, then refreshes the list rows and runs the OnClick hook.
 */
using UnityEngine;

[System.Serializable]
public class EquippableEntry : SimplePurchasableData
{
    [RequireType(typeof(EquippableItem))]
    public ManagedEntryRef item;
    [RequireType(typeof(EquippableSlot))]
    public ManagedEntryRef slot;

    [DefaultNameField]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef nameEntry;

    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef descriptionEntry;

    [RequireType(typeof(Texture2D))]
    public AssetManagerRef icon;
    [RequireType(typeof(Texture2D))]
    public AssetManagerRef logo;
    
    public string scanMatchName = string.Empty;
    /// <summary>
    /// A stat above 0 counts as present when the deck shop shows the board's stats.
    /// </summary>
    public float stat_up = 0.0f;
    public float stat_down = 0.0f;
    public float stat_tap = 0.0f;
    public float stat_hold = 0.0f;
    public float cashMultiplierBonus = 0.0f;
    public int xp = 0;
    public int levelRequired = -1;
    public bool canScanWithCamera = false;
    public bool requiresDelivery = false;
    public DeliveryTime deliveryTime;

    public EquippableEntry()
    {

    }

    protected override Transform CreateIfValid()
    {
        Transform transform = Pool.Instantiate(AssetManager.GetAsset<Transform>("StickerSelectEntry"));
        return transform;
    }

    private bool IsDebugUnlocked()
    {
        return  GameManager.instance.DEBUG_unlockAllLevels && GeneratedBuildData.instance.type != BuildMode.final;
    }

    /// <summary>
    /// Locked only when a positive level requirement exceeds the player's level, debug unlocking is
    /// off and the item is not owned; e.g. levelRequired 5 at level 3 unowned is locked, while the
    /// default -1 never is.
    /// </summary>
    public bool IsLocked()
    {
        return levelRequired > 0 && levelRequired > RPGManager.level && !IsDebugUnlocked() && !IsOwned();
    }

    public bool IsOwned()
    {
        return InventoryManager.instance.GetItemCount(item.id) > 0;
    }

    /// <summary>
    /// Compares what is in the given slot with this item's id.
    /// </summary>
    public bool IsEquipped(int slot)
    {
        return EquipmentManager.instance.GetSlot(slot) == item.id;
    }

    public override void Refresh(Transform t)
    {
    }

    public void PurchaseClickCallback(MUIElement element)
    {
        int itemCount = InventoryManager.instance.GetItemCount(item.id);
        // A count other than 0 or 1 skips both branches but still refreshes.
        if(itemCount == 0)
        {
            if(!InventoryManager.instance.AttemptPurchase(baseCurrencyCost, premiumCurrencyCost, item.id))
            {
                InGamePurchasableData.PurchaseFailure();
            }
            else
            {
                GeneratedPlugin.DebugLog("todo: purchase item analytic");
            }
        }
        else if(itemCount == 1)
        {
            EquipmentManager.instance.SetSlot(slot.id, item.id);
        }
		// Rows are refreshed after the purchase or equip so they show the new state, then
		// subclasses react through OnClick.
		ListEntryData.RefreshEntries(element);
        OnClick();
    }

    protected virtual void OnClick()
    {

    }
}

[System.Serializable]
public class EquippableEntryData
{
    public EquippableEntry[] entries;
}
