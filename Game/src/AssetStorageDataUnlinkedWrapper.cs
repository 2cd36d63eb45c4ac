using UnityEngine;
using System;

/// <summary>
/// FilePath: Assets/Resources/AssetStorageUnlinked.asset
/// </summary>
 
[Serializable]
public class AssetStorageDataUnlinkedWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public AssetStorageDataUnlinked data;
}
// GENERATORINFO (GENERATEDNAME: AssetStorageUnlinked, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Assets/Resources/AssetStorageUnlinked.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: AssetStorageDataUnlinked)
