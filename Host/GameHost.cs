// The start: does the engine's part for the game. It registers the game's scenes (what each one
// holds, as the engine's build settings would list them), loads the first one and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class GameHost
{
	// Forgets everything, as a new run of the player, and boots the game with its data in dataPath.
	public static void Start(string dataPath)
	{
		Engine.Reset();
		ResetStatics();
		Application.persistentDataPath = dataPath;
		Screen.SetResolution(1280, 720, true);
		RegisterScenes();
		SetUpServer();
		Application.LoadLevel(0);
		Engine.RunFrame();
	}

	// A new run of the player starts the static fields of the game and of its plug-ins over, as a
	// new process would: each is cleared and its class's static initializer runs again.
	static unsafe void ResetStatics()
	{
		foreach (Type type in typeof(MasterObject).Assembly.GetTypes().Concat(typeof(PlayerIOClient.BigDB).Assembly.GetTypes()))
		{
			if (type.ContainsGenericParameters)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly)
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer != null)
				((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
		}
	}

	// The game server's tables start empty; the leaderboards are read through these indexes.
	static void SetUpServer()
	{
		PlayerIOClient.BigDB.DefineIndex("DateScoreAsc", new KeyValuePair<string, bool>("date", true), new KeyValuePair<string, bool>("score", true));
		PlayerIOClient.BigDB.DefineIndex("DateScoreDsc", new KeyValuePair<string, bool>("date", true), new KeyValuePair<string, bool>("score", false));
	}

	static void RegisterScenes()
	{
		Engine.RegisterScene(0, "Preloader", BuildPreloader);
		Engine.RegisterScene(1, "Main", BuildMain);
		Engine.RegisterScene(2, "Skater", BuildSkater);
		Engine.RegisterScene(3, "Unloader", () => new GameObject("Unloader", typeof(Unloader)));
	}

	// The first scene: the splash screens.
	static void BuildPreloader()
	{
		GameObject preloader = new GameObject("Preloader");
		preloader.SetActive(false);
		Preloader p = preloader.AddComponent<Preloader>();
		p.firstSplash = BlankImage("FirstSplash", preloader.transform);
		p.secondSplash = BlankImage("SecondSplash", preloader.transform);
		preloader.SetActive(true);
	}

	// The scene the preloader hands over to: the main camera, the boot root with the game's saved
	// systems and its debug menu, and the game's and the UI's managers (prefabs of the game).
	static void BuildMain()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(Animation), typeof(CameraFX), typeof(Bloom), typeof(Fisheye));
		camera.tag = "MainCamera";

		GameObject master = new GameObject("MasterObject");
		master.AddComponent<MasterObject>();
		foreach (Type system in new[] { typeof(SystemIdentifier), typeof(AnalyticsManager), typeof(EquipmentManager), typeof(SimpleInventoryManager), typeof(ChallengeManager), typeof(RPGManager), typeof(DayCounter), typeof(MusicManager), typeof(PlayerIOClientDBManager), typeof(ProgressionManager), typeof(LocalNotificationManager), typeof(SimpleBundleManager), typeof(InterstitialManager), typeof(SocialManager), typeof(ReviewManager) })
			new GameObject(system.Name, system).transform.parent = master.transform;
		((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Debug Menu"))).transform.parent = master.transform;

		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game Manager"));
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GUI Manager"));
	}

	// The character's scene: a blank placeholder of the skater with the nodes that the game looks up
	// (the model and its animations are art, not part of the scripts).
	static void BuildSkater()
	{
		GameObject skater = new GameObject("Skater", typeof(Animator), typeof(Animation), typeof(CharacterBuilder), typeof(AnimationControllerInterface));
		Skater s = skater.AddComponent<Skater>();
		s.skaterDeck = new GameObject("Deck").transform;
		s.skaterDeck.parent = skater.transform;
		Transform cameraAnimation = new GameObject("CameraAnimation").transform;
		cameraAnimation.parent = skater.transform;
		new GameObject("CameraPosition").transform.parent = cameraAnimation;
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
