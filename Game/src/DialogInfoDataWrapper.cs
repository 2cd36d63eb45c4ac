/*
 * ScriptableObject asset holding a DialogInfoData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class DialogInfoDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public DialogInfoData data;
}
