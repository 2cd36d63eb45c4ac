/*
 * Holds an array of AssetStorageEntry records as one serializable unit inside a data asset.
 */
using System;

[Serializable]
public class AssetStorageData
{
    public AssetStorageEntry[] entries;
}
