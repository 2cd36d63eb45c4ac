/*
 * ScriptableObject asset holding an UpgradableItemEntryData value and an Inspector-hidden path
 * string.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradableItemEntryDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public UpgradableItemEntryData data;
}
