/*
 * In-game debug panel: a toggle button shows or hides a list built from two entry prefabs, one
 * showing text and one wrapping a button callback. Init registers the prefabs with AssetManager,
 * fills the list through the overridable InitList and leaves it hidden; Start removes the whole
 * object in release builds. Each entry is instantiated from a prefab template, filled by
 * Util.DoReplacements from a keyed data dictionary, and appended to the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DebugMenu : MonoBehaviour 
{
    public static DebugMenu instance
    {
        get { return Singleton<DebugMenu>.instance; }
    }

    public Transform infoPrefab;
    public Transform oneButtonPrefab;

    private MUIList _list;
    private MUIList list
    {
        // Looked up on first use and cached; the MUIList must be on this object or one of its
        // children.
        get { if (_list == null) _list = (MUIList)GetComponentInChildren(typeof(MUIList)); return _list; }
    }
    private MUIButton _button;
    private MUIButton button
    {
        // Takes the first MUIButton among the children, inactive ones included, so it is found
        // even while hidden; at least one must exist or the index throws.
        get { if (_button == null) _button = (MUIButton)GetComponentsInChildren(typeof(MUIButton), true)[0]; return _button; }
    }

    bool listEnabled;

    private static MUICallback fc;
    
    string infoPrefabName = "InfoDebugMenuEntry";
    string oneButtonPrefabName = "OneButtonDebugMenuEntry";

    internal bool initialized;
    
    public Transform AddInfoEntry(string info)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["info"] = info;
        return AddDebugMenuEntry(infoPrefabName, data);
    }

    public Transform AddButtonEntry(string buttonName, MUICallback buttonCallback)
    {
        return AddButtonEntry(buttonName, buttonCallback, null);
    }

    public Transform AddButtonEntry(string buttonName, MUICallback buttonCallback, object customData)
    {
        // ButtonReplacementData pairs the callback with customData, which is null when the
        // two-argument overload is used.
        return AddDebugMenuEntry(oneButtonPrefabName, new Dictionary<string, object>() {
                        { "buttonName", buttonName },
                        { "buttonCallback", new MUIButton.ButtonReplacementData(buttonCallback, customData) }
        });
    }

    public Transform AddDebugMenuEntry(string prefabName, Dictionary<string, object> data)
    {
        Transform template = AssetManager.GetAsset<Transform>(prefabName);
        if (template == null)
        {
            GeneratedPlugin.DebugLogError("?");
        }

        // The copy keeps the template's position and rotation, and replacements are applied before
        // the entry joins the list.
        Transform entry = (Transform)Instantiate(template, template.position, template.rotation);
        Util.DoReplacements(entry, data);

        list.AddListElement(entry.gameObject);

        return entry;
    }

    public void Start()
    {
        if (GeneratedBuildData.instance.type == BuildMode.release) Destroy(gameObject);
    }
    
    public void Init()
    {
        if (initialized) return;
        initialized = true;

        // Swaps the default prefab names for the names the assigned prefabs were registered under,
        // so AddDebugMenuEntry can fetch them from AssetManager.
        infoPrefabName = Util.GetNameAndPutInAssetManager(infoPrefab);
        oneButtonPrefabName = Util.GetNameAndPutInAssetManager(oneButtonPrefab);

        Util.SetActive(gameObject, true);
        // Setting listEnabled to true and then toggling leaves the list hidden once Init finishes.
        listEnabled = true;
        InitList();
        ToggleList();
        button.SetClickCallback(ToggleListCallback);
    }

    void ToggleListCallback(MUIElement element)
    {
        ToggleList();
    }

    internal void ToggleList()
    {
        listEnabled = !listEnabled;
        list.gameObject.SetActive(listEnabled);
    }

    public virtual void InitList()
    {
        string buildString = MasterObject.build.displayName + " " + MasterObject.build.bundleVersion;
        buildString += " " + MasterObject.build.AndroidBundleVersionCode;

        AddButtonEntry("Re-Init Debug Menu", ReInitDebugMenu);

        AddInfoEntry(buildString);
        // The build date is stored as an OLE Automation date number and converted here for
        // display.
        AddInfoEntry("Build: SVN " + GeneratedBuildData.instance.svnRevision + ", Date: " + DateTime.FromOADate(GeneratedBuildData.instance.oaDate).ToShortDateString());
        AddInfoEntry("Language: " + Application.systemLanguage);
        AddInfoEntry("Quality Rating: " + SystemIdentifier.instance.GetDeviceQualityRating());
        AddInfoEntry("Quality Level: " + QualitySettings.GetQualityLevel());

        AddButtonEntry("Delete Save Data", DeleteSaveDataCallback);
        AddButtonEntry("Save Now", delegate(MUIElement e) { SaveDataInterface.Save(); });
        AddButtonEntry("Disable Debug Menu", DisableDebugMenuCallback);
        AddButtonEntry("Disable HUD", DisableHUDcallback);
    }

    void ReInitDebugMenu(MUIElement elem)
    {
        list.Clear(true);
        // Clearing initialized lets Init run again; Init leaves the list hidden, so the extra
        // toggle afterwards shows it again.
        initialized = false;
        Init();
        ToggleList();
    }
    
    protected void Disable()
    {
        Util.SetActive(gameObject, false);
    }
    
    void DeleteSaveDataCallback(MUIElement element)
    {
        // Removes all PlayerPrefs keys, then quits the application.
        PlayerPrefs.DeleteAll();
        Application.Quit();        
    }

    void DisableDebugMenuCallback(MUIElement element)
    {
        Disable();
    }
    void DisableHUDcallback(MUIElement element)
    {
        // Hides the UI by disabling the MUISystem camera; an FPS counter under MasterObject, if
        // one exists, is reattached through AttachToCamera.
        MUISystem.instance.GetComponent<Camera>().enabled = false;
        SimpleFPSCounter simpleFPS = MasterObject.instance.GetComponentInChildren<SimpleFPSCounter>();
        if(simpleFPS != null)
            simpleFPS.AttachToCamera();
    }
}
