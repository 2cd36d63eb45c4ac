/*
 * ScriptableObject asset holding a CharacterEntryData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class CharacterEntryDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public CharacterEntryData data;
}
