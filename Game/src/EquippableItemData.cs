/*
 * Serializable array of EquippableItem entries, stored in the EquippableItemData asset.
 */
using System;

[Serializable]
public class EquippableItemData
{
    public EquippableItem[] entries;
}
