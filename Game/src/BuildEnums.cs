/// <summary>
/// Enumerates build settings: build mode, target platform, which asset bundles to download, bundle
/// kind, device quality tier and screen aspect ratio.
/// </summary>
public enum BuildMode
{
    final,
    release,
    debug
}

public enum BuildPlatform
{
    StandaloneWindows,
    StandaloneOSXIntel,
    WebPlayer,
    iPhone,
    Android
}

public enum BundleDownloadType
{
    LowEnd,
    HighEnd,
    All
}

public enum BundleType
{
    Level,
    Assets,
    Music
}

public enum DeviceQualityRating
{
    Low,
    Medium,
    High
}

public enum aspectRatioEnum
{
    Ratio_4_by_3,
    Ratio_16_by_9,
    Ratio_16_by_10
}
