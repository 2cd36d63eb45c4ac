/*
 * ScriptableObject asset holding a StickerPurchaseData value and an Inspector-hidden path string.
 */
using UnityEngine;
using System;

[Serializable]
public class StickerPurchaseDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public StickerPurchaseData data;
}
