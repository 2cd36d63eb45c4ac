/*
 * Defines ScriptableObject wrappers that pair a data object with a path and are read by field name
 * when JsonManager indexes them. Also defines a folder reference that converts implicitly to and
 * from its path string.
 */
using System;
using UnityEngine;

#region Wrappers

/// <summary>
/// Each wrapper must keep public fields named exactly path and data. PutJsonAssetInDictionary finds
/// them by reflection and uses path as the lookup key.
/// </summary>
[Serializable]
public class GenericItemDataWrapper: ScriptableObject
{
    [HideInInspector]
    public string path;

    public GenericItemData data;
}

[Serializable]
public class InventoryDataWrapper: ScriptableObject
{
    [HideInInspector]
    public string path;

    public InventoryData data;
}

[Serializable]
public class ListDataWrapper: ScriptableObject
{
    [HideInInspector]
    public string path;

    public ListData data;
}

[Serializable]
public class ListHeadingDataWrapper: ScriptableObject
{
    [HideInInspector]
    public string path;

    public ListHeadingData data;
}

[Serializable]
public class LocalizedStringDataWrapper: ScriptableObject
{
    [HideInInspector]
    public string path;

    public LocalizedStringData data;
}

[Serializable]
public class MusicPlaylistDataWrapper: ScriptableObject
{
    [HideInInspector]
    public string path;

    public MusicPlaylistData data;
}

[Serializable]
public class SceneToBuildDataWrapper: ScriptableObject
{
    [HideInInspector]
    public string path;

    public SceneToBuildData data;
}

[Serializable]
public class SynchedBuildSettingsDataWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public SynchedBuildSettingsData data;
}

#endregion

[Serializable]
public class RemoteSyncFolderRef
{
    public string path = string.Empty;
    public string guidString = string.Empty;

    public RemoteSyncFolderRef()
    {

    }

    public RemoteSyncFolderRef(string pathIn)
    {
        path = pathIn;
    }

    /// <summary>
    /// Reads path directly, so converting a null reference throws.
    /// </summary>
    public static implicit operator string(RemoteSyncFolderRef rsfr)
    {
        return rsfr.path;
    }

    /// <summary>
    /// Builds a reference with an empty guidString.
    /// </summary>
    public static implicit operator RemoteSyncFolderRef(string path)
    {
        return new RemoteSyncFolderRef(path);
    }
}
