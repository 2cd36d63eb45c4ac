/*
 * A queued scene load whose scene comes from the bundle in bundleData.
 */
using System;

[Serializable]
public class LevelBundleLoadData : LevelLoadData
{
    public BundleData bundleData;

    public LevelBundleLoadData(BundleData bundleData, string scene, bool additive, bool async)
        : base(scene, additive, async)
    {
        this.bundleData = bundleData;
    }
}
