/*
 * ScriptableObject asset holding a TrickEventData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class TrickEventDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public TrickEventData data;
}
