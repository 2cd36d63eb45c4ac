// The start: does the engine's part for the game. It registers the game's scenes (what each one
// holds, as the engine's build settings would list them), loads the first one and runs frames.
using System;
using System.IO;
using UnityEngine;

public static class GameHost
{
	// Forgets everything, as a new run of the player, and boots the game with its data in dataPath.
	public static void Start(string dataPath)
	{
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		Screen.SetResolution(1280, 720, true);
		RegisterScenes();
		Application.LoadLevel(0);
		Engine.RunFrame();
	}

	static void RegisterScenes()
	{
		Engine.RegisterScene(0, "Preloader", null);
	}

	public static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.RunFrame();
	}
}
