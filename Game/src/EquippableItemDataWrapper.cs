using UnityEngine;
using System;

/// <summary>
/// FilePath: Resources_OnDemand/EquippableItemData.asset
/// </summary>
 
[Serializable]
public class EquippableItemDataWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public EquippableItemData data;
}
// GENERATORINFO (GENERATEDNAME: EquippableItemData, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Resources_OnDemand/EquippableItemData.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: EquippableItem)
