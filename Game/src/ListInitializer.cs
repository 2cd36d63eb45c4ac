/*
 * Fills an MUIList on the same object once the master object is initialized. InitList reads the
 * entries field of the JSON data at listDataPath through reflection and asks each referenced
 * ListEntryData to build its element. It adds only the elements that return a transform, stores
 * those references on the list and refreshes them in place. Later re-enables flag a refresh that
 * LateUpdate runs once.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

public class ListInitializer : MonoBehaviour
{
	MUIList list;
	
	[RequireType(typeof(ListDataWrapper))]
	public RemoteSyncFolderRef listDataPath;
	bool needToLateUpdate;
	
	// Use this for initialization
	void Start()
	{
		StartCoroutine(InitList());
	}
	
	protected virtual IEnumerator InitList()
	{
		while (!MasterObject.initialized)
		{
			yield return 0;
		}

		object data = JsonManager.JsonData[(string)listDataPath];
		System.Type type = data.GetType();
		FieldInfo field = type.GetField("entries");
		ManagedEntryRef[] entries = (ManagedEntryRef[])field.GetValue(data);
		
		list = (MUIList)GetComponent(typeof(MUIList));
		
		if(list == null)
		{
			GeneratedPlugin.DebugLogError("unable to find list?");
		}
		
		System.Collections.Generic.List<ManagedEntryRef> usedEntries = new System.Collections.Generic.List<ManagedEntryRef>();
		foreach (ManagedEntryRef entryRef in entries)
		{
			ListEntryData entryData = (ListEntryData)JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)][entryRef.id];
			Transform trans = entryData.Setup();
			if (trans != null)
			{
				list.AddListElement(trans.gameObject);
				usedEntries.Add(entryRef);
			}
		}
		list.SetCustomData(usedEntries.ToArray());
		// An entry's look can depend on its place in the list (the selected page), known only now.
		ListEntryData.RefreshEntries(list);
	}
	
	public void OnEnable()
	{
		// OnEnable runs before InitList has found the list, so the first fill is not followed by
		// an extra refresh.
		if(list != null)
		{
			this.needToLateUpdate = true;
		}
	}
	
	public void LateUpdate()
	{
		if (this.needToLateUpdate)
        {
            ListEntryData.RefreshEntries(list);
			this.needToLateUpdate = false;
        }
	}
}
