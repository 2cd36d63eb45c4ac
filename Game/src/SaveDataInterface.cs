using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

/*
================
SaveDataInterface
The player's saved values by key. A DataEntry registers a key with its default; Save asks every
Saveable to put its state in, then writes all values to PlayerPrefs; Load reads them back and
hands them to every Saveable.
================
*/
public class SaveDataInterface
{
	private const string PREFS_KEY = "SaveData";

	private static Dictionary<string, DataEntry> entries = new Dictionary<string, DataEntry>();

	/*
	================
	DataEntry
	One saved value; it starts as the value last saved under its key, else as its default.
	================
	*/
	public class DataEntry
	{
		private object value;

		public DataEntry(object defaultValue, string key)
		{
			object saved;
			value = (stored != null && stored.TryGetValue(key, out saved)) ? saved : defaultValue;
			entries[key] = this;
		}

		public object Get()
		{
			return value;
		}

		public void Set(object valueIn)
		{
			value = valueIn;
		}
	}

	private static Dictionary<string, object> stored;

	/*
	================
	Get
	The value under a key; 0 for one never set.
	================
	*/
	public static object Get(string key)
	{
		DataEntry entry;
		return entries.TryGetValue(key, out entry) ? entry.Get() : 0;
	}

	public static void Set(string key, object value)
	{
		DataEntry entry;
		if (entries.TryGetValue(key, out entry))
			entry.Set(value);
		else
			new DataEntry(value, key);
	}

	public static void Save()
	{
		foreach (Saveable saveable in Saveable.All())
			saveable.Save();

		JsonObject json = new JsonObject();
		foreach (KeyValuePair<string, DataEntry> kvp in entries)
			json[kvp.Key] = Encode(kvp.Value.Get());

		PlayerPrefs.SetString(PREFS_KEY, json.ToJsonString());
		PlayerPrefs.Save();
	}

	public static void Load()
	{
		stored = new Dictionary<string, object>();
		JsonObject json = JsonNode.Parse(PlayerPrefs.GetString(PREFS_KEY, "{}")) as JsonObject;
		foreach (KeyValuePair<string, JsonNode> kvp in json)
			stored[kvp.Key] = Decode(kvp.Value);

		foreach (KeyValuePair<string, object> kvp in stored)
			Set(kvp.Key, kvp.Value);

		foreach (Saveable saveable in Saveable.All())
			saveable.Load();
	}

	// Each value keeps its type: {"int": 3}, {"string": "x"}, {"table": {...}}.
	private static JsonNode Encode(object value)
	{
		JsonObject node = new JsonObject();
		if (value is int) node["int"] = (int)value;
		else if (value is long) node["long"] = (long)value;
		else if (value is float) node["float"] = (float)value;
		else if (value is double) node["double"] = (double)value;
		else if (value is bool) node["bool"] = (bool)value;
		else if (value is string) node["string"] = (string)value;
		else if (value is IDictionary)
		{
			JsonObject table = new JsonObject();
			foreach (DictionaryEntry e in (IDictionary)value)
				table[e.Key.ToString()] = Encode(e.Value);
			node["table"] = table;
		}
		else if (value == null) node["null"] = null;
		else throw new NotSupportedException("can't save a " + value.GetType());
		return node;
	}

	private static object Decode(JsonNode node)
	{
		foreach (KeyValuePair<string, JsonNode> kvp in (JsonObject)node)
		{
			switch (kvp.Key)
			{
				case "int": return (int)kvp.Value;
				case "long": return (long)kvp.Value;
				case "float": return (float)kvp.Value;
				case "double": return (double)kvp.Value;
				case "bool": return (bool)kvp.Value;
				case "string": return (string)kvp.Value;
				case "table":
					Hashtable table = new Hashtable();
					foreach (KeyValuePair<string, JsonNode> e in (JsonObject)kvp.Value)
						table[e.Key] = Decode(e.Value);
					return table;
			}
		}
		return null;
	}
}
