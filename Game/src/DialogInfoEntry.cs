/*
 * Serializable dialog content: a description string reference, a main and an alternate icon, and
 * localized references for the title, body and confirm and cancel labels, plus a container array
 * of entries for loading.
 */
using UnityEngine;

[System.Serializable]
public class DialogInfoEntry : ManagedEntry
{
    [DefaultNameField]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef iconDescription;
    [RequireType(typeof(Texture2D))]
    public AssetManagerRef icon;
    [RequireType(typeof(Texture2D))]
    public AssetManagerRef icon_alt;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef title;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef body;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef ok;
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef cancel;
}

[System.Serializable]
public class DialogInfoData
{
    public DialogInfoEntry[] entries;
}
