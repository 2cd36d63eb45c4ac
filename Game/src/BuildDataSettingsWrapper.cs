using System;
using UnityEngine;

/// <summary>
/// FilePath: Assets/Resources/BuildDataSettings.asset
/// </summary>

[Serializable]
public class BuildDataSettingsWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public BuildDataSettings data;
}
// GENERATORINFO (GENERATEDNAME: BuildDataSettings, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Assets/Resources/BuildDataSettings.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: BuildSetting)
