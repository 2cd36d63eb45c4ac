/*
 * ScriptableObject asset holding a ChallengeData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class ChallengeDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public ChallengeData data;
}
