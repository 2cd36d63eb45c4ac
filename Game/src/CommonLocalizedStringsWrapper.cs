using System;
using UnityEngine;

/// <summary>
/// FilePath: Assets/Resources/CommonLocalizedStrings.asset
/// </summary>

[Serializable]
public class CommonLocalizedStringsWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public CommonLocalizedStrings data;
}
// GENERATORINFO (GENERATEDNAME: CommonLocalizedStrings, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Assets/Resources/CommonLocalizedStrings.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: CommonLocalizedStrings)
