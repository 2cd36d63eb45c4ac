/*
 * Describes one remotely hosted bundle: its file name and URL, whether it is required, and
 * download state that the bundle manager writes.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class BundleData {

	//data we pass in
	public string url = string.Empty;

	internal string filename = string.Empty;

	//information we track
	public float downloadProgress;
	public bool isDownloaded;

	public bool isRequired;

	public BundleType bundleType;

	public BundleData(string path, string filenameSuffix, bool requiredIn)
	{
		// For path "Levels/City.unity" and suffix "_3gs", filename is City_3gs and the URL ends in
		// City_3gs.unity3d.
		filename = Path.GetFileNameWithoutExtension(path) + filenameSuffix;
		url = MasterObject.build.remoteBundleURL + filename + ".unity3d";
		isRequired = requiredIn;
	}

	public BundleData(string name, bool requiredIn)
	{
		url = MasterObject.build.remoteBundleURL + name + ".unity3d";
		isRequired = requiredIn;
	}

	public bool IsLowEndBundle()
	{
		// Reports isRequired unchanged.
		return isRequired;
	}
}
