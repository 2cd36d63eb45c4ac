/*
 * Runs the character selection screen. On enable it sets the shell line and skater pose, and shows
 * the startup selection panel while the first tutorial is unfinished. After the tutorial it offers
 * the high-end bundle download while those bundles are missing. LoadingCharacter shows a loading
 * overlay, which Update hides once a skater exists and has finished loading.
 */
using UnityEngine;

[SerializeField]
public class GUICharacterScreen : GUIScreenBase {

	#region Public Interface

	public MUIList list;

	public MUIButton button_download;
	public BitmapTextRenderer text_download;
	public GameObject screen_download;

	public GameObject screen_startupSelection;

	public GameObject screen_loading;

	public MUIButton button_play;
	#endregion Public Interface

	#region Private Interface

	#endregion Private Interface

	#region Internal Interface

	bool isLoadingCharacter;

	public bool IsLoadingCharacter { get { return isLoadingCharacter; } }

	#endregion Internal Interface

	#region Unity

	public static GUICharacterScreen instance
	{
		get { return DisabledSingleton<GUICharacterScreen>.instance; }
	}

	protected void Start()
	{
		button_download.SetClickCallback(DownloadClicked);
		button_play.SetClickCallback(PlayClicked);
	}

	public override bool HandleBackButtonClick()
	{
		// Returns isLoadingCharacter instead of the base handling, so the answer changes only
		// while a character is loading.
		return isLoadingCharacter;
	}

	public void RefreshList()
	{
		ListEntryData.RefreshEntries(list);
	}

	public void LoadingCharacter()
	{
		isLoadingCharacter = true;
		screen_loading.SetActive(true);
	}
	
	void DownloadClicked(MUIElement elem)
	{
		GUIDownloadingScreen.bundlesToDownload = BundleDownloadType.HighEnd;
		DialogGenerator.DoDownloadDialog("Late.Character", false);
	}

	public void UpdateDownloadScreen()
	{
		bool isTutorial1 = !ProgressionManager.instance.IsTutorial1Complete();

		screen_download.SetActive(!SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.HighEnd) && !isTutorial1);
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			screen_loading.SetActive(false);

			GameManager.instance.SetupShellLine(1439191347);

			if (GameManager.skaterAnimationController != null)
			{ GameManager.skaterAnimationController.Shell_Character = true; }

			bool isTutorial1 = !ProgressionManager.instance.IsTutorial1Complete();
			screen_startupSelection.SetActive(isTutorial1);

			UpdateDownloadScreen();


			Analytics.Screen("Character");
		}
		else
		{
		}
	}

	void Update()
	{
		if (isLoadingCharacter && GameManager.skater != null && !GameManager.instance.loadingSkater)
		{
			isLoadingCharacter = false;
			screen_loading.SetActive(false);
		}
	}

	void PlayClicked(MUIElement elem)
	{
		// Asks for confirmation first; the tutorial event starts only from the dialog's callback.
		DialogGenerator.DoDialog(424740663, null,
		                         delegate(MUIElement e){
			PlayReallyClicked(e);
		}
		);
	}

	void PlayReallyClicked(MUIElement elem)
	{
		// Builds the first tutorial event and starts the game with it.
		GameManager.activeEvent = new EventInfo(JsonManager.GetItem<TrickEventEntry>(Util.ReferenceToUint("l_Tutorial_1")));
		GameManager.instance.StartGame();
	}

	#endregion Unity
}
