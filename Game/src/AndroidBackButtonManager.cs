/*
 * Routes the Escape key, which Unity reports for the Android back button, to the highest-priority
 * registered handler that can act. If none acts and the pause callback does not claim the press,
 * it shows an exit confirmation whose OK path reports the quit to analytics and then kills the
 * process.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidBackButtonManager : MonoBehaviour
{
	public delegate bool PauseGame();

	public PauseGame PauseCallback;

	private int dialogHandle;

	private List<AndroidBackButton> buttonList = new List<AndroidBackButton>();

	public static AndroidBackButtonManager instance => Singleton<AndroidBackButtonManager>.instance;

	public void AddButton(AndroidBackButton button)
	{
		buttonList.Add(button);
		// The comparer takes its arguments in swapped order, so the list stays in descending
		// priority order and Update tries the highest priority first; equal priorities have no
		// guaranteed order.
		buttonList.Sort((AndroidBackButton e2, AndroidBackButton e1) => e1.priority.CompareTo(e2.priority));
	}

	public void RemoveButton(AndroidBackButton button)
	{
		buttonList.Remove(button);
	}

	private void Start()
	{
		if (instance == null)
		{
			GeneratedPlugin.DebugLogError("This shouldn't happen");
		}
	}

	public void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape) || DialogManager.instance == null)
		{
			return;
		}
		bool buttonPressed = false;
		for (int i = 0; i < buttonList.Count; i++)
		{
			if (buttonList[i].Activate())
			{
				buttonPressed = true;
				break;
			}
		}
		if (!buttonPressed && (PauseCallback == null || !PauseCallback()) && !DialogManager.instance.IsActiveDialogALoadingBar())
		{
			// Closing the stored handle first keeps repeated presses from stacking several exit
			// dialogs.
			DialogManager.instance.CloseDialog(dialogHandle);
			dialogHandle = DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageExitGame), Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleExitGame), dialogOKCallback);
		}
	}

	public void dialogOKCallback(MUIElement element)
	{
		AnalyticsManager.instance.OnApplicationQuit();
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}

	public void dialogCanceledCallback(MUIElement element)
	{
		DialogManager.instance.CloseDialog(dialogHandle);
	}
}
