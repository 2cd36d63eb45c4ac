using System;
using System.Collections.Generic;
using UnityEngine;

/*
================
GUIManager
Shows one screen at a time. ChangeScreen shows a screen, hiding the one before and keeping it on
the back stack as its flags say; the back button asks the screen first (HandleBackButtonClick)
and otherwise returns to the screen before. LoadShellUI and LoadInGameUI put up the menu's or the
run's screens (a prefab whose ParentOfDisabled holds the hidden screens).
================
*/
public class GUIManager : MonoBehaviour
{
	public Transform shellUIPrefab;
	public Transform inGameUIPrefab;

	public static bool areScreensInitialized = false;
	public static event Action UpdateBackButton;

	private static GUIScreenBase currentScreen;
	private static List<GUIScreenBase> backStack = new List<GUIScreenBase>();
	private Transform loadedUI;

	public static GUIManager instance
	{
		get { return Singleton<GUIManager>.instance; }
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public static void ChangeScreen(GUIScreenBase screen)
	{
		ChangeScreen(screen, true, true);
	}

	public static void ChangeScreen(GUIScreenBase screen, bool hidePrevious, bool pushPrevious)
	{
		if (screen == null || screen == currentScreen)
			return;

		if (currentScreen != null)
		{
			if (pushPrevious)
				backStack.Add(currentScreen);
			if (hidePrevious)
				currentScreen.SetEnabled(false);
		}

		currentScreen = screen;
		screen.SetEnabled(true);
		NotifyBackButton();
	}

	public static void AddScreenToStack(GUIScreenBase screen)
	{
		if (screen != null)
			backStack.Add(screen);
		NotifyBackButton();
	}

	public static bool CanGoBack()
	{
		return backStack.Count > 0;
	}

	public static void BackButtonClicked()
	{
		if (currentScreen != null && currentScreen.HandleBackButtonClick())
			return;

		ExitScreen();
	}

	/*
	================
	ExitScreen
	Hides the current screen and shows the one before it on the back stack.
	================
	*/
	public static void ExitScreen()
	{
		if (currentScreen != null)
			currentScreen.SetEnabled(false);

		currentScreen = null;
		while (backStack.Count > 0 && currentScreen == null)
		{
			currentScreen = backStack[backStack.Count - 1];
			backStack.RemoveAt(backStack.Count - 1);
		}

		if (currentScreen != null)
			currentScreen.SetEnabled(true);
		NotifyBackButton();
	}

	public void ClearBackStack()
	{
		backStack.Clear();
		NotifyBackButton();
	}

	public void LoadShellUI(int dialogId)
	{
		LoadUI(shellUIPrefab, dialogId);
	}

	public void LoadInGameUI(int dialogId = -1)
	{
		LoadUI(inGameUIPrefab, dialogId);
	}

	private void LoadUI(Transform prefab, int dialogId)
	{
		areScreensInitialized = false;
		currentScreen = null;
		backStack.Clear();
		if (loadedUI != null)
			DestroyImmediate(loadedUI.gameObject);

		if (prefab != null)
		{
			loadedUI = (Transform)Instantiate(prefab);
			loadedUI.name = prefab.name;
			loadedUI.parent = transform;
		}

		if (dialogId >= 0 && DialogManager.instance != null)
			DialogManager.instance.UpdateLoadingBar(dialogId, 1.0f);
		areScreensInitialized = true;
		NotifyBackButton();
	}

	private static void NotifyBackButton()
	{
		if (UpdateBackButton != null)
			UpdateBackButton();
	}
}
