/*
 * Maps asset paths to float sizes, one asset per platform loaded lazily from Resources. Finish
 * flattens the dictionary into parallel arrays, because Unity does not serialize Dictionary. When
 * the asset is enabled, OnEnable rebuilds the dictionary from those arrays. It also indexes sizes
 * and paths by bare file name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


[Serializable]
public class AssetSizeDictionary : ScriptableObject
{
    public static string AndroidAssetSizeDictionaryResLoc = "AssetSizeDictionaryAndroid";
    public static string IPhoneAssetSizeDictionaryResLoc = "AssetSizeDictionaryIPhone";
    public static string DesktopAssetSizeDictionaryResLoc = "AssetSizeDictionaryDesktop";

    /// <summary>
    /// Always returns the Android location, so instance and AndroidInstance load the same resource
    /// into separate slots.
    /// </summary>
    public static string AssetSizeDictionaryResLoc
    {
        get
        {
            return AndroidAssetSizeDictionaryResLoc;
        }
    }

    #region instances

    private static AssetSizeDictionary _instance;
    private static AssetSizeDictionary _AndroidInstance;
    private static AssetSizeDictionary _IPhoneInstance;
    private static AssetSizeDictionary _DesktopInstance;

    /// <summary>
    /// Loads into the caller's slot only while it is null. A failed load leaves it null, so the
    /// next access tries again.
    /// </summary>
    private static AssetSizeDictionary instanceFunc(string dictionaryResLoc, ref AssetSizeDictionary CurrentInstance)
    {
        if (CurrentInstance == null)
            CurrentInstance = Util.ResourcesLoad(dictionaryResLoc, typeof (AssetSizeDictionary)) as AssetSizeDictionary;

        return CurrentInstance;
    }

    public static AssetSizeDictionary instance
    {
        get { return instanceFunc(AssetSizeDictionaryResLoc, ref _instance); }
    }

    public static AssetSizeDictionary AndroidInstance
    {
        get { return instanceFunc(AndroidAssetSizeDictionaryResLoc, ref _AndroidInstance); }
    }

    public static AssetSizeDictionary IPhoneInstance
    {
        get { return instanceFunc(IPhoneAssetSizeDictionaryResLoc, ref _IPhoneInstance); }
    }

    public static AssetSizeDictionary DesktopInstance
    {
        get { return instanceFunc(DesktopAssetSizeDictionaryResLoc, ref _DesktopInstance); }
    }

    #endregion

    #region serialization

    public Dictionary<string, float> dictionary = new Dictionary<string, float>();
    public Dictionary<string, float> shortNameDictionary = new Dictionary<string, float>();
    public Dictionary<string, string> shortNameToPath = new Dictionary<string, string>();


    public string[] stringArray = new string[0];
    public float[] floatArray = new float[0];

    /// <summary>
    /// Call after filling dictionary and before saving. stringArray[i] pairs with floatArray[i], in
    /// dictionary enumeration order.
    /// </summary>
    public void Finish()
    {
        //copy dictionary to easily serializable array
        List<string> newStrings = new List<string>();
        List<float> newSizes = new List<float>();

        foreach (KeyValuePair<string, float> kvp in dictionary)
        {
            newStrings.Add(kvp.Key);
            newSizes.Add(kvp.Value);
        }

        stringArray = newStrings.ToArray();
        floatArray = newSizes.ToArray();
    }

    /// <summary>
    /// Runs when the asset loads and restores the dictionary from the arrays. Assignment by key
    /// means a repeated path keeps its last size.
    /// </summary>
    private void OnEnable()
    {
        shortNameDictionary.Clear();

        string[] removeDir = { "/" };
        string[] removeExt = { "." };

        for (int i = 0; i < stringArray.Length; i++)
        {
            dictionary[stringArray[i]] = floatArray[i];

            // Paths containing any of these substrings stay in dictionary but get no short-name
            // entry.
            if (stringArray[i].Contains(".cs") || stringArray[i].Contains(".prefab") || stringArray[i].Contains(".FBX") || stringArray[i].Contains(".txt") || stringArray[i].Contains(".asset") || stringArray[i].Contains(".mat") || stringArray[i].Contains(".anim") || stringArray[i].Contains("Falloff") ||  stringArray[i].Contains("Lightmap-"))
                continue;

            string[] s_split;

            // For example, "Assets/Textures/Sky.png" splits to "Sky.png" and then to "Sky".
            s_split = stringArray[i].Split(removeDir, StringSplitOptions.RemoveEmptyEntries);

            if (s_split.Length == 0)
                continue;

            s_split = s_split[s_split.Length - 1].Split(removeExt, StringSplitOptions.RemoveEmptyEntries);

            if (s_split.Length == 0)
                continue;

            var shortName = s_split[0];

            // Paths that share a bare name, such as "A/Sky.png" and "B/Sky.jpg", collide, and the
            // later one in the array wins.
            shortNameDictionary[shortName] = floatArray[i];
            shortNameToPath[shortName] = stringArray[i];
        }
    }

    #endregion
}
