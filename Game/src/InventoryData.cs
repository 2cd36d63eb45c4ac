/*
 * Defines the item hierarchy and the starting inventory. Item adds a prefab to ManagedEntry,
 * EquippableItem adds the slot it fits, and EquippableSkin adds skin, texture, material and mesh
 * assets plus alternates. Items point to each other and to slots by id through ManagedEntryRef,
 * and RequireType marks the type each reference must resolve to. InventoryData lists default items
 * with counts, plus the starting currencies.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemListing
{
    [RequireType(typeof(Item))]
    public ManagedEntryRef id;
    public int numberOfItems;

    public ItemListing()
    {
        id = new ManagedEntryRef();
        numberOfItems = 1;
    }

    /// <summary>
    /// The int argument converts implicitly into a new ManagedEntryRef holding that id.
    /// </summary>
    public ItemListing(int idIn, int numberOfItemsIn)
    {
        this.id = idIn;
        this.numberOfItems = numberOfItemsIn;
    }
}

[Serializable]
public class Item : ManagedEntry {
    [RequireType(typeof(Transform))]
    public AssetManagerRef prefab;
}

[Serializable]
public class EquippableSkin : EquippableItem 
{
    [RequireType(typeof(Transform))]
    public AssetManagerRef skin;

    [RequireType(typeof(Texture2D))]
    public AssetManagerRef texture;
    [RequireType(typeof(Material))]
    public AssetManagerRef material;
    [RequireType(typeof(Material))]
    public AssetManagerRef material_alt;
    [RequireType(typeof(Mesh))]
    public AssetManagerRef mesh;
    [RequireType(typeof(Mesh))]
    public AssetManagerRef mesh_alt;

    [RequireType(typeof(EquippableItem))]
    public ManagedEntryRef SecondarySkin;
}

[Serializable]
public class EquippableItem : Item {
    [RequireType(typeof(EquippableSlot))]
    public ManagedEntryRef slot;
}

[Serializable]
public class EquippableSlot : ManagedEntry
{
    [RequireType(typeof(EquippableItem))]
    public ManagedEntryRef defaultItem;
}

[Serializable]
public class InventoryData
{
    [RequireType(typeof(Item))]
    public ItemListing[] defaultItems;
    public int defaultBaseCurrency;
    public int defaultPremiumCurrency;
}
