/*
 * Holds build settings (mode, build reference, revision, date value) as a ScriptableObject asset
 * in Resources, with a static accessor that falls back to an empty instance.
 */
using UnityEngine;

[System.Serializable]
public class GeneratedBuildData : ScriptableObject 
{    
	public BuildMode type = BuildMode.release;
	public ManagedEntryRef build;
	public int svnRevision;
	public double oaDate;
		
    private const string assetName = "GeneratedBuildData";
    private const string path = "Assets/template/Resources/GeneratedBuildData.asset";
	
	public static GeneratedBuildData instance
	{
        get
		{
            // Reloads the asset on every access instead of reusing _instance. When loading fails,
            // a new default instance (release mode) is returned and an error is logged.
            _instance = (GeneratedBuildData)Util.ResourcesLoad(assetName, typeof(GeneratedBuildData));
			if(_instance == null)
			{
				_instance = (GeneratedBuildData)ScriptableObject.CreateInstance(typeof(GeneratedBuildData));
                GeneratedPlugin.DebugLogError("No GeneratedBuildData!, are you using the build manager to make builds");
			}
			return _instance;
        }
	}	
	
	private static GeneratedBuildData _instance;
}
