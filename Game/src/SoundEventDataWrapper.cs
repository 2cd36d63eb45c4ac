/*
 * ScriptableObject asset holding a SoundEventData value and an Inspector-hidden path string.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundEventDataWrapper : ScriptableObject
{	
	[HideInInspector]
	public string path;
	public SoundEventData data;
}
