/*
 * ScriptableObject asset holding an EquippableEntryData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class EquippableEntryDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public EquippableEntryData data;
}
