/*
 * ScriptableObject asset holding a DeckShopCollectionData value and an Inspector-hidden path
 * string.
 */
using UnityEngine;
using System;

[Serializable]
public class DeckShopCollectionDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public DeckShopCollectionData data;
}
