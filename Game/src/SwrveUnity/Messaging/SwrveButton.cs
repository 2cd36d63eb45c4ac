using UnityEngine;
using UnityEngine.SceneManagement;
using SwrveUnity.IAP;
using SwrveUnity.Helpers;

#if UNITY_EDITOR || !UNITY_WP8
#endif

using UnityEngine.UI;
using SwrveUnityMiniJSON;
using SwrveUnity;
using UnityEngine.EventSystems;

namespace SwrveUnity.Messaging
{
    /// <summary>
    /// When a button action is triggered this enum determines the action to perform.
    /// </summary>
    public enum SwrveActionType
    {
        Install,
        Dismiss,
        Custom
    }

    /// <summary>
    /// This will let you know how the device is orientated in relation to the type of message.
    /// </summary>
    public enum SwrveOrientation
    {
        Portrait,
        Landscape,
        Both
    }
}
