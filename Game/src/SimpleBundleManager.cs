/*
 * Keeps a list of remote scene bundles, downloads them into Unity's versioned cache, and loads
 * scenes one at a time either from the build or from a cached bundle. Init builds the bundle list
 * and can start downloading the low-end set. DownloadBundles_Coroutine writes progress and
 * isDownloaded into each BundleData, and GetTotalDownloadProgress and HasDownloadedBundles read
 * that state back. Scene requests go through LoadLevel into loadQueue, which ProcessLoadQueue
 * drains in order, so callers poll IsDoneLoading or GetLoadProgress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SimpleBundleManager : Saveable
{
    public static SimpleBundleManager instance { get { return Singleton<SimpleBundleManager>.instance; } }

    public bool downloadOnInit = true;
    /// <summary>
    /// Selects which bundles downloads and download progress include; DownloadBundles overwrites
    /// it.
    /// </summary>
    public BundleDownloadType bundleDownloadType = BundleDownloadType.All;

    private List<BundleData> bundles = new List<BundleData>();

    /// <summary>
    /// This one version key goes to every cache check and every LoadFromCacheOrDownload call.
    /// </summary>
    public const int BUNDLE_VERSION = 1;

    private List<LevelLoadData> loadQueue = new List<LevelLoadData>();
	/// <summary>
	/// The entry ProcessLoadQueue is working on; GetLoadProgress averages over the entries up to
	/// it.
	/// </summary>
	private int loadQueueIndex = 0;

    /// <summary>
    /// Counts failures across one download run; it is reset only when the coroutine starts.
    /// </summary>
    private int failedCount = 0;

	/// <summary>
	/// True when every bundle covered by the given type is cached at BUNDLE_VERSION. Low-end
	/// bundles are skipped for HighEnd and the others for LowEnd. All skips none, and an empty list
	/// returns true.
	/// </summary>
	public bool HasDownloadedBundles(BundleDownloadType bundleDownloadType)
	{
		for (int i = 0; i < bundles.Count; i++)
		{
			if (!Caching.IsVersionCached(bundles[i].url, BUNDLE_VERSION))
			{
				if (bundles[i].IsLowEndBundle() && bundleDownloadType == BundleDownloadType.HighEnd)
				{
					continue;
				}
				if (!bundles[i].IsLowEndBundle() && bundleDownloadType == BundleDownloadType.LowEnd)
				{
					continue;
				}
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Averages progress over the bundles the current bundleDownloadType includes, counting
	/// downloaded or cached ones as 1. For example, bundles at 1, 1 and 0.4 give 2.4/3 = 0.8. No
	/// bundles, or none included, gives 0.
	/// </summary>
	public float GetTotalDownloadProgress()
	{
		if (bundles.Count == 0)
		{
			return 0.0f;
		}
		bool downloadLowEnd = bundleDownloadType == BundleDownloadType.All || bundleDownloadType == BundleDownloadType.LowEnd;
		bool downloadHighEnd = bundleDownloadType == BundleDownloadType.All || bundleDownloadType == BundleDownloadType.HighEnd;

		float total = 0.0f;
		float count = 0.0f;
		for (int i = 0; i < bundles.Count; i++)
		{
			if (bundles[i].IsLowEndBundle())
			{
				if (!downloadLowEnd)
				{
					continue;
				}
			}
			else
			{
				if (!downloadHighEnd)
				{
					continue;
				}
			}
			count++;
			if (bundles[i].isDownloaded)
			{
				total += 1.0f;
			}
            else if (Caching.IsVersionCached(bundles[i].url, BUNDLE_VERSION))
            {
                total += 1.0f;
            }
			else
			{
				total += bundles[i].downloadProgress;
			}
		}

		return count > 0.0f ? total / count : 0.0f;
	}



    /// <summary>
    /// Goes true only after ProcessLoadQueue clears the queue following its last load.
    /// </summary>
    public bool IsDoneLoading()
    {
        return loadQueue.Count == 0;
    }

    /// <summary>
    /// Averages over queue entries from the first through loadQueueIndex. A bundle entry weights
    /// its download at 0.7 and its load at 0.3. For example, at index 1, a finished build scene (1)
    /// plus a bundle at download 1 and load 0.5 gives (1 + 0.7 + 0.15)/2 = 0.925.
    /// </summary>
    public float GetLoadProgress()
    {
        if (loadQueue.Count == 0)
        {
            return 1.0f;
        }

        float progress = 0;
        for (int i = 0; i <= loadQueueIndex && i < loadQueue.Count; i++)
        {
            if (loadQueue[i] is LevelBundleLoadData)
            {
                var bundleData = (LevelBundleLoadData)loadQueue[i];
                progress += bundleData.bundleData.downloadProgress * 0.7f;
                progress += bundleData.loadProgress * 0.3f;
            }
            else
            {
                progress += loadQueue[i].loadProgress;
            }
        }
		return progress / (loadQueueIndex + 1);
    }

	/// <summary>
	/// The coroutine reads bundleDownloadType rather than a parameter, so the type is stored first.
	/// Starting it by name lets CancelDownload stop it by that same name.
	/// </summary>
	public void DownloadBundles(BundleDownloadType downloadType, Action errorCallback = null)
	{
		bundleDownloadType = downloadType;
		StartCoroutine("DownloadBundles_Coroutine", errorCallback);
	}

	public void CancelDownload()
	{
		StopCoroutine("DownloadBundles_Coroutine");
	}

	/// <summary>
	/// A scene that matches no bundle filename is taken to be in the build. A matching one is
	/// available only when its URL, rebuilt from remoteBundleURL and the scene name, is cached.
	/// </summary>
	public bool isLevelAvailable(string scene)
   {
	  bool foundLevel = false;
	  for (int j = 0; j < bundles.Count; j++)
	  {
		  if (bundles[j].filename == scene)
		  {
			  foundLevel = true;
			  break;
		  }
	  }
	  if (foundLevel == false)
	  {
		  return true; //is in the build
	  }

	  string url = (MasterObject.build.remoteBundleURL + scene + ".unity3d");
	  bool cached = Caching.IsVersionCached(url, BUNDLE_VERSION);
	  if (cached)
	  {
		  return true; //in the cached bundle level
	  }
	  return false; //the level is a bundle and not cached
   }



   public LevelLoadData LoadLevel(string scene)
   {
		return LoadLevel(scene, false, false);
   }

   public LevelLoadData LoadLevelAsync(string scene)
   {
	   return LoadLevel(scene, false, true);
   }

   public LevelLoadData LoadLevelAdditive(string scene)
   {
	   return LoadLevel(scene, true, false);
   }
   public LevelLoadData LoadLevelAdditiveAsync(string scene)
   {
	   return LoadLevel(scene, true, true);
   }

    /// <summary>
    /// A bundle whose filename equals the scene makes this a bundle load, and the first match wins.
    /// Only the request that makes the queue non-empty starts ProcessLoadQueue. The returned object
    /// is the live queue entry, so callers can watch its loadProgress.
    /// </summary>
    private LevelLoadData LoadLevel(string scene, bool additive, bool async)
    {
        BundleData bundleData = null;
        for (int i = 0; i < bundles.Count; i++)
        {
            if (bundles[i].filename == scene)
            {
                bundleData = bundles[i];
                break;
            }
        }

        LevelLoadData levelLoadData = null;

        if (bundleData != null)
        {
            levelLoadData = new LevelBundleLoadData(bundleData, scene, additive, async);
        }
        else
        {
            levelLoadData = new LevelLoadData(scene, additive, async);
        }

        loadQueue.Add(levelLoadData);
        if (loadQueue.Count == 1)
        {
            StartCoroutine(ProcessLoadQueue());
        }

        return levelLoadData;
    }


    /// <summary>
    /// Builds bundles only when SceneToBuildEntry records exist. A bundle entry adds a non-required
    /// bundle unless disableHighEnd is set. A bundleLowEnd entry adds a required _3gs bundle unless
    /// disableLowEnd is set, so one scene can yield two bundles.
    /// </summary>
    public override void Init()
    {
		if (JsonManager.ManagedEntriesDictionary.ContainsKey(typeof(SceneToBuildEntry)) == true)
		{
            Dictionary<int, ManagedEntry> list = JsonManager.ManagedEntriesDictionary[typeof(SceneToBuildEntry)];
			foreach (KeyValuePair<int, ManagedEntry> pair in list)
			{
				SceneToBuildEntry buildEntry = pair.Value as SceneToBuildEntry;
                if (buildEntry != null)
				{
					if (buildEntry.bundle)
					{
						if (!buildEntry.disableHighEnd)
						{
							bundles.Add(new BundleData(buildEntry.path, string.Empty, false));
						}
					}
					if (buildEntry.bundleLowEnd)
					{
						if (!buildEntry.disableLowEnd)
						{
							bundles.Add(new BundleData(buildEntry.path, "_3gs", true));
						}
					}
				}
			}
			if (BundleList.instance != null)
			{
				foreach (BundleItem item in BundleList.instance.bundles)
				{
					bundles.Add(new BundleData(item.name, true));
				}
			}
		}
		
		if (downloadOnInit)
		{
			DownloadBundles(BundleDownloadType.LowEnd);
		}
    }
    /// <summary>
    /// The loop rechecks Count, so requests added while the queue drains are still handled. Unused
    /// assets are unloaded before and after each load, and the queue is cleared only after the last
    /// entry.
    /// </summary>
    private IEnumerator ProcessLoadQueue()
    {
        loadQueueIndex = 0;
        while (loadQueueIndex < loadQueue.Count)
        {
            AsyncOperation unloadAsync = Resources.UnloadUnusedAssets();
            while (!unloadAsync.isDone)
            {
                yield return 0;
            }

            if (loadQueue[loadQueueIndex] is LevelBundleLoadData)
            {
                yield return StartCoroutine(LoadLevelFromBundle(loadQueue[loadQueueIndex] as LevelBundleLoadData));
            }
            else
            {
                yield return StartCoroutine(LoadLevelFromBuildSettings(loadQueue[loadQueueIndex]));
            }

            loadQueueIndex++;

            AsyncOperation unloadToBeSafe = Resources.UnloadUnusedAssets();
            while (!unloadToBeSafe.isDone)
            {
                yield return 0;
            }
        }

        loadQueue.Clear();
    }

    /// <summary>
    /// Async loads copy progress each frame; loadProgress ends at 1 in both modes.
    /// </summary>
    private IEnumerator LoadLevelFromBuildSettings(LevelLoadData levelLoadData)
    {

        if (levelLoadData.async)
        {
            AsyncOperation asyncOperation = null;
            if (levelLoadData.additive)
            {
                asyncOperation = Application.LoadLevelAdditiveAsync(levelLoadData.scene);
            }
            else
            {
                asyncOperation = Application.LoadLevelAsync(levelLoadData.scene);
            }
            while (!asyncOperation.isDone)
            {
                levelLoadData.loadProgress = asyncOperation.progress;
                yield return 0;
            }
        }
        else
        {
            if (levelLoadData.additive)
            {
                Application.LoadLevelAdditive(levelLoadData.scene);
            }
            else
            {
                Application.LoadLevel(levelLoadData.scene);
            }
        }
        levelLoadData.loadProgress = 1.0f;
    }

    /// <summary>
    /// Fetches the bundle through the versioned cache while copying its progress, then loads the
    /// scene by name while the bundle is held. On an error it only logs, so isDownloaded stays
    /// unchanged and the queue moves on.
    /// </summary>
    private IEnumerator LoadLevelFromBundle(LevelBundleLoadData levelLoadData)
    {
        WWW downloader = WWW.LoadFromCacheOrDownload(levelLoadData.bundleData.url, BUNDLE_VERSION);
        while (!downloader.isDone)
        {
            levelLoadData.loadProgress = downloader.progress;
            yield return 0;
        }
        if (string.IsNullOrEmpty(downloader.error) == false)
        {
            GeneratedPlugin.DebugLogError("error downloading bundle \"" + levelLoadData.bundleData.filename + "\". Error: " + downloader.error);
            downloader.Dispose();
        }
        else
        {
            AssetBundle loader = downloader.assetBundle;
            if (loader != null)
            {
                if (levelLoadData.async)
                {
                    AsyncOperation asyncOperation = null;
                    if (levelLoadData.additive)
                    {
                        asyncOperation = Application.LoadLevelAdditiveAsync(levelLoadData.scene);
                    }
                    else
                    {
                        asyncOperation = Application.LoadLevelAsync(levelLoadData.scene);
                    }
                    while (!asyncOperation.isDone)
                    {
                        yield return 0;
                        levelLoadData.loadProgress = asyncOperation.progress;
                    }
                }
                else
                {
                    if (levelLoadData.additive)
                    {
                        Application.LoadLevelAdditive(levelLoadData.scene);
                    }
                    else
                    {
                        Application.LoadLevel(levelLoadData.scene);
                    }
                    // Waits one frame so the synchronous load finishes before the bundle is
                    // unloaded.
                    yield return 0;
                }
                // Unload(false) frees the bundle but keeps the scene objects already created from
                // it.
                loader.Unload(false);
                UnityEngine.Object.Destroy(loader);
                loader = null;

                levelLoadData.bundleData.isDownloaded = true;
                levelLoadData.loadProgress = 1;

            }
            else
            {
                GeneratedPlugin.DebugLogError("error failed to get bundle from download??? ");
            }

            downloader.Dispose();
            downloader = null;
        }
    }

    /// <summary>
    /// When everything is already cached, the selected bundles are only marked done. Otherwise it
    /// skips bundles that are marked or cached and fetches the rest one by one, in list order.
    /// </summary>
    private IEnumerator DownloadBundles_Coroutine(Action errorCallback)
	{
		bool downloadLowEnd = bundleDownloadType == BundleDownloadType.All || bundleDownloadType == BundleDownloadType.LowEnd;
		bool downloadHighEnd = bundleDownloadType == BundleDownloadType.All || bundleDownloadType == BundleDownloadType.HighEnd;
        Debug.Log("Downloading lowEnd: " + downloadLowEnd + ", highEnd: " + downloadHighEnd);

		yield return 0;

		failedCount = 0;
		if (HasDownloadedBundles(bundleDownloadType))
		{
			for (int i = 0; i < bundles.Count; i++)
			{
				if (bundles[i].IsLowEndBundle() ? !downloadLowEnd : !downloadHighEnd)
				{
					continue;
				}
				bundles[i].isDownloaded = true;
				bundles[i].downloadProgress = 1.0f;
			}
		}
		else
        {
		  for (int i = 0; i < bundles.Count; i++)
		  {
			if (bundles[i].IsLowEndBundle())
			{
				if (!downloadLowEnd)
				{
					continue;
				}
			}
			else
			{
				if (!downloadHighEnd)
				{
					continue;
				}
			}
			  if (bundles[i].isDownloaded == true)
			  {
				 continue;
			  }
			  if (Caching.IsVersionCached(bundles[i].url, BUNDLE_VERSION))
			  {
				  bundles[i].isDownloaded = true;
				  continue;
			  }
			  GeneratedPlugin.DebugLog("downloading: " + bundles[i].url);
          
			  WWW downloader = WWW.LoadFromCacheOrDownload(bundles[i].url, BUNDLE_VERSION);
			  bool failed = false;
			  // Stops waiting as soon as the request reports an error.
			  while (!downloader.isDone && string.IsNullOrEmpty(downloader.error))
			  {
				  yield return 0;
				  bundles[i].downloadProgress = downloader.progress;
			  }
			  GeneratedPlugin.DebugLog("done trying to download file: " + bundles[i].url);

			  if (string.IsNullOrEmpty(downloader.error) == false)
			  {
				  GeneratedPlugin.DebugLogError("error downloading bundle \"" + bundles[i].url + "\". Error: " + downloader.error);
				  failed = true;
			  }
			  else
			  {
				  GeneratedPlugin.DebugLog("did not error!");
				  AssetBundle loader = downloader.assetBundle;
				  if (loader != null)
				  {
					  // The bundle was needed only to fill the cache, so it is unloaded together
					  // with its objects.
					  loader.Unload(true);
					  UnityEngine.Object.Destroy(loader);
					  bundles[i].isDownloaded = true;
					  GeneratedPlugin.DebugLog("downloaded the bundle! yay");
				  }
				  else
				  {
					  GeneratedPlugin.DebugLogError("error failed to get bundle from download? Attempted to download from url: " + bundles[i].url);
					  failed = true;
				  }
				  loader = null;
			  
			  }
			  downloader.Dispose();
			  downloader = null;

			  GeneratedPlugin.DebugLog("unloading unused assets...");
          
			  AsyncOperation asyncUnload = Resources.UnloadUnusedAssets();
			  while (!asyncUnload.isDone)
			  {
				  yield return 0;
			  }
			  GC.Collect();

			  GeneratedPlugin.DebugLog("done unloading unused assets...");
          
			  if (failed)
			  {
				  failedCount++;
				  GeneratedPlugin.DebugLog("failed download, failCount: " + failedCount);
				  // Decrementing i retries the same bundle. Because success does not reset
				  // failedCount, the third failure on any bundle calls errorCallback and ends the
				  // run.
				  i--;


				  if (failedCount == 3)
				  {
					  GeneratedPlugin.DebugLogWarning("Failed to download 3 times, attempting to call error callback!");
					  if (errorCallback != null)
					  {
						  GeneratedPlugin.DebugLog("Calling errorCallback() now");
						  errorCallback();
					  }
					  yield break;
				  }
			  }
		  }
		}
    }

  
}
