using UnityEngine;
using System;

/// <summary>
/// FilePath: Assets/Resources/BundleList.asset
/// </summary>

[Serializable]
public class BundleListWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public BundleList data;
}
// GENERATORINFO (GENERATEDNAME: BundleList, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Assets/Resources/BundleList.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: BundleList, BundleItem)
