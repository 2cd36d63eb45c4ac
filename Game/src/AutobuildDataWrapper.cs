using UnityEngine;
using System;

/// <summary>
/// FilePath: Assets/Resources/AutobuildSettings.asset
/// </summary>
 
[Serializable]
public class AutobuildDataWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public AutobuildData data;
}
// GENERATORINFO (GENERATEDNAME: AutobuildSettings, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Assets/Resources/AutobuildSettings.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, System.IO, CLASSLIST: AutobuildData, AndroidAutobuildSettings, iOSAutobuildSettings, WebPlayerAutobuildSettings, FTPData)
