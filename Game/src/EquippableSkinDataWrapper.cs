using UnityEngine;
using System;

/// <summary>
/// FilePath: Resources_OnDemand/EquippableSkinData.asset
/// </summary>
 
[Serializable]
public class EquippableSkinDataWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public EquippableSkinData data;
}
// GENERATORINFO (GENERATEDNAME: EquippableSkinData, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Resources_OnDemand/EquippableSkinData.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: EquippableSkin)
