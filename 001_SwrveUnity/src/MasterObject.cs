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

	void Start()
	{
		initialized = true;
	}
}
