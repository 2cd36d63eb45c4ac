/*
 * Runs the app's top-level flow as a per-frame state machine. Callers and the per-state polling in
 * Update only write nextState; on the next frame Update runs ExitState for the old state, records
 * it in lastState, then runs EnterState for the new one. The path goes from startup and remote
 * sync, through loading the shell scene and spawning the skater, into the menu. From there it
 * unloads, loads the level bundle and assets, warms up, plays, and ends in results, a restart or a
 * return to the menu. Run setup (active event, trick line, animation and scene names, skater
 * component references) lives in static fields that other screens read. Per-run counters live on
 * the singleton; ResetGameplay clears them, RunComplete reports them and CollateStats folds them
 * into saved totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reached through Singleton&lt;GameManager&gt;.instance; most shared state is static, so it does
/// not depend on which scene object holds the component.
/// </summary>
public class GameManager : MonoBehaviour {

	#region States
	/// <summary>
	/// Each value is one step of the flow: Update polls the current value every frame, while
	/// EnterState and ExitState run one-shot work when a transition happens.
	/// </summary>
	enum GameState {
		Invalid, Startup, WaitingOnRemoteSync, StartupToMenu, Downloading, WaitingOnSkater, WaitingOnDialog, Menu, MenuToLoading,
		MenuUnLoading, MenuLoadingScene, GameplayToLoading, GameplayUnLoading, Loading, InitializeGameplay,
		GameplayWarmup, GameplayIntroCamera, Gameplay, Paused, PausedMenuToAsyncLoading, Restart, Resuming, ResultsScreen, GameplayQuit,
		ExitGameplay
	}

	/// <summary>
	/// Starting with state Invalid and nextState Startup makes the first Update see a mismatch. It
	/// runs ExitState for Invalid, which matches no case, and then EnterState for Startup.
	/// </summary>
	static GameState state 		= GameState.Invalid;
	static GameState nextState 	= GameState.Startup;
	/// <summary>
	/// Read by EnterState for Menu and Gameplay, by ResetSkater, by Loading's branch choice and by
	/// WasJustLoading. For example, Gameplay entered from Paused skips restarting the skater.
	/// </summary>
	static GameState lastState 	= GameState.Invalid;

	#endregion

	#region MyRegion
	/// <summary>
	/// Inspector toggles. DEBUG_giveLotsOfMoney and DEBUG_useLowEndFX are only honoured when the
	/// build type is not final. SetupLine switches DEBUG_unlockAllLevels on in non-final builds
	/// when a debug line name is used.
	/// </summary>
	public bool DEBUG_unlockAllLevels = false;
	public bool DEBUG_infiniteEnergy = false;
	public bool DEBUG_disableInjuries = false;
	public bool DEBUG_giveLotsOfMoney = false;
	public bool DEBUG_useLowEndFX = false;
	public bool DEBUG_useDebugProgressionRules = false;

	/// <summary>
	/// Created once by SetSkateboard from stickerSlotsPrefab, and stickerSlots receives the
	/// MUIImage found at Parent/Slot1 to Slot3. The parent follows the skater's deck and is
	/// detached and hidden by DestroySkater.
	/// </summary>
	[NonSerialized] internal static Transform stickerSlotParent = null;
	[NonSerialized] internal static List<MUIImage> stickerSlots = new List<MUIImage>();

	internal static EventCategory activeEventCategory 		= EventCategory.None;
	/// <summary>
	/// Backing field for activeEvent; always assign through the property so the warmup and results
	/// score strings stay in step.
	/// </summary>
	private static EventInfo _activeEvent					= null;
	/// <summary>
	/// Set by SetupLine and LoadLineFromId. SetGameSpeed multiplies by its playSpeed, so it must be
	/// set before any speed change once an animator exists.
	/// </summary>
	internal static TrickLine activeTrickLine 				= null;

	internal static int activeGrindSession 					= 0;
	internal static int activeMap 							= 0;
	internal static int activeWeeklyLadderMapId 			= 0;
	internal static bool isWeeklyLadderGlobal				= true;
	/// <summary>
	/// Passed along with the score by SubmitWeeklyLadderScore.
	/// </summary>
	internal static DateTime activeWeeklyLadderStartTime 	= DateTime.MinValue;
	internal static int activeWeeklyLadderGoldReward 		= 0;
	internal static bool canGiveWeeklyLadderReward			= true;

	internal static int globalScore = 0;

	internal static DateTime timeFromNTP = DateTime.MinValue;

	/// <summary>
	/// When Loading moves on to gameplay from the menu side, every non-null entry gets the warmup
	/// logo for Ladder events or the equipped board's logo otherwise.
	/// </summary>
	internal static MUIImage[] billboards = null;
	[NonSerialized]
	internal bool goStraightToDeckShop = false;
	internal static DeckShopCategoryEntry activeCategory = null;

		public Transform 	  shellLocationsPrefab;
	public Transform 	  stickerSlotsPrefab;

	/// <summary>
	/// These names derive from the trick line's anim. For anim "X", the camera clip is "X_Camera",
	/// the control track "X_ControlTrack" and the controller "X_Controller". The scene gets "_3gs"
	/// appended in MenuUnLoading. ClearAnimations empties them.
	/// </summary>
	internal static string  activeScene						= string.Empty;
	internal static string  activeAnimation 				= string.Empty;
	internal static string  activeAnimation_ControlTrack 	= string.Empty;
	internal static string  activeAnimation_Controller 		= string.Empty;		
	internal static string  activeAnimation_Camera 			= string.Empty;
	internal static Transform activeSpawnPoint				= null;

	[NonSerialized]public string shellAnimation_Camera		= string.Empty;

	internal			  MUITextureAsset logo = null;

	/// <summary>
	/// worldLocationDict maps lowercased child names of the "&lt;anim&gt;_Prefab" asset to world
	/// positions. The two shell dictionaries come from shellLocationsPrefab's children, split by
	/// whether the child has a Camera.
	/// </summary>
	[NonSerialized] internal static Dictionary<string, Vector3> worldLocationDict = new Dictionary<string, Vector3>();
	[NonSerialized] internal static Dictionary<string, Camera> shellCameraLocationDict = new Dictionary<string, Camera>();
	[NonSerialized] internal static Dictionary<string, Transform> shellPlayerLocationDict = new Dictionary<string, Transform>();
	/// <summary>
	/// The skater fields stay null until LoadSkaterScene finds the spawned Skater and caches its
	/// components; DestroySkater destroys the object they point at.
	/// </summary>
	[NonSerialized] internal static Skater skater  = null;
	[NonSerialized] internal static CharacterBuilder skaterCharacterBuilder = null;
	[NonSerialized] internal static AnimationControllerInterface skaterAnimationController = null;
	[NonSerialized] internal static Animation skaterControlAnimation = null;
	[NonSerialized] internal static Transform skaterCameraPositionNode = null;
	[NonSerialized] internal static Animator skaterAnimator = null;

	[NonSerialized] internal static Animation cameraAnimation = null;
	[NonSerialized] internal static CameraFX cameraFX = null;

	/// <summary>
	/// ResetGameplay sets this to true at the start of every run; CollectRewards only pays out
	/// cash, gold and xp while it is set.
	/// </summary>
	internal static bool canGiveLevelRewards = false;
	internal static TrickLineDifficulty lineDifficulty = TrickLineDifficulty.Easy;
	internal static TrickLineDifficulty grindSessionDifficulty = TrickLineDifficulty.Medium;

	/// <summary>
	/// Report "None" unless other code sets a sticker name; StartGame_Delayed sends all three with
	/// every level start.
	/// </summary>
	internal static string analytic_sticker1 = "None";
	internal static string analytic_sticker2 = "None";
	internal static string analytic_sticker3 = "None";

	/// <summary>
	/// autoplay is flipped by ToggleAutoPlay; bailsEnabled is set back to true by
	/// ResetTuneUpBonuses.
	/// </summary>
	internal static bool autoplay = false;
	internal static bool bailsEnabled = true;

	/// <summary>
	/// Keys into EquipmentManager.instance.equipmentSlots. The character and board keys drive the
	/// lazy activeCharacter and activeSkateboard lookups.
	/// </summary>
	public const int slot_Character  = 1377098319;
	public const int slot_Board      = 922063207;
	public const int slot_Sticker1   = 1543002971;
	public const int slot_Sticker2   = 538936711;
	public const int slot_Sticker3   = 529821625;

	/// <summary>
	/// Ids handed to Util.GetLocalizedString for the loading dialog text and the local notification
	/// titles and messages.
	/// </summary>
	private const int s_loading = 1699264180;
	private const int s_energy = 2047967344;
	private const int s_energy_message = 1725431398;
	private const int s_reminder = 1229255454;
	private const int s_reminder_A = 1689756060;
	private const int s_reminder_B = 500889085;
	private const int s_reminder_C = 1459505757;
	private const int s_daily_complete = 1834694841;
	private const int s_daily_complete_message = 2064945144;

	/// <summary>
	/// Both are zeroed on every transition in Update and advance only on frames where the state
	/// stays the same.
	/// </summary>
	private float stateTimer = 0.0f;
	private int stateFrames = 0;

	/// <summary>
	/// Cleared to zero each time Menu is entered.
	/// </summary>
	internal int runsFailedInARow = 0;

	/// <summary>
	/// Cleared on Menu entry and by ResetTuneUpBonuses. When diamond or platinum is set, entering
	/// Gameplay (other than from Paused) turns on the HUD board trail.
	/// </summary>
	internal bool diamondTuneUpEnabled = false;
	internal bool platinumTuneUpEnabled = false;
	internal bool freeTuneUpActive = false;

	/// <summary>
	/// Holds the shell scene load started in StartupToMenu or GameplayUnLoading; its progress feeds
	/// the loading bar while StartupToMenu and Loading poll.
	/// </summary>
	private AsyncOperation asyncLoad = null;
	public bool isTutorialPaused = false;
	/// <summary>
	/// True for the whole of LoadSkaterScene. WaitingOnSkater waits for it to clear, so the menu
	/// only opens after the skater has been equipped and placed.
	/// </summary>
	internal bool loadingSkater = false;
	/// <summary>
	/// When non-empty, SetupLine() picks the trick line whose display name matches this, ignoring
	/// case, instead of the active event's line.
	/// </summary>
	internal string debugLineName = string.Empty;
	/// <summary>
	/// Stays -1 until a loading dialog is opened. Each loading phase closes the current dialog
	/// before opening the next one, so only one is shown.
	/// </summary>
	private int loadingDialogId = -1;


	//Analytic Stuff
	internal float score = 0f;
	/// <summary>
	/// These per-run counters, together with score, are zeroed by ResetGameplay and sent to
	/// analytics by RunComplete. CollateStats adds them to the saved totals, and CollectRewards
	/// grants cash, gold and xp.
	/// </summary>
	internal int cash = 0;
	internal int gold = 0;
	internal int xp = 0;
	internal int bails = 0;
	internal int missedInputs = 0;
	internal int combos = 0;
	internal int streak = 0;
	internal int perfectInputs = 0;
	internal int earlyInputs = 0;
	internal int badInputs = 0;
	internal int goodInputs = 0;
	internal int cashInputs = 0;

	/// <summary>
	/// Copied from tuning data the first time the tuningData getter loads it.
	/// </summary>
	internal static bool canUseInputMarkers = false;

	/// <summary>
	/// Slow-motion effect switches written by RefreshSpecialFXSettings.
	/// </summary>
	internal static bool useBloom = false;
	internal static bool useFisheye = false;
	internal static bool useFOV = false;

	public static GameManager instance {
		get {
			return Singleton<GameManager>.instance;
		}
	}

	private static TuningData _tuningData = null;
	/// <summary>
	/// Loads lazily from the JSON asset table on first access. If the lookup yields null, it logs
	/// and returns null without caching, so the next access tries again. A successful first load
	/// also applies the effect settings and the input-marker switch.
	/// </summary>
	public static TuningData tuningData {
		get {
			if (_tuningData == null) {
				_tuningData = JsonManager.JsonData["assets/json/remotesync/tuning_data.json.txt.asset"] as TuningData;
				if (_tuningData == null) {
					GeneratedPlugin.DebugLogError("tuning data is null!");
					return null;
				}

				// RefreshSpecialFXSettings reads _tuningData directly, so it has to run after the
				// field is assigned.
				RefreshSpecialFXSettings();
				canUseInputMarkers = _tuningData.Setting_UseInputMarkers;
			}
			return _tuningData;
		}
	}

	private static CharacterEntry _activeCharacter = new CharacterEntry ();
	/// <summary>
	/// Resolves only when the cache is null or has an id of 0 or less. It reads the item id from
	/// the character slot, checks that id exists among all ManagedEntry items, then scans
	/// CharacterEntry entries for one whose item.id matches. For example, slot value 42 caches the
	/// entry whose item.id is 42. With no match, the old cached value is returned unchanged.
	/// </summary>
	internal static CharacterEntry activeCharacter {
		get {
			if (_activeCharacter == null || _activeCharacter.id <= 0) {
				int itemId = (int)EquipmentManager.instance.equipmentSlots [GameManager.slot_Character].Get ();
				Dictionary<int, ManagedEntry> items = JsonManager.ManagedEntriesDictionary [typeof(ManagedEntry)];

				if (items.ContainsKey (itemId)) {

					foreach (KeyValuePair<int, ManagedEntry> entryDataPair in JsonManager.ManagedEntriesDictionary [typeof(CharacterEntry)]) {
						CharacterEntry entry = entryDataPair.Value as CharacterEntry;
						
						if (entry.item.id == itemId) {
							_activeCharacter = entry;
							break;
						}
					}
				}
			}
			return _activeCharacter;
		}
		set {
			_activeCharacter = value;
		}
	}

	private static EquippableEntry _activeSkateboard = new EquippableEntry ();
	/// <summary>
	/// Same lazy lookup as activeCharacter, but reading the board slot and scanning EquippableEntry
	/// entries. SetSkateboard assigns through the setter.
	/// </summary>
	internal static EquippableEntry activeSkateboard {
		get {
			if (_activeSkateboard == null || _activeSkateboard.id <= 0) {
				int itemId = (int)EquipmentManager.instance.equipmentSlots [GameManager.slot_Board].Get ();
				Dictionary<int, ManagedEntry> items = JsonManager.ManagedEntriesDictionary [typeof(ManagedEntry)];

				if (items.ContainsKey (itemId)) {

					foreach (KeyValuePair<int, ManagedEntry> entryDataPair in JsonManager.ManagedEntriesDictionary [typeof(EquippableEntry)]) {
						EquippableEntry entry = entryDataPair.Value as EquippableEntry;
						
						if (entry.item.id == itemId) {
							_activeSkateboard = entry;
							break;
						}
					}
				}
			}
			return _activeSkateboard;
		}
		set {
			_activeSkateboard = value;
		}
	}

	/// <summary>
	/// Copies the three slow-motion switches from _tuningData. On low-end graphics devices, or in
	/// non-final builds with DEBUG_useLowEndFX, it forces bloom and fisheye off and FOV on.
	/// _tuningData must already be loaded.
	/// </summary>
	public static void RefreshSpecialFXSettings() {
		GameManager.useBloom = _tuningData.Gameplay_SlowMo_useBloom;
		GameManager.useFisheye = _tuningData.Gameplay_SlowMo_useFisheye;
		GameManager.useFOV = _tuningData.Gameplay_SlowMo_useFOV;

		if (SystemIdentifier.instance.IsLowEndGraphicsDevice() || ((GeneratedBuildData.instance.type != BuildMode.final) && instance != null && instance.DEBUG_useLowEndFX)) {
			GameManager.useBloom = false;
			GameManager.useFisheye = false;
			GameManager.useFOV = true;
		}
	}

	public void AddCash(int number) {
		cash += number;
	}

	public void AddGold(int number) {
		gold += number;
	}

	/// <summary>
	/// Returns its argument unchanged so callers can chain the added amount. The HUD shows the
	/// rounded running total, so 12.6 shows as 13.
	/// </summary>
	public float AddScore(float s) {
		score += s;
		UpdateScoreText();
		return s;
	}

	private void UpdateScoreText() {
		GUIHudScreen.instance.SetScore(Mathf.RoundToInt(score));
	}

	/// <summary>
	/// Called when InitializeGameplay is entered: it zeroes the run counters and re-arms level
	/// rewards before the warmup starts.
	/// </summary>
	private void ResetGameplay() {
		score = 0;
		cash = 0;
		gold = 0;
		bails = 0;
		xp = 0;
		perfectInputs = 0;
		missedInputs = 0;
		earlyInputs = 0;
		goodInputs = 0;
		badInputs = 0;
		cashInputs = 0;
		combos = 0;
		streak = 0;
		canGiveLevelRewards = true;
		if (GUIHudScreen.instance != null) {
			GUIHudScreen.instance.Reset();
		}
		UpdateScoreText();
	}


	/// <summary>
	/// The setter formats the event's score with N0 (12500 becomes "12,500" under comma-grouping
	/// cultures) for the warmup screen. It then copies that string to the results screen's opponent
	/// score. With a null value, the earlier warmup string is copied again.
	/// </summary>
	internal static EventInfo activeEvent {
		get {
			return _activeEvent;
		}

		set {
			_activeEvent = value;
			if (activeEvent != null) {
				GUIWarmupScreen.score = activeEvent.score.ToString("N0");
			}
			GUIResultsScreen.opponentsScore = GUIWarmupScreen.score;
		}
	}

	/// <summary>
	/// During Gameplay it only logs; in any other state it refreshes stats and saves at once.
	/// </summary>
	void ChallengeCompleted(ChallengeEntry entry) {
		var numberCompleted = ChallengeManager.instance.GetNumberCompleted();
		GeneratedPlugin.DebugLog("Challenge completed: " + entry.displayName + ", numberCompleted: " + numberCompleted);
		if (!IsGameplay()) {
			UpdateStats();
			SaveDataInterface.Save();
		}
	}

	void ChallengeUpdated(ChallengeEntry entry, int score) {
	}

	void PlayerAuthenticated() {

	}

	/// <summary>
	/// Subscribed in Startup, so any currency change refreshes the stats display.
	/// </summary>
	void CurrencyUpdated() {
		UpdateStats();
	}

	/// <summary>
	/// Resets speed to 1 (scaled by the trick line's playSpeed). Outside Menu it stops the camera
	/// clip. Then it rewinds the control track to time 0, samples it so the first pose applies this
	/// frame, and plays it.
	/// </summary>
	void StartSkater() {
		SetGameSpeed(1.0f);
		if (cameraAnimation != null && !IsMenu()) {
			cameraAnimation.Stop();
		}

		if (skaterControlAnimation != null && skaterControlAnimation[activeAnimation_ControlTrack] != null) {
			skaterControlAnimation[activeAnimation_ControlTrack].time = 0.0f;
			skaterControlAnimation.Sample();
			skaterControlAnimation.Play(activeAnimation_ControlTrack);
		}
	}

	/// <summary>
	/// Spawns a skater when none exists. Otherwise it rewinds animations, resets the controller and
	/// moves to the spawn point, except right after StartupToMenu, when the skater is left as it
	/// is.
	/// </summary>
	void ResetSkater() {
		if (skater == null) {
			SpawnSkater();
		} else if (lastState != GameState.StartupToMenu) {
			ResetAnimations();
			skaterAnimationController.Reset();
			MoveSkaterToSpawnPoint();
		}
	}

	/// <summary>
	/// Removing the clip matters because LoadControlTrack only adds a control track that is
	/// missing. Without this, the next line's track would not be attached under the same name.
	/// </summary>
	public void ClearAnimations() {
		if (skaterControlAnimation != null && skaterControlAnimation[activeAnimation_ControlTrack] != null) {
			skaterControlAnimation.RemoveClip(activeAnimation_ControlTrack);
		}
		worldLocationDict.Clear();
		activeScene 				= string.Empty;
		activeAnimation 			= string.Empty;
		activeAnimation_ControlTrack= string.Empty;
		activeAnimation_Controller 	= null;
		activeAnimation_Camera 		= string.Empty;
		activeSpawnPoint			= null;
	}

	public void ResetAnimations() {
		ResetAnimations(true);
	}

	/// <summary>
	/// Sets the track to time 0. With sample, it plays and samples so the skater takes the
	/// first-frame pose, then stops. skaterControlAnimation must be non-null, which ResetSkater
	/// ensures by only calling this when a skater exists.
	/// </summary>
	public void ResetAnimations(bool sample) {
		if (skaterControlAnimation[activeAnimation_ControlTrack] != null) {
			skaterControlAnimation[activeAnimation_ControlTrack].time = 0.0f;
			if (sample) {
				skaterControlAnimation.Play(activeAnimation_ControlTrack);
				skaterControlAnimation.Sample();
			}
			skaterControlAnimation.Stop();
		}
	}

	/// <summary>
	/// Without a spawn point, the skater goes to the world origin with no rotation.
	/// </summary>
	void MoveSkaterToSpawnPoint() {
		if (skater == null) {
			return;
		}

		if (activeSpawnPoint != null) {
			skater.transform.position = activeSpawnPoint.position;
			skater.transform.rotation = activeSpawnPoint.rotation;
		} else {
			skater.transform.position = Vector3.zero;
			skater.transform.rotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// The animator speed already includes the trick line's playSpeed factor, so this is not the
	/// raw value passed to SetGameSpeed.
	/// </summary>
	public float GetGameSpeed() {
		return skaterAnimator.speed;
	}

	/// <summary>
	/// Both the animator and the control track get speed times playSpeed. For example, 0.5 with
	/// playSpeed 1.2 gives 0.6 on each, which keeps body animation and the control track in step.
	/// </summary>
	public void SetGameSpeed(float speed) {
		if (skaterAnimator != null) {
			skaterAnimator.speed = speed * activeTrickLine.playSpeed;
		}

		if (skaterControlAnimation != null && skaterControlAnimation[activeAnimation_ControlTrack] != null) {
			skaterControlAnimation[activeAnimation_ControlTrack].speed = speed * activeTrickLine.playSpeed;
		}
	}

	/// <summary>
	/// Plays the purchased item's success sound when one is named, marks that a purchase has ever
	/// happened, and saves right away.
	/// </summary>
	void PurchaseSucceeded ()
	{
		if ((PurchaseManager.instance != null) && (PurchaseManager.instance.item != null) && !String.IsNullOrEmpty(PurchaseManager.instance.item.sfx_purchaseSuccess))
		{
			SoundManager.PlayOneShot(PurchaseManager.instance.item.sfx_purchaseSuccess);
		}
		RPGManager.hasEverPurchased = true;
		SaveDataInterface.Save();
	}

	#endregion

	#region State Management
	/// <summary>
	/// One-shot entry work, run by Update once the state field already holds the new value.
	/// </summary>
	void EnterState() {
		switch(state) {
		case GameState.Startup :
			// Startup wires up the event handlers and keeps the main camera and this object alive
			// across LoadLevel calls.
			Input.multiTouchEnabled = false;
			LocalNotificationManager.NotificationCreators += SetupNotifications;
			SimpleInventoryManager.CurrencyUpdated += CurrencyUpdated;
			ChallengeManager.challengeCompleted += ChallengeCompleted;
			ChallengeManager.challengeUpdated += ChallengeUpdated;
			PurchaseManager.purchaseSuceeded += PurchaseSucceeded;

			// Needed because MenuToLoading and GameplayToLoading load the "Unloader" scene
			// non-additively, which would otherwise destroy the camera and manager.
			DontDestroyOnLoad(Camera.main.gameObject);
			DontDestroyOnLoad(this);

			GeneratedPlugin.DebugLog("GameManager => Device Quality Rating: " + SystemIdentifier.instance.GetDeviceQualityRating() + ", isLowEnd: " + SystemIdentifier.instance.IsLowEndGraphicsDevice());
			if (SystemIdentifier.instance.GetDeviceQualityRating() == DeviceQualityRating.High) {
				QualitySettings.SetQualityLevel((int)QualityLevelSetting.High);
			}

			cameraAnimation = Camera.main.GetComponent<Animation>();
			cameraAnimation.Stop();

			cameraFX = Camera.main.GetComponent<CameraFX>();
			cameraFX.Reset();
			cameraFX.Enable();

			RPGManager.totalAppStartCount++;
			// The delay is configured in minutes and stored in seconds, so 3 becomes 180.
			nextInterstitialTime = tuningData.Time_InterstitialAdStartupDelay * 60;

				RemoteSyncManager.RemoteSyncCallback += RemoteSyncCallback;
			break;
		// Hides the landing, main menu and character screens if they are showing, shows the
		// downloading screen and removes the skater. Update then waits for DoneDownloading to
		// spawn a new one.
		case GameState.Downloading :
			if (GUILandingScreen.instance.gameObject.activeSelf)
				GUILandingScreen.instance.SetEnabled(false);
			if (GUIMainMenuScreen.instance.gameObject.activeSelf)
				GUIMainMenuScreen.instance.SetEnabled(false);
			if (GUICharacterScreen.instance.gameObject.activeSelf)
				GUICharacterScreen.instance.SetEnabled(false);
			GUIDownloadingScreen.instance.SetEnabled(true);
			DestroySkater();
			break;
		// Opens a fresh loading dialog, starts loading the shell scene asynchronously and loads
		// the shell UI with the dialog id so it can report progress.
		case GameState.StartupToMenu:
			DialogManager.instance.CloseDialog(loadingDialogId);

			loadingDialogId = DialogManager.instance.DoLoadingDialog(Util.GetLocalizedString(s_loading) + " . . .");
			asyncLoad = Application.LoadLevelAsync("Shell_3gs");
			GUIManager.instance.LoadShellUI(loadingDialogId);
			break;

		case GameState.Menu:
			MusicManager.Play("menu", 1.0f);

			diamondTuneUpEnabled = false;
			platinumTuneUpEnabled = false;
			SetupShellDicts();
			runsFailedInARow = 0;
			if (skater != null) {
				GUICustomizeScreen.instance.UpdateStickers();
			}

			// Returning from gameplay (Loading came from GameplayUnLoading): the landing screen,
			// and the main menu for the deck-shop case, are pushed onto the stack beneath the
			// target screen.
			if (lastState == GameState.Loading) {
				if (!GUIPersistentScreen.instance.gameObject.activeSelf) {
					GUIPersistentScreen.instance.SetEnabled(true);
				}
				GUIManager.AddScreenToStack(GUILandingScreen.instance);
				
				if (this.goStraightToDeckShop) {
					GUIManager.AddScreenToStack(GUIMainMenuScreen.instance);
					GUIManager.ChangeScreen(GUIDeckShopCollectionScreen.instance, true, true);
					this.goStraightToDeckShop = false;
				}
				else {
					GUIManager.ChangeScreen(GUIMainMenuScreen.instance, true, true);
				}
				
				GUILoadingScreen.instance.ActivateWhiteFade(false, 1.0f, false);
			} else if (ProgressionManager.instance.IsTutorial1Complete()) {
				GUIPersistentScreen.instance.SetEnabled(true);
				GUIManager.ChangeScreen(GUILandingScreen.instance, true, true);
				if (RPGManager.doWelcomeBackReward) {
					DialogGenerator.DoDialog(288692402, null, DoWelcomeBackReward, "<#F0CC22>{" + tuningData.Reward_ForComingBackToGame + "<#>");
					RPGManager.doWelcomeBackReward = false;
				}
			} else  {
				GUIManager.ChangeScreen(GUICharacterScreen.instance, true, true);
			}
			UpdateLogo();

			// Camera effects stay off in the menu; entering Loading turns them back on.
			cameraFX.Disable();
			break;

		case GameState.Loading:
			if (cameraFX != null) {
				cameraFX.Enable();
			}
			break;

		case GameState.MenuToLoading :
			GUILoadingScreen.instance.ActivateWhiteFade(true, 0.3f);
			break;

		// Leaving gameplay: the save is written before remote sync data is applied and the save
		// reloaded, so progress from the run is on disk before the reload.
		case GameState.GameplayToLoading:
			ResetSkater();
			ClearAnimations();

			if (DoInterstitial ()) {
				nextInterstitialTime = (int)(Time.realtimeSinceStartup) + (tuningData.Time_InterstitialIntervalDelay * 60);
				InterstitialManager.instance.ShowInterstitial();
			}

			GUILoadingScreen.instance.ActivateWhiteFade(true, 0.3f);
			SaveDataInterface.Save ();
			RemoteSyncManager.instance.LoadRemoteSyncIfAvailable ();
			SaveDataInterface.Load ();
			break;
		// The fade-to-white started here is what the Restart polling waits on; it moves on once
		// the loading screen alpha reaches exactly 1.
		case GameState.Restart :
			if (DoInterstitial ()) {
				nextInterstitialTime = (int)(Time.realtimeSinceStartup) + (tuningData.Time_InterstitialIntervalDelay * 60);
				InterstitialManager.instance.ShowInterstitial();
			}
			GUILoadingScreen.instance.ActivateWhiteFade(true, 0.3f, false);
			break;

		// Order matters: ResetSkater must leave the skater at its spawn pose before the camera is
		// parented to the skater's camera node.
		case GameState.InitializeGameplay :
			ResetSkater();
			ResetGameplay();
			AttachCameraToSkater();

			if (cameraFX != null) {
				cameraFX.ActivateWarmupBloom();
			}
			break;

		// Update leaves the warmup once the warmup screen deactivates itself.
		case GameState.GameplayWarmup :
			ResetSkater();
			GUIWarmupScreen.instance.SetEnabled(true);
			isTutorialPaused = false;
			break;

		// The gameplay screen stays awake until ExitState restores the system sleep setting.
		// Coming back from Paused skips the start sound, input reset and skater restart, so the
		// run continues.
		case GameState.Gameplay :
			InputEx.ConsumeMouseButtons();
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			if (lastState != GameState.Paused) {
				GameSounds.PlayClip(GameSounds.instance.runStart);
				GameInputManager.instance.Reset();
				StartSkater();
				if (diamondTuneUpEnabled || platinumTuneUpEnabled)
					GUIHudScreen.instance.ToggleBoardTrailRenderer(true);
			}
			break;

		// A time scale of 0 freezes time-scaled updates and animations; ExitState sets it back to
		// 1.
		case GameState.Paused :
			Time.timeScale = 0.0f;
			UpdateStats();
			GUIPauseScreen.instance.SetEnabled(true);
			break;

		case GameState.Resuming :
			break;

		// Until tutorial 2 is complete, the run is recorded as a tutorial event. Before tutorial
		// 1B, success means not bailing; after it, the score must also reach the event score.
		// Completion is read again afterwards, so a run that just finished tutorial 2 still
		// reaches the results screen.
		case GameState.ResultsScreen :
			MusicManager.Play("menu", 1.0f);
			bool isTutorialAComplete = ProgressionManager.instance.IsTutorial1BComplete();
			bool isTutorial2Complete = ProgressionManager.instance.IsTutorial2Complete();
			if (!isTutorial2Complete) {
				if (!isTutorialAComplete) {
					ProgressionManager.instance.CompleteEvent(!GUIHudScreen.instance.bailed);
				}
				else {
					ProgressionManager.instance.CompleteEvent(!GUIHudScreen.instance.bailed && instance.score >= activeEvent.score);
				}
				isTutorial2Complete = ProgressionManager.instance.IsTutorial2Complete();

				// A bail leads to a retry dialog chosen by whether the bail came from a bad click;
				// both dialogs call RestartGame.
				if (GUIHudScreen.instance.bailed) {
					GUIManager.ExitScreen();
					if (GUIHudScreen.instance.bailedDueToBadClick) {
						DialogGenerator.DoDialog(1113387707, null, RetryCallback);
					} else {
						DialogGenerator.DoDialog(1625177394, null, RetryCallback);
					}
				} else if (!isTutorial2Complete) {
					GUIManager.ExitScreen();
					if (!isTutorialAComplete) {
						AnalyticsManager.GlobalEvent("Tutorial.A.Complete");
						Analytics.FuseEvent("Tutorial", "Section", "A", "Complete", 1);

						ProgressionManager.instance.CompleteRule(856264343);

						DialogGenerator.DoDialog(1425572575, null, Tutorial2StartCallback);
					} else {
						DialogGenerator.DoDialog(260025411, null, Tutorial2StartCallback);
					}
				}
			}

			// The results screen is only shown once the tutorials are complete; otherwise one of
			// the dialogs above drives the next step.
			if (isTutorial2Complete) {
				GUIManager.ChangeScreen(GUIResultsScreen.instance, true, false);
			}
			break;
		case GameState.ExitGameplay :
			
			break;
		}
	}

	/// <summary>
	/// Adds one unit of premium currency and saves.
	/// </summary>
	private void DoWelcomeBackReward(MUIElement elem) {
		SoundManager.PlayOneShot("Tally_Cash_02");
		InventoryManager.instance.premiumCurrency++;
		SaveDataInterface.Save();
	}

	/// <summary>
	/// One-shot exit work, run by Update before lastState and state change.
	/// </summary>
	void ExitState() {
		switch(state) {
		case GameState.Startup :
			cameraFX.Disable();
			UpdateStats();
			// Leaving Startup picks the next Ladder event from the progression data, passing 0, as
			// the first active event.
			activeEvent = ProgressionManager.instance.GetNextEvent(0, EventCategory.Ladder);
			break;

		// Same save, apply remote sync, reload order as GameplayToLoading.
		case GameState.WaitingOnRemoteSync:
			SaveDataInterface.Save ();
			RemoteSyncManager.instance.LoadRemoteSyncIfAvailable ();
			SaveDataInterface.Load ();
			break;

		case GameState.Downloading:
			// The quality level only changes if the player asked for it and the high-end bundles
			// are now present.
			if (toggleQualityAfterDownload && SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.HighEnd)) {
				SystemIdentifier.ToggleQualityLevel();
			}

			GUIManager.ExitScreen();
			GUIManager.ChangeScreen(GUILandingScreen.instance, true, true);
			
			ResetSkater();
			GUILandingScreen.instance.UpdateDownloadScreen();
			GUIMainMenuScreen.instance.UpdateDownloadScreen();
			GUIOptionsScreen.instance.UpdateQualityToggle();
			GUIDownloadingScreen.instance.SetEnabled(false);
			break;

		// Builds the shell dictionaries here as well as on Menu entry, because the shell scene has
		// finished loading by this point.
		case GameState.StartupToMenu :
			DialogManager.instance.CloseDialog(loadingDialogId);
			SetupShellDicts();
			break;

		// Picks the trick line as the menu hands over. MenuUnLoading depends on activeScene and
		// the animation names set here.
		case GameState.MenuToLoading :
			SetupLine();
			break;

		case GameState.Paused :
			Time.timeScale = 1.0f;
			GUIPauseScreen.instance.SetEnabled (false);
			break;

		case GameState.Restart :
			break;

		case GameState.Loading :
			break;

		case GameState.Menu :
			MusicManager.Stop(0.3f);
			GUIPersistentScreen.instance.SetEnabled(false);
			StopShellCamera();
			break;

		// By now AssetManager has finished loading the controller and control clip, so
		// LoadControlTrack can fetch them.
		case GameState.MenuLoadingScene :
			LoadControlTrack();
			break;

		case GameState.Gameplay :
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			break;

		case GameState.InitializeGameplay :
			GUILoadingScreen.instance.ActivateWhiteFade(false, 1.0f);
			break;

		case GameState.GameplayWarmup :
			MusicManager.Stop (0.5f);
			break;

		case GameState.ResultsScreen:
			GUIResultsScreen.instance.SetEnabled(false);
			GUIPersistentScreen.instance.SetEnabled(false);
			break;

		}
	}
	#endregion

	/// <summary>
	/// Leaves the current logo unchanged when no board with a positive id is equipped.
	/// </summary>
	public void UpdateLogo() {
		if (activeSkateboard == null || activeSkateboard.id <= 0) {
			return;
		}
		logo = AssetManager.GetAsset<MUITextureAsset>(activeSkateboard.logo);
	}

	/// <summary>
	/// Children with a Camera go into the camera dictionary and the rest into the player
	/// dictionary, keyed by child name. Dictionary.Add throws if two children share a name.
	/// </summary>
	private void SetupShellDicts() {
		if (shellLocationsPrefab != null) {
			shellCameraLocationDict.Clear();
			shellPlayerLocationDict.Clear();
			
			foreach (Transform child in shellLocationsPrefab.transform) {
				
				Camera c = child.GetComponent<Camera>();
				if (c != null) {
					shellCameraLocationDict.Add(child.name, c);
				} else {
					shellPlayerLocationDict.Add(child.name, child);
				}
			}
		}
	}

	/// <summary>
	/// Outside the menu, the HUD is told as well, provided it exists.
	/// </summary>
	public void ToggleAutoPlay() {
		autoplay = !autoplay;
		GeneratedPlugin.DebugLog("Autplay " + (autoplay ? "Enabled" : "Disabled"));

		if (!IsMenu() && GUIHudScreen.instance != null) {
			GUIHudScreen.instance.AutoPlayClicked(null);
		}
	}

	#region Update
	/// <summary>
	/// A transition frame does only exit and entry work, so per-state polling starts on the
	/// following frame. Input updates every frame either way.
	/// </summary>
	void Update () {
		if (state != nextState) {
			ExitState();
			lastState = state;
			state = nextState;
			stateTimer = 0.0f;
			stateFrames = 0;
			EnterState();
		} else {
			stateFrames++;
			stateTimer += Time.deltaTime;
			switch(state) {
			case GameState.Startup :
				// Startup waits for the master object and, if a progression spawner exists, for it
				// to finish. It then starts the session, preseeds and keeps the pool root alive.
				if (MasterObject.initialized) {
					if (ProgressionSpawner.instance == null || ProgressionSpawner.instance.finishedSpawning) {
						AnalyticsManager.SessionStart();
						if (DEBUG_giveLotsOfMoney && GeneratedBuildData.instance.type != BuildMode.final)
						{
							InventoryManager.instance.baseCurrency += 10000;
							InventoryManager.instance.premiumCurrency += 1000;
						}
						PreseedManager.instance.Preseed();
						DontDestroyOnLoad(Pool.root);

						nextState = GameState.WaitingOnRemoteSync;
					}
				}
				break;

			// Moves on when there is no remote sync manager or it is not downloading.
			case GameState.WaitingOnRemoteSync:
				if (RemoteSyncManager.instance != null) {
					if (RemoteSyncManager.instance.state != RemoteSyncManagerState.Downloading) {
						nextState = GameState.StartupToMenu;
					}
				} else {
					nextState = GameState.StartupToMenu;
				}
				break;

			// ResetSkater spawns the skater here, since none exists yet; WaitingOnSkater then
			// waits for it to finish loading.
			case GameState.StartupToMenu :
				if (asyncLoad != null) {
					DialogManager.instance.UpdateLoadingBar(loadingDialogId, asyncLoad.progress);
				} 
				if (GUIManager.areScreensInitialized) {
					ResetSkater();
					nextState = GameState.WaitingOnSkater;
				}
				break;

			case GameState.Downloading :
				if (skater != null) {
					nextState = GameState.WaitingOnSkater;
				}
				break;

			// Also reached from Downloading. Requires both the skater object and the end of
			// LoadSkaterScene before opening the menu.
			case GameState.WaitingOnSkater :
				if (skater != null && !loadingSkater) {
					if (Postloader.instance != null && Postloader.instance.gameObject.activeSelf) {
						Postloader.instance.Deactivate();
					}

					if (GUIDownloadingScreen.instance.gameObject.activeSelf) {
						GUIDownloadingScreen.instance.SetEnabled(false);
					}
					nextState = GameState.Menu;
				}
				break;

			case GameState.Menu :
				break;

			// Waits for the white fade, loads the "Unloader" scene and replaces the loading dialog
			// before waiting on the unload.
			case GameState.MenuToLoading :
				if (GUILoadingScreen.instance.IsDone()) {
					Unloader.Reset();
					Application.LoadLevel("Unloader");
					DialogManager.instance.CloseDialog(loadingDialogId);
					loadingDialogId = DialogManager.instance.DoLoadingDialog(Util.GetLocalizedString(s_loading) + " . . .");
					nextState = GameState.MenuUnLoading;
				}
				break;

			// The level scene is activeScene plus "_3gs", so "Park" becomes "Park_3gs". The
			// controller and control-track asset loads are queued at the same time.
			case GameState.MenuUnLoading :
				if (Unloader.isDone) {
					string sceneToUse = activeScene;
					sceneToUse += "_3gs";

					LevelLoadData ld = SimpleBundleManager.instance.LoadLevelAsync(sceneToUse);
					GUIManager.instance.LoadInGameUI(loadingDialogId);

					AssetManager.instance.LoadBundleAsset(activeAnimation_Controller, typeof(RuntimeAnimatorController));
					AssetManager.instance.LoadBundleAsset(activeAnimation_ControlTrack, typeof(AnimationClip));
					nextState = GameState.MenuLoadingScene;
				}
				break;
			// The loading bar shows bundle progress only. The state moves on only when both the
			// bundle and the queued assets are done.
			case GameState.MenuLoadingScene :
				bool assetsDone = true;
				assetsDone = AssetManager.instance.DoneLoading();

				DialogManager.instance.UpdateLoadingBar(loadingDialogId, SimpleBundleManager.instance.GetLoadProgress ());
				
				if (SimpleBundleManager.instance.IsDoneLoading () && assetsDone) {
					nextState = GameState.Loading;
				}
				break;

			//Leaving gameplay back to menu
			case GameState.GameplayToLoading :
				// Same unload sequence as MenuToLoading, but it leads back to the shell scene.
				if (GUILoadingScreen.instance.IsDone()) {
					Unloader.Reset();
					Application.LoadLevel("Unloader");
					DialogManager.instance.CloseDialog(loadingDialogId);
					loadingDialogId = DialogManager.instance.DoLoadingDialog(Util.GetLocalizedString(s_loading) + " . . .");
					nextState = GameState.GameplayUnLoading;
				}
				break;

			// Reloads the shell scene and UI, and unloads level assets; Loading then returns to
			// Menu because lastState will be GameplayUnLoading.
			case GameState.GameplayUnLoading :
				if (Unloader.isDone) {
					asyncLoad = Application.LoadLevelAsync("Shell_3gs");
					ResetSkater();
					GUIManager.instance.LoadShellUI(loadingDialogId);
					AssetManager.instance.UnloadAssets();
					nextState = GameState.Loading;
				}
				break;

			//Leaving main menu to gameplay
			case GameState.Loading :
				// Loading is shared by both directions. It needs initialised screens, a finished
				// spawner, a skater (not required on low-end devices) and finished bundles.
				// lastState then picks the branch: from the menu side it goes to
				// InitializeGameplay, from GameplayUnLoading it goes to Menu.
				if (asyncLoad != null) {
					DialogManager.instance.UpdateLoadingBar(loadingDialogId, asyncLoad.progress);
				}

				if (GUIManager.areScreensInitialized) {
					if (ProgressionSpawner.instance == null || ProgressionSpawner.instance.finishedSpawning) {
						if (skater != null || (skater == null && SystemIdentifier.instance.IsLowEndGraphicsDevice())) {
							if (SimpleBundleManager.instance.IsDoneLoading()) {
								DialogManager.instance.CloseDialog(loadingDialogId);
								if (lastState == GameState.MenuLoadingScene || lastState == GameState.MenuToLoading) {

									if (billboards != null) {
										for (int i = 0; i < billboards.Length; i++) {
											if (billboards[i] != null) {
												if (activeEventCategory == EventCategory.Ladder) {
													billboards[i].SetImageTexture(GUIWarmupScreen.logo);
												} else {
													billboards[i].SetImageTexture(logo);
												}

											}
										}
									}
									nextState = GameState.InitializeGameplay;
								} else if (lastState == GameState.GameplayUnLoading) {
									nextState = GameState.Menu;
								}
							}
						}
					}
				}
				break;

			case GameState.InitializeGameplay :
				if (skater != null) {
					nextState = GameState.GameplayWarmup;
				}
				break;
			
			case GameState.GameplayWarmup :
				if (!GUIWarmupScreen.instance.gameObject.activeSelf) {
					if (cameraFX != null) {
						cameraFX.DeactivateWarmupBloom();
					}
					GUIManager.ChangeScreen(GUIHudScreen.instance, true, true);
					nextState = GameState.Gameplay;
				}
				break;

			// Compares the alpha against exactly 1, so the fade has to finish fully before the
			// spawner resets and the run is reinitialised.
			case GameState.Restart :
				if (GUILoadingScreen.instance.GetAlpha () == 1f) {
					if (ProgressionSpawner.instance != null) {
						ProgressionSpawner.instance.Reset();
					}
					nextState = GameState.InitializeGameplay;
				}
				break;
			case GameState.Gameplay :
				break;
			}
		}

		GameInputManager.instance.DoUpdate();
	}
	#endregion
	
	private void RetryCallback(MUIElement elem) {
		RestartGame();
	}

	/// <summary>
	/// Builds the next tutorial event from a fixed entry id before restarting. This is only called
	/// from ResultsScreen dialogs, where RestartGame takes effect.
	/// </summary>
	private void Tutorial2StartCallback(MUIElement elem) {
		activeEvent = new EventInfo(JsonManager.GetItem<TrickEventEntry>(2037921946));
		RestartGame();
	}

	#region Skater Methods
	/// <summary>
	/// The spawn point key is "&lt;anim&gt;_Spawn". The main camera is detached and takes the field
	/// of view and pose of the shell camera named by activeAnimation_Camera, then the camera clip
	/// plays if the camera's Animation has it.
	/// </summary>
	private void SetupShellCameraAndCharacter() {
		string playerSpawnKey = activeAnimation + "_Spawn";
		if (shellPlayerLocationDict.ContainsKey(playerSpawnKey)) {
			activeSpawnPoint = shellPlayerLocationDict[playerSpawnKey];
			MoveSkaterToSpawnPoint();
		}

		if (shellCameraLocationDict.ContainsKey(activeAnimation_Camera)) {
			Camera camera = shellCameraLocationDict[activeAnimation_Camera];
			Transform cameraTransform = camera.transform;
			Camera.main.fieldOfView = camera.fieldOfView;
			Camera.main.transform.parent = null;
			Camera.main.transform.position = cameraTransform.transform.position;
			Camera.main.transform.rotation = cameraTransform.transform.rotation;
		}

		if (cameraAnimation != null && cameraAnimation[activeAnimation_Camera] != null) {
			StopShellCamera();
			cameraAnimation.Play(activeAnimation_Camera);
		}
	}

	private void StopShellCamera() {
		if (cameraAnimation != null) {
			Camera.main.transform.parent = null;
			cameraAnimation.Stop();
		}
	}

	private void LoadControlTrack() {
		LoadControlTrack(true);
	}

	/// <summary>
	/// The control clip is only added for gameplay, and only when a name is set and no clip with
	/// that name is attached yet. The controller is applied whenever an animator exists and the
	/// asset resolves.
	/// </summary>
	private void LoadControlTrack(bool isGameplay) {
		if (isGameplay && skaterControlAnimation != null && skaterControlAnimation[activeAnimation_ControlTrack] == null && !string.IsNullOrEmpty(activeAnimation_ControlTrack)) {
			AnimationClip clip = AssetManager.GetAsset<AnimationClip>(activeAnimation_ControlTrack);
			if (clip != null) {
				skaterControlAnimation.AddClip(clip, clip.name);
			}
		} 
		if (skaterAnimator != null) {
			RuntimeAnimatorController controller = AssetManager.GetAsset<RuntimeAnimatorController>(activeAnimation_Controller);
			if (controller != null) {
				skaterAnimator.runtimeAnimatorController = controller;
			}
		}
	}

	private void SetupLine() {
		SetupLine(-1);
	}

	/// <summary>
	/// Three sources, checked in order: an explicit positive line id (shell lines from the menu), a
	/// debug line name, or the active event's trick line. The last path needs activeEvent to be
	/// non-null.
	/// </summary>
	private void SetupLine(int lineId) {
		if (lineId > 0) {
			StopShellCamera();
			LoadLineFromId(lineId);
			SetupShellCameraAndCharacter();
		} else if (!string.IsNullOrEmpty(debugLineName)) {
			if (GeneratedBuildData.instance.type != BuildMode.final) {
				DEBUG_unlockAllLevels = true;
			}

			Dictionary<int, ManagedEntry> trickLines = JsonManager.ManagedEntriesDictionary [typeof(TrickLine)];
			foreach (KeyValuePair<int,ManagedEntry> kvp in trickLines) {
				TrickLine entry = kvp.Value as TrickLine;
				if (entry != null && debugLineName.ToLower() == entry.displayName.ToLower()) {

					//set up a fake trickEventEntry
					TrickEventEntry mockTrickEvent = new TrickEventEntry();
					mockTrickEvent.trickLine = kvp.Key;
					activeEventCategory = EventCategory.PickUp;
					activeEvent = new EventInfo(mockTrickEvent, null, TrickLineDifficulty.Medium, true);

					activeTrickLine = entry;
					activeAnimation = activeTrickLine.anim;
					activeAnimation_Camera = activeTrickLine.anim + "_Camera";
					activeAnimation_ControlTrack = activeTrickLine.anim + "_ControlTrack";
					activeAnimation_Controller = activeTrickLine.anim + "_Controller";
					activeScene = activeTrickLine.scene;
					
					LoadControlTrack();

					worldLocationDict.Clear();
					Transform worldLocation = AssetManager.GetAsset<Transform>(activeAnimation + "_Prefab");
					if (worldLocation != null) {
						worldLocationDict.Clear();
						foreach (Transform child in worldLocation) {
							string childName = child.name.ToLower();
							if (childName == "_spawnpoint")	{
								activeSpawnPoint = child;
							}
							worldLocationDict.Add(childName, child.position);
						}
					}
					break;
				}
			}
		} else {
			LoadLineFromId(activeEvent.entry.trickLine.id);
		}
	}

	/// <summary>
	/// An id missing from the TrickLine table only logs an error and leaves all active names
	/// unchanged.
	/// </summary>
	private void LoadLineFromId(int id) {
		Dictionary<int, ManagedEntry> trickLines = JsonManager.ManagedEntriesDictionary [typeof(TrickLine)];

		if (trickLines.ContainsKey(id)) {
			TrickLine entry = trickLines[id] as TrickLine;
			if (entry != null) {
		
				activeTrickLine = entry;
				activeAnimation = activeTrickLine.anim;
				activeAnimation_Camera = activeTrickLine.anim + "_Camera";
				activeAnimation_ControlTrack = activeTrickLine.anim + "_ControlTrack";
				activeAnimation_Controller = activeTrickLine.anim + "_Controller";
				activeScene = activeTrickLine.scene;
				
				// Difficulty follows the active event when there is one; otherwise the earlier
				// lineDifficulty is kept.
				if (activeEvent != null) {
					lineDifficulty = activeEvent.difficulty;
				}
				
	
				//GENERIC WORLD OBJECTS 
				worldLocationDict.Clear();
				// Lines whose anim contains "shell" (any case) use the shared "Shell_Controller"
				// and load only the controller. Other lines record the prefab's child positions
				// and take "_spawnpoint" as the spawn point.
				if (!activeAnimation.ToLower().Contains("shell")) {
					Transform worldLocation = AssetManager.GetAsset<Transform>(activeAnimation + "_Prefab");
					if (worldLocation != null) {
						worldLocationDict.Clear();
						foreach (Transform child in worldLocation) {
							string childName = child.name.ToLower();
							if (childName == "_spawnpoint")	{
								activeSpawnPoint = child;
							}
							worldLocationDict.Add(childName, child.position);
						}
					}
				} else {
					activeAnimation_Controller = "Shell_Controller";
					LoadControlTrack(false);
				}
			}
		} else {
			GeneratedPlugin.DebugLogError("Unable to find trickline with id " + id);
		}
	}

	/// <summary>
	/// Unloads unused assets, then forces a full garbage collection.
	/// </summary>
	public void ReceivedMemoryWarning(string message) {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		GeneratedPlugin.DebugLogWarning("Got Memory Warning: " + message);
	}
	
	public bool WasJustLoading() {
		return lastState == GameState.Loading;
	}

	public bool IsGameplay() {
		return state == GameState.Gameplay;
	}

	public bool IsResultsScreen () {
		return state == GameState.ResultsScreen;
	}
	
	public bool IsMenu() {
		return state == GameState.Menu;
	}
	
	/// <summary>
	/// Counts Restart, leaving gameplay and tutorial pauses during Gameplay as paused, not just the
	/// Paused state.
	/// </summary>
	public bool IsPaused() {
		return state == GameState.Paused || 
			state == GameState.Restart || 
			(state == GameState.Gameplay && isTutorialPaused) ||
			state == GameState.GameplayToLoading;
	}

	/// <summary>
	/// Sets state directly, so EnterState for MenuToLoading never runs. On the next Update,
	/// ExitState for MenuToLoading calls SetupLine with the debug name, lastState becomes
	/// MenuToLoading, and Loading then continues to InitializeGameplay.
	/// </summary>
	public void DebugAlreadyLoadedIntoLevel(TrickLineDifficulty debugDifficulty, string debugLine) {
		lineDifficulty = debugDifficulty;
		debugLineName = debugLine;
		ResetSkater();
		state = GameState.MenuToLoading;
		nextState = GameState.Loading;
	}
	#endregion
	
	/// <summary>
	/// Blocks a second StartGame until RunComplete or GotoMainMenu clears it.
	/// </summary>
	private bool startingGame = false;
	public bool IsStartingGame { get { return startingGame; } }

	#region External State Update Methods
	public void StartGame() {
		if (startingGame) {
			return;
		}

		SaveDataInterface.Save ();

		startingGame = true;
		StartCoroutine(StartGame_Delayed());
	}
	
	/// <summary>
	/// Energy is taken at once, before the 0.4 s wait, which is scaled by Time.timeScale. The move
	/// to MenuToLoading only happens if the state is still Menu when the wait ends.
	/// </summary>
	private IEnumerator StartGame_Delayed() {
		RPGManager.energy -= activeEvent.energy;
		AnalyticsManager.SessionStart();
		AnalyticsManager.LevelStart();
	
		yield return new WaitForSeconds(0.4f);
	
		if (state == GameState.Menu) {
			nextState = GameState.MenuToLoading;
		}

		// The mode is "Tutorial" while the landing screen is still active; otherwise it is
		// "<category>.<event name>".
		if (GUILandingScreen.instance.gameObject.activeSelf) {
			AnalyticsManager.SessionEvent("Mode", "Tutorial");
		} else {
			string eventDisplayName = activeEventCategory + "." + activeEvent.entry.displayName;
			AnalyticsManager.SessionEvent("Mode", eventDisplayName);
		}
		
		// --------

		bool isTrivial    = false;
		bool isImpossible = false;
		float difficultyPct = RPGManager.GetDifficulty(activeEvent, out isTrivial, out isImpossible);
		string diffString = "Easy";
		// Buckets the difficulty. Above the Hard threshold it is Hard, or Impossible if flagged;
		// above Med it is Medium; otherwise Easy, or Trivial if flagged. With thresholds 0.8 and
		// 0.5, a value of 0.6 gives Medium.
		if (difficultyPct > tuningData.Tuning_Difficulty_Hard) {
			if (isImpossible) {
				diffString = "Impossible";
			} else {
				diffString = "Hard";
			}
		} else if (difficultyPct > tuningData.Tuning_Difficulty_Med) {
			diffString = "Medium";
		} else {
			if (isTrivial) {
				diffString = "Trivial";
			}
		}
		AnalyticsManager.LevelAndSessionEvent("SpotDifficulty", diffString);
		AnalyticsManager.FuseLevelEvent("Spot Difficulty", diffString);

		// --------

		AnalyticsManager.LevelAndSessionEvent("Used.Character", activeCharacter.displayName);
		AnalyticsManager.LevelAndSessionEvent("Used.Sticker1", analytic_sticker1);
		AnalyticsManager.LevelAndSessionEvent("Used.Sticker2", analytic_sticker2);
		AnalyticsManager.LevelAndSessionEvent("Used.Sticker3", analytic_sticker3);
		
		AnalyticsManager.FuseLevelEvent("Used.Character", activeCharacter.displayName);
		AnalyticsManager.FuseLevelEvent("Used.Sticker1", analytic_sticker1);
		AnalyticsManager.FuseLevelEvent("Used.Sticker2", analytic_sticker2);
		AnalyticsManager.FuseLevelEvent("Used.Sticker3", analytic_sticker3);
		
		// Boards without a positive id are reported as "Default/Unknown".
		string analytic_deck = "Default/Unknown";
		if (activeSkateboard != null && activeSkateboard.id > 0) {
			analytic_deck = activeSkateboard.displayName;
		}
		
		AnalyticsManager.LevelAndSessionEvent("Used.Deck", analytic_deck);
		AnalyticsManager.FuseLevelEvent("Used.Deck", analytic_deck);

		// --------

		AnalyticsManager.LevelAndSessionCounter("Have.Cash", InventoryManager.instance.baseCurrency);
		AnalyticsManager.LevelAndSessionCounter("Have.Gold", InventoryManager.instance.premiumCurrency);
		AnalyticsManager.LevelAndSessionEvent("Have.Level", RPGManager.level.ToString());
		AnalyticsManager.LevelAndSessionEvent("Have.Energy", RPGManager.energy.ToString());
		AnalyticsManager.LevelAndSessionCounter("Have.TuneUps", RPGManager.tuneUps);

		AnalyticsManager.FuseLevelEvent("Have.Cash", InventoryManager.instance.baseCurrency);
		AnalyticsManager.FuseLevelEvent("Have.Gold", InventoryManager.instance.premiumCurrency);
		AnalyticsManager.FuseLevelEvent("Have.Level", RPGManager.level.ToString());
		AnalyticsManager.FuseLevelEvent("Have.Energy", RPGManager.energy.ToString());
		AnalyticsManager.FuseLevelEvent("Have.TuneUps", RPGManager.tuneUps);
	}

	/// <summary>
	/// Only acts in Downloading. Update moves to WaitingOnSkater once the new skater object exists.
	/// </summary>
	public void DoneDownloading() {
		if (state == GameState.Downloading) {
			SpawnSkater();
		}
	}

	/// <summary>
	/// Read when Downloading exits, to decide whether to switch the quality level.
	/// </summary>
	bool toggleQualityAfterDownload = false;
	/// <summary>
	/// Only accepted from WaitingOnDialog or Menu. The global event label gets ".Yes" appended, so
	/// "Prompt" becomes "Prompt.Yes".
	/// </summary>
	public void Download(bool toggleQualityWhenDone, string analytic) {
		if (state == GameState.WaitingOnDialog || state == GameState.Menu) {
			Analytics.FuseEvent("Download", analytic, "Yes");
			analytic += ".Yes";
			AnalyticsManager.GlobalEvent("Download", analytic);
			toggleQualityAfterDownload = toggleQualityWhenDone;
			nextState = GameState.Downloading;
		}
	}

	public void SkipDownload(string analytic) {
		if (state == GameState.WaitingOnDialog) {
			
			Analytics.FuseEvent("Download", analytic, "No");
			analytic += ".No";
			AnalyticsManager.GlobalEvent("Download", analytic);

			// Without a skater, one is spawned and the flow waits for it before the menu;
			// otherwise it goes straight to Menu.
			if (skater == null) {
				ResetSkater();
				nextState = GameState.WaitingOnSkater;			
			} else {
				nextState = GameState.Menu;
			}
		}
	}

	/// <summary>
	/// These request methods only set nextState, and only from the listed source states; the actual
	/// change happens on the next Update.
	/// </summary>
	public void PauseGame() {
		if (state == GameState.Gameplay || state == GameState.Restart) {
			nextState = GameState.Paused;
		}
	}

	public void UnPauseGame() {
		if (state == GameState.Paused) {
			nextState = GameState.Gameplay;
		}
	}

	public void ResumeGame() {
		if (state == GameState.Paused) {
			nextState = GameState.Gameplay;
		}
	}

	public void RestartGame() {

		if (state == GameState.ResultsScreen || state == GameState.Paused) {
			nextState = GameState.Restart;
		}
	}

	public void SkipIntroCamera() {
		if (state == GameState.GameplayIntroCamera) {
			nextState = GameState.GameplayWarmup;

		}
	}

	/// <summary>
	/// Marks the main menu as just exited from gameplay and frees StartGame before the unload
	/// sequence begins.
	/// </summary>
	public void GotoMainMenu() {
		if (state == GameState.ResultsScreen || state == GameState.Paused) {
			GUIMainMenuScreen.justExitedGameplay = true;
			startingGame = false;
			nextState = GameState.GameplayToLoading;
		}
	}
	
	/// <summary>
	/// Goes straight from results to MenuToLoading. Leaving results hides its screens, and leaving
	/// MenuToLoading runs SetupLine for the current activeEvent.
	/// </summary>
	public void GotoNextLevel() {
		if (state == GameState.ResultsScreen) {
			nextState = GameState.MenuToLoading;
		}
	}
	#endregion

	#region Load/Unload Skater
	/// <summary>
	/// The sticker slots are created on the first call even when nothing gets equipped. No board, a
	/// board id of 0 or less, or no skater returns early. Otherwise the board is cached, its skin
	/// item loaded into the character builder, the stickers reattached, and the logo refreshed.
	/// </summary>
	public void SetSkateboard(EquippableEntry boardToEquip) {

		if (stickerSlotParent == null && stickerSlotsPrefab != null) {
			stickerSlotParent = Pool.Instantiate(stickerSlotsPrefab, Vector3.zero, Quaternion.identity);
			for (int i = 0; i < 3; i++) {
				stickerSlots.Add(stickerSlotParent.Find("Parent/Slot" + (i + 1)).GetComponent<MUIImage>());
			}
		}

		if (boardToEquip == null || boardToEquip.id <= 0 || skater == null) {
			return;
		} else {
			if (!stickerSlotParent.gameObject.activeSelf) {
				stickerSlotParent.gameObject.SetActive(true);
			}
		}

		activeSkateboard = boardToEquip;

		// The board's item is cast to an int id and looked up in the EquippableItem table; an id
		// not in the table adds nothing.
		int itemToEquip = (int)activeSkateboard.item;
		Dictionary<int, ManagedEntry> items = JsonManager.ManagedEntriesDictionary [typeof(EquippableItem)];
		List<EquippableItem> equippableItems = new List<EquippableItem> ();

		if (items.ContainsKey (itemToEquip)) {
			equippableItems.Add (items [itemToEquip] as EquippableSkin);
		}
		skaterCharacterBuilder.LoadAdditionalItems (equippableItems);
		ReparentStickerSlots();

		if (IsMenu()) {
			GUICustomizeScreen.instance.UpdateStickers();
		}

		UpdateLogo();

		UnityEngine.Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Parents the slots to the skater's deck with zero local offset and rotation, so they follow
	/// the board.
	/// </summary>
	public void ReparentStickerSlots() {
		if (stickerSlotParent != null && skater != null && skater.skaterDeck != null) {
			stickerSlotParent.parent = skater.skaterDeck;
			stickerSlotParent.localPosition = Vector3.zero;
			stickerSlotParent.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// The old skater is removed before the new skater scene begins loading, so a single skater
	/// exists at the end.
	/// </summary>
	public void SpawnSkater() {
		DestroySkater();
		StartCoroutine(LoadSkaterScene());
	}
	
	/// <summary>
	/// The sticker slots and the camera are unparented first. Unity destroys an object's children
	/// with it, so leaving them attached would lose them along with the skater.
	/// </summary>
	private void DestroySkater() {
		if (stickerSlotParent != null) {
			stickerSlotParent.parent = null;
	  		stickerSlotParent.gameObject.SetActive(false);
		}

		if (skater != null) {
			Camera.main.transform.parent = null;
			GameObject.Destroy(skater.gameObject);

		}
	}

	public void DetachCameraFromSkater() {
		Camera.main.transform.parent = null;
	}

	/// <summary>
	/// Skipped in Menu and StartupToMenu, where the shell camera is used. Otherwise the camera
	/// snaps to the node's pose and then follows it.
	/// </summary>
	public void AttachCameraToSkater() {
		if (skaterCameraPositionNode != null && Camera.main != null && state != GameState.Menu && state != GameState.StartupToMenu) {
			Camera.main.transform.position = skaterCameraPositionNode.position;
			Camera.main.transform.rotation = skaterCameraPositionNode.rotation;
			Camera.main.transform.parent = skaterCameraPositionNode;
		}
	}

	/// <summary>
	/// The scene is the character's scene, with "_3gs" appended on low-end devices or when the full
	/// scene is not available. For example, "Skater01" becomes "Skater01_3gs". The skater prefab
	/// must contain CameraAnimation/CameraPosition, or the lookup of the camera node fails.
	/// </summary>
	private IEnumerator LoadSkaterScene() {
		loadingSkater = true;

		//build level name appropriately for quality, revert to low-end if device is flagged as such
		string sceneToUse = activeCharacter.scene;
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice() || !SimpleBundleManager.instance.isLevelAvailable(activeCharacter.scene)) {
			sceneToUse += "_3gs";
		}

		LevelLoadData ld = SimpleBundleManager.instance.LoadLevelAdditiveAsync(sceneToUse);
		while (ld.loadProgress < 1.0f) {
			yield return 0;
		}
			
		skater = (Skater)GameObject.FindObjectOfType(typeof(Skater));
		GameObject.DontDestroyOnLoad(skater);
		skaterAnimationController = skater.GetComponent<AnimationControllerInterface>();
		skaterAnimator = skater.GetComponent<Animator>();
		Transform cameraAnimationNode = skater.transform.Find("CameraAnimation");
		skaterControlAnimation = skater.GetComponent<Animation>();
		skaterCameraPositionNode = cameraAnimationNode.Find("CameraPosition");
		AttachCameraToSkater();
		skaterCharacterBuilder = skater.GetComponent<CharacterBuilder>();
		
		SetSkateboard(activeSkateboard);
		
		ResetSkater();
		
		// In menu-type states, the shell line with a fixed id is started if the character screen
		// is showing. In any other state, the gameplay control track and controller are loaded
		// instead.
		if (state == GameState.Menu ||
		    state == GameState.WaitingOnSkater ||
		    state == GameState.Downloading) {
			if (GUICharacterScreen.instance.gameObject.activeSelf) {
				SetupShellLine(1439191347);
				skaterAnimationController.Shell_Character = true;
			}
		} else {
			LoadControlTrack();
		}
		
		// For the one frame before the yield, the skater sits 10000 units below its loaded
		// position; after the yield it is placed at the spawn point.
		Vector3 pos = skater.transform.position;
		pos.y -= 10000;
		skater.transform.position = pos;

		yield return 0;
		MoveSkaterToSpawnPoint();
		loadingSkater = false;
	}

	/// <summary>
	/// Ignored outside Menu, StartupToMenu, Downloading and WaitingOnSkater, so gameplay cannot
	/// switch the skater onto a shell line.
	/// </summary>
	public void SetupShellLine(int lineId) {
		if (!IsMenu() && state != GameState.StartupToMenu && state != GameState.Downloading && state != GameState.WaitingOnSkater) {
			return;
		}
		SetupLine(lineId);
		StartSkater();
	}

	/// <summary>
	/// Only valid during Gameplay. Victory means the score reaches the event score. The losing
	/// sound plays if the player bailed at least once or fell short; a perfect run means no missed,
	/// early or good inputs.
	/// </summary>
	public void RunComplete() {
		if (state != GameState.Gameplay) {
			return;
		}

		startingGame = false;


		bool victory = score >= activeEvent.score;
		if ((bails > 0) || !victory) {
			SoundManager.PlayOneShot("You_Lose1");
		} else {
			SoundManager.PlayOneShot("You_Win1");
		}

		// Played
		AnalyticsManager.LevelAndSessionEvent("Result.DidBail", (bails > 0).ToString());
		AnalyticsManager.LevelAndSessionCounterNoBuckets("Result.BadInputs", badInputs);
		AnalyticsManager.LevelAndSessionCounterNoBuckets("Result.EarlyInputs", earlyInputs);
		AnalyticsManager.LevelAndSessionCounterNoBuckets("Result.GoodInputs", goodInputs);
		AnalyticsManager.LevelAndSessionCounterNoBuckets("Result.PerfectInputs", perfectInputs);
		AnalyticsManager.LevelAndSessionCounterNoBuckets("Result.MissedInputs", missedInputs);
		AnalyticsManager.LevelAndSessionCounterNoBuckets("Result.CashBonuses", cashInputs);
		AnalyticsManager.LevelAndSessionCounterNoBuckets("Result.CombosNailed", combos);
		AnalyticsManager.LevelAndSessionEvent("Result.PerfectRun", (missedInputs == 0 && earlyInputs == 0 && goodInputs == 0).ToString());
		AnalyticsManager.LevelAndSessionCounterNoBuckets("Result.PerfectStreak", streak);
		
		// Victory
		AnalyticsManager.LevelAndSessionEvent("Result.Victory", victory ? "Won" : "Lost");
		
		// Score
		AnalyticsManager.LevelAndSessionCounter("Result.Score", Mathf.RoundToInt(score));


		AnalyticsManager.FuseLevelEvent("Result.DidBail", (bails > 0).ToString());
		AnalyticsManager.FuseLevelEvent("Result.BadInputs", badInputs);
		AnalyticsManager.FuseLevelEvent("Result.EarlyInputs", earlyInputs);
		AnalyticsManager.FuseLevelEvent("Result.GoodInputs", goodInputs);
		AnalyticsManager.FuseLevelEvent("Result.PerfectInputs", perfectInputs);
		AnalyticsManager.FuseLevelEvent("Result.MissedInputs", missedInputs);
		AnalyticsManager.FuseLevelEvent("Result.CashBonuses", cashInputs);
		AnalyticsManager.FuseLevelEvent("Result.CombosNailed", combos);
		AnalyticsManager.FuseLevelEvent("Result.PerfectRun", (missedInputs == 0 && earlyInputs == 0 && goodInputs == 0).ToString());
		AnalyticsManager.FuseLevelEvent("Result.PerfectStreak", streak);

		AnalyticsManager.FuseLevelEvent("Result.Victory", victory ? "Won" : "Lost");
		AnalyticsManager.FuseLevelEvent("Result.Score", Mathf.RoundToInt(score));

		nextState = GameState.ResultsScreen;
	}

	/// <summary>
	/// Rewards are paid only while canGiveLevelRewards is set; stats are collated either way.
	/// </summary>
	public void CollectRewards() {
		if (canGiveLevelRewards) {
			AnalyticsManager.LevelAndSessionCounter("Results.TotalCash", cash);
			AnalyticsManager.FuseLevelEvent("Results.TotalCash", cash);
			InventoryManager.instance.baseCurrency += cash;
			
			AnalyticsManager.LevelAndSessionCounter("Results.TotalGold", gold);
			AnalyticsManager.FuseLevelEvent("Results.TotalGold", gold);
			InventoryManager.instance.premiumCurrency += gold;
			
			RPGManager.xp += xp;
		}

		CollateStats();
	}

	/// <summary>
	/// Victory here also needs an active event and zero bails. A score of 5000 against 4000 with
	/// one bail counts as a loss in the totals.
	/// </summary>
	public void CollateStats() {

		bool victory = activeEvent != null && instance.score >= activeEvent.score && !(bails > 0);

		int totalBails = (int)SaveDataInterface.Get("Total_Bails") + bails;
		SaveDataInterface.Set("Total_Bails", totalBails);
		
		int runningscore = Mathf.RoundToInt(score);
		int bestscore = (int)SaveDataInterface.Get("Best_Score");
		// Best_Score only changes for a higher score above zero, while Best_Streak is rewritten
		// every time, keeping the larger value.
		if (runningscore > bestscore && runningscore > 0)
			SaveDataInterface.Set("Best_Score", runningscore);
		
		int beststreak = (int)SaveDataInterface.Get("Best_Streak");
		if (streak > beststreak)
			beststreak = streak;
		SaveDataInterface.Set("Best_Streak", beststreak);

		SaveDataInterface.Set("LastRun_Score", runningscore);
		SaveDataInterface.Set("LastRun_Cash", cash);
		SaveDataInterface.Set("LastRun_PerfectInputs", perfectInputs);
		SaveDataInterface.Set("LastRun_GoodInputs", goodInputs);
		SaveDataInterface.Set("LastRun_EarlyInputs", earlyInputs);
		SaveDataInterface.Set("LastRun_CashInputs", cashInputs);
		SaveDataInterface.Set("LastRun_BadInputs", badInputs);
		SaveDataInterface.Set("LastRun_MissedInputs", missedInputs);
		SaveDataInterface.Set("LastRun_Combos", combos);
		SaveDataInterface.Set("LastRun_Streak", streak);
		
		int total_games = (int)SaveDataInterface.Get("Total_Games") + 1;
		int total_cash = (int)SaveDataInterface.Get("Total_Cash") + cash;
		int total_wins = (int)SaveDataInterface.Get("Total_Wins") + (victory ? 1 : 0);
		int total_losses = (int)SaveDataInterface.Get("Total_Losses") + (victory ? 0 : 1);
		int total_perfectInputs = (int)SaveDataInterface.Get("Total_PerfectInputs") + perfectInputs;
		int total_goodInputs = (int)SaveDataInterface.Get("Total_GoodInputs") + goodInputs;
		int total_earlyInputs = (int)SaveDataInterface.Get("Total_EarlyInputs") + earlyInputs;
		int total_badInputs = (int)SaveDataInterface.Get("Total_BadInputs") + badInputs;
		int total_missedInputs = (int)SaveDataInterface.Get("Total_MissedInputs") + missedInputs;
		int total_combos = (int)SaveDataInterface.Get("Total_Combos") + combos;
		
		SaveDataInterface.Set("Total_Games", total_games);
		SaveDataInterface.Set("Total_Cash", total_cash);
		SaveDataInterface.Set("Total_Wins", total_wins);
		SaveDataInterface.Set("Total_Losses", total_losses);
		SaveDataInterface.Set("Total_PerfectInputs", total_perfectInputs);
		SaveDataInterface.Set("Total_GoodInputs", total_goodInputs);
		SaveDataInterface.Set("Total_EarlyInputs", total_earlyInputs);
		SaveDataInterface.Set("Total_BadInputs", total_badInputs);
		SaveDataInterface.Set("Total_MissedInputs", total_missedInputs);
		SaveDataInterface.Set("Total_Combos", total_combos);
		
		UpdateStats();
	}

	/// <summary>
	/// Pushes every saved stat to StatManager as N0 text, adding the "}" prefix to cash values.
	/// </summary>
	public void UpdateStats() {
		
		StatManager.UpdateStat(Stat.Best_Score, ((int)SaveDataInterface.Get("Best_Score")).ToString("N0"));
		StatManager.UpdateStat(Stat.Best_Streak, ((int)SaveDataInterface.Get("Best_Streak")).ToString("N0"));
		
		StatManager.UpdateStat(Stat.LastRun_Score, ((int)SaveDataInterface.Get("LastRun_Score")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_Cash, "}" + ((int)SaveDataInterface.Get("LastRun_Cash")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_PerfectInputs, ((int)SaveDataInterface.Get("LastRun_PerfectInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_GoodInputs, ((int)SaveDataInterface.Get("LastRun_GoodInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_EarlyInputs, ((int)SaveDataInterface.Get("LastRun_EarlyInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_BadInputs, ((int)SaveDataInterface.Get("LastRun_BadInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_MissedInputs, ((int)SaveDataInterface.Get("LastRun_MissedInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_CashInputs, ((int)SaveDataInterface.Get("LastRun_CashInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_Combos, ((int)SaveDataInterface.Get("LastRun_Combos")).ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_Streak, ((int)SaveDataInterface.Get("LastRun_Streak")).ToString("N0"));
		
		StatManager.UpdateStat(Stat.Total_Games, ((int)SaveDataInterface.Get("Total_Games")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_Wins, ((int)SaveDataInterface.Get("Total_Wins")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_Losses, ((int)SaveDataInterface.Get("Total_Losses")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_Cash, "}" + ((int)SaveDataInterface.Get("Total_Cash")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_Bails, ((int)SaveDataInterface.Get("Total_Bails")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_PerfectInputs, ((int)SaveDataInterface.Get("Total_PerfectInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_GoodInputs, ((int)SaveDataInterface.Get("Total_GoodInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_EarlyInputs, ((int)SaveDataInterface.Get("Total_EarlyInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_BadInputs, ((int)SaveDataInterface.Get("Total_BadInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_MissedInputs, ((int)SaveDataInterface.Get("Total_MissedInputs")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_Combos, ((int)SaveDataInterface.Get("Total_Combos")).ToString("N0"));

		StatManager.UpdateStat(Stat.Total_BoardsOwned, ((int)SaveDataInterface.Get("Total_BoardsOwned")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_CollectionsComplete, ((int)SaveDataInterface.Get("Total_CollectionsComplete")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_CharactersOwned, ((int)SaveDataInterface.Get("Total_CharactersOwned")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_StickersOwned, ((int)SaveDataInterface.Get("Total_StickersOwned")).ToString("N0"));
		StatManager.UpdateStat(Stat.Total_BoardsScanned, ((int)SaveDataInterface.Get("Total_BoardsScanned")).ToString("N0"));

		// The multiplier is shown as a percentage, so 1.25 becomes "+25.0%".
		float bonus = (RPGManager.cashMultiplier - 1) * 100;
		StatManager.UpdateStat(Stat.Total_CashBonus, "+" + bonus.ToString("N1") + "%");
	}

	private string PrettifyTime(float time) {
		TimeSpan t = TimeSpan.FromSeconds(Convert.ToDouble(time));
		string secs = t.Seconds.ToString("N0");
		string mins = t.Minutes.ToString("N0");
		string hours = t.Hours.ToString("N0");
		string days = t.Days.ToString("N0");
		
		string result = string.Empty;
		if (t.TotalHours > 1) {
			result = hours + "h " + mins + "m " + secs + "s";
			if (t.TotalDays > 1) {
				result = days + "d " + hours + "h " + mins + "m";
			}
		} else {
			result = mins + " min " + secs + " sec";
		}
		return result;
	}

	void OnApplicationQuit() {
	}
	
	void OnApplicationPause(bool paused) {
	}

	/// <summary>
	/// Registered as a notification creator in Startup. Each call creates the energy notification
	/// if any energy is missing, three come-back reminders, and a daily-reset notification once the
	/// daily progress is complete.
	/// </summary>
	static void SetupNotifications() {
		bool any1 = false;
		bool any2 = false;
		
		float d1 = -1;
		float d2 = -1;
		
		// Missing energy = max - current. The first unit arrives after energyTimer, and each
		// further unit after one regen period. With max 10, energy 7, timer 120 and regen 600, the
		// delay is 120 + 2 × 600 = 1320 s.
		int currEnergy = tuningData.Tuning_MaxEnergy - RPGManager.energy;
		if (currEnergy >= 1) {
			d1 = RPGManager.energyTimer;
			if (currEnergy >= 2) {
				d1 += (currEnergy - 1) * tuningData.Time_ToRegen1Energy;
			}
			any1 = true;
		}
		
		if (any1 && any2) {
			any1 = (d1 < d2);
			any2 = !any1;
		}
		
		if (any1) {
			LocalNotificationManager.instance.CreateNotification(
				Util.GetLocalizedString(s_energy),
				Util.GetLocalizedString(s_energy_message),
				d1);
		}
		
		// Reminder delays are set in hours and passed in seconds, so 24 becomes 86400.
		LocalNotificationManager.instance.CreateNotification(
			Util.GetLocalizedString(s_reminder),
			Util.GetLocalizedString(s_reminder_A),
			tuningData.Time_ComeBackReminderInHours1 * 3600.0f);

		LocalNotificationManager.instance.CreateNotification(
			Util.GetLocalizedString(s_reminder),
			Util.GetLocalizedString(s_reminder_B),
			tuningData.Time_ComeBackReminderInHours2 * 3600.0f);

		LocalNotificationManager.instance.CreateNotification(
			Util.GetLocalizedString(s_reminder),
			Util.GetLocalizedString(s_reminder_C),
			tuningData.Time_ComeBackReminderInHours3 * 3600.0f);
		
		if (ProgressionManager.instance.GetDailyProgress() >= 1.0f) {
			DateTime nextDaily = ProgressionManager.instance.GetDailyResetTime();
			TimeSpan timeUntilNextDaily = nextDaily - DateTime.Now;
			LocalNotificationManager.instance.CreateNotification(
				Util.GetLocalizedString(s_daily_complete),
				Util.GetLocalizedString(s_daily_complete_message),
				(float)timeUntilNextDaily.TotalSeconds);
		}
	}
	#endregion

	#region |||||||||| <<<<<<<<  (        BOARD PURCHASING CHECK        )  >>>>>>>>> ||||||||||
	/// <summary>
	/// Thin wrappers that choose premium or base currency for the shared board check.
	/// </summary>
	public bool HasPremiumCurrencyForAnyUnpurchasedBoard(int amount)
	{
		GeneratedPlugin.DebugLog("HasPremiumCurrencyForAnyUnpurchasedBoard :: " + amount);
		return HasCurrencyForAnyUnpurchasedBoard(amount, false);
	}

	public bool HasBaseCurrencyForAnyUnpurchasedBoard(int amount)
	{
		GeneratedPlugin.DebugLog("HasBaseCurrencyForAnyUnpurchasedBoard :: " + amount);
		return HasCurrencyForAnyUnpurchasedBoard(amount, true);
	}

	bool HasCurrencyForAnyUnpurchasedBoard(int amount, bool useBaseCurrency)
	{
		DeckShopCollectionData shopData = (DeckShopCollectionData)JsonManager.GetJsonData(typeof(DeckShopCollectionData));
		
		if(shopData != null)
		{
			EquippableEntry item = null;
			int ownedInCollection = 0;
			
			for(int index = 0; index < shopData.entries.Length; index++)
			{
				for(int j = 0; j < shopData.entries[index].skateboards.Length; j++)
				{
					item = JsonManager.GetItem<EquippableEntry>((int)shopData.entries[index].skateboards[j]);
					
					if(item != null)
					{	
						if(HasCurrencyForUnpurchasedBoard(amount, useBaseCurrency, item) && ownedInCollection > 0 && !item.IsOwned()) {
							return true;
						}
					}
					else
						GeneratedPlugin.DebugLog ("HasCurrencyForAnyUnpurchasedBoard :: Failed to load JSON EquipableEntry Skateboard data");
				}
			}
		}
		else
			GeneratedPlugin.DebugLog ("HasCurrencyForAnyUnpurchasedBoard :: Failed to load JSON DeckShopCollectionData");

		return false;
	}
	
	public bool HasBaseCurrencyForUnpurchasedBoard(int amount, EquippableEntry board)
	{
		return HasCurrencyForUnpurchasedBoard(amount, true, board);
	}
	
	public bool HasPremiumCurrencyForUnpurchasedBoard(int amount, EquippableEntry board)
	{
		return HasCurrencyForUnpurchasedBoard(amount, false, board);
	}

	/// <summary>
	/// Uses the board's base or premium cost. It returns true when the board is not locked and the
	/// cost is no more than amount, so cost 500 with amount 500 passes.
	/// </summary>
	bool HasCurrencyForUnpurchasedBoard(int amount, bool useBaseCurrency, EquippableEntry board)
	{
		int budNum = 0;
		
		if(useBaseCurrency)
			budNum = board.baseCurrencyCost;
		else
			budNum = board.premiumCurrencyCost;
		
		if(!board.IsLocked() && budNum <= amount)
		{
			return true;
		}
		
		return false;
	}
	#endregion

	#region |||||||||| <<<<<<<<  (        COLLECTION PURCHASING CHECK        )  >>>>>>>>> ||||||||||

	/// <summary>
	/// A collection counts as owned as soon as any one of its boards is owned; boards missing from
	/// the item table count as not owned. It returns the first collection in shop order with no
	/// owned board, or null.
	/// </summary>
	public DeckShopCollectionEntry GetFirstUnownedCollection()
	{
		DeckShopCollectionData shopData = (DeckShopCollectionData)JsonManager.GetJsonData(typeof(DeckShopCollectionData));

		EquippableEntry item = null;

		if(shopData != null)
		{	
			for(int index = 0; index < shopData.entries.Length; index++)
			{
				bool isCollectiobOwned = false;

				for(int j = 0; j < shopData.entries[index].skateboards.Length; j++)
				{
					item = JsonManager.GetItem<EquippableEntry>((int)shopData.entries[index].skateboards[j]);
					
					if(item != null)
					{	
						if(item.IsOwned()) {
							isCollectiobOwned = true;
							break;
						}
					}
					else
						GeneratedPlugin.DebugLog ("GetFirstUnownedCollection :: Failed to load JSON EquipableEntry Skateboard data");
				}

				if(!isCollectiobOwned) {
					return shopData.entries[index];
			    }

			}
		}
		else
			GeneratedPlugin.DebugLog ("GetFirstUnownedCollection :: Failed to load JSON DeckShopCollectionData");

		return null;
	}

	/// <summary>
	/// Returns true at the first owned board found anywhere in the shop data.
	/// </summary>
	public bool HasPurchasedADeck()
	{
		DeckShopCollectionData shopData = (DeckShopCollectionData)JsonManager.GetJsonData(typeof(DeckShopCollectionData));

		EquippableEntry item = null;

		if(shopData != null)
		{	
			for(int index = 0; index < shopData.entries.Length; index++)
			{
				for(int j = 0; j < shopData.entries[index].skateboards.Length; j++)
				{
					item = JsonManager.GetItem<EquippableEntry>((int)shopData.entries[index].skateboards[j]);
					
					if(item != null)
					{	
						if(item.IsOwned()) {
							return true;	
						}
					}
					else
						GeneratedPlugin.DebugLog ("GetFirstUnownedCollection :: Failed to load JSON EquipableEntry Skateboard data");
				}
			}
		}
		else
			GeneratedPlugin.DebugLog ("GetFirstUnownedCollection :: Failed to load JSON DeckShopCollectionData");
		
		return false;
	}
	
	/// <summary>
	/// Sums the price in premium units. Base-priced boards count as base cost / 125, rounded; other
	/// boards count their premium cost. Boards costing 1000 base and 5 premium give 8 + 5 = 13.
	/// </summary>
	public int GetCollectionPrice(DeckShopCollectionEntry collection)
	{
		if(collection != null)
		{
			EquippableEntry item = null;
			
			int cCost = 0;

			for(int j = 0; j < collection.skateboards.Length; j++)
			{
				item = JsonManager.GetItem<EquippableEntry>((int)collection.skateboards[j]);
				
				if(item != null)
				{	
					if(item.baseCurrencyCost > 0) {
						cCost += Mathf.RoundToInt((item.baseCurrencyCost / 125f));
					} else {
						cCost += (item.premiumCurrencyCost);
					}
				}
				else
					GeneratedPlugin.DebugLog ("GetCollectionPrice :: Failed to load JSON EquipableEntry Skateboard data");
			}
			
			return cCost;
		}
		else
			GeneratedPlugin.DebugLog ("GetCollectionPrice :: Failed to load JSON DeckShopCollectionData");
		
		return 0;
	}

	/// <summary>
	/// Each board is granted through AttemptPurchase with arguments 0, 0, its item id and true.
	/// Each grant records purchase analytics, adds the board's four stats and the XP bonus, and
	/// bumps Total_BoardsOwned. A single save follows the loop.
	/// </summary>
	public void PurchaseAllDecksOfCollection(DeckShopCollectionEntry collection)
	{
		if(collection != null)
		{
			SoundManager.PlayOneShot("Tally_Cash_02");
			
			EquippableEntry item = null;

			for(int j = 0; j < collection.skateboards.Length; j++)
			{
				item = JsonManager.GetItem<EquippableEntry>((int)collection.skateboards[j]);
				
				if(item != null)
				{	
					InventoryManager.instance.AttemptPurchase(0, 0, item.item.id, true);

					if (item.baseCurrencyCost > 0) {
						// Labels carry the price, such as "Name (C1000)" for base currency or
						// "Name (G5)" for premium.
						string analytic = item.displayName + " (C" + item.baseCurrencyCost + ")";
						AnalyticsManager.GlobalEvent("ItemPurchase.Deck", analytic);
						AnalyticsManager.SessionEvent("ItemPurchase.Deck", analytic);
					} else {
						string analytic = item.displayName + " (G" + item.premiumCurrencyCost + ")";
						AnalyticsManager.GlobalEvent("ItemPurchase.Deck", analytic);
						AnalyticsManager.SessionEvent("ItemPurchase.Deck", analytic);
					}
								
					RPGManager.AddStat(RPGStatType.Up, item.stat_up);
					RPGManager.AddStat(RPGStatType.Down, item.stat_down);
					RPGManager.AddStat(RPGStatType.Tap, item.stat_tap);
					RPGManager.AddStat(RPGStatType.Hold, item.stat_hold);
					RPGManager.xp += RPGManager.GetXPPurchaseBonusValue();
					
					int totalBoardsOwned = (int)SaveDataInterface.Get("Total_BoardsOwned") + 1;
					SaveDataInterface.Set("Total_BoardsOwned", totalBoardsOwned);
					instance.UpdateStats();
				}
				else
					GeneratedPlugin.DebugLog ("GetCollectionPrice :: Failed to load JSON EquipableEntry Skateboard data");
			}

			SaveDataInterface.Save();
		}
		else
			GeneratedPlugin.DebugLog ("GetCollectionPrice :: Failed to load JSON DeckShopCollectionData");

	}
	#endregion

	/// <summary>
	/// Measured in seconds, using the same clock as Time.realtimeSinceStartup.
	/// </summary>
	public int nextInterstitialTime = 0;

	/// <summary>
	/// Clears every tune-up flag, turns bails back on and hides the HUD board trail.
	/// </summary>
	public void ResetTuneUpBonuses() {
		diamondTuneUpEnabled = false;
		platinumTuneUpEnabled = false;
		bailsEnabled = true;
		freeTuneUpActive = false;
		GUIHudScreen.instance.ToggleBoardTrailRenderer(false);
	}

	public bool DoInterstitial() {
		return false;
	}

		/// <summary>
		/// Drops the cached tuning data and takes the data of the first asset whose exact type is
		/// TuningDataWrapper. If none is found, the tuningData getter falls back to the JSON table.
		/// The character and board caches are nulled and read again, so both resolve against the
		/// new data.
		/// </summary>
		private void RemoteSyncCallback() {
		_tuningData = null;
		List<UnityEngine.Object> assets = JsonManager.GetRemoteSyncData();
		for (int i = 0; i < assets.Count; i++) {
			if (assets[i].GetType() == typeof(TuningDataWrapper)) {
				_tuningData = (assets[i] as TuningDataWrapper).data;
				break;
			}
		}

		if (tuningData != null) {
			nextInterstitialTime = tuningData.Time_InterstitialAdStartupDelay * 60;
		}
		if (tuningData == null) {
			GeneratedPlugin.DebugLog("GameManager.tuningData wasn't found in JSON");
		}

		_activeCharacter = null;
		if (activeCharacter == null) {
			GeneratedPlugin.DebugLog("GameManager.activeCharacter wasn't found in JSON");
		} 

		_activeSkateboard = null;
		if (activeSkateboard == null) {
			GeneratedPlugin.DebugLog("GameManager.activeSkateboard wasn't found in JSON");
		}
	}

	#region FB helpers
	public void RequestFacebookUserId(MUICallback callback = null)
	{
		DALVEROFacebookBinding.facebookId 		= string.Empty;
		DALVEROFacebookBinding.facebookName 	= string.Empty;

		if(DALVEROFacebookBinding.isSessionValid()) {
		}
	}
	#endregion

	/// <summary>
	/// Sends the score to the weekly leaderboard together with the current ladder start time.
	/// </summary>
	public void SubmitWeeklyLadderScore(string playerIOLeaderboardId, int score)
	{
		PlayerIOClientDBManager.instance.ReportWeeklyScore(playerIOLeaderboardId, score, activeWeeklyLadderStartTime);
	}
}
