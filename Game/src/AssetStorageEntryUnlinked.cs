/*
 * Wraps a UnityEngine.Object for serialization next to guid and type strings, with implicit
 * conversions both ways. Converting back to the object logs an error on every use before returning
 * it.
 */
using UnityEngine;

[System.Serializable]
public class AssetStorageEntryUnlinked
{
    public string guid;
    public string type;

    /// <summary>
    /// Internal fields are not serialized by Unity, so only guid and type persist.
    /// </summary>
    internal UnityEngine.Object o;

    public AssetStorageEntryUnlinked()
    {
    }

    public AssetStorageEntryUnlinked(UnityEngine.Object oIn)
    {
        o = oIn;
    }

    public Object GetObject()
    {
        return o;
    }

    public static implicit operator UnityEngine.Object(AssetStorageEntryUnlinked amse)
    {
        GeneratedPlugin.DebugLogError("AssetStorageEntryUnlinked should only be used in editor");
        return amse.o;
    }

    public static implicit operator AssetStorageEntryUnlinked(UnityEngine.Object o)
    {
        return new AssetStorageEntryUnlinked(o);
    }
}
