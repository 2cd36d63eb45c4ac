/*
 * Ties app pause, resume and quit to saving, loading and notification setup. On pause or quit it
 * saves and then raises NotificationCreators so subscribers can schedule notifications. On resume
 * it clears notifications and reloads save data.
 */
using UnityEngine;
using System;

public class LocalNotificationManager : Saveable {

    public override void Init()
    {
        ClearNotifications();
    }

    public void CreateNotification(string title, string body, float secondsFromNow)
    {
    }

    public void ClearNotifications()
    {
    }

    public static LocalNotificationManager instance
    {
        get
        {
            return Singleton<LocalNotificationManager>.instance;
        }
    }

    public static event System.Action NotificationCreators;

    void OnApplicationPause(bool pause)
    {
        // Pause and resume are ignored during a purchase or before initialization, so no save or
        // load happens then.
        if(PurchaseManager.purchasing) return;
        if(!MasterObject.initialized) return;
        
        //have to save before loading, since the user could resume without loading adding ALL ugly data.
        //this happened before
        if(pause)
        {
            SaveDataInterface.Save();
            SetupNotifications();
        }
        else
        {
            ClearNotifications();
            SaveDataInterface.Load();
        }
    }

    void OnApplicationQuit()
    {
        SaveDataInterface.Save();
        SetupNotifications();
    }

    void SetupNotifications()
    {
        // The null check skips the raise when no subscribers exist.
        if(NotificationCreators != null) NotificationCreators();
    }
}
