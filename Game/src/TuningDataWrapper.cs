/*
 * ScriptableObject asset holding a TuningData value and an Inspector-hidden path string.
 */
using System;
using UnityEngine;

[Serializable]
public class TuningDataWrapper : ScriptableObject
{	
	[HideInInspector]
	public string path;
	public TuningData data;
}
