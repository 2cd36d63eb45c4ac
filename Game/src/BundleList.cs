/*
 * Lists bundles by name, path and version, and exposes one lazily created shared BundleList read
 * from JsonManager on first access.
 */
using System;
using UnityEngine;

/// <summary>
/// FilePath: Assets/Resources/BundleList.asset
/// </summary>

[Serializable]
public class BundleItem
{
    public string name;
    public string path;
    public int version;
}

[Serializable]
public class BundleList
{
    private static BundleList _instance = null;
    
    public BundleItem[] bundles;

    public static BundleList instance
    {
        get
        {
            // Loads once and caches the result; if GetJsonData returns null, the lookup repeats on
            // the next access.
            if (_instance == null)
            {
                _instance = (BundleList)JsonManager.GetJsonData(typeof(BundleList));
            }

            return _instance;
        }
    }
}
