/*
 * Opens a web link in the device browser, optionally after a two-button confirmation dialog. The
 * link is kept in a static field so the dialog callback, which receives only the clicked element,
 * can read it when the player confirms.
 */
using UnityEngine;

public class URLOpener
{
	private static string callbackUrl = string.Empty;

	private static MUICallback okCallback;
    
    public URLOpener() { }

	public static void OpenURL(string url, bool showExternalLinkWarning)
	{
        internal_OpenUrl(url, showExternalLinkWarning);
	}

	public static void OpenURL(string url, bool showExternalLinkWarning, string iosOfflineUrl, string androidOfflineUrl)
	{
		GeneratedPlugin.DebugLog("URLOpener->OpenURL :: url=" + url + ", showWarning=" + showExternalLinkWarning.ToString() + ", iosOfflineUrl=" + iosOfflineUrl + ", androidOfflineUrl=" + androidOfflineUrl);
        internal_OpenUrl(url, showExternalLinkWarning);
	}

	private static void internal_OpenUrl(string url, bool showExternalLinkWarning)
	{
		// This is stored before the dialog shows, so a second call before confirmation replaces it
		// and the dialog opens the newer link.
		callbackUrl = url;

		GeneratedPlugin.DebugLog("URLOpener->internal_OpenUrl :: callbackUrl=" + callbackUrl + ", showWarning=" + showExternalLinkWarning.ToString());

		if (showExternalLinkWarning)
		{
			DialogManager.instance.DoTwoButtonDialog( Util.GetLocalizedString(CommonLocalizedStrings.instance.OpenUrlWarningMessage), Util.GetLocalizedString(CommonLocalizedStrings.instance.OpenUrlWarningTitle), OpenUrlNow);
		}
		else
		{
			OpenUrlNow(null);
		}
	}

	private static void OpenUrlNow(MUIElement elem)
	{
		GeneratedPlugin.DebugLog("URLOpener->OpenUrlNow :: callbackUrl=" + callbackUrl);

		// An empty or null link is only logged, never opened.
		if (!string.IsNullOrEmpty(callbackUrl))
		{
			UnityEngine.Application.OpenURL(callbackUrl);
		}
	}
}
