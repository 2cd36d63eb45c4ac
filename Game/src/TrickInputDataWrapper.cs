/*
 * ScriptableObject asset holding a TrickInputData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class TrickInputDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public TrickInputData data;
}
