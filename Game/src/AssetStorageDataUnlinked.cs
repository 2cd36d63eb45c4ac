/*
 * Serializable holder for the unlinked asset storage entries kept in the AssetStorageUnlinked
 * asset.
 */
using UnityEngine;
using System;

/// <summary>
/// FilePath: Assets/Resources/AssetStorageUnlinked.asset
/// </summary>
 
[Serializable]
public class AssetStorageDataUnlinked
{
    public AssetStorageEntryUnlinked[] entries;
}
