/*
 * ScriptableObject asset holding a RealCurrencyPurchaseData value and an Inspector-hidden path
 * string.
 */
using UnityEngine;
using System;

[Serializable]
public class RealCurrencyPurchaseDataWrapper : ScriptableObject
{
	[HideInInspector]
	public string path;
	public RealCurrencyPurchaseData data;
}
