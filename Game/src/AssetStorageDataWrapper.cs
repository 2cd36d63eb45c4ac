using UnityEngine;
using System;

/// <summary>
/// FilePath: Assets/Resources/AssetStorage.asset
/// </summary>

[Serializable]
public class AssetStorageDataWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public AssetStorageData data;
}
// GENERATORINFO (GENERATEDNAME: AssetStorage, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Assets/Resources/AssetStorage.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: AssetStorageData)
