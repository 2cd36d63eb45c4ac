using UnityEngine;
using System;

/// <summary>
/// FilePath: Assets/Resources/AnalyticsSettings.asset
/// </summary>
 
[Serializable]
public class AnalyticsSettingsDataWrapper : ScriptableObject
{
    [HideInInspector]
    public string path;

    public AnalyticsSettingsData data;
}
// GENERATORINFO (GENERATEDNAME: AnalyticsSettings, GENERATORCLASS: ScriptableObjectGenerator, OUTPUTPATH: Assets/Resources/AnalyticsSettings.asset, NAMESPACE: None, ASSETBUNDLE: , USINGS: System, CLASSLIST: BucketData)
