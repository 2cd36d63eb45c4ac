/*
 * Holds the configuration for each build: one BuildSetting per entry, with platform, identifiers,
 * icon textures and third-party service keys, gathered in BuildDataSettings. Several services keep
 * separate release and debug values. Internal properties pick one of the pair by asking
 * GeneratedBuildData.instance whether the current build mode is release. The string selectors log
 * an error for each empty member of the pair before choosing, so a missing key is reported even
 * when the other mode's value is the one returned.
 */
using System;
using UnityEngine;

/// <summary>
/// FilePath: Assets/Resources/BuildDataSettings.asset
/// </summary>
 
[Serializable]
public class BuildSetting : ManagedEntry
{
    public BuildPlatform platform;
    
    public string executableName;
    public string buildName;
    
    public string steamId;

    // Analytics app IDs.
    public string apsalarKey;
    public string apsalarSecret;
    public string applifierId;
    
    public string bundleIdentifier;
    public string bundleVersion;   

    public string chartboostAppID;
    public string chartboostSignature;

    // -- Used by android and others.
    public int AndroidBundleVersionCode;    
    public string AndroidPublicKey;

    public string remoteSyncURL;
    public string remoteBundleURL;
    
    public string DisplayAppName;
    
    [RequireType(typeof(Texture2D))]
    public AssetStorageEntryUnlinked TexturePath144;
    
    [RequireType(typeof(Texture2D))]
    public AssetStorageEntryUnlinked TexturePath114;
    
    [RequireType(typeof(Texture2D))]
    public AssetStorageEntryUnlinked TexturePath72;
    
    [RequireType(typeof(Texture2D))]
    public AssetStorageEntryUnlinked TexturePath57;
    
    [RequireType(typeof(Texture2D))]
    public AssetStorageEntryUnlinked TexturePath48;
    
    
    public string playerIO;
    public string FacebookAppID;
    public string FacebookPageID;
    public string tapJoyAppID;
    public string tapJoyAppSecretKey;
    public bool tapjoyUseVideoAds;

    public string twitterConsumerKey;
    public string twitterConsumerSecret;
    
    public string urbanAirShipAppKey;
    public string urbanAirShipAppSecret;
    
    public string googleCloudMessengingId;
    
    public string AdXClientId;    
        
    public string AppleItunesId;

    public bool gyroscopeRequired;
    public bool frontFacingCameraRequired;
    public bool locationServicesRequired;
    
    public string fuseAPIKeyRelease;
    public string fuseAPIKeyDebug;
    
    // Localytics
    public string debugLocalyticsID;
    public string localyticsID;
    
    /// <summary>
    /// These release and debug pairs feed swrveAppId and swrveAppKey below, which choose between
    /// them by build mode.
    /// </summary>
    [SerializeField]
    public int releaseSwrveAppID;
    [SerializeField]
    public int debugSwrveAppID;
    [SerializeField]
    public string releaseSwrveAppKey;
    [SerializeField]
    public string debugSwrveAppKey;
    
    
    /// <summary>
    /// Checks both keys on every read, so an empty debug key logs an error even in a release build.
    /// Returns fuseAPIKeyRelease for release mode and fuseAPIKeyDebug for any other mode, and the
    /// result may still be empty.
    /// </summary>
    internal string fuseAPIKey
    {
        get 
        {
            if (string.IsNullOrEmpty(fuseAPIKeyRelease))
            {
                GeneratedPlugin.DebugLogError("fuseAPIKeyRelease is not set");
            }
            
            if (string.IsNullOrEmpty(fuseAPIKeyDebug))
            {
                GeneratedPlugin.DebugLogError("fuseAPIKeyDebug is not set");
            }
            
            return GeneratedBuildData.instance.type == BuildMode.release ? fuseAPIKeyRelease : fuseAPIKeyDebug;
        }
    }
    
    /// <summary>
    /// Works the same way as fuseAPIKey: localyticsID for release, and debugLocalyticsID for every
    /// other build mode.
    /// </summary>
    internal string localytics
    {
        get
        {
            if (string.IsNullOrEmpty(localyticsID))
            {
                GeneratedPlugin.DebugLogError("localyticsID is not set");
            }
            
            if (string.IsNullOrEmpty(debugLocalyticsID))
            {
                GeneratedPlugin.DebugLogError("debugLocalyticsID is not set");
            }
            
            return GeneratedBuildData.instance.type == BuildMode.release ? localyticsID : debugLocalyticsID;
        }
    }
    
    /// <summary>
    /// Unlike the string selectors, this does no checking, so an unset ID yields 0, the int
    /// default.
    /// </summary>
    internal int swrveAppId
    {
        get
        {
            return GeneratedBuildData.instance.type == BuildMode.release ? releaseSwrveAppID : debugSwrveAppID;
        }
    }
    
    /// <summary>
    /// Logging does not stop the lookup, so the key matching the build mode is returned even when
    /// it is empty.
    /// </summary>
    internal string swrveAppKey
    {
        get
        {
            if (string.IsNullOrEmpty(releaseSwrveAppKey))
            {
                GeneratedPlugin.DebugLogError("releaseSwrveAppKey is not set");
            }
            
            if (string.IsNullOrEmpty(debugSwrveAppKey))
            {
                GeneratedPlugin.DebugLogError("debugSwrveAppKey is not set");
            }
            
            return GeneratedBuildData.instance.type == BuildMode.release ? releaseSwrveAppKey : debugSwrveAppKey;
        }
    }
    
    /// <summary>
    /// Starts as true when a BuildSetting is constructed.
    /// </summary>
    public bool createArchive = true;
    
    public string googleID;
    public string googleDomainName;
    
    /// <summary>
    /// Refers by id to a SynchedBuildData entry holding this build's shared URLs. The initializer
    /// keeps the reference non-null on a newly constructed setting.
    /// </summary>
    [RequireType(typeof(SynchedBuildData))]
    public ManagedEntryRef synchedBuild = new ManagedEntryRef();
    
    // iap verification: product_id, purchase_time, purchase_state, purchase_token
    public string receiptVerifierDev;
    
    // iap verification: product_id, app_id, transaction_date, transaction_id, transaction_receipt
    public string receiptVerifierProd;

    public bool amazonIAP;    
}

/// <summary>
/// Array of every build configuration; each BuildSetting inherits its id and displayName from
/// ManagedEntry.
/// </summary>
[Serializable]
public class BuildDataSettings
{
    public BuildSetting[] entries;
}
