/*
 * ScriptableObject asset holding a ProgressionData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class ProgressionDataWrapper : ScriptableObject
{	
	[HideInInspector]
	public string path;
	public ProgressionData data;
}
