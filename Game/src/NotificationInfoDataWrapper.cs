/*
 * ScriptableObject asset holding a NotificationInfoData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class NotificationInfoDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public NotificationInfoData data;
}
