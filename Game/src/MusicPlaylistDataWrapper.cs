/*
 * ScriptableObject asset holding a MusicPlaylistData value and an Inspector-hidden path string.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicPlaylistDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public MusicPlaylistData data;
}
