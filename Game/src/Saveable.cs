using System.Collections.Generic;
using UnityEngine;

/*
================
Saveable
Base of the managers whose state is saved. MasterObject calls Init and AddDefaults on each, then
SaveDataInterface.Load, which hands the saved values to Load; SaveDataInterface.Save calls Save
first so that each puts its state into its values.
================
*/
public class Saveable : MonoBehaviour
{
	public virtual void Init()
	{
	}

	public virtual void AddDefaults()
	{
	}

	public virtual void Save()
	{
	}

	public virtual void Load()
	{
	}

	public SaveDataInterface.DataEntry AddDictionaryValue(string key, object defaultValue)
	{
		return new SaveDataInterface.DataEntry(defaultValue, key);
	}

	public object GetDictionaryValue(string key)
	{
		return SaveDataInterface.Get(key);
	}

	public void SetDictionaryValue(string key, object value)
	{
		SaveDataInterface.Set(key, value);
	}

	public void Increment(string key)
	{
		SetDictionaryValue(key, (int)GetDictionaryValue(key) + 1);
	}

	// The Saveables of the loaded scenes, hidden ones under the MasterObject included.
	internal static List<Saveable> All()
	{
		List<Saveable> all = new List<Saveable>(FindObjectsOfType<Saveable>());
		if (MasterObject.instance != null)
		{
			foreach (Saveable s in MasterObject.instance.GetComponentsInChildren<Saveable>(true))
			{
				if (!all.Contains(s))
					all.Add(s);
			}
		}
		return all;
	}
}
