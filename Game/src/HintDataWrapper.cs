/*
 * ScriptableObject asset holding a HintData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class HintDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public HintData data;
}
