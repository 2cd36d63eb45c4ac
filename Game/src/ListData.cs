/*
 * Builds and refreshes the rows of a MUIList from data entries. A ListEntryData subclass creates a
 * row Transform and fills it, and Setup chains those two steps. The static refresh helpers expect
 * the list's customData to be a ManagedEntryRef array parallel to its dynamic elements. They look
 * up each id in JsonManager's ManagedEntry dictionary and refresh element i with entry i.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class ListEntryData : ManagedEntry
{
    protected abstract Transform CreateIfValid();
    public abstract void Refresh(Transform t);
    
    public Transform Setup()
    {
        return Setup(true);
    }

    /// <summary>
    /// Refresh runs only when CreateIfValid returned a row and refreshIfValid is true; a null row
    /// is returned unchanged.
    /// </summary>
    public Transform Setup(bool refreshIfValid)
    {
        Transform t = CreateIfValid();
        if (t != null && refreshIfValid)
        {
            Refresh(t);
        }
        
        return t;
    }
    
    public static void RefreshEntries(MUIElement element)
    {
        // The search starts at the parent, so a MUIList on the element itself is not found. It
        // climbs until it finds a MUIList or passes the root.
        Transform t = element.transform.parent;

        MUIList list = null;
        while (t != null)
        {
            list = (MUIList)t.GetComponent(typeof(MUIList));
            if (list != null)
            {
                break;
            }

            t = t.parent;
        }
        
        if (list == null)
        {
            GeneratedPlugin.DebugLogError("didn't find parent");
            return;
        }
        
        RefreshEntries(list);
    }
    
    public static void RefreshEntries(MUIList list)
    {
        ManagedEntryRef[] data = (ManagedEntryRef[])list.customData;
        if (data == null)
        {
            GeneratedPlugin.DebugLogWarning("was expecting customData? - refreshing uninitialized list?");
            return;
        }
        // Refuses to refresh when the counts differ, because entry i must match element i. For
        // example, three refs against two elements logs both counts and returns.
        if (data.Length != list.GetDynamicLength())
        {
            GeneratedPlugin.DebugLogError("mismatch between data entries and list entries " + data.Length + " " + list.GetDynamicLength());
            return;
        }
        for (int i = 0; i < list.GetDynamicLength(); ++i)
        {
            ManagedEntryRef mer = data[i];
            // The dictionary indexer throws if the id is absent, and the cast throws if that entry
            // is not a ListEntryData.
            ListEntryData led = (ListEntryData)JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)][mer.id];
            GameObject go = list.GetDynamicElement(i);
            led.Refresh(go.transform);
        }
    }
        
    public static void RefreshEntry(MUIList list, int pageIndex)
    {
        ManagedEntryRef[] data = (ManagedEntryRef[])list.customData;
        if (data == null)
        {
            GeneratedPlugin.DebugLogWarning("was expecting customData? - refreshing uninitialized list?");
            return;
        }
        if (data.Length != list.GetDynamicLength())
        {
            GeneratedPlugin.DebugLogError("mismatch between data entries and list entries " + data.Length + " " + list.GetDynamicLength());
            return;
        }
        // An out-of-range index is ignored without logging, unlike a count mismatch.
        if (pageIndex < 0 || pageIndex >= data.Length)
        {
            return;
        }

        ManagedEntryRef mer = data[pageIndex];
        ListEntryData led = (ListEntryData)JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)][mer.id];
        GameObject go = list.GetDynamicElement(pageIndex);
        led.Refresh(go.transform);
    }
}

[Serializable]
public class ListData
{
    [RequireType(typeof(ListEntryData))]
    public ManagedEntryRef[] entries;
}
