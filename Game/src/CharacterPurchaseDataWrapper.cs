/*
 * ScriptableObject asset holding a CharacterPurchaseData value and an Inspector-hidden path
 * string.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterPurchaseDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public CharacterPurchaseData data;
}
