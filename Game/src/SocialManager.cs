/*
 * Static helpers for posting to Twitter and Facebook, with result handlers that raise static
 * events and then show localized dialogs through DialogManager. Twitter success and failure first
 * notify any event subscribers, then report to the player. The Facebook wall methods build a
 * FacebookShareContent into one shared static field before PostToFacebook is called, so each new
 * post replaces the previous content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class SocialManager : Saveable
{
	public static SocialManager instance
	{
		get
		{
			return Singleton<SocialManager>.instance;
		}
	}

	public static event System.Action TwitterPostSuccessfulEvent;
	public static event System.Action<string> TwitterPostFailedEvent;

	/// <summary>
	/// Read by TwitterPostSuccessful to decide whether the confirmation dialog appears; it starts
	/// true.
	/// </summary>
	static bool useTwitterSuccessDialog = true;

	public static void PostToTwitter(string message)
	{
		// The one-argument overload always asks for the success dialog.
		PostToTwitter(message, true);
	}
	
	public static void PostToTwitter(string message, bool useSuccessDialog)
	{
	}
	
	private static void TwitterPostConfirmed(MUIElement elem)
	{
	}
	
	private static void TwitterPost()
	{
	}

	private static void TwitterPostAgain(MUIElement elem)
	{
		// Retrying reuses the confirmation path, and the dialog element is not needed there, so
		// null is passed.
		TwitterPostConfirmed(null);
	}
	
	private static void TwitterLogInAgain(MUIElement elem)
	{
	}
	
    private static void TwitterLoginSuccessful(string username)
    {
        // Once login succeeds, the pending post goes ahead.
        TwitterPost();
    }
    
    private static void TwitterLoginFailed(string error)
    {
        GeneratedPlugin.DebugLog("TwitterLoginFailed: " + error);
		// OK retries the login through TwitterLogInAgain, while Cancel only logs through
		// TwitterPostCanceled.
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageTwitterLogin), Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleTwitterLogin),
			TwitterLogInAgain, Util.GetLocalizedString(CommonLocalizedStrings.instance.OK), TwitterPostCanceled, Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel));
    }
    
    private static void TwitterPostCanceled(MUIElement element)
    {
        GeneratedPlugin.DebugLog("TwitterPostCanceled");
    }
    
    private static void TwitterPostSuccessful(object response)
    {
        GeneratedPlugin.DebugLog("TwitterPostSuccessful");
		// Subscribers are notified before any dialog, and the null check avoids invoking an event
		// that has no listeners.
		if (TwitterPostSuccessfulEvent != null)
		{
			TwitterPostSuccessfulEvent();
		}
		if (useTwitterSuccessDialog)
		{
			DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageTwitterPostSuccessful), Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleTwitterPostSuccessful), null);
		}
    }
    
    private static void TwitterPostFailed(string error)
    {
		if (TwitterPostFailedEvent != null)
		{
			TwitterPostFailedEvent(error);
		}
		// The failure dialog is shown every time, with the raw error text after a blank line
		// following the localized message.
		DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageTwitterError) + "\n\n" + error, Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleTwitterError), null);
    }
    
    
	//-------------------------------------------------------------------------------------------
	// Facebook
	
	static FacebookShareContent facebookPostParams = null;
	
	private static void PostToFacebook()
	{
	}
	
	/// <summary>
	/// Coroutine that yields one frame at a time until DALVEROFacebookBinding reports a valid
	/// session, then ends.
	/// </summary>
	IEnumerator PublishFacebookPost()
	{
		while( !DALVEROFacebookBinding.isSessionValid() )
		{
			yield return 0;
		}
		yield break;
	}
	
	public static void PostToMyWall(string description, string link, string linkName, string linkToImage, string caption)
	{
		// Each call replaces the shared share content before PostToFacebook is called.
		facebookPostParams = new FacebookShareContent();
		facebookPostParams.title = caption;
		facebookPostParams.description = description;
		facebookPostParams.contentURL = link;
		facebookPostParams.imageURL = linkToImage;
		facebookPostParams.mode = FacebookShareDialogMode.AUTOMATIC;
		PostToFacebook();
	}
	
	public static void PostToFriendsWall(string description, string link, string linkName, string linkToImage, string caption, string id)
	{
		// Builds the same content as PostToMyWall, also in AUTOMATIC mode, into the same static
		// field.
		facebookPostParams = new FacebookShareContent();
		facebookPostParams.title = caption;
		facebookPostParams.description = description;
		facebookPostParams.contentURL = link;
		facebookPostParams.imageURL = linkToImage;
		facebookPostParams.mode = FacebookShareDialogMode.AUTOMATIC;
		PostToFacebook();
	}
}
