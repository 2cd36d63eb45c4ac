/*
 * Builds a static index of bundled data. Load reads the NonSync folder and then the RemoteSync
 * folder from Resources, stores each wrapper's data under its path, and catalogues any
 * ManagedEntry array entries by id. The JsonData and ManagedEntriesDictionary getters call Load
 * first, so the first access triggers loading. Clear resets the index so the next access reloads.
 * Ids must be positive and unique across all entry types.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;


#region folder references
public class JsonFolder : FolderReferencer
{
    public const string JSON_ROOT_FOLDER = @"Assets/Json";
    public const string REMOTE_SYNC_FOLDER = JSON_ROOT_FOLDER + "/RemoteSync";
    public const string NON_SYNC_FOLDER = JSON_ROOT_FOLDER + "/NonSync";


    /// <summary>
    /// Accepts any ScriptableObject except another JsonFolder; null and other objects are rejected.
    /// </summary>
    public override bool ObjectShouldBeAdded(UnityEngine.Object o)
    {
        if (o == null)
            return false;

        if (o.GetType() == typeof(JsonFolder) || o.GetType().IsSubclassOf(typeof(JsonFolder)))
            return false;

        if ((o.GetType() == typeof(ScriptableObject)) || (o.GetType().IsSubclassOf(typeof(ScriptableObject))))
            return true;

        return false;
    }
}


#endregion

public class JsonManager
{
    private static bool isLoaded = false;
    public static List<UnityEngine.Object> RemoteSyncData = null;

    /// <summary>
    /// Loads and caches the RemoteSync list on the first call. If the list is null, it logs and
    /// stays uncached, so the next call tries again.
    /// </summary>
    public static List<UnityEngine.Object> GetRemoteSyncData()
    {
        if (RemoteSyncData == null)
        {
            //load remotesync folder
            AssetManagerResource amr = Resources.Load("RemoteSync") as AssetManagerResource;
            JsonFolder container = amr.obj as JsonFolder;
            RemoteSyncData = container.dataList;

            if (RemoteSyncData == null)
            {
                Debug.LogError("failed to get built in remote sync?");
            }
        }

        return RemoteSyncData;
    }

    public static void Load()
    {
        if (isLoaded)
            return;

        #region add json NonSync data to dictionary

        // NonSync entries are catalogued before RemoteSync ones, so a RemoteSync entry reusing a
        // NonSync id is the one that gets renumbered.
        AssetManagerResource amr = Resources.Load("NonSync") as AssetManagerResource;
        JsonFolder container = amr.obj as JsonFolder;

        for (int i = 0; i < container.dataList.Count; i++)
        {
            if (container.dataList[i] == null)
                GeneratedPlugin.DebugLogWarning("Null asset in Json Manager (non-sync #" + i + ")");
            else
                PutJsonAssetInDictionary(container.dataList[i]);
        }

        #endregion

        #region add json RemoteSync data to dictionary

        List<UnityEngine.Object> folder = GetRemoteSyncData();
        for (int i = 0; i < folder.Count; i++)
        {
            if (folder[i] == null)
                GeneratedPlugin.DebugLogWarning("Null asset in Json Manager (remote-sync #" + i + ")");
            else
                PutJsonAssetInDictionary(folder[i]);
        }

        // Set only after both folders are processed. PutJsonAssetInDictionary writes to the
        // underscore fields directly, so it never re-enters Load.
        isLoaded = true;

		#endregion
	}

    #region data

    static Dictionary<string, object> _JsonData = new Dictionary<string, object>();

    /// <summary>
    /// RemoteSyncData stays cached, so the next load reuses the same list.
    /// </summary>
    public static void Clear()
    {
        _JsonData.Clear();
        _ManagedEntriesDictionary.Clear();
        isLoaded = false;
    }

    public static Dictionary<string, object> JsonData
    {
        get
        {
            Load();
            return _JsonData;
        }
    }

    /// <summary>
    /// Returns the first value whose runtime type equals type exactly; subclasses don't match.
    /// </summary>
    public static object GetJsonData(Type type)
    {
        foreach (object o in JsonData.Values)
            if (o.GetType() == type)
                return o;
        return null;
    }

    #endregion

    #region managed data

    public static Dictionary<Type, Dictionary<int, ManagedEntry>> _ManagedEntriesDictionary =
        new Dictionary<Type, Dictionary<int, ManagedEntry>>();

    public static Dictionary<Type, Dictionary<int, ManagedEntry>> ManagedEntriesDictionary
    {
        get
        {
            Load();
            return _ManagedEntriesDictionary;
        }
    }

    /// <summary>
    /// Id 0 returns null at once. A table for typeof(T) must already exist, which happens once any
    /// entry of T or a subclass is catalogued. A missing id returns null.
    /// </summary>
    public static T GetItem<T>(int id) where T : ManagedEntry
    {
        if (id == 0)
            return null;

        if (!ManagedEntriesDictionary[typeof(T)].ContainsKey(id))
        {
            return null;
        }

        return ManagedEntriesDictionary[typeof(T)][id] as T;
    }

    internal static void PutJsonAssetInDictionary(UnityEngine.Object asset)
    {
        if (asset.GetType() == typeof(JsonFolder))
            return;

        Type assetType = asset.GetType();
        // An asset without a public data field is skipped. A later asset with the same path
        // replaces the earlier value.
        FieldInfo dataTypeInfo = assetType.GetField("data");
        if (dataTypeInfo == null)
            return;

        var thisData = dataTypeInfo.GetValue(asset);
        FieldInfo thisPathPropInfo = assetType.GetField("path");
        string thisPath = (string)thisPathPropInfo.GetValue(asset);

        _JsonData[thisPath] = thisData;

        #region Add parsed entries to a lookup table

        Type thisDataType = thisData.GetType();
		FieldInfo entriesDataInfo = thisDataType.GetField("entries");
        if (entriesDataInfo != null)
        {
            //if this thing has a public array of some kind that we might be able to use
            if (entriesDataInfo.FieldType.BaseType == typeof(System.Array))
            {
                Type elDataType = entriesDataInfo.FieldType.GetElementType();

                //If that array holds types that are derived from managedentry, add emm to a lookup table
                if (elDataType.IsSubclassOf(typeof(ManagedEntry)))
                {
                    System.Array entries = (System.Array)entriesDataInfo.GetValue(thisData);
                    if (entries != null)
                    {
                        for (int e_i = 0; e_i < entries.Length; e_i++)
						{
							ManagedEntry managedEntry = (ManagedEntry)entries.GetValue(e_i);
							bool isValidId = IsValidId(managedEntry.id);
							bool isIdInUse = IsIdInUse(managedEntry.id);
							// An id below 1, or one already catalogued (e.g. a second entry with
							// id 42), gets a new random id. The new id is written into the entry
							// itself before cataloguing.
							if ((!isValidId) || isIdInUse)
							{
								GeneratedPlugin.DebugLogError("Bad ID found ("+ managedEntry.id + " " + (isValidId? "id in use" : "invalid id" ) + ") when loading element "+e_i+" from path \"" + thisPath + "\", generating new id...");
								managedEntry.id = GetNewId();
							}
							_CatalogEntry(elDataType, managedEntry);
                        }
                    }
                }
            }
        }

		#endregion
	}

    /// <summary>
    /// Loads first so the tables already hold bundled entries. Unlike loading, this does not check
    /// or replace e's id.
    /// </summary>
    public static void CatalogEntry(Type type, ManagedEntry e)
    {
        //delay load
        Load();
        _CatalogEntry(type, e);
    }

    /// <summary>
    /// Walks from type up its base classes while it is still ManagedEntry or a subclass, storing e
    /// in each table. For Foo deriving from Bar deriving from ManagedEntry, e lands in the Foo, Bar
    /// and ManagedEntry tables. An existing entry with the same id is overwritten.
    /// </summary>
    private static void _CatalogEntry(Type type, ManagedEntry e)
    {
        for(; (type.IsSubclassOf(typeof(ManagedEntry)) || type == typeof(ManagedEntry)); type = type.BaseType)
		{
			if (!_ManagedEntriesDictionary.ContainsKey(type))
			{
				_ManagedEntriesDictionary[type] = new Dictionary<int, ManagedEntry>();
			}

			_ManagedEntriesDictionary[type][e.id] = e;
		}
    }

    public static bool IsValidId(int id)
    {
        return (id >= 1);
    }

    /// <summary>
    /// Checks only the ManagedEntry table, which receives every catalogued entry, so ids are unique
    /// across types. Invalid ids count as in use.
    /// </summary>
    private static bool IsIdInUse(int id)
    {
        if (!IsValidId(id))
            return true;

		if (_ManagedEntriesDictionary.ContainsKey(typeof(ManagedEntry)) && _ManagedEntriesDictionary[typeof(ManagedEntry)].ContainsKey(id))
			return true;
       
        return false;
    }

    /// <summary>
    /// Random.Next yields 0 to int.MaxValue - 1. Since 0 fails IsValidId, the loop retries until it
    /// draws an unused positive id.
    /// </summary>
    public static int GetNewId()
    {
        System.Random rand = new System.Random();

        while (true)
        {
            int newId = rand.Next();

            if (IsValidId(newId))
                if (!IsIdInUse(newId))
                    return newId;
        }
    }

    #endregion
}
