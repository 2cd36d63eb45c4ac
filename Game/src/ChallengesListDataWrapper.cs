/*
 * ScriptableObject asset holding a ChallengesListData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class ChallengesListDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public ChallengesListData data;
}
