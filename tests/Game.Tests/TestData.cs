using System.IO;
using UnityEngine;
using Xunit;

static class TestData
{
	// A new empty folder for the game's saved data.
	public static string NewFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		return path;
	}

	// Starts the game as the Host does and runs frames until it shows the menu.
	public static void Boot(string folder)
	{
		GameHost.Start(folder);
		for (int i = 0; i < 600 && !(GameManager.instance != null && GameManager.instance.IsMenu()); i++)
			GameHost.RunFrames(1);
		Assert.True(GameManager.instance.IsMenu());
	}

	public static void Boot()
	{
		Boot(NewFolder());
	}

	// Boots a player who has played the tutorials (and bought the first board, which the deck shop
	// teaches): the menu opens on the landing screen.
	public static void BootPastTutorials()
	{
		BootPastTutorials(NewFolder());
	}

	public static void BootPastTutorials(string folder)
	{
		Boot(folder);
		foreach (int tutorialRule in new[] { 539672958, 856264343, 127277774, 473903341 })
			ProgressionManager.instance.CompleteRule(tutorialRule);
		SaveDataInterface.Save();
		Boot(folder);
	}

	// A tap with the mouse at a point of the screen, or on a widget of the UI.
	public static void Click(Vector3 screenPoint)
	{
		Input.SetMousePosition(screenPoint);
		GameHost.RunFrames(2);
		Input.SetMouseButton(0, true);
		GameHost.RunFrames(2);
		Input.SetMouseButton(0, false);
		GameHost.RunFrames(2);
	}

	// A press of a key of the device (Escape is its back button).
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		GameHost.RunFrames(1);
		Input.SetKey(key, false);
		GameHost.RunFrames(2);
	}

	public static void Click(Component widget)
	{
		Click(MUISystem.instance.camera.WorldToScreenPoint(widget.transform.position));
	}
}
