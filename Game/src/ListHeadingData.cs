/*
 * Supplies heading rows for lists: each entry takes an instance of a prefab from Pool and fills
 * its heading text from a localized string reference.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// FilePath: Assets/Resources/ListHeadingData.asset
/// </summary>
 
[Serializable]
public class ListHeadingEntry : ListEntryData
{
    [DefaultNameField]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef headerEntry;

    [RequireType(typeof(GameObject))]
    public AssetManagerRef prefab;

    protected override Transform CreateIfValid()
    {
        // Falls back to the asset named HeadingEntry when no prefab is assigned.
        if (prefab != null &&
            prefab != (AssetManagerRef)string.Empty)
        {
            return Pool.Instantiate(AssetManager.GetAsset<Transform>(prefab));
        }
        else
        {
            return Pool.Instantiate(AssetManager.GetAsset<Transform>("HeadingEntry"));
        }
    }

    public override void Refresh(Transform t)
    {
        // Maps the key "heading" to the header reference, and Util.DoReplacements applies that
        // mapping to the row.
        Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
        dict["heading"] = headerEntry;
        Util.DoReplacements(t, dict);
    }
}

[Serializable]
public class ListHeadingData
{
    public ListHeadingEntry[] entries;
}
