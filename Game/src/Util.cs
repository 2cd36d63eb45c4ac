using System;
using System.Collections.Generic;
using UnityEngine;

/*
================
Util
Helpers used across the game: localised text by string id, replacements into UI pieces,
resource loading and UI-space maths.
================
*/
public static class Util
{
	/*
	================
	GetLocalizedString
	The text of a LocalizedStringEntry in the device's language, with the arguments formatted in.
	================
	*/
	public static string GetLocalizedString(int id, params object[] args)
	{
		LocalizedStringEntry entry = JsonManager.GetItem<LocalizedStringEntry>(id);
		if (entry == null)
		{
			GeneratedPlugin.DebugLogWarning("no localized string with id " + id);
			return string.Empty;
		}

		string text = entry.GetLocalizedString();
		if (args == null || args.Length == 0)
			return text;

		try
		{
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			GeneratedPlugin.DebugLogError("bad format in localized string " + id);
			return text;
		}
	}

	public static string GetLocalizedString(ManagedEntryRef entryRef, params object[] args)
	{
		if (entryRef == null)
			return string.Empty;

		return GetLocalizedString(entryRef.id, args);
	}

	public static string GetEnglishString(ManagedEntryRef entryRef)
	{
		LocalizedStringEntry entry = entryRef == null ? null : JsonManager.GetItem<LocalizedStringEntry>(entryRef.id);
		return entry == null ? string.Empty : entry.English;
	}

	/*
	================
	ReferenceToUint
	The id of the catalogued entry with this name, 0 when there is none.
	================
	*/
	public static int ReferenceToUint(string entryName)
	{
		Dictionary<int, ManagedEntry> entries;
		if (JsonManager.ManagedEntriesDictionary.TryGetValue(typeof(ManagedEntry), out entries))
		{
			foreach (KeyValuePair<int, ManagedEntry> kvp in entries)
			{
				if (kvp.Value.displayName == entryName)
					return kvp.Key;
			}
		}

		GeneratedPlugin.DebugLogError("no entry named " + entryName);
		return 0;
	}

	/*
	================
	DoReplacements
	Hands each value to the Replaceables under the transform whose key it names (the key itself or
	the key with a suffix such as "_toggle"), hidden ones included.
	================
	*/
	public static void DoReplacements(Transform t, Dictionary<string, object> replacements)
	{
		if (t == null || replacements == null)
			return;

		foreach (Replaceable replaceable in t.GetComponentsInChildren<Replaceable>(true))
		{
			if (string.IsNullOrEmpty(replaceable.replacementKey))
				continue;

			foreach (KeyValuePair<string, object> kvp in replacements)
			{
				if (kvp.Key == replaceable.replacementKey || kvp.Key.StartsWith(replaceable.replacementKey + "_"))
					replaceable.Replace(kvp.Key, kvp.Value);
			}
		}
	}

	public static UnityEngine.Object ResourcesLoad(string path, Type type)
	{
		return Resources.Load(path, type);
	}

	public static void SetActive(GameObject go, bool active)
	{
		go.SetActive(active);
	}

	public static UnityEngine.Object FindExpensivelyObjectOfType(Type type)
	{
		return UnityEngine.Object.FindObjectOfType(type);
	}

	/*
	================
	GetNameAndPutInAssetManager
	Registers a prefab with the AssetManager so that it can be found by the name returned.
	================
	*/
	public static string GetNameAndPutInAssetManager(Transform prefab)
	{
		if (AssetManager.GetAsset<Transform>(prefab.name, false) == null)
			AssetManager.AddAsset(prefab.gameObject);

		return prefab.name;
	}

	/*
	================
	ScreenSpaceToUI
	A screen point in the UI camera's world space.
	================
	*/
	public static Vector3 ScreenSpaceToUI(Vector3 screenPoint)
	{
		Vector3 p = MUISystem.instance.camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0.0f));
		p.z = screenPoint.z;
		return p;
	}

	/*
	================
	ClampRayToRect
	Moves a point along the line from the rect's centre so that it lies inside the rect; with
	toEdge it lands on the edge even when it was inside.
	================
	*/
	public static Vector3 ClampRayToRect(Vector3 point, Rect rect, bool toEdge)
	{
		Vector2 center = rect.center;
		Vector2 dir = new Vector2(point.x - center.x, point.y - center.y);
		float scale = float.MaxValue;

		if (Mathf.Abs(dir.x) > 0.0001f)
			scale = Mathf.Min(scale, rect.width * 0.5f / Mathf.Abs(dir.x));
		if (Mathf.Abs(dir.y) > 0.0001f)
			scale = Mathf.Min(scale, rect.height * 0.5f / Mathf.Abs(dir.y));

		if (scale == float.MaxValue || (!toEdge && scale >= 1.0f))
			return point;

		return new Vector3(center.x + dir.x * scale, center.y + dir.y * scale, point.z);
	}
}
