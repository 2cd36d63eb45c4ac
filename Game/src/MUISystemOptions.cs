/*
 * Holds project-wide UI settings in an asset loaded from Resources under RESOURCE_NAME;
 * MUISystem.UpdateData copies most of them into the running system.
 */
using UnityEngine;

public class MUISystemOptions : ScriptableObject
{
    public const string       RESOURCE_NAME = "MUISystemOptions";

    static MUISystemOptions  _instance = null;
    public static MUISystemOptions instance
    {
        get
        {
            if (_instance == null)
            {
                // Cached after the first successful load; if the asset is missing, the value stays
                // null and the load is retried on the next read.
                _instance = Util.ResourcesLoad(RESOURCE_NAME, typeof(MUISystemOptions)) as MUISystemOptions;
            }
            return _instance;
        }
    }


    public int      guiWidth = 960;
    public int      guiHeight = 640;
    public float    globalLineLeading = 0;
    public bool     grayButtonsOnDisable = true;
    public AudioClip      uiMouseOver;
    public AudioClip      uiSelect;
    public float    pressAndHoldTime = 0.5f;
    public bool     autoAddToScenes = true;
}
