using System.Collections.Generic;
using UnityEngine;

/*
================
MasterObject
The boot root that stays across scenes. It readies the game's systems, then sets initialized,
which the managers wait on.
================
*/
public class MasterObject : MonoBehaviour
{
	public static bool initialized = false;

	public static MasterObject instance
	{
		get { return Singleton<MasterObject>.instance; }
	}

	/*
	================
	build
	The BuildSetting entry that GeneratedBuildData names.
	================
	*/
	public static BuildSetting build
	{
		get { return JsonManager.GetItem<BuildSetting>(GeneratedBuildData.instance.build); }
	}

	public static SystemLanguage GetLanguage()
	{
		return Application.systemLanguage;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/*
	================
	Start
	Readies every Saveable: Init, then AddDefaults, then the saved values are loaded into them;
	then the debug menu.
	================
	*/
	void Start()
	{
		List<Saveable> saveables = Saveable.All();
		foreach (Saveable saveable in saveables)
			saveable.Init();

		foreach (Saveable saveable in saveables)
			saveable.AddDefaults();

		SaveDataInterface.Load();
		initialized = true;

		// The debug menu lists what the readied systems hold (a release build destroys it).
		if (DebugMenu.instance != null)
			DebugMenu.instance.Init();
	}
}
