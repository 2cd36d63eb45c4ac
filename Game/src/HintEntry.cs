/*
 * Holds one hint's localized text reference; it yields no list row, since CreateIfValid returns
 * null and Refresh does nothing.
 */
using UnityEngine;

[System.Serializable]
public class HintEntry : ListEntryData
{
    [DefaultNameField]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef hint;

    public HintEntry()
    {

    }

    protected override Transform CreateIfValid()
    {
                return null;
    }

    public override void Refresh(Transform t)
    {
    }
}

[System.Serializable]
public class HintData
{
    public HintEntry[] entries;
}
