/*
 * ScriptableObject asset holding a TrickLineData value and an Inspector-hidden path string.
 */
using System;
using UnityEngine;

[Serializable]
public class TrickLineDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public TrickLineData data;
}
