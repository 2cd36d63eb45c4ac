/*
 * Downloads a remote-sync asset bundle, keeps a copy on disk and applies its assets as JSON data.
 * A lazily created persistent singleton starts the download in Start, and again when the app
 * resumes more than 30 minutes after the last successful download. The coroutine tries the network
 * first, writes the bytes to persistentDataPath, and otherwise falls back to the cached file,
 * discarding it when its date is older than the build. LoadRemoteSyncIfAvailable applies a Ready
 * bundle: it clears JsonManager, hands over the assets, sets RemoteSyncVersion.instance, reloads,
 * then raises RemoteSyncCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using Object = UnityEngine.Object;

public enum RemoteSyncManagerState
{
  Downloading,
  Ready,
  Applied,
  Error
}

public class RemoteSyncManager : MonoBehaviour
{
  public static event Action RemoteSyncCallback;

  private        static RemoteSyncManager _instance = null;
  private        static GameObject        singletonGO;
  /// <summary>
  /// First access creates a GameObject with the component and marks it DontDestroyOnLoad so it
  /// survives scene changes.
  /// </summary>
  public static  RemoteSyncManager instance
  {
    get
    {
      if (_instance == null)
      {
        singletonGO = new GameObject();
        _instance = singletonGO.AddComponent<RemoteSyncManager>();
        
        singletonGO.name = "RemoteSyncManagerSingleton";
        DontDestroyOnLoad(singletonGO); // Ensure just one exists around
      }
      return _instance;
    }
  }

  internal RemoteSyncManagerState state;
  private  DateTime               downloadTime;

  private AssetBundle           bundleToLoad;

  /// <summary>
  /// AddComponent runs Awake before _instance is assigned, so the accessor's copy survives; any
  /// copy created after the singleton destroys its own GameObject.
  /// </summary>
  void Awake()
  {
    if (_instance != null)
    {
      GeneratedPlugin.DebugLogError("Destroying RemoteSyncManager object that was created after singleton, use RemoteSyncManager.Instance");
      Destroy(this.gameObject);
      return;
    }
  }

  void Start()
  {
    DownloadRemoteSync();
  }

  void OnApplicationPause(bool paused)
  {
    // resync if we've spent too long in the background
    if (PurchaseManager.purchasing)
    {
      return;
    }

    if (paused == false)
    {
      // downloadTime is set only on a successful download, so after a failed or missing download
      // any resume triggers a new attempt; a success at 10:00 resyncs on a resume after 10:30.
      if (DateTime.Now.CompareTo(downloadTime.AddMinutes(30)) > 0)
      {
        if (bundleToLoad != null)
        {
          // Unload(false) frees the bundle but keeps assets already loaded from it.
          bundleToLoad.Unload(false);
        }

        DownloadRemoteSync();
      }
    }
  }

  private void DownloadRemoteSync()
  {
    // Stopping by name first keeps only one download coroutine running; this works because it is
    // also started by name.
    StopCoroutine("DownloadRemoteSyncCoroutine");
    StartCoroutine("DownloadRemoteSyncCoroutine");
  }

  /// <summary>
  /// The version is padded to three digits: version 7 gives a name ending in
  /// "Android007.assetbundle".
  /// </summary>
  public static string GetRemoteSyncBundleName(int version, string unityVersion)
  {
    string platform = "Android";
    
    string bundleName = "remotesync_" + unityVersion + "_" + platform + version.ToString("000") + ".assetbundle";
    
    return bundleName;
  }

  IEnumerator DownloadRemoteSyncCoroutine()
  {
    state = RemoteSyncManagerState.Downloading;
    string unityVersion = GeneratedRemoteVersion.unityVersion;
    int version = GeneratedRemoteVersion.version;
    string bundleName = GetRemoteSyncBundleName(version, unityVersion);
    
    string downloadedBundlePath = Application.persistentDataPath + "/" + bundleName;

    bundleToLoad = null;
    
    string url = MasterObject.build.remoteSyncURL;
    // Offline, an empty URL or the editor skip the network; outside the editor the cached file is
    // then tried below.
    if (Application.internetReachability != NetworkReachability.NotReachable && !string.IsNullOrEmpty(url) && !Application.isEditor)
    {
      GeneratedPlugin.DebugLog("attempting to download: " + url + bundleName);
      // The URL is used as a plain prefix to the bundle name.
      WWW download = new WWW(url + bundleName);
      
      yield return download;
      
      bundleToLoad = download.assetBundle;
      
      if (String.IsNullOrEmpty(download.error) && bundleToLoad != null)
      {
        downloadTime = DateTime.Now;
        GeneratedPlugin.DebugLog("download complete, writing bundle to disk with path: " + downloadedBundlePath);
        if (File.Exists(downloadedBundlePath))
        {
          File.Delete(downloadedBundlePath);
        }
        // The raw download bytes replace any earlier file so the cached fallback is the latest
        // good bundle.
        using (FileStream output = File.Create(downloadedBundlePath))
        {
          output.Write(download.bytes, 0,download.bytes.Length);
        }
        state = RemoteSyncManagerState.Ready;
      }
      else
      {
        state = RemoteSyncManagerState.Error;
        if (!String.IsNullOrEmpty(download.error))
        {
          GeneratedPlugin.DebugLogError("download error: " + download.error);
        }
        else if (bundleToLoad == null)
        {
          GeneratedPlugin.DebugLogError("download.assetBundle failed for unknown reason - wrong url?");
        }
      }
    }
    else
    {
      state = RemoteSyncManagerState.Error;
      if (string.IsNullOrEmpty(url))
      {
        GeneratedPlugin.DebugLogWarning("Remove Sync URL is empty");
      }
    }
    
    // Reached after any failed download; it loads the copy saved by an earlier run.
    if (bundleToLoad == null && !Application.isEditor)
    {
      // deal with is an old version of the bundle or new client update
      string bundlePath = "file://" + downloadedBundlePath;
      GeneratedPlugin.DebugLog("Failed to download new bundle, attempting to load previously downloaded bundle: " + bundlePath);
      WWW cachedBundle = new WWW(bundlePath);
      yield return cachedBundle;
      if (string.IsNullOrEmpty(cachedBundle.error))
      {
        bundleToLoad = cachedBundle.assetBundle;
      }
      
      if (!String.IsNullOrEmpty(cachedBundle.error))
      {
        GeneratedPlugin.DebugLog("failed opening " + downloadedBundlePath + " " + cachedBundle.error);
      }
      
      if (bundleToLoad != null)
      {
        state = RemoteSyncManagerState.Ready;
        GeneratedPlugin.DebugLog("found cached remotesync bundle");
        
        RemoteSyncVersion version1 = (RemoteSyncVersion)bundleToLoad.mainAsset;
        
        // The bundle's main asset carries an OLE Automation date; a cached bundle older than the
        // build is fully unloaded and the state becomes Error.
        if (GeneratedBuildData.instance.oaDate > version1.oaDate)
        {
          GeneratedPlugin.DebugLog("cached version is older than build");
          
          bundleToLoad.Unload(true);
          bundleToLoad = null;
          state = RemoteSyncManagerState.Error;
        }
      }
      else
      {
        state = RemoteSyncManagerState.Error;
      }
    }
  }

  /// <summary>
  /// Only a Ready bundle is applied; afterwards state is Applied, so a second call does nothing
  /// until another download succeeds.
  /// </summary>
  public void LoadRemoteSyncIfAvailable()
  {
    if (state == RemoteSyncManagerState.Ready)
    {
      LoadSyncedAssetsFromBundle(bundleToLoad);
    }
  }
  private bool LoadSyncedAssetsFromBundle(AssetBundle bundle)
  {
    GeneratedPlugin.DebugLog("Load Remote Sync Bundle");
    // Error is set first so every early return leaves Error; JsonManager is cleared even when the
    // bundle turns out null.
    state = RemoteSyncManagerState.Error;
    
    JsonManager.Clear();

    if (bundle == null)
    {
      GeneratedPlugin.DebugLogWarning("WARNING :: Remote Sync Bundle is NULL");
      return false;
    }
    
    Object[] assets = bundle.LoadAllAssets();
    if (assets == null)
    {
      GeneratedPlugin.DebugLogWarning("WARNING :: Remote Sync Bundle Assets are NULL");
      return false;
    }
    
    JsonManager.RemoteSyncData = new List<Object>();
    JsonManager.RemoteSyncData.AddRange(assets);
    
    
    Object obj = bundle.mainAsset;
    if (obj == null)
    {
      GeneratedPlugin.DebugLogError("bundle.mainAsset is null");
    }
    else
    {
      RemoteSyncVersion.instance = (RemoteSyncVersion)obj;
    }
    
    if (RemoteSyncVersion.instance == null)
    {
      GeneratedPlugin.DebugLogError("Expection RemoteSyncVersion.instance to be set");
    }
    else
    {
      GeneratedPlugin.DebugLog("RemoteSyncVersion cl " + RemoteSyncVersion.instance.svnRevision +
                               " " + DateTime.FromOADate(RemoteSyncVersion.instance.oaDate).ToLongDateString());
    }

    // Data is loaded before the callback so subscribers see the new entries.
    JsonManager.Load();
    
    if (RemoteSyncCallback != null)
    {
      RemoteSyncCallback();
    }
    
    state = RemoteSyncManagerState.Applied;
    return true;
  }

  /// <summary>
  /// Clears the static references so the next instance access creates a fresh singleton.
  /// </summary>
  private void OnDestroy()
  {
    if (_instance == this)
    {
      GeneratedPlugin.DebugLog("Destroying RemoteSyncManager.Instance");
      _instance = null;
      Destroy(singletonGO);
      singletonGO = null;
    }
  }

  private void OnApplicationQuit()
  {
    // release reference on exit
    if (_instance != null)
    {
      // Destroying the component runs OnDestroy, which also destroys its GameObject.
      Destroy(_instance);
    }
  }
}
