/*
 * ScriptableObject asset holding a DeckShopCategoryData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class DeckShopCategoryDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public DeckShopCategoryData data;
}
