/*
 * ScriptableObject asset holding a ManufacturerData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class ManufacturerDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public ManufacturerData data;
}
