/*
 * Builds and shows the standard dialogs: status, loading, zero-, one- and two-button, and
 * text-field. OnInit hooks up each assigned prefab and registers the resulting instance under its
 * lowercased name; each Do method packs its text and button callbacks into a keyed dictionary and
 * passes it, with the shared depth settings, to the base DoDialog, returning that call's result.
 * Update calls Refresh every frame, and WaitForDialog lets a coroutine wait until no dialog is
 * active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogManager : DialogManagerBase
{
	public Transform StatusDialogPrefab;
	internal Transform StatusDialogPrefabInstance;

	public Transform ZeroButtonDialogPrefab;
	internal Transform ZeroButtonDialogPrefabInstance;

	public Transform OneButtonDialogPrefab;
	internal Transform OneButtonDialogPrefabInstance;

	public Transform TwoButtonDialogPrefab;
	internal Transform TwoButtonDialogPrefabInstance;

	public Transform LoadingDialogPrefab;
	internal Transform LoadingDialogPrefabInstance;

	public Transform TextfieldDialogPrefab;
	internal Transform TextfieldDialogPrefabInstance;

	/// <summary>
	/// Both depth settings are passed unchanged to every DoDialog call made in this class.
	/// </summary>
	public bool overrideDialogWindowDepth = false;
	public float dialogWindowDepth = 0.0f;
	
	public static DialogManager instance
	{
        get { return Singleton<DialogManager>.instance; }
	}
	
	public override void OnInit()
    {
		// An unassigned prefab is skipped and its instance stays null, so the matching Do method
		// would hand null to DoDialog.
		if(StatusDialogPrefab != null)
		{
			StatusDialogPrefabInstance = HookUpPrefab(StatusDialogPrefab);
			// Dictionary.Add throws if two prefabs share a lowercased name, e.g. "OneButton" and
			// "onebutton".
			stringToPrefabDict.Add(StatusDialogPrefab.name.ToLower(), StatusDialogPrefabInstance);
		}
		if(OneButtonDialogPrefab != null)
		{
			OneButtonDialogPrefabInstance = HookUpPrefab(OneButtonDialogPrefab);
			stringToPrefabDict.Add(OneButtonDialogPrefab.name.ToLower(), OneButtonDialogPrefabInstance);
		}
		if(TwoButtonDialogPrefab != null)
		{
			TwoButtonDialogPrefabInstance = HookUpPrefab(TwoButtonDialogPrefab);
			stringToPrefabDict.Add(TwoButtonDialogPrefab.name.ToLower(), TwoButtonDialogPrefabInstance);
		}
		if(LoadingDialogPrefab != null)
		{
			LoadingDialogPrefabInstance = HookUpPrefab(LoadingDialogPrefab);
			stringToPrefabDict.Add(LoadingDialogPrefab.name.ToLower(), LoadingDialogPrefabInstance);
		}
		if(ZeroButtonDialogPrefab != null)
		{
			ZeroButtonDialogPrefabInstance = HookUpPrefab(ZeroButtonDialogPrefab);
			stringToPrefabDict.Add(ZeroButtonDialogPrefab.name.ToLower(), ZeroButtonDialogPrefabInstance);
		}
		if(TextfieldDialogPrefab != null)
		{
			TextfieldDialogPrefabInstance = HookUpPrefab(TextfieldDialogPrefab);
			stringToPrefabDict.Add(TextfieldDialogPrefab.name.ToLower(), TextfieldDialogPrefabInstance);
		}
	}

	public int DoLoadingDialog(string message)
	{
		// The number given is only the dictionary's initial capacity.
		Dictionary<string, object> data = new Dictionary<string, object>(1);
		data.Add("message", message);
		return DoDialog(LoadingDialogPrefabInstance, data, overrideDialogWindowDepth, dialogWindowDepth);
    }
	public int DoStatusDialog(string message)
	{
		Dictionary<string, object> data = new Dictionary<string, object>(1);
		data.Add("message", message);
		return DoDialog(StatusDialogPrefabInstance, data, overrideDialogWindowDepth, dialogWindowDepth);
    }
	public int DoZeroButtonDialog(string message, string title)
	{
		Dictionary<string, object> data = new Dictionary<string, object>(3);
		data.Add("message", message);
		data.Add("title", title);
		return DoDialog(ZeroButtonDialogPrefabInstance, data, overrideDialogWindowDepth, dialogWindowDepth);
    }

	public int DoOneButtonDialog(string message, string title, MUICallback dialogOKCallback)
	{
		// The shorter overloads fill in the localized OK label; the two-button and text-field
		// variants also add a localized Cancel label and a null cancel callback.
		return DoOneButtonDialog(message, title, dialogOKCallback, Util.GetLocalizedString(CommonLocalizedStrings.instance.OK));
	}
	public int DoOneButtonDialog(string message, string title, MUICallback dialogOKCallback, string okayButtonText)
	{
		Dictionary<string, object> data = new Dictionary<string, object>(4);
		data.Add("message", message);
		data.Add("title", title);
		// Button entries carry a ButtonReplacementData wrapping the callback with null custom
		// data, while the button label goes in under its own key.
		data.Add("ok_button", new MUIButton.ButtonReplacementData(dialogOKCallback, null));
		data.Add("okbuttontext", okayButtonText);
		return DoDialog(OneButtonDialogPrefabInstance, data, overrideDialogWindowDepth, dialogWindowDepth);
    }

    public int DoTwoButtonDialog(string message, string title, MUICallback dialogOKCallback)
	{
        return DoTwoButtonDialog(message, title, dialogOKCallback, Util.GetLocalizedString(CommonLocalizedStrings.instance.OK), null, Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel));
    }
    public int DoTwoButtonDialog(string message, string title, MUICallback dialogOKCallback, string okayButtonText, MUICallback dialogCanceledCallback, string cancelButtonText)
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "message", message },
            { "title", title },
            { "ok_button", new MUIButton.ButtonReplacementData(dialogOKCallback, null) },
            { "okbuttontext", okayButtonText },
            { "cancel_button", new MUIButton.ButtonReplacementData(dialogCanceledCallback, null) },
            { "cancelbuttontext", cancelButtonText }
        };

        return DoDialog(TwoButtonDialogPrefabInstance, data, overrideDialogWindowDepth, dialogWindowDepth);
    }

    public int DoTextfieldDialog(string instructions, string title, string defaultTextfieldData, MUICallback dialogOKCallback)
    {
        return DoTextfieldDialog(instructions, title, defaultTextfieldData, dialogOKCallback, Util.GetLocalizedString(CommonLocalizedStrings.instance.OK), null, Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel));
    }
    public int DoTextfieldDialog(string instructions, string title, string defaultTextfieldData, MUICallback dialogOKCallback, string okayButtonText, MUICallback dialogCanceledCallback, string cancelButtonText)
	{
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "title", title },
            { "instructions", instructions },
            { "textfield", defaultTextfieldData },
            { "ok_button", new MUIButton.ButtonReplacementData(dialogOKCallback, null) },
            { "okbuttontext", okayButtonText },
            { "cancel_button", new MUIButton.ButtonReplacementData(dialogCanceledCallback, null) },
            { "cancelbuttontext", cancelButtonText }
        };

        return DoDialog(TextfieldDialogPrefabInstance, data, overrideDialogWindowDepth, dialogWindowDepth);
    }

	/// <summary>
	/// Yields one frame per loop while activeDialog is non-null, so it ends on the first frame on
	/// which no dialog is active.
	/// </summary>
	System.Collections.IEnumerator DialogWaiter()
	{
		while (activeDialog != null)
		{
			yield return 0;
		}
	}
	/// <summary>
	/// Callers can yield return the Coroutine to suspend until then; it runs on this MonoBehaviour,
	/// so it stops if this object is deactivated or destroyed.
	/// </summary>
	public Coroutine WaitForDialog()
	{
		return StartCoroutine(DialogWaiter());
	}

    private void Update()
    {
        // Refresh runs once per frame for as long as this component is enabled.
        this.Refresh();
    }
}
