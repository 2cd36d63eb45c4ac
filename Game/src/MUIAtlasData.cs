using System;
using System.Collections.Generic;
using UnityEngine;

/*
================
MUIAtlasData
Where each image sits in an atlas texture, in pixels from the top left, by image name.
================
*/
public class MUIAtlasData : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public string name = string.Empty;
		public Rect rect;
	}

	public List<Entry> entries = new List<Entry>();

	public Rect GetTexCoord(string imageName)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].name == imageName)
				return entries[i].rect;
		}

		GeneratedPlugin.DebugLogError("no atlas entry for " + imageName);
		return new Rect();
	}
}
