/*
 * ScriptableObject asset holding a CurrencyPurchaseData value and an Inspector-hidden path string.
 */
using System;
using UnityEngine;

[Serializable]
public class CurrencyPurchaseDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public CurrencyPurchaseData data;
}
