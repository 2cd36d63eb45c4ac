/*
 * Tracks the loading state of one named bundle, level or music file: the loaded AssetBundle, the
 * WWW download and AsyncOperation in flight, and flags that the loader sets. LoadProgress turns
 * that state into a 0–1 fraction, LoadPhase turns it into a short status label, and GetFilename
 * appends the extension that matches the type. AddAsset appends to containedAssets and assetNames
 * together, so the two lists stay index-aligned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BundleDescription
{
	public string name;

	public AssetBundle loadedBundle;
	public WWW streamer;
	public AsyncOperation asyncOperation;

	public BundleType type;

	public bool levelFromPlayer;

	public bool cached;
	public bool unloadAfterCaching;

	public bool loading;

	public bool loadLevel;
	public bool levelLoaded;

	public bool loadError;

	public int loadPriority;

	public bool loadAsync;
	public bool loadAdditive;

	public int hackLoadFrameCount;
	public float HackLastLoadProgress;

	public List<string> containedAssets;
	public List<string> assetNames;

	public BundleDescription(string name)
	{
		this.name = name;
		containedAssets = new List<string>();
		assetNames = new List<string>();
		loadedBundle = null;
		type = BundleType.Assets;
		loading = false;
	}

	public BundleDescription(string name, BundleType type)
	{
		this.name = name;
		containedAssets = new List<string>();
		assetNames = new List<string>();
		this.loadedBundle = null;
		this.type = type;
		this.loading = false;
	}

	public BundleDescription(string levelName, string levelPath)
	{
		this.name = levelName;
		containedAssets = new List<string>();
		assetNames = new List<string>();
		this.loadedBundle = null;
		// A path ending in .mp3 makes the entry Music; any other path makes it a Level.
		if (levelPath.EndsWith(".mp3"))
		{
			type = BundleType.Music;
		}
		else
		{
			type = BundleType.Level;
		}
		loading = false;
	}

	public bool isLevel
	{
		get
		{
			return type == BundleType.Level;
		}
	}

	public float LoadProgress
	{
		get
		{
			float progress = 0;
			bool done = false;

			// A bundle that was cached and then unloaded on purpose counts as fully loaded even
			// though no bundle is held.
			if (unloadAfterCaching && cached)
			{
				return 1.0f;
			}

			if (levelFromPlayer)
			{
				if (Application.CanStreamedLevelBeLoaded(name))
				{
					if (loadAsync)
					{
						if (asyncOperation != null)
						{
							if (asyncOperation.isDone)
							{
								done = true;
							}
							else
							{
								progress = asyncOperation.progress;
							}
						}
					}
					else
					{
						done = true;
					}
				}
				else
				{
					// The level has not streamed in yet, so progress is the player's streaming
					// progress for it.
					progress = Application.GetStreamProgressForLevel(name);
				}
			}
			else
			{
				if (loadedBundle != null)
				{
					done = true;
				}
				else
				{
					if (streamer != null)
					{
						progress = streamer.progress;
					}
					// When both a download and an async load exist, the async operation's progress
					// wins because it is read last.
					if (asyncOperation != null)
					{
						progress = asyncOperation.progress;
					}
				}
			}

			if (done)
			{
				progress = 1.0f;
			}
			else if (progress > 0.99f)
			{
				progress = 0.99f;
			}
			return progress;
		}
	}

	public string LoadPhase
	{
		get
		{
			if (loadError)
			{
				return "Error";
			}
			if (loading)
			{
				if (streamer == null)
				{
					return "B.Waiting";
				}
				return "B.Loading";
			}

			if (loadedBundle == null)
			{
				return "Unloaded";
			}

			// A loaded bundle that must also load a level reports the level's stage; otherwise the
			// bundle itself counts as loaded.
			if (loadLevel)
			{
				if (asyncOperation == null)
				{
					if (levelLoaded)
					{
						return "L.Loaded";
					}
					return "L.Waiting";
				}
				return "L.Loading";
			}

			return "B.Loaded";
		}
	}

	public void AddAsset(string assetPath, string assetName)
	{
		containedAssets.Add(assetPath);
		assetNames.Add(assetName);
	}

	internal string GetFilename()
	{
		string filename = name;
		switch (type)
		{
			case (BundleType.Assets):
				filename += ".assetbundle";
				break;
			case (BundleType.Level):
				filename += ".unity3d";
				break;
			case (BundleType.Music):
				filename += ".mp3";
				break;
		}


		return filename;
	}
}
