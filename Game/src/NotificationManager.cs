/*
 * Closes dialogs automatically after NotificationTime seconds by timing, each frame, how long the
 * current active dialog has been shown.
 */
using UnityEngine;

public class NotificationManager : DialogManagerBase
{
    public static NotificationManager instance
    {
        get
        {
            return Singleton<NotificationManager>.instance;
        }
    }

    void Update()
    {
        if(activeDialog != null)
        {
            // A newly active dialog resets the timer. With the default of 2, the dialog is closed
            // on the first frame where the accumulated time exceeds 2 seconds, and then Refresh is
            // called.
            if(currentNotification == activeDialog)
            {
                currentNotificationTime += Time.deltaTime;

                if(currentNotificationTime > NotificationTime)
                {
                    CloseDialog(true);
                    Refresh();
                }
            }
            else
            {
                currentNotification = activeDialog;
                currentNotificationTime = 0f;
            }
        }
    }

    public float NotificationTime = 2f;
    protected DialogData currentNotification;
    private float currentNotificationTime = 0f;
}
