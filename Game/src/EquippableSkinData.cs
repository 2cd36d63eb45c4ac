/*
 * Serializable array of EquippableSkin entries, stored in the EquippableSkinData asset.
 */
using System;

[Serializable]
public class EquippableSkinData
{
    public EquippableSkin[] entries;
}
