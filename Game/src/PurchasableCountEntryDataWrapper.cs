/*
 * ScriptableObject asset holding a PurchasableCountEntryData value and an Inspector-hidden path
 * string.
 */
using UnityEngine;
using System;

[Serializable]
public class PurchasableCountEntryDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public PurchasableCountEntryData data;
}
