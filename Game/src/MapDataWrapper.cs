/*
 * ScriptableObject asset holding a MapData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class MapDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public MapData data;
}
