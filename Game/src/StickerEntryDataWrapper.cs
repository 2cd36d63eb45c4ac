/*
 * ScriptableObject asset holding a StickerEntryData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class StickerEntryDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public StickerEntryData data;
}
