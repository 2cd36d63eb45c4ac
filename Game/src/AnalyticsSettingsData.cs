using UnityEngine;
using System;

/// <summary>
/// FilePath: Assets/Resources/AnalyticsSettings.asset
/// </summary>

[Serializable]
public class AnalyticsSettingsData
{
    public BucketData[] buckets;
}
