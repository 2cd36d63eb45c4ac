/*
 * Indexes game assets by lowercased name into static tables when the first AssetManager starts,
 * then answers typed lookups from that index, from assets downloaded out of remote bundles, and
 * finally from packaged AssetManagerResource wrappers. Bundle names are read at start, and
 * LoadBundleAsset begins a download that counts itself in pendingLoads, so a downloaded asset can
 * be found only once DoneLoading is true. A Transform lookup accepts a stored GameObject and
 * returns its transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetManager : MonoBehaviour {
	internal static bool simulateWeb = true;

	public static AssetManager instance = null;
	public const string DATA_PATH = "assets/template/resources/assetmanager_data.json.txt";
	public const string resourceDir = "Assets/AssetManager/Resources/";
	public const string bundleDir = "Assets/AssetManager/Bundles/";

	/// <summary>
	/// Keyed by lowercased name, and the first object indexed under a name wins.
	/// </summary>
	static Dictionary<string, Object> assets = new Dictionary<string, Object>();
	/// <summary>
	/// Filled by finished downloads under the lowercased name, and may hold null when the bundle
	/// lacked an asset of that type.
	/// </summary>
	static Dictionary<string, Object> loadedAssets = new Dictionary<string, Object>();
	public List<Object> allAssets;
	public AssetStorageDataWrapper wrapper;
	public static Dictionary<string, BundleItem> bundleAssets = new Dictionary<string, BundleItem>();
	/// <summary>
	/// Goes up when a download starts and down after it succeeds or fails, so a failed download
	/// never leaves DoneLoading false.
	/// </summary>
	static int pendingLoads = 0;

	public static void GetBundleData() {
		bundleAssets.Clear();

		if (BundleList.instance != null) {
			for (int i = 0; i < BundleList.instance.bundles.Length; i++) {
				// Bundles whose names differ only in case overwrite each other, so the last one
				// listed wins.
				bundleAssets[BundleList.instance.bundles[i].name.ToLower()] = BundleList.instance.bundles[i];
			}
		}
	}

	public void LoadBundleAsset(string name, System.Type type) {
		// Names with no matching bundle are ignored without any log. The caller's casing is kept
		// for the URL and the asset name.
		if (bundleAssets.ContainsKey(name.ToLower())) {
			StartCoroutine(LoadBundleAssetCoroutine(name, type));
		}
	}

	public bool DoneLoading() {
		return pendingLoads == 0;
	}

	IEnumerator LoadBundleAssetCoroutine(string name, System.Type type) {
		Debug.LogWarning("loading " + name);
		pendingLoads++;

		// With a fixed version of 1, a bundle already in the cache is reused rather than fetched
		// again.
		WWW downloader = WWW.LoadFromCacheOrDownload(MasterObject.build.remoteBundleURL + name + ".unity3d", 1);

		yield return downloader;

		if (!string.IsNullOrEmpty(downloader.error)) {
			GeneratedPlugin.DebugLogError("error downloading bundle \"" + MasterObject.build.remoteBundleURL + name + ".unity3d\". Error: " + downloader.error);
		}
		else {
			Object asset = downloader.assetBundle.LoadAsset(name, type);
			if (asset == null) {
				Debug.LogError("null asset " + name + " " + type);
			}
			loadedAssets[name.ToLower()] = asset;
			// Unloading with false releases the bundle but keeps the asset already loaded from it
			// usable.
			downloader.assetBundle.Unload(false);
		}

		pendingLoads--;
		Debug.LogWarning("done loading " + name);
	}

	public void UnloadAssets() {
		loadedAssets.Clear();
	}

	// Use this for initialization
	void Start () {
		// Only the component is destroyed, so the first instance alone fills the shared tables.
		if (instance != null) {
			Destroy(this);
			return;
		}

		GetBundleData();

		instance = this;

		// Wrapper entries are appended to the inspector list, so both sources are indexed and
		// their duplicates are reported together.
		if (wrapper != null) {
			foreach (var entry in wrapper.data.entries) {
				allAssets.Add(entry.o);
			}
		}

		foreach (Object o in allAssets) {
			if (o != null) {
				if (!assets.ContainsKey(o.name.ToLower())) {
					assets.Add(o.name.ToLower(), o);
				}
				else {
					GeneratedPlugin.DebugLogWarning(o.name.ToLower() + " is in the assetmanager twice.");
				}
			}
		}
	}

	/// <summary>
	/// An object that was already found passes through unchanged. Otherwise downloaded assets are
	/// tried, then a resource wrapper loaded under the same name.
	/// </summary>
	static protected object GetAsset<T>(T obj, string name, System.Type type) where T : Object {
		if (obj == null && loadedAssets.ContainsKey(name)) {
			if (loadedAssets[name] != null && loadedAssets[name].GetType() == typeof(GameObject) && typeof(T) == typeof(Transform)) {
				GameObject go = ((GameObject)loadedAssets[name]);
				obj = go.transform as T;
			}
			else {
				obj = loadedAssets[name] as T;
			}
		}

		if (obj == null) {
			AssetManagerResource amr = (AssetManagerResource)Util.ResourcesLoad(name, typeof(AssetManagerResource));
			if (amr != null) {
				if (amr.obj == null) {
					GeneratedPlugin.DebugLogError("amr.obj == null");
				}
				else {
					if (typeof(T) == typeof(Transform) && amr.obj.GetType() != typeof(Transform)) {
						GameObject go = amr.obj as GameObject;
						if (go == null) {
							GeneratedPlugin.DebugLogError("unable to get gameObject from transform");
						}
						else {
							obj = go.transform as T;
						}
					}
					else {
						obj = amr.obj as T;
					}
				}
			}
		}

		return obj;
	}

	static public T GetAsset<T>(AssetManagerRef amr) where T : Object {
		return GetAsset<T>(amr.name);
	}

	static public T GetAsset<T>(string name) where T : Object {
		return GetAsset<T>(name, true);
	}

	static public T GetAsset<T>(string name, bool isRequired) where T : Object {
		if (string.IsNullOrEmpty(name)) {
			return null;
		}

		name = name.ToLower();

		T obj = null;

		if (assets.ContainsKey(name)) {
			if (assets[name].GetType() == typeof(GameObject) && typeof(T) == typeof(Transform)) {
				GameObject go = ((GameObject)assets[name]);
				obj = go.transform as T;
			}
			else {
				obj = assets[name] as T;
			}
		}

		obj = GetAsset(obj, name, typeof(T)) as T;

		// For example, "ship+turret" looks up "ship" and then searches only its direct children
		// for one whose lowercased name is "turret".
		if (obj == null && typeof(T) == typeof(Transform)) {
			int index = name.IndexOf('+');
			if (index > -1) {
				string trans = name.Substring(index + 1);
				name = name.Substring(0, index);
				if (assets.ContainsKey(name)) {
					obj = (assets[name] is GameObject ? ((GameObject)assets[name]).transform : assets[name]) as T;
				}
				obj = GetAsset(obj, name, typeof(T)) as T;

				Transform transform = obj as Transform;
				if (obj != null) {
					foreach (Transform t in transform) {
						if (t.name.ToLower() == trans) {
							return t as T;
						}
					}
				}
				else {
					GeneratedPlugin.DebugLog("couldn't find " + name);
				}
			}
		}

		// isRequired only controls the error log, and null is still returned.
		if (obj == null && isRequired) {
			GeneratedPlugin.DebugLogError("couldn't find asset " + name);
		}

		return obj;
	}

	/// <summary>
	/// A repeated name is logged and skipped, so the first object stays indexed.
	/// </summary>
	static internal void AddAsset(Object o) {
		string name = o.name.ToLower();

		if (assets.ContainsKey(name)) {
			GeneratedPlugin.DebugLogWarning("loading asset: " + name + " twice.");
			return;
		}

		assets.Add(o.name.ToLower(), o);
	}
}

public class AssetManagerResource : ScriptableObject {
	public Object obj;
}

[System.Serializable]
public class AssetStorageEntry {
	public string guid {
		get {
			// guid always reads as empty, and its setter discards the value.
			return string.Empty;
		}
		set { }
	}
	public string type;
	[SerializeField] internal Object o;

	public AssetStorageEntry() {
	}

	public AssetStorageEntry(Object oIn) {
		o = oIn;
		type = oIn.GetType().ToString();
	}

	/// <summary>
	/// These conversions let entries and Unity objects be assigned to each other directly.
	/// </summary>
	public static implicit operator Object(AssetStorageEntry amse) {
		return amse.o;
	}

	public static implicit operator AssetStorageEntry(Object o) {
		return new AssetStorageEntry(o);
	}
}
