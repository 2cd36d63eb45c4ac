/*
 * Drives the map screen where the player picks a map page and an event category, and remembers one
 * selected category and one grind-session index per map in four fixed RPGManager slots. Screen
 * enable and list page changes both read those slots, refresh the list entry and cached next
 * events, and then call SelectElement, which writes the slot back, updates GameManager.activeEvent
 * and moves the selection effect. Each enable also runs a prioritized chain that shows at most one
 * progression dialog. Selecting the weekly ladder starts an asynchronous fetch: get a Facebook
 * user id if none is cached, connect the PlayerIO client as that user, then poll until the week's
 * runs arrive. The internal flags shared by those callbacks keep a second fetch from starting
 * while one is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class GUIMapScreen : GUIScreenBase
{
	/// <summary>
	/// Index of the map page shown, starting at 0; it stays -1 until the screen is first enabled.
	/// </summary>
	private int curPage = -1;
	public MUIList list;
	public BitmapTextRenderer text_manager;
	public MUIButton button_tuneUp;
	public GameObject screen_manager;
	public GameObject screen_tuneup;
	private Transform selectionFXStart;
	private Transform selectionFXLoop;
	private Transform selectionFXStartPrefab;
	private Transform selectionFXLoopPrefab;
	/// <summary>
	/// One marker slot for each event category value 0 to 4, indexed by casting the category to
	/// int; a slot is null when that category has no marker on the current page.
	/// </summary>
	private Transform[] selectionFXMarkers = new Transform[5];

	/// <summary>
	/// Next tournament and ladder for the current page, reloaded on every enable and page change.
	/// </summary>
	public static EventInfo nextTournament;
	public static EventInfo nextLadder;

	public static GUIMapScreen instance {
		get { return DisabledSingleton<GUIMapScreen>.instance; }
	}

	/// <summary>
	/// Loads both selection effect prefabs before any selection can spawn them, and hooks page
	/// changes and the tune-up button.
	/// </summary>
	void Start()
	{
		this.selectionFXLoopPrefab = AssetManager.GetAsset<Transform>("FX_MapEventSelectionLoop");
		this.selectionFXStartPrefab = AssetManager.GetAsset<Transform>("FX_MapEventSelectionStart");

		this.list.MUIListPageChanged += this.PageChanged;
		this.button_tuneUp.SetClickCallback((elem) =>
		{
			GUIManager.ChangeScreen(GUITuneUpScreen.instance, true, true);
		});
	}

	public override void OnScreenEnabled(bool on)
	{
		GUIPersistentScreen.instance.ToggleOutOfEnergyDisplay(on);

		if (on)
		{

			// The three unlock checks run on every enable, each on its own, before the dialog
			// chain, so finishing location N unlocks location N+1 even on an enable that also
			// shows a dialog.
			if (ProgressionManager.instance.IsLocation1_Complete() && !ProgressionManager.instance.IsLocation2_Unlocked()) {
				ProgressionManager.instance.CompleteRule(318692004);
			}
			if (ProgressionManager.instance.IsLocation2_Complete() && !ProgressionManager.instance.IsLocation3_Unlocked()) {
				ProgressionManager.instance.CompleteRule(267466836);
			}

			if (ProgressionManager.instance.IsLocation3_Complete() && !ProgressionManager.instance.IsLocation4_Unlocked()) {
				ProgressionManager.instance.CompleteRule(423641335);
			}

			// From here on the branches form an else-if chain, so at most one dialog is shown per
			// enable; the earliest pending condition wins and the rest wait for later visits.
			if (!ProgressionManager.instance.IsFirstOutOfEnergyComplete() &&
			    RPGManager.energy <= 0) {
				DialogGenerator.DoDialog(393377949);
			} else if (!ProgressionManager.instance.IsMapTutorialComplete()) {
				DialogGenerator.DoDialog(1209046346, null, (elem) => {
					ProgressionManager.instance.CompleteRule(812077120);
				});
			} else if (ProgressionManager.instance.IsLocation1_FirstStandardWinComplete() &&
	            !ProgressionManager.instance.IsTournamentTutorialComplete()) {
				// starting the game
				// first dialog prompts player to start a new tournament
				Dictionary<string, object> tutorialDialogParams = new Dictionary<string, object>();
				// The OK button is replaced with TourneyIntro, so confirming opens a second dialog
				// whose callback is StartTourney.
				tutorialDialogParams["ok_button"] = new MUIButton.ButtonReplacementData(TourneyIntro, null);
				var tutorialDialogPrefab = AssetManager.GetAsset<Transform>("TournamentDialog");
				var tutorialDialog = Pool.Instantiate(tutorialDialogPrefab, tutorialDialogPrefab.position, tutorialDialogPrefab.rotation);
				DialogManager.instance.DoDialog(tutorialDialog, tutorialDialogParams);

			} else if (ProgressionManager.instance.IsLocation1_Tourney1LossComplete() &&
	            !ProgressionManager.instance.IsLadderTutorialComplete()) {
				DialogGenerator.DoDialog(539769975, null, (elem) => {
					ProgressionManager.instance.CompleteRule(1566328175);
				});
			} else if (ProgressionManager.instance.IsLocation1_Ladder1WinComplete() &&
	            !ProgressionManager.instance.IsTuneUpTutorialComplete()) {
				// Converts the bonus value into a whole percentage: a value of 1.15 gives
				// RoundToInt(0.15 * 100) = 15, shown as "15%".
				int bonus = Mathf.RoundToInt((RPGManager.GetCollectionBonusValue(CollectionBonus.BonusTuneUp) -1.0f)*100);  
				DialogGenerator.DoDialog(1515461703, null, (elem) => {
					ProgressionManager.instance.CompleteRule(211982852);
				}, (bonus).ToString("N0") + "%");
			} else if (ProgressionManager.instance.IsLocation1_Ladder2WinComplete() && !ProgressionManager.instance.IsDailyTutorialComplete()) {
				// Writes Daily into map one's slot before the dialog, so GetMapActiveEvent below
				// reads Daily for page 0 unless the daily progress is already full.
				SetMapActiveEvent(0, EventCategory.Daily);
				DialogGenerator.DoDialog(1206578053, null, (elem) => {
					ProgressionManager.instance.CompleteRule(1343156948);
				});
			} else if ((ProgressionManager.instance.IsLocation1_Tourney2WinComplete() || ProgressionManager.instance.IsLocation1_LastMediumLadderWinComplete()) &&
	            !ProgressionManager.instance.IsLocation1_HardUnlockedDialog_Complete()) {
				DialogGenerator.DoDialog(2124555291, null, (elem) => {
					ProgressionManager.instance.CompleteRule(1260491964);
				});
			} else if (ProgressionManager.instance.IsLocation1_Complete() && !ProgressionManager.instance.IsLocation2_IntroDialog_Complete()) {
				// The callback GotoPage2 moves the list to the second map once the dialog is
				// closed.
				DialogGenerator.DoDialog(299288541, null, GotoPage2, Util.GetLocalizedString((ManagedEntryRef)1790527767));
			} else if (ProgressionManager.instance.IsLocation2_Ladder1WinComplete() && !ProgressionManager.instance.IsLocation2_Tourney1Dialog_Complete()) {
				// The tournament category is stored for the page that just earned it, 1 here being
				// the second map, so that page opens with Tournament preselected.
				SetMapActiveEvent(1, EventCategory.Tournament);
				DialogGenerator.DoDialog(340940331, null, (elem) => {
					ProgressionManager.instance.CompleteRule(202235231);
				});
			} else if ((ProgressionManager.instance.IsLocation2_Tourney2WinComplete() || ProgressionManager.instance.IsLocation2_LastMediumLadderWinComplete()) &&
	            !ProgressionManager.instance.IsLocation2_HardUnlockedDialog_Complete()) {
				DialogGenerator.DoDialog(2124555291, null, (elem) => {
					ProgressionManager.instance.CompleteRule(33784753);
				});
			} else if (ProgressionManager.instance.IsLocation2_Complete() && !ProgressionManager.instance.IsLocation3_IntroDialog_Complete()) {
				DialogGenerator.DoDialog(1938781291, null, GotoPage3);
			} else if (ProgressionManager.instance.IsLocation3_Ladder1WinComplete() && !ProgressionManager.instance.IsLocation3_Tourney1Dialog_Complete()) {
				SetMapActiveEvent(2, EventCategory.Tournament);
				DialogGenerator.DoDialog(1326182899, null, (elem) => {
					ProgressionManager.instance.CompleteRule(1407327081);
				});
			} else if ((ProgressionManager.instance.IsLocation3_Tourney2WinComplete() || ProgressionManager.instance.IsLocation3_LastMediumLadderWinComplete()) &&
	            !ProgressionManager.instance.IsLocation3_HardUnlockedDialog_Complete()) {
				DialogGenerator.DoDialog(2124555291, null, (elem) => {
					ProgressionManager.instance.CompleteRule(970917206);
				});
			}
			else if (ProgressionManager.instance.IsLocation3_Complete() && !ProgressionManager.instance.IsLocation4_IntroDialog_Complete()) {
				DialogGenerator.DoDialog(1029556234, null, GotoPage4);
			}
			else if (ProgressionManager.instance.IsLocation4_Ladder1WinComplete() && !ProgressionManager.instance.IsLocation4_Tourney1Dialog_Complete()) {
				SetMapActiveEvent(3, EventCategory.Tournament);
				DialogGenerator.DoDialog(1338502805, null, (elem) => {
					ProgressionManager.instance.CompleteRule(1027693981);
				});
			}
			else if ((ProgressionManager.instance.IsLocation4_Tourney2WinComplete() || ProgressionManager.instance.IsLocation4_LastMediumLadderWinComplete()) &&
	            !ProgressionManager.instance.IsLocation4_HardUnlockedDialog_Complete()) {
				DialogGenerator.DoDialog(2124555291, null, (elem) => {
					ProgressionManager.instance.CompleteRule(21815683);
				});
			}


			// update the display for screen
			this.curPage = GameManager.activeMap;
			this.list.SetPage(this.curPage);

			nextTournament = ProgressionManager.instance.GetNextEvent(this.curPage, EventCategory.Tournament);
			nextLadder = ProgressionManager.instance.GetNextEvent(this.curPage, EventCategory.Ladder);

			this.RefreshPageSelectionFXMarkers();
			this.UpdateHintAndTuneUp();

			// Clearing the global category makes SelectElement below see a change and refresh
			// fully, unless the saved category is None itself.
			GameManager.activeEventCategory = EventCategory.None;

			// Both the saved category and the grind session are read from this page's slots.
			EventCategory activeEvent = GetMapActiveEvent(this.curPage);
			GameManager.activeGrindSession = GetMapActiveGrindSession(this.curPage);
			this.SelectElement(activeEvent);

			// The flag is static, so the forced daily update runs once per process and not on each
			// enable.
			if (initDailyChallenges) {
				ProgressionManager.instance.UpdateDailyEvents(true);
				initDailyChallenges = false;
			}
			this.RefreshSelectedChallenge();

			// Subscribed on each enable and removed in the else branch on disable, so energy
			// changes refresh the list only while the map is shown.
			RPGManager.EnergyUpdatedEvent += this.RefreshList;

			Analytics.Screen("Map Screen");
		}
		else {
			RPGManager.EnergyUpdatedEvent -= this.RefreshList;
		}
	}

	void TourneyIntro(MUIElement elem) {
		// Second tutorial step: its callback StartTourney starts the run.
		DialogGenerator.DoDialog(1189710147, null, StartTourney);
	}

	/// <summary>
	/// Returns at once while a game is already starting, so repeated taps cannot complete the rule
	/// or start twice.
	/// </summary>
	void StartTourney(MUIElement elem) {
		if (GameManager.instance.IsStartingGame) {
			return;
		}

		// player has hit OK button. This counts as completing the dialog.
		ProgressionManager.instance.CompleteRule(1010433771);

		// ... and starts a new tournament.
		SelectElement(EventCategory.Tournament);
		// Tournament is selected first, so GameManager.activeEvent already holds the next
		// tournament when StartGame runs.
		GameManager.instance.StartGame();
	}
	
	/// <summary>
	/// GotoPage2, GotoPage3 and GotoPage4 share one pattern: store the 0-based map index, complete
	/// that map's intro rule, and scroll the list to it.
	/// </summary>
	private void GotoPage2(MUIElement elem) {
		if (GameManager.instance.IsStartingGame) {
			return;
		}

		GameManager.activeMap = 1;
		ProgressionManager.instance.CompleteRule(1452418199);
		this.list.SetPage(1, true);
	}

	private void GotoPage3(MUIElement elem) {
		if (GameManager.instance.IsStartingGame) {
			return;
		}
		
		GameManager.activeMap = 2;
		ProgressionManager.instance.CompleteRule(730248801);
		this.list.SetPage(2, true);
	}
	
	private void GotoPage4(MUIElement elem) {
		if (GameManager.instance.IsStartingGame) {
			return;
		}
		GameManager.activeMap = 3;
		ProgressionManager.instance.CompleteRule(1622021818);
		this.list.SetPage(3, true);
	}
	
	/// <summary>
	/// Returns the current page index, or -1 before the first enable.
	/// </summary>
	public int GetMap()
	{
		return this.curPage;
	}
	
	/// <summary>
	/// Unity calls this with false on resume; the current entry is redrawn only after MasterObject
	/// is initialized.
	/// </summary>
	public void OnApplicationPause(bool pause) {
		if (!pause && MasterObject.initialized) {
			ListEntryData.RefreshEntry(this.list, this.curPage);
		}
	}
	
	/// <summary>
	/// Does nothing while a game is starting, and unless the category differs from the global one
	/// or forceRefresh is set; FBGraphRequestFailed passes true to reselect WeeklyLadder when it is
	/// already selected.
	/// </summary>
	public void SelectElement(EventCategory element, bool forceRefresh = false)
	{
		if (GameManager.instance.IsStartingGame) {
			return;
		}

		if (GameManager.activeEventCategory != element || forceRefresh)
		{
			// Saves the choice only into the slot of the current page; pages outside 0 to 3 leave
			// every slot alone.
			switch (this.curPage)
			{
				case 0:
					RPGManager.instance.activeEventMapOne = element;
					break;
				case 1:
					RPGManager.instance.activeEventMapTwo = element;
					break;
				case 2:
					RPGManager.instance.activeEventMapThree = element;
					break;
				case 3:
					RPGManager.instance.activeEventMapFour = element;
					break;
			}

			// Daily is shared by all maps, so it overwrites all four slots at once.
			if (element == EventCategory.Daily) {
				RPGManager.instance.activeEventMapOne = element;
				RPGManager.instance.activeEventMapTwo = element;
				RPGManager.instance.activeEventMapThree = element;
				RPGManager.instance.activeEventMapFour = element;
			}

			// Each time WeeklyLadder is chosen, a fetch starts unless one is already in flight.
			if (element == EventCategory.WeeklyLadder) {
				GetWeeklyLadderData();
			}

			// Set before the two refreshes below, since both read the global category.
			GameManager.activeEventCategory = element;
			
			this.RefreshSelectedChallenge();
			this.RefreshSelectionFX();
			
			ListEntryData.RefreshEntry(this.list, this.curPage);
		}
	}

	private void RefreshSelectedChallenge()
	{
		// Always updates activeEvent, null when the page has no next event in that category; the
		// rest of this method only logs.
		GameManager.activeEvent = ProgressionManager.instance.GetNextEvent(this.curPage, GameManager.activeEventCategory);

		if (GameManager.activeEvent != null && GeneratedBuildData.instance.type != BuildMode.release)
		{
			// show useful debug info about the selected event
			
			// scores
			float playerScoreLow, playerScoreMedium, playerScoreHigh;
			float tunedUpScoreLow, tunedUpScoreMedium, tunedUpScoreHigh;
			
			// get scores with player stats
			int realTuneUps = RPGManager.tuneUps;
			RPGManager.GetScoresForEvent(GameManager.activeEvent, true, out playerScoreLow, out playerScoreMedium, out playerScoreHigh);
			
			// get scores with max stats
			RPGManager.tuneUps = 999;
			RPGManager.GetScoresForEvent(GameManager.activeEvent, false, out tunedUpScoreLow, out tunedUpScoreMedium, out tunedUpScoreHigh);
			RPGManager.tuneUps = realTuneUps;
			
			// line name
			TrickLine trickLine = JsonManager.GetItem<TrickLine>((int)GameManager.activeEvent.entry.trickLine);
			string trickLineName = "unknown";
			if (trickLine != null)
			{
				trickLineName = trickLine.displayName;
			}
			
			GeneratedPlugin.DebugLog("Selected Event (" + GameManager.activeEventCategory + "):" +
			                         "\n\tName: " + GameManager.activeEvent.entry.displayName +
			                         "\n\tLine: " + trickLineName + " (" + GameManager.activeEvent.difficulty + ")" +
			                         "\n\tEnergy: " + GameManager.activeEvent.energy +
			                         "\n\tReward: $" + GameManager.activeEvent.reward +
			                         "\n\tScore: " + GameManager.activeEvent.score +
			                         "\n\tPlayer Scores: " + playerScoreLow.ToString("N0") + " - " + playerScoreHigh.ToString("N0") +
			                         "\n\tTunedUp Scores: " + tunedUpScoreLow.ToString("N0") + " - " + tunedUpScoreHigh.ToString("N0"));
		}
	}
	
	/// <summary>
	/// Returns the position of the given transform's GameObject among the list's page bounds
	/// objects, or -1 when the list or its bounds object is missing.
	/// </summary>
	public int GetMapIndex(Transform t)
	{
		if (this.list == null || this.list.boundsObject == null) {
			return -1;
		}

		return this.list.boundsObject.boundsObjects.IndexOf(t.gameObject);
	}
	
	/// <summary>
	/// True when the list's current page equals that index; false when the list or its bounds
	/// object is missing.
	/// </summary>
	public bool IsMapSelected(Transform t)
	{
		if (this.list == null || this.list.boundsObject == null) {
			return false;
		}

		return this.list.GetPage() == this.GetMapIndex(t);
	}
	
	/// <summary>
	/// Returns both selection effect instances to the pool; instances that are null or already
	/// inactive are left alone.
	/// </summary>
	private void CleanupSelectionFX()
	{
		if (this.selectionFXStart != null && this.selectionFXStart.gameObject.activeSelf)
		{
			Pool.Destroy(this.selectionFXStart.gameObject, this.selectionFXStartPrefab);
		}
		
		if (this.selectionFXLoop != null && this.selectionFXLoop.gameObject.activeSelf)
		{
			Pool.Destroy(this.selectionFXLoop.gameObject, this.selectionFXLoopPrefab);
		}
	}
	
	/// <summary>
	/// Removes the old effect and spawns a new start and loop pair on the marker for the global
	/// category, parented to it so they move with the marker; when the slot is null no effect is
	/// shown.
	/// </summary>
	private void RefreshSelectionFX()
	{
		CleanupSelectionFX();
		
		Transform transform = this.selectionFXMarkers[(int)GameManager.activeEventCategory];
		
		if (transform != null)
		{
			this.selectionFXStart = Pool.Instantiate(this.selectionFXStartPrefab, transform.position, transform.rotation);
			this.selectionFXLoop = Pool.Instantiate(this.selectionFXLoopPrefab, transform.position, transform.rotation);
			
			this.selectionFXStart.parent = transform;
			this.selectionFXLoop.parent = transform;
		}
	}
	
	/// <summary>
	/// Re-resolves the markers from the bounds object of the list's current page, and leaves the
	/// old ones in place when that page has no bounds object.
	/// </summary>
	private void RefreshPageSelectionFXMarkers()
	{
		GameObject bounds = this.list.GetBoundsObjectForPage(this.list.GetPage());
		
		if (bounds == null)
		{
			return;
		}
		
		Transform root = bounds.transform;
		
		for (int i = 0; i < this.selectionFXMarkers.Length; i++)
		{
			EventCategory ec = (EventCategory)i;
			
			// Builds the path from the enum name: for Ladder it is
			// "Screen_Unlocked/Screen_Ladder/Screen_Incomplete/FXMarker"; Find yields null when
			// that child is missing.
			string markerPath = "Screen_Unlocked/Screen_" + ec.ToString() + "/Screen_Incomplete/FXMarker";
			
			this.selectionFXMarkers[i] = root.Find(markerPath);
		}
	}
	
	private void UpdateHintAndTuneUp()
	{

	}
	
	/// <summary>
	/// Advances the current page's grind session and wraps it within 0 to 3: a value of 3 becomes
	/// 4, which is reset to 0.
	/// </summary>
	public void IncrementActiveGrindSession()
	{
		int max = 4;
		switch (this.curPage)
		{
			case 0:
				RPGManager.instance.activeGrindSessionMapOne++;
				if (RPGManager.instance.activeGrindSessionMapOne >= max) {
					RPGManager.instance.activeGrindSessionMapOne = 0;
				}
				break;
			case 1:
				RPGManager.instance.activeGrindSessionMapTwo++;
				if (RPGManager.instance.activeGrindSessionMapTwo >= max) {
					RPGManager.instance.activeGrindSessionMapTwo = 0;
				}
				break;
			case 2:
				RPGManager.instance.activeGrindSessionMapThree++;
				if (RPGManager.instance.activeGrindSessionMapThree >= max) {
					RPGManager.instance.activeGrindSessionMapThree = 0;
				}
				break;
			case 3:
				RPGManager.instance.activeGrindSessionMapFour++;
				if (RPGManager.instance.activeGrindSessionMapFour >= max) {
					RPGManager.instance.activeGrindSessionMapFour = 0;
				}
				break;
		}
	}
	
	/// <summary>
	/// Reads the grind session slot for a page; pages outside 0 to 3 give 0.
	/// </summary>
	private int GetMapActiveGrindSession (int newPage)
	{
		int returnValue = 0;
		switch (newPage)
		{
			case 0:
				returnValue = RPGManager.instance.activeGrindSessionMapOne;
				break;
			case 1:
				returnValue = RPGManager.instance.activeGrindSessionMapTwo;
				break;
			case 2:
				returnValue = RPGManager.instance.activeGrindSessionMapThree;
				break;
			case 3:
				returnValue = RPGManager.instance.activeGrindSessionMapFour;
				break;
		}

		return returnValue;
	}
	
	/// <summary>
	/// Stores a category in the slot of the given page without touching the global selection; pages
	/// outside 0 to 3 are ignored.
	/// </summary>
	private void SetMapActiveEvent (int newPage, EventCategory newEvent)
	{
		switch (newPage)
		{
			case 0:
				RPGManager.instance.activeEventMapOne = newEvent;
				break;
			case 1:
				RPGManager.instance.activeEventMapTwo = newEvent;
				break;
			case 2:
				RPGManager.instance.activeEventMapThree = newEvent;
				break;
			case 3:
				RPGManager.instance.activeEventMapFour = newEvent;
				break;
		}
	}
	
	/// <summary>
	/// Returns the page's saved category, or PickUp when that category is finished: Tournament once
	/// the location is complete, Ladder once its ladder is complete, Daily once daily progress is
	/// exactly 1.0; page 0 and pages outside 1 to 3 use map one's slot and checks.
	/// </summary>
	private EventCategory GetMapActiveEvent (int newPage)
	{
		EventCategory returnValue = EventCategory.PickUp;
		EventCategory resultValue = RPGManager.instance.activeEventMapOne;
		
		bool complete1 = ProgressionManager.instance.IsLocation1_Complete();
		bool complete2 = ProgressionManager.instance.IsLocation1_LadderComplete();
		
		bool usedefault = false;
		
		switch (newPage)
		{
			case 1:
				resultValue = RPGManager.instance.activeEventMapTwo;
				
				complete1 = ProgressionManager.instance.IsLocation2_Complete();
				complete2 = ProgressionManager.instance.IsLocation2_LadderComplete();
				break;
			case 2:
				resultValue = RPGManager.instance.activeEventMapThree;
				
				complete1 = ProgressionManager.instance.IsLocation3_Complete();
				complete2 = ProgressionManager.instance.IsLocation3_LadderComplete();
				break;
			case 3:
				resultValue = RPGManager.instance.activeEventMapFour;
				
				complete1 = ProgressionManager.instance.IsLocation4_Complete();
				complete2 = ProgressionManager.instance.IsLocation4_LadderComplete();
				break;
		}
		
		// Because && binds tighter than ||, this reads as: Tournament and complete1, or Daily and
		// full progress, or Ladder and complete2. Example: page 1 saved as Tournament with
		// location 2 complete gives PickUp.
		if ((resultValue == EventCategory.Tournament && complete1) ||
		    (resultValue == EventCategory.Daily && ProgressionManager.instance.GetDailyProgress() == 1.0f ||
		    (resultValue == EventCategory.Ladder && complete2)))
			usedefault = true;
		
		if (!usedefault)
			returnValue = resultValue;
		
		return returnValue;
	}
	
	/// <summary>
	/// Clears the global category so SelectElement refreshes, redraws the old page's entry, reloads
	/// the cached next events, and redraws the new entry.
	/// </summary>
	private void PageChanged(int newPage)
	{
		GameManager.activeEventCategory = EventCategory.None;
		EventCategory activeEvent = GetMapActiveEvent(newPage);
		GameManager.activeGrindSession = GetMapActiveGrindSession(newPage);
		ListEntryData.RefreshEntry(this.list, this.curPage);

		nextTournament = ProgressionManager.instance.GetNextEvent(newPage, EventCategory.Tournament);
		nextLadder = ProgressionManager.instance.GetNextEvent(newPage, EventCategory.Ladder);

		ListEntryData.RefreshEntry(this.list, newPage);
		
		// curPage must change before SelectElement, which saves the choice into the slot of
		// curPage.
		this.curPage = newPage;
		
		this.UpdateHintAndTuneUp();
		this.RefreshPageSelectionFXMarkers();
		this.SelectElement(activeEvent);
	}

	/// <summary>
	/// Energy change handler: redraws the entry of the list's current page, whatever curPage holds.
	/// </summary>
	public void RefreshList()
	{
		if (this.list != null)
		{
			ListEntryData.RefreshEntry(this.list, this.list.GetPage());
		}
	}

// Facebook login

	public void FBLoginClicked(MUIElement elem = null) {
		// When offline, a two-button dialog offers Retry, whose callback is this same method, so
		// each retry checks reachability again.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			DialogManager.instance.DoTwoButtonDialog(
				Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageNetworkError),
				Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleNetworkError),
				FBLoginClicked,
				Util.GetLocalizedString(CommonLocalizedStrings.instance.Retry),
				null,
				Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel));
		} else {
			DALVEROFacebookBinding.login();
		}
	}

	/// <summary>
	/// Always requests the user id; FacebookUserIdUpdated only acts when a weekly ladder fetch is
	/// waiting for it.
	/// </summary>
	void FBLoginSucceeded ()
	{
		GeneratedPlugin.DebugLog("Facebook login succeeded");

		// Get Facebook User Id
		GameManager.instance.RequestFacebookUserId(FacebookUserIdUpdated);

		// The hasLoggedInToFacebook flag limits the premium currency reward to one grant, and the
		// save follows at once to persist flag and reward together.
		if (!RPGManager.hasLoggedInToFacebook) {
			RPGManager.hasLoggedInToFacebook = true;
			InventoryManager.instance.premiumCurrency += GameManager.tuningData.Reward_ForFacebookLogin;

			SaveDataInterface.Save();
		}

		AnalyticsManager.GlobalEvent("FacebookConnect");
	}

	/// <summary>
	/// Clears the cached id and name, so the next GetWeeklyLadderData goes back to requesting an
	/// id.
	/// </summary>
	void FBLoginFailed(string error)
	{
		DALVEROFacebookBinding.facebookId = string.Empty;
		DALVEROFacebookBinding.facebookName = string.Empty;

		GeneratedPlugin.DebugLog("Facebook login failed with reason: " + error);
	}

	/// <summary>
	/// Sets the error flag and clears both in-flight flags so the guard in GetWeeklyLadderData no
	/// longer blocks; the forced reselect then calls it again, which clears the error and tries
	/// anew when online.
	/// </summary>
	void FBGraphRequestFailed(string error)
	{
		GeneratedPlugin.DebugLog("Facebook Graph Request Failed: " + error);

		weeklyLadderError = true;
		if (gettingFacebookData || gettingLadderData) {
			gettingFacebookData = false;
			gettingLadderData = false;

			SelectElement(EventCategory.WeeklyLadder, true);
		}
	}

	/// <summary>
	/// Clears gettingFacebookData before calling GetWeeklyLadderData, which would otherwise return
	/// at its in-flight guard.
	/// </summary>
	void FacebookUserIdUpdated(MUIElement elem = null) {
		if (gettingFacebookData) {
			gettingFacebookData = false;
			GetWeeklyLadderData();
		}
	}

	void FacebookUserFriendsUpdated(MUIElement elem = null) {
		if (gettingFacebookData) {
			gettingFacebookData = false;
			GetWeeklyLadderData();
		}
	}

	

	/// <summary>
	/// Wraps one entry in a list so single and batch requests share one path.
	/// </summary>
	public void RequestFacebookPictures(MapEntry.LeaderboardEntry leader, MUICallback callback = null) {
		List<MapEntry.LeaderboardEntry> leaders = new List<MapEntry.LeaderboardEntry>();
		leaders.Add(leader);
		RequestFacebookPictures(leaders, callback);
	}

	public void RequestFacebookPictures(List<MapEntry.LeaderboardEntry> leaders, MUICallback callback = null) {
		StartCoroutine(BatchRequestFacebookPictures(leaders, callback));
	}

	/// <summary>
	/// Requests pictures one after another, each waiting for the last, then calls the callback once
	/// with null after all are done.
	/// </summary>
	IEnumerator BatchRequestFacebookPictures(IEnumerable<MapEntry.LeaderboardEntry> leaders, MUICallback callback = null) {

		foreach (MapEntry.LeaderboardEntry leader in leaders) {
			yield return StartCoroutine(DoRequestFacebookPictures(leader));
		}

		if(callback != null) {
			callback(null);
		}
	}

	/// <summary>
	/// Downloads a 128 by 128 profile picture for the entry's id and stores the texture on the
	/// entry; an error is logged.
	/// </summary>
	IEnumerator DoRequestFacebookPictures(MapEntry.LeaderboardEntry entry) {
		GeneratedPlugin.DebugLog("GUIMapScreen.DoRequestFacebookPictures for " + entry.facebookId);
		
		string url = "https://graph.facebook.com/"+entry.facebookId+"/picture?width=128&height=128";
		using(WWW www = new WWW(url)) {
			yield return www;
			if(www.error != null) {
				GeneratedPlugin.DebugLogError("www error: " + www.error);
			}
			Texture2D tex = www.texture;
			entry.profilePicture = tex;
		}
	}

	/// <summary>
	/// Removes both PlayerIO handlers, so only one of them answers a given connection attempt, then
	/// continues the fetch.
	/// </summary>
	void OnClientPlayerObjectLoadedSuccessfullyEvent (PlayerIOClient.DatabaseObject db)
	{
		PlayerIOClientDBManager.clientPlayerObjectLoadedSuccessfullyEvent -= OnClientPlayerObjectLoadedSuccessfullyEvent;
		PlayerIOClientDBManager.clientConnectionFailedEvent -= OnClientConnectionFailedEvent;

		StartCoroutine(DoGetWeeklyLadderData());
	}

	/// <summary>
	/// Removes both handlers, marks the error and clears the in-flight flag, so the next weekly
	/// ladder selection can retry.
	/// </summary>
	void OnClientConnectionFailedEvent (string error)
	{
		PlayerIOClientDBManager.clientPlayerObjectLoadedSuccessfullyEvent -= OnClientPlayerObjectLoadedSuccessfullyEvent;
		PlayerIOClientDBManager.clientConnectionFailedEvent -= OnClientConnectionFailedEvent;

		weeklyLadderError = true;
		gettingLadderData = false;
	}

	/// <summary>
	/// Fetch entry point: returns at once if a fetch is in flight or the device is offline, leaving
	/// the error flag unchanged when offline.
	/// </summary>
	void GetWeeklyLadderData() {
		if (gettingLadderData || gettingFacebookData) {
			GeneratedPlugin.DebugLog("GUIMapScreen.GetWeeklyLadderData ALREADY RUNNING!");

			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		GeneratedPlugin.DebugLog("GUIMapScreen.GetWeeklyLadderData START");

		weeklyLadderError = false;

		string facebookId = DALVEROFacebookBinding.facebookId;
		if(!string.IsNullOrEmpty(facebookId)) {
			// The PlayerIO user id is the cached Facebook id with an "fb" prefix, so an id of 123
			// connects as "fb123".
			facebookId = "fb" + facebookId;

			gettingLadderData = true;

			if (PlayerIOClientDBManager.instance.isClientConnected()) {
				if (PlayerIOClientDBManager.instance.GetClient().ConnectUserId != facebookId) {
					GeneratedPlugin.DebugLog("GUIMapScreen.GetWeeklyLadderData WRONG DB USER");

					// A client connected as another user is disconnected; the flag is cleared
					// first so the call below passes the guard and checks the connection again.
					PlayerIOClientDBManager.instance.DisconnectPlayer();

					gettingLadderData = false;
					GetWeeklyLadderData();
				} else {
					StartCoroutine(DoGetWeeklyLadderData());
				}
			} else {
				GeneratedPlugin.DebugLog("GUIMapScreen.GetWeeklyLadderData CONNECT PLAYERIO");

				PlayerIOClientDBManager.clientPlayerObjectLoadedSuccessfullyEvent += OnClientPlayerObjectLoadedSuccessfullyEvent;
				PlayerIOClientDBManager.clientConnectionFailedEvent += OnClientConnectionFailedEvent;

				PlayerIOClientDBManager.instance.ConnectPlayer(facebookId);
			}

			return;
		} else {
			GeneratedPlugin.DebugLog("GUIMapScreen.GetWeeklyLadderData GET FACEBOOK ID");

			// Without an id the fetch waits: FacebookUserIdUpdated continues it once the id
			// arrives.
			gettingFacebookData = true;
			GameManager.instance.RequestFacebookUserId(FacebookUserIdUpdated);
		}
	}

	/// <summary>
	/// Static, so it holds for the life of the process across screen instances.
	/// </summary>
	private static bool initDailyChallenges = true;

	/// <summary>
	/// Requests runs only when the cached week is not the current week, then polls each frame until
	/// the week number is set or an error is flagged; when the cached week is current, the loop is
	/// skipped.
	/// </summary>
	IEnumerator DoGetWeeklyLadderData() {

		GeneratedPlugin.DebugLog("GUIMapScreen.DoGetWeeklyLadderData -- GET WEEKLY LADDER DATA");

		if (weeklyLadderNumber != PlayerIOClientDBManager.instance.GetCurrentWeekNumber()) {
			// Resetting to -1 makes GetWeeklyEventForLocation and GetWeeklyLadderRun return
			// nothing while the request is in flight.
			weeklyLadderNumber = -1;

			PlayerIOClientDBManager.instance.GetWeeklyLadderMap((List<PlayerIOClientDBManager.WeeklyLadderRun> runs) => {
				if(runs != null && runs.Count > 0) {
					weeklyLadderNumber = PlayerIOClientDBManager.instance.GetCurrentWeekNumber();

					// Runs are stored under "Week_" plus the number, so week 12 is "Week_12",
					// replacing any list already stored under that key.
					string key = "Week_" + weeklyLadderNumber;

					if(weeklyLadderRuns.ContainsKey(key)) {
						weeklyLadderRuns[key] = runs;
					} else {
						weeklyLadderRuns.Add(key, runs);
					}
				} else {
					// A null or empty list counts as an error, which ends the polling loop below.
					weeklyLadderError = true;
				}
			}, (string e) => {
				weeklyLadderError = true;

				GeneratedPlugin.DebugLog("GetWeeklyLadderRuns BigDB ERROR :: " + e);
			});
		}

		while (weeklyLadderNumber < 0) {
			if (weeklyLadderError) {
				// Only this error path clears gettingLadderData here; on success it stays set
				// until FinishWeeklyLadderUpdate is called.
				gettingLadderData = false;
				yield break;
			}

			yield return null;
		}

		MapInfo mapInfo = ProgressionManager.instance.GetMapInfo(instance.GetMap());
		mapInfo.entry.hasGlobalLeaderboard = false;
		mapInfo.entry.hasFriendsLeaderboard = false;

		GeneratedPlugin.DebugLog("GUIMapScreen.DoGetWeeklyLadderData DONE");

		// Records when the runs were last loaded, from the PlayerIO manager's UTC clock.
		lastWeeklyLadderUpdate = PlayerIOClientDBManager.instance.GetUtcNow();

		// The entry is redrawn only if the weekly ladder is still the selected category when the
		// data arrives.
		if (GameManager.activeEventCategory == EventCategory.WeeklyLadder) {
			ListEntryData.RefreshEntry(this.list, curPage);

			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// State shared by the weekly ladder fetch and its callbacks: an error flag, two in-flight
	/// flags that block a second fetch, the last load time, and the loaded week number, -1 while
	/// none is loaded or a fetch is in flight.
	/// </summary>
	internal bool weeklyLadderError = false;
	internal bool gettingLadderData = false;
	internal bool gettingFacebookData = false;
	internal DateTime lastWeeklyLadderUpdate = DateTime.MinValue;
	internal int weeklyLadderNumber = -1;
	/// <summary>
	/// Runs for each week keyed "Week_&lt;n&gt;"; entries for earlier weeks are not removed here.
	/// </summary>
	internal Dictionary<string, List<PlayerIOClientDBManager.WeeklyLadderRun>> weeklyLadderRuns = new Dictionary<string, List<PlayerIOClientDBManager.WeeklyLadderRun>>();

	public void FinishWeeklyLadderUpdate() {

		gettingLadderData = false;
	}

	/// <summary>
	/// Builds a new event from the first run whose location matches, whose run string parses as an
	/// int, and whose id names an existing TrickEventEntry; a run of "abc" fails the parse and is
	/// skipped. Returns null when the stored week is not the current one or nothing matches.
	/// </summary>
	public TrickEventEntry GetWeeklyEventForLocation(string location) {
		GeneratedPlugin.DebugLog("GetWeeklyEvent For " + location + ", week=" + weeklyLadderNumber + ", current week=" + PlayerIOClientDBManager.instance.GetCurrentWeekNumber());

		if (weeklyLadderNumber >= 0 && weeklyLadderNumber == PlayerIOClientDBManager.instance.GetCurrentWeekNumber()) {
			string key = "Week_" + weeklyLadderNumber;
			GeneratedPlugin.DebugLog("WeeklyLadderRuns Checking For " + key);
			if (weeklyLadderRuns.ContainsKey(key)) {
				GeneratedPlugin.DebugLog("WeeklyLadderRuns Contains " + key);

				TrickEventEntry entry = new TrickEventEntry();

				foreach(PlayerIOClientDBManager.WeeklyLadderRun wlr in GUIMapScreen.instance.weeklyLadderRuns[key]) {
					GeneratedPlugin.DebugLog("GetWeeklyEvent :: Location: " + location + " / " + wlr.location);

					int trickEventId = 0;
					if (wlr.location == location &&
					    int.TryParse(wlr.run, out trickEventId)) {
						GeneratedPlugin.DebugLog("GetWeeklyEvent :: TrickEventEntry = " + trickEventId);

						TrickEventEntry weeklyTrickEvent = JsonManager.GetItem<TrickEventEntry>(trickEventId);

						if (weeklyTrickEvent != null) {
							GeneratedPlugin.DebugLog("GetWeeklyEvent :: TrickEventEntry = " + weeklyTrickEvent.displayName);

							entry.displayName = weeklyTrickEvent.displayName;
							entry.name = weeklyTrickEvent.name;
							entry.icon = weeklyTrickEvent.icon;
							entry.trickLine = weeklyTrickEvent.trickLine;
							entry.default_difficulty = TrickLineDifficulty.Hard;
							// The reward amount is cast to int, and a "gold" reward type clears
							// rewardIsBaseCurrency; any other type leaves that field as the new
							// entry holds it.
							entry.default_reward = (int)wlr.rewardAmount;
							if (wlr.rewardType == "gold") {
								entry.rewardIsBaseCurrency = false;
							}
							entry.energy_cost = 1;

							// A minimum score of 2500.7 becomes 2500; zero or below leaves the
							// score at 0.
							entry.default_score = 0;
							if (wlr.minimumScore > 0) {
								entry.default_score = (int)wlr.minimumScore;
							}

							return entry;
						}
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first run whose location matches; otherwise it returns a placeholder built from
	/// -1, empty strings and zeros, never null.
	/// </summary>
	public PlayerIOClientDBManager.WeeklyLadderRun GetWeeklyLadderRun(string location) {
		GeneratedPlugin.DebugLog("GUIMapScreen.GetWeeklyLadderRun [ " + location + " ] ");

		if (weeklyLadderNumber >= 0 && weeklyLadderNumber == PlayerIOClientDBManager.instance.GetCurrentWeekNumber()) {
			string key = "Week_" + weeklyLadderNumber;

			if (weeklyLadderRuns.ContainsKey(key)) {
				foreach(PlayerIOClientDBManager.WeeklyLadderRun wlr in GUIMapScreen.instance.weeklyLadderRuns[key]) {
					if (wlr.location == location) {
						return wlr;
					}
				}
			}
		}

		return new PlayerIOClientDBManager.WeeklyLadderRun(-1, string.Empty, string.Empty, string.Empty, 0, 0, 0);
	}
}
