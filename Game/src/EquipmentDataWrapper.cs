using UnityEngine;
using System;

/// <summary>
/// FilePath: Assets/Resources/EquipmentData.asset
/// </summary>
 
[Serializable]
public class EquipmentDataWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public EquipmentData data;
}
// GENERATORINFO (GENERATEDNAME: EquipmentData, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Assets/Resources/EquipmentData.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: EquippableSlot)
