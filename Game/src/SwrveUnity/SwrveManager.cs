using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SwrveUnity;
using SwrveUnity.REST;
using SwrveUnity.IAP;
using SwrveUnity.Helpers;
 
#if UNITY_ANDROID
#if !SWRVE_AMAZON_ANDROID
using Gcm;
#endif
#elif UNITY_IOS
using UnityEngine.iOS;
#if !UNITY_2017_1_OR_NEWER
using UnityEngine.SocialPlatforms;
#else
#endif
#endif

#if UNITY_WP8
using Microsoft.Phone.Info;
using System.IO.IsolatedStorage;
#endif

namespace SwrveUnity
{
#if UNITY_ANDROID
    public enum AndroidPushProvider
    {
        GOOGLE_GCM,
        AMAZON_ADM,
        GOOGLE_FIREBASE,
        NONE
    };
 #endif
 
    /// <summary>
    /// This interface is for receiving push notifications.
    /// </summary>
    public interface ISwrvePushNotificationListener
    {
        void OnNotificationReceived(Dictionary<string,object> notificationJson);
 
        void OnOpenedFromPushNotification(Dictionary<string,object> notificationJson);
    }

    /// <summary>
    /// An interface for getting callbacks involving the state of assets.
    /// </summary>
    public interface ISwrveAssetsManager
    {
        string CdnImages {
            get;
            set;
        }

        string CdnFonts {
            get;
            set;
        }

        HashSet<string> AssetsOnDisk {
            get;
            set;
        }

        IEnumerator DownloadAssets(HashSet<SwrveAssetsQueueItem> assetsQueue, Action callBack);
    }
    /**
     * Implement to provide secure device storage.
     */
    public interface ISwrveStorage
    {
        void Save(string tag, string data, string userId = null);
 
        string Load(string tag, string userId = null);
 
        void Remove(string tag, string userId = null);
 
        void SetSecureFailedListener(Action callback);

        void SaveSecure(string tag, string data, string userId = null);

        string LoadSecure(string tag, string userId = null);
    }

    public enum Stack
    {
        US,
        EU
    }   
}
