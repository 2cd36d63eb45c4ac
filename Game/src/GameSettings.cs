/*
 * Static base addresses for remote sync downloads, one for iOS and one for Android.
 */
using UnityEngine;

public class GameSettings
{
	public static string remoteSyncURL_iOS = "http://s3.amazonaws.com/assets.example/SummitX/remotesync/";
	public static string remoteSyncURL_Android = "http://s3.amazonaws.com/assets.example/SummitX/remotesync/";
}
