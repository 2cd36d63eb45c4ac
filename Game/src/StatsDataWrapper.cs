/*
 * ScriptableObject asset holding a StatsData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class StatsDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public StatsData data;
}
