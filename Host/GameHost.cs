// The start: does the engine's part for the game. It registers the game's scenes (what each one
// holds, as the engine's build settings would list them), loads the first one and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class GameHost
{
	// Forgets everything, as a new run of the player, and boots the game with its data in dataPath.
	public static void Start(string dataPath)
	{
		Engine.Reset();
		JsonManager.Clear();
		SaveDataInterface.Clear();
		MasterObject.initialized = false;
		Application.persistentDataPath = dataPath;
		Screen.SetResolution(1280, 720, true);
		RegisterScenes();
		SetUpServer();
		Application.LoadLevel(0);
		Engine.RunFrame();
	}

	// The game server's tables start empty; the leaderboards are read through these indexes.
	static void SetUpServer()
	{
		PlayerIOClient.BigDB.Clear();
		PlayerIOClient.BigDB.DefineIndex("DateScoreAsc", new KeyValuePair<string, bool>("date", true), new KeyValuePair<string, bool>("score", true));
		PlayerIOClient.BigDB.DefineIndex("DateScoreDsc", new KeyValuePair<string, bool>("date", true), new KeyValuePair<string, bool>("score", false));
	}

	static void RegisterScenes()
	{
		Engine.RegisterScene(0, "Preloader", BuildPreloader);
	}

	// The first scene: the boot root with the game's saved systems, and the splash screens.
	static void BuildPreloader()
	{
		GameObject master = new GameObject("MasterObject");
		master.AddComponent<MasterObject>();
		foreach (Type system in new[] { typeof(SystemIdentifier), typeof(AnalyticsManager), typeof(EquipmentManager), typeof(SimpleInventoryManager), typeof(ChallengeManager), typeof(RPGManager), typeof(DayCounter), typeof(MusicManager), typeof(PlayerIOClientDBManager) })
			new GameObject(system.Name, system).transform.parent = master.transform;

		GameObject preloader = new GameObject("Preloader");
		preloader.SetActive(false);
		Preloader p = preloader.AddComponent<Preloader>();
		p.firstSplash = BlankImage("FirstSplash", preloader.transform);
		p.secondSplash = BlankImage("SecondSplash", preloader.transform);
		preloader.SetActive(true);
	}

	// A splash image with no art (the art is not part of the scripts).
	static MUIImage BlankImage(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<MUIImage>();
	}

	public static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.RunFrame();
	}
}
