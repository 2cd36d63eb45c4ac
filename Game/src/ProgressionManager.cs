/*
 * Tracks the player's progression for the game: named rule flags loaded from JSON data, per-map
 * ladder and tournament events, and a rotating set of daily challenges with a completion streak.
 * Init builds the rule dictionary and map list, links trick-line inputs, generates the dailies and
 * starts a one-time rule migration; Update then rebuilds dailies or recomputes
 * GameManager.activeMap in response to flags set by CompleteEvent and Load. Completing or clearing
 * a rule writes it straight through SaveDataInterface.Save. Save, Load and AddDefaults persist
 * everything as flat key/value entries, and a remote sync callback rebuilds the data-driven lists
 * from fresh JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProgressionManager : Saveable
{
	/// <summary>
	/// Rule state keyed by rule id; every IsRuleComplete, CompleteRule and UnCompleteRule lookup
	/// goes through this dictionary, so ids absent from the JSON data read as incomplete and cannot
	/// be set.
	/// </summary>
	private Dictionary<int, ProgressionRuleInfo> progressionRulesDict = new Dictionary<int, ProgressionRuleInfo>();

	/// <summary>
	/// One entry per map in JSON order; the list index is the map or tier index used by
	/// GameManager.activeMap and by every tierIdx parameter in this class.
	/// </summary>
	internal List<MapInfo> mapInfo = new List<MapInfo>();

	/// <summary>
	/// Streak of fully completed daily sets; it scales the daily reward bonus and is reset by Load
	/// when a day was missed or left unfinished.
	/// </summary>
	internal int consecutiveDailys;

	/// <summary>
	/// Start of the current daily window; the dailies expire 24 hours after this time, and Load
	/// compares it with the clock to decide whether to regenerate them.
	/// </summary>
	internal DateTime lastDailyStartTime = DateTime.MinValue;
	/// <summary>
	/// Daily challenge slots; the slot index also becomes the event's TrickLineDifficulty, and the
	/// last slot's completion marks the whole daily set as done.
	/// </summary>
	internal List<EventInfo> events_daily = new List<EventInfo>();

	/// <summary>
	/// Migration counter persisted with the save; DoFixProgressionRules runs its correction only
	/// while this is below 1.
	/// </summary>
	int lastProgressionFixNumber;
	/// <summary>
	/// Set after Update's first full daily regeneration, so UpdateDailyEvents stops treating later
	/// calls as initialization.
	/// </summary>
	internal bool dailiesInitialized = false;

	/// <summary>
	/// TrickLine entries from JsonManager, walked to resolve each input id into its TrickInput
	/// object.
	/// </summary>
	Dictionary<int, ManagedEntry> lineDict = new Dictionary<int, ManagedEntry>();

	internal bool updatePickUpEvents = false;
	/// <summary>
	/// Set by Load when the daily window has expired; Update consumes it and regenerates the
	/// dailies without keeping completion flags.
	/// </summary>
	internal bool updateDailyEvents = false;
	/// <summary>
	/// Starts true so the first initialized Update recomputes the active map; CompleteEvent sets it
	/// again after every event.
	/// </summary>
	internal bool updateProceduralEvents = true;

	internal bool maintainDailyProgress = true; //set to false on initial load of the app (do not want to silently complete an event that the user did not win)

	#region Base Functions
	/// <summary>
	/// Shared instance supplied by the generic Singleton helper, used by other systems to reach
	/// this manager.
	/// </summary>
	public static ProgressionManager instance
	{
		get { return Singleton<ProgressionManager>.instance; }
	}

	/// <summary>
	/// Must run before Load: Load indexes events_daily, which is first filled here by
	/// UpdateDailyEvents. The sections run in order because daily generation reads mapInfo and rule
	/// state built just above.
	/// </summary>
	public override void Init()
	{
		GeneratedPlugin.DebugLog("ProgressionManager.INIT");

		#region Progression Rules
		// Each ProgressionRuleInfo wraps one JSON entry; a duplicate id in the data would make
		// Dictionary.Add throw.
		ProgressionData pd = (ProgressionData)JsonManager.GetJsonData(typeof(ProgressionData));
		for (int i = 0; i < pd.entries.Length; i++)
		{
			progressionRulesDict.Add(pd.entries[i].id, new ProgressionRuleInfo(pd.entries[i]));
		}
		// Only starts a coroutine; the actual rule correction waits until MasterObject reports
		// initialization.
		FixProgressionRules();
		#endregion

		#region Map Info
		MapData ld = (MapData)JsonManager.GetJsonData(typeof(MapData));
		for (int i = 0; i < ld.entries.Length; i++)
		{
			mapInfo.Add(new MapInfo(ld.entries[i]));
		}
		#endregion

		//link up golden points to corresponding inputs:
		lineDict = JsonManager.ManagedEntriesDictionary[typeof(TrickLine)];
		// Replaces each input's numeric id with the TrickInput object it refers to, so later trick
		// code can use the object directly; the same pass is repeated after a remote sync.
		foreach (KeyValuePair<int, ManagedEntry> line in lineDict)
		{
			TrickLine tl = line.Value as TrickLine;
			for (int i = 0; i < tl.inputs.Length; i++)
			{
				tl.inputs[i].trickInput = JsonManager.GetItem<TrickInput>((int)tl.inputs[i].input);
			}
		}

		// Keeps whatever completion flags already exist; with an empty list every slot is
		// generated fresh.
		UpdateDailyEvents(true);

		//DEBUG
		lastDailyStartTime = DateTime.Now;
		//DEBUG

		RemoteSyncManager.RemoteSyncCallback += RemoteSyncCallback;
	}

	/// <summary>
	/// Example: a window started at 09:00 resets at 09:00 the next day.
	/// </summary>
	public DateTime GetDailyResetTime()
	{
		return lastDailyStartTime.AddHours(24);
	}

	/// <summary>
	/// Polled each frame; does nothing until MasterObject is initialized, and spreads the daily and
	/// map work over frames instead of doing it on screen transitions.
	/// </summary>
	public void Update()
	{
		//queue up updating of all daily tournaments (daily/pickup events) in the background so that transitions are smoother:
		if (MasterObject.initialized)
		{
			// A frame that recomputes the active map skips the daily work, so the first daily
			// initialization happens at the earliest on the following initialized frame.
			if (updateProceduralEvents)
			{
				UpdateProceduralEvents();
			}
			else
			{
				if (!dailiesInitialized)
				{
					UpdateDailyEvents(true);
					dailiesInitialized = true;
				}

				if (updateDailyEvents)
				{
					UpdateDailyEvents(false);
					updateDailyEvents = false;
				}
			}

			// Both flags are cleared on every initialized frame, so each request is handled at
			// most once.
			updatePickUpEvents = false;
			updateProceduralEvents = false;
		}
	}

	/// <summary>
	/// Picks the map the player is currently progressing in by walking maps from index 1 and
	/// stopping before the first whose unlock or scroll-to rule is incomplete. Example with four
	/// maps where map 2's unlock is incomplete: i=1 passes, i=2 fails, so activeMap becomes 1; if
	/// all pass it ends at 3. With one map the loop never runs and activeMap is left unchanged.
	/// </summary>
	void UpdateProceduralEvents()
	{
		for (int i = 1; i < mapInfo.Count; i++)
		{
			GameManager.activeMap = i;

			//find first procedural map whose unlock criteria has not been met
			//if one is found, set active map to prev index
			//(if none are found, set active map to last index)
			if (!IsRuleComplete(mapInfo[i].entry.unlock) || !IsRuleComplete(mapInfo[i].entry.rule_scroll_to))
			{
				GameManager.activeMap = i - 1;
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the daily slots; when nothing triggers a change, each slot keeps its event but gets
	/// a fresh EventInfo bound to the current active map. maintainCompletionStatus decides whether
	/// completion flags survive the rebuild.
	/// </summary>
	public void UpdateDailyEvents(bool maintainCompletionStatus)
	{
		GeneratedPlugin.DebugLogWarning("updating daily events, retaining progress: " + maintainCompletionStatus);

		//check if we're supposed to be able to change them:
		bool shouldChangeDailyEvents = false;
		// A size mismatch forces regeneration, which also guarantees that in the no-change path
		// events_daily has exactly Tuning_NumDailyChallenges entries for the reuse at the slot
		// loop below.
		if (events_daily.Count != GameManager.tuningData.Tuning_NumDailyChallenges || !dailiesInitialized) //intializing
		{
			GeneratedPlugin.DebugLogWarning("changing events due to INIT");
			shouldChangeDailyEvents = true;
		}
		else
		{
			//either we've just completed daily events since the last game session, or we've just loaded and need to see if we've completed any
			for (int i = 0; i < events_daily.Count; i++)
			{
				if (events_daily[i].isComplete)
				{
					GeneratedPlugin.DebugLogWarning("changing events due to FOUND COMPLETED EVENT");
					shouldChangeDailyEvents = true;
					break;
				}
			}
		}

		if (!shouldChangeDailyEvents)
		{
			GeneratedPlugin.DebugLogWarning("not changing events!");
		}

		//get a list of locations that we can include in this algorithm
		//If locations 2, 3, & 4 are unlocked, operate as normal
		//HOWEVER if loction 2 is unlocked but locations 3 & 4 are still locked,
		//	operate as normal except ONLY pull from location 2, as it is the most recent location available

		List<int> activeLocationIndices = new List<int>();
		// Only maps that are not marked coming soon and whose unlock rule is complete can supply
		// daily events; an unlock reference with id 0 or below counts as complete.
		for (int i = 0; i < mapInfo.Count; i++)
		{
			MapInfo thisMap = GetMapInfo(i);
			if (thisMap != null)
			{
				if (thisMap.entry != null)
				{
					if (!thisMap.entry.comingSoon)
					{
						bool isUnlocked = IsRuleComplete(thisMap.entry.unlock);
						if (isUnlocked)
						{
							activeLocationIndices.Add(i);
						}
					}
				}
			}
		}

		// Untouched copy of the unlocked map indices, used to refill the working list once every
		// map has been used.
		List<int> orderedActiveLocationIndices = new List<int>();
		orderedActiveLocationIndices.AddRange(activeLocationIndices);

		//generate the daily events
		List<TrickEventEntry> tempList = new List<TrickEventEntry>();

		for (int i = 0; i < GameManager.tuningData.Tuning_NumDailyChallenges; i++)
		{
			bool isComplete = false;
			bool isNewlyComplete = false;

			// Reads the old slot's flags before it is replaced, so they can be restored below when
			// completion status is kept.
			if (events_daily.Count > i)
			{
				if (events_daily[i] != null)
				{
					isComplete = events_daily[i].isComplete;
					isNewlyComplete = events_daily[i].isNewlyComplete;
				}
			}

			TrickEventEntry randomConfig;
			if (shouldChangeDailyEvents)
			{
				// Chooses a random unlocked map, then redraws events from that map until one not
				// already chosen for an earlier slot comes up.
				int randomIndex = activeLocationIndices[UnityEngine.Random.Range(0, activeLocationIndices.Count)];
				do
				{
					randomConfig = GetRandomProceduralEvent(randomIndex); //get a totally random daily event
				}
				while (tempList.Contains(randomConfig));

				// Removing the used map spreads slots across maps: with unlocked maps {0,1,2} and
				// five slots, the first three slots use three different maps, then the list
				// refills and the last two use two different maps again.
				activeLocationIndices.Remove(randomIndex);

				if (activeLocationIndices.Count == 0)
				{
					activeLocationIndices.AddRange(orderedActiveLocationIndices);
				}
			}
			else
			{
				// No change requested: the slot keeps its current event entry.
				randomConfig = events_daily[i].entry;
			}

			tempList.Add(randomConfig);

			// The slot index i is cast to the difficulty, so slot 0 gets the first
			// TrickLineDifficulty value, slot 1 the next, and so on.
			EventInfo ei = new EventInfo(randomConfig, mapInfo[GameManager.activeMap], (TrickLineDifficulty)i, true);

			if (events_daily.Count > i)
			{
				events_daily[i] = ei;
			}
			else
			{
				events_daily.Add(ei);
			}

			// When false, the new EventInfo keeps whatever completion state its constructor gives
			// it.
			if (maintainCompletionStatus)
			{
				events_daily[i].isComplete = isComplete;
				events_daily[i].isNewlyComplete = isNewlyComplete;
			}
		}

		//check to see if we're on the map screen and if so, refresh it if today's tournaments changes:
		if (GameManager.instance != null)
		{
			// Refreshes the map screen only when it is visible in the menu, so a changed set of
			// dailies appears immediately.
			if (GameManager.instance.IsMenu() && GUIMapScreen.instance.gameObject.activeSelf)
			{
				GUIMapScreen.instance.SelectElement(GameManager.activeEventCategory, true);
			}
		}
	}

	/// <summary>
	/// One-shot query: reports whether the final daily slot was newly completed, then clears the
	/// newly-complete flag on every slot so the next call returns false. Needs a non-empty
	/// events_daily, because it indexes Count - 1.
	/// </summary>
	public bool JustCompletedDailyEvents()
	{
		bool tourneyComplete = events_daily[events_daily.Count - 1].isNewlyComplete;
		for (int i = 0; i < events_daily.Count; i++)
		{
			events_daily[i].isNewlyComplete = false;
		}
		return tourneyComplete;
	}

	public void CompleteEvent(bool didWin)
	{
		GeneratedPlugin.DebugLog("ProgressionManager.CompleteEvent : didWin = " + didWin);

		//first set the global rule, no matter what type of event:
		//with any color win:
		if (didWin && GameManager.activeEvent.entry.ruleToSet_win != null && GameManager.activeEvent.entry.ruleToSet_win.id > 0)
		{
			// Ids of 0 or below mean no rule is attached, so nothing is set.
			CompleteRule(GameManager.activeEvent.entry.ruleToSet_win);
		}
		if (!didWin && GameManager.activeEvent.entry.ruleToSet_lose != null && GameManager.activeEvent.entry.ruleToSet_lose.id > 0)
		{
			CompleteRule(GameManager.activeEvent.entry.ruleToSet_lose);
		}
		// For the first event category each map index from 0 to 3 sets its own fixed rule and
		// returns at once; the code below, which marks the active event complete and updates the
		// streak, does not run for that category.
		if (GameManager.activeEventCategory == 0)
		{
			if (GameManager.activeMap == 0)
			{
				CompleteRule(996990897);
			}
			else if (GameManager.activeMap == 1)
			{
				CompleteRule(1582486548);
			}
			else if (GameManager.activeMap == 2)
			{
				CompleteRule(1991699065);
			}
			else if (GameManager.activeMap == 3)
			{
				CompleteRule(1362025617);
			}
			return;
		}

		// Applies only once: after the location 1 tourney 1 win rule is set and until the loss
		// rule is set, so any later win or loss completes both rules.
		if (IsLocation1_Tourney1WinComplete() && !IsLocation1_Tourney1LossComplete())
		{
			CompleteRule(1636453717); //first loss rule - can be achieved from any color win or loss on Fungi Town 2/Soda Soda
			CompleteRule(5054084); //first loss event needs to be shown
		}

		bool completedEvent = false;
		if (GameManager.activeEventCategory == EventCategory.Daily)
		{
			// Only the first and last daily slots restart the 24-hour window; finishing a middle
			// slot leaves the timer where it was.
			if (GameManager.activeEvent == events_daily[0] || GameManager.activeEvent == events_daily[events_daily.Count - 1])
			{
				lastDailyStartTime = DateTime.Now;
				//reset daily event timer if this is 1st or 5th event otherwise leave alone until user starts being given back to back daily events
			}
			completedEvent = true; //no one should not be able to complete a daily event
		}
		else
		{
			if (didWin) //must win events flags:
			{
				completedEvent = true;
			}
		}

		if (completedEvent)
		{
			GameManager.activeEvent.isComplete = true;
			GameManager.activeEvent.isNewlyComplete = true;

			// Counts toward the streak whenever the last slot is newly complete; that flag stays
			// set until JustCompletedDailyEvents clears it.
			if (events_daily[events_daily.Count - 1].isNewlyComplete) //all daily challenges were beaten this session
			{
				consecutiveDailys++;
			}
		}

		// Makes the next initialized Update recompute the active map, since the rules just set may
		// unlock the next map.
		updateProceduralEvents = true;
	}

	/// <summary>
	/// Counts maps that have data and are not marked coming soon, whether or not they are unlocked.
	/// </summary>
	public int GetNumPlayableLocations()
	{
		int ret = 0;
		for (int i = 0; i < mapInfo.Count; i++)
		{
			if (mapInfo[i] != null)
			{
				if (mapInfo[i].entry != null)
				{
					if (!mapInfo[i].entry.comingSoon)
					{
						ret += 1;
					}
				}
			}
		}
		return ret;
	}

	public int GetNumProceduralEvents(int mapIdx)
	{
		return mapInfo[mapIdx].entry.events_procedural.Length;
	}

	public TrickEventEntry GetRandomProceduralEvent(int mapIdx)
	{
		return GetRandomProceduralEvent(mapIdx, false);
	}

	/// <summary>
	/// Returns null when the given map has no procedural events, even if earlier maps have some.
	/// When pulling from previous maps, all events from this map down to map 0 form one pool and
	/// are drawn uniformly, so a map with more events is picked more often.
	/// </summary>
	public TrickEventEntry GetRandomProceduralEvent(int mapIdx, bool pullFromPrevMapsToo)
	{
		if (mapInfo[mapIdx].entry.events_procedural.Length > 0)
		{
			ManagedEntryRef procedural = null;
			if (pullFromPrevMapsToo)
			{
				List<ManagedEntryRef> refs = new List<ManagedEntryRef>();
				for (int i = mapIdx; i >= 0; i--)
				{
					refs.AddRange(mapInfo[i].entry.events_procedural);
				}
				procedural = refs[UnityEngine.Random.Range(0, refs.Count)];
			}
			else
			{
				procedural = mapInfo[mapIdx].entry.events_procedural[UnityEngine.Random.Range(0, mapInfo[mapIdx].entry.events_procedural.Length)];
			}
			// The chosen ManagedEntryRef is resolved through JsonManager into the actual event
			// entry.
			return JsonManager.GetItem<TrickEventEntry>(procedural);
		}

		return null;
	}
	#endregion

	/// <summary>
	/// Marks whichever incomplete rule the dictionary enumerates first, skipping rules whose
	/// display name is "NEVER", and stops after one; it does not save.
	/// </summary>
	public void Debug_CompleteNextRule()
	{
		foreach (KeyValuePair<int, ProgressionRuleInfo> pair in progressionRulesDict)
		{
			if (!pair.Value.isComplete && pair.Value.entry.displayName != "NEVER")
			{
				pair.Value.isComplete = true;
				pair.Value.isNewlyComplete = true;
				{
					break;
				}
			}
		}
	}

	#region Getters & Setters
	/// <summary>
	/// Example: a tuning multiplier of 0.1 with a streak of 3 gives 0.3.
	/// </summary>
	public float GetDailyBonusMultiplier()
	{
		return GameManager.tuningData.Tuning_DailyRewardMultiplier * consecutiveDailys;
	}

	//returns the sum total of daily tournament rewards if you complete all of them
	public int GetTotalDailyReward()
	{
		// Assumes every slot pays the same streak-adjusted reward; for example 157 per daily with
		// five dailies gives 785.
		return GetDailyReward() * GameManager.tuningData.Tuning_NumDailyChallenges;
	}

	/// <summary>
	/// The level coefficient is squared. Example: tuning coefficient 0.05 at level 4 gives 0.9 +
	/// 0.2 = 1.1, squared 1.21, so a base reward of 100 becomes 121; at level 2 the factor is
	/// exactly 1.0.
	/// </summary>
	public int GetBaseDailyReward()
	{
		float levelBonusCo = 0.9f + (GameManager.tuningData.Tuning_LevelToDailyBonusCoefficient * RPGManager.level);
		return Mathf.RoundToInt(GameManager.tuningData.Reward_ForDailyChallenge * levelBonusCo * levelBonusCo);
	}

	public int GetDailyReward()
	{
		int baseDaily = GetBaseDailyReward();
		// Adds the streak bonus on top of the base: 121 with a 0.3 multiplier gives 121 + 36.3 =
		// 157.3, rounded to 157.
		return Mathf.RoundToInt(baseDaily + (baseDaily * GetDailyBonusMultiplier()));
	}

	public float GetDailyProgress()
	{
		if (events_daily.Count == 0)
		{
			return 0;
		}

		float countComplete = 0;
		for (int i = 0; i < events_daily.Count; i++)
		{
			if (events_daily[i].isComplete)
			{
				countComplete += 1;
			}
		}
		// Divides by the tuning count, not the list length; for example two complete out of five
		// challenges gives 0.4.
		return countComplete / GameManager.tuningData.Tuning_NumDailyChallenges;
	}

	/// <summary>
	/// Plain fraction of completed ladder events, for example 3 of 4 gives 0.75; an empty ladder
	/// gives 0 instead of dividing by zero.
	/// </summary>
	public float GetLadderProgress(int tierIdx)
	{
		if (mapInfo[tierIdx].events_ladder.Count == 0)
		{
			return 0;
		}

		float countComplete = 0;
		for (int i = 0; i < mapInfo[tierIdx].events_ladder.Count; i++)
		{
			if (mapInfo[tierIdx].events_ladder[i].isComplete)
			{
				countComplete += 1;
			}
		}
		return countComplete / mapInfo[tierIdx].events_ladder.Count;
	}
	#endregion

	#region Helper Functions

	public MapInfo GetMapInfo(int tierIdx)
	{
		return mapInfo[tierIdx];
	}

	/// <summary>
	/// Returns the live lists, not copies, so changes a caller makes alter this manager's state;
	/// unknown categories give null.
	/// </summary>
	public List<EventInfo> GetEvents(int tierIdx, EventCategory category)
	{
		switch (category)
		{
			case EventCategory.Daily:
				{
					return events_daily;
				}
			case EventCategory.Ladder:
				{
					return mapInfo[tierIdx].events_ladder;
				}
			case EventCategory.Tournament:
				{
					return mapInfo[tierIdx].events_tournament;
				}
		}
		return null;
	}

	public int GetNumTournamentsComplete(int tierIdx)
	{
		int count = 0;
		for (int i = 0; i < mapInfo[tierIdx].events_tournament.Count; i++)
		{
			if (mapInfo[tierIdx].events_tournament[i].isComplete)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Progress counts toward a fixed target of five tournaments and only reaches 1 when every
	/// tournament is done. Example with eight tournaments: 3 done gives 0.6, 6 done is held at 0.8,
	/// all 8 gives 1. With four tournaments, all four done gives 1 and three done gives 0.6.
	/// </summary>
	public float GetTournamentProgress(int tierIdx)
	{
		if (mapInfo[tierIdx].events_tournament.Count == 0)
		{
			return 0;
		}

		float countComplete = GetNumTournamentsComplete(tierIdx);
		if (countComplete == mapInfo[tierIdx].events_tournament.Count)
		{
			return 1;
		}

		if (countComplete >= 5)
		{
			return 0.8f;
		}

		return countComplete / 5;
	}

	/// <summary>
	/// Used to determine the first map or location index that has <100% completion
	/// </summary>
	public int GetActiveLocation()
	{
		// A map with no tournaments reports progress 0, so it is treated as incomplete and can be
		// returned here.
		for (int i = 0; i < mapInfo.Count; i++)
		{
			if (GetTournamentProgress(i) < 1)
			{
				return i;
			}
		}
		return mapInfo.Count - 1;
	}

	/// <summary>
	/// Builds the "index of total" label through a localized format string. IndexOf yields -1 for
	/// an event not in the list, and categories without a case, such as WeeklyLadder, pass two
	/// empty strings.
	/// </summary>
	public string GetProgressString(int tierIdx, EventCategory category, EventInfo eventInfo)
	{
		string index = string.Empty;
		string total = string.Empty;
		MapInfo mi = mapInfo[tierIdx];
		switch (category)
		{
			case EventCategory.Daily:
				{
					index = events_daily.IndexOf(eventInfo).ToString();
					total = events_daily.Count.ToString();
					break;
				}
			case EventCategory.Ladder:
				{
					index = mi.events_ladder.IndexOf(eventInfo).ToString();
					total = mi.events_ladder.Count.ToString();
					break;
				}
			case EventCategory.PickUp:
				{
					return string.Empty;
				}
			case EventCategory.Tournament:
				{
					int numTournamentsComplete = GetNumTournamentsComplete(tierIdx);
					// Example with eight tournaments and six done: the index is shown as 4, next
					// to the fixed total of 5, until all eight are finished.
					if (numTournamentsComplete > 4 && numTournamentsComplete < mi.events_tournament.Count)
					{
						index = "4"; //show as always 4/5 until they complete all tournaments...feels more valuable that way
					}
					else
					{
						index = mi.events_tournament.IndexOf(eventInfo).ToString();
					}
					total = "5";
					break;
				}
		}
		return Util.GetLocalizedString((ManagedEntryRef)566882674, index, total);
	}

	public string GetEventHeadingSuffix(int tierIdx, EventCategory category, EventInfo eventInfo)
	{
		string ret = string.Empty;
		return ret;
	}

	/// <summary>
	/// An empty string stands in when the map or its entry is missing, so callers can show it
	/// directly.
	/// </summary>
	public string GetMapDescription(int tierIdx)
	{
		MapInfo mi = mapInfo[tierIdx];
		if (mi != null)
		{
			if (mi.entry != null)
			{
				return Util.GetLocalizedString(mi.entry.description);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// For the given category, determines the next tournament that has not been played
	/// </summary>
	public EventInfo GetNextEvent(int tierIdx, EventCategory category)
	{
		// Ladder and Tournament return their first incomplete event or null when all are done;
		// Daily returns the first incomplete slot or null; PickUp and WeeklyLadder hand back the
		// event already active in GameManager.
		MapInfo mi = mapInfo[tierIdx];
		List<EventInfo> events = null;
		switch (category)
		{
			case EventCategory.Ladder:
				{
					events = mi.events_ladder;
					break;
				}
			case EventCategory.Tournament:
				{
					events = mi.events_tournament;
					break;
				}
			case EventCategory.PickUp:
				{
					return GameManager.activeEvent;
				}
			case EventCategory.Daily:
				{
					for (int i = 0; i < events_daily.Count; i++)
					{
						if (!events_daily[i].isComplete)
						{
							return events_daily[i];
						}
					}
					break;
				}
			case EventCategory.WeeklyLadder:
				{
					return GameManager.activeEvent;
				}
			default: break;
		}

		if (events == null)
		{
			return null;
		}

		for (int i = 0; i < events.Count; i++)
		{
			if (!events[i].isComplete)
			{
				return events[i];
			}
		}

		return null;
	}
	#endregion

	#region Progress / Rule Functions
	/// <summary>
	/// Each of these named checks reads one fixed rule id. They also OR in DEBUG_unlockAllLevels
	/// directly, so unlike IsRuleComplete's own debug override they report complete in any build
	/// type while that flag is on.
	/// </summary>
	public bool IsLocation1_FirstStandardWinComplete()
	{
		return IsRuleComplete(996990897) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Ladder1WinComplete()
	{
		return IsRuleComplete(1129869620) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Ladder2WinComplete()
	{
		return IsRuleComplete(207062587) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Ladder3WinComplete()
	{
		return IsRuleComplete(536152716) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Ladder4WinComplete()
	{
		return IsRuleComplete(1777462896) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_LadderComplete()
	{
		return IsRuleComplete(19279270) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_LastMediumLadderWinComplete()
	{
		return IsRuleComplete(915994272) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney1LossComplete()
	{
		return IsRuleComplete(1636453717) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney1WinComplete()
	{
		return IsRuleComplete(2068255800) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney2WinComplete()
	{
		return IsRuleComplete(568697384) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney3WinComplete()
	{
		return IsRuleComplete(1855666315) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney4WinComplete()
	{
		return IsRuleComplete(1653916386) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_TourneyBoss1WinComplete()
	{
		return IsRuleComplete(343039432) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Complete()
	{
		return IsRuleComplete(1133284272) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Unlocked()
	{
		return IsRuleComplete(318692004) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Ladder1WinComplete()
	{
		return IsRuleComplete(2095753365) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_LadderComplete()
	{
		return IsRuleComplete(1732852517) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_LastMediumLadderWinComplete()
	{
		return IsRuleComplete(742625913) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Tourney1WinComplete()
	{
		return IsRuleComplete(1924527266) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Tourney2WinComplete()
	{
		return IsRuleComplete(886859338) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Tourney3WinComplete()
	{
		return IsRuleComplete(414352762) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Tourney4WinComplete()
	{
		return IsRuleComplete(550701526) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_TourneyBoss1WinComplete()
	{
		return IsRuleComplete(803339480) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Complete()
	{
		return IsRuleComplete(745515649) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Unlocked()
	{
		return IsRuleComplete(267466836) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Ladder1WinComplete()
	{
		return IsRuleComplete(1781157056) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_LadderComplete()
	{
		return IsRuleComplete(582315671) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_LastMediumLadderWinComplete()
	{
		return IsRuleComplete(377770789) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Tourney1WinComplete()
	{
		return IsRuleComplete(1837555825) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Tourney2WinComplete()
	{
		return IsRuleComplete(1861498656) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Tourney3WinComplete()
	{
		return IsRuleComplete(871266871) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Tourney4WinComplete()
	{
		return IsRuleComplete(1816210914) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_TourneyBoss1WinComplete()
	{
		return IsRuleComplete(1606815620) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Complete()
	{
		return IsRuleComplete(1152269554) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Unlocked()
	{
		return IsRuleComplete(423641335) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Ladder1WinComplete()
	{
		return IsRuleComplete(379214430) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_LadderComplete()
	{
		return IsRuleComplete(1737684282) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_LastMediumLadderWinComplete()
	{
		return IsRuleComplete(621693721) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Tourney1WinComplete()
	{
		return IsRuleComplete(1211312093) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Tourney2WinComplete()
	{
		return IsRuleComplete(2043409756) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Tourney3WinComplete()
	{
		return IsRuleComplete(936946951) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Tourney4WinComplete()
	{
		return IsRuleComplete(1421390388) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_TourneyBoss1WinComplete()
	{
		return IsRuleComplete(257158375) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Complete()
	{
		return IsRuleComplete(1138596925) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_HardUnlockedDialog_Complete()
	{
		return IsRuleComplete(1260491964) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney1LossDialog_Complete()
	{
		return IsRuleComplete(5054084) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney1Dialog_Complete()
	{
		return IsRuleComplete(1186516081) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney2Dialog_Complete()
	{
		return IsRuleComplete(1840806646) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney3Dialog_Complete()
	{
		return IsRuleComplete(252031003) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_Tourney4Dialog_Complete()
	{
		return IsRuleComplete(661243519) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_TourneyBoss1Dialog_Complete()
	{
		return IsRuleComplete(1772799745) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_TourneyBoss2Dialog_Complete()
	{
		return IsRuleComplete(1747916865) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation1_100PercentDialog_Complete()
	{
		return IsRuleComplete(2061914109) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_UnlockedDialog_Complete()
	{
		return IsRuleComplete(415171430) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_IntroDialog_Complete()
	{
		return IsRuleComplete(1452418199) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_HardUnlockedDialog_Complete()
	{
		return IsRuleComplete(33784753) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Tourney1Dialog_Complete()
	{
		return IsRuleComplete(202235231) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Tourney2Dialog_Complete()
	{
		return IsRuleComplete(1747871518) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Tourney3Dialog_Complete()
	{
		return IsRuleComplete(331001551) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_Tourney4Dialog_Complete()
	{
		return IsRuleComplete(1152829012) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_TourneyBoss1Dialog_Complete()
	{
		return IsRuleComplete(325288892) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_TourneyBoss2Dialog_Complete()
	{
		return IsRuleComplete(33480298) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation2_100PercentDialog_Complete()
	{
		return IsRuleComplete(1280052723) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_UnlockedDialog_Complete()
	{
		return IsRuleComplete(7388251) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_IntroDialog_Complete()
	{
		return IsRuleComplete(730248801) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_HardUnlockedDialog_Complete()
	{
		return IsRuleComplete(970917206) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Tourney1Dialog_Complete()
	{
		return IsRuleComplete(1407327081) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Tourney2Dialog_Complete()
	{
		return IsRuleComplete(1804022085) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Tourney3Dialog_Complete()
	{
		return IsRuleComplete(574137223) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_Tourney4Dialog_Complete()
	{
		return IsRuleComplete(1496293551) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_TourneyBoss1Dialog_Complete()
	{
		return IsRuleComplete(2108474034) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_TourneyBoss2Dialog_Complete()
	{
		return IsRuleComplete(942898142) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation3_100PercentDialog_Complete()
	{
		return IsRuleComplete(825768144) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_UnlockedDialog_Complete()
	{
		return IsRuleComplete(1431588978) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_IntroDialog_Complete()
	{
		return IsRuleComplete(1622021818) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_HardUnlockedDialog_Complete()
	{
		return IsRuleComplete(21815683) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Tourney1Dialog_Complete()
	{
		return IsRuleComplete(1027693981) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Tourney2Dialog_Complete()
	{
		return IsRuleComplete(314155357) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Tourney3Dialog_Complete()
	{
		return IsRuleComplete(2091197063) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_Tourney4Dialog_Complete()
	{
		return IsRuleComplete(38329624) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_TourneyBoss1Dialog_Complete()
	{
		return IsRuleComplete(1263719864) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_TourneyBoss2Dialog_Complete()
	{
		return IsRuleComplete(1727411596) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLocation4_100PercentDialog_Complete()
	{
		return IsRuleComplete(1811307472) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	/// <summary>
	/// Tutorial 1 counts as complete as soon as part 1A is; part 1B is not consulted.
	/// </summary>
	public bool IsTutorial1Complete()
	{
		return IsTutorial1AComplete();
	}

	public bool IsTutorial1AComplete()
	{
		return IsRuleComplete(539672958) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsTutorial1BComplete()
	{
		return IsRuleComplete(856264343) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsTutorial2Complete()
	{
		return IsRuleComplete(127277774) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsOptionalInputTutorialComplete()
	{
		return IsRuleComplete(755424405) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsBailTutorialComplete()
	{
		return IsRuleComplete(1945491572) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsCashInputTutorialComplete()
	{
		return IsRuleComplete(895209522) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLongInputTutorialComplete()
	{
		return IsRuleComplete(1842675098) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsComboInputTutorialComplete()
	{
		return IsRuleComplete(1210417196) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsBuyBoardTutorialComplete()
	{
		return IsRuleComplete(473903341) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsBuyBoardAgainTutorialComplete()
	{
		return IsRuleComplete(1605964866) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsMapTutorialComplete()
	{
		return IsRuleComplete(812077120) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsTournamentTutorialComplete()
	{
		return IsRuleComplete(1010433771) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsLadderTutorialComplete()
	{
		return IsRuleComplete(1566328175) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsDailyTutorialComplete()
	{
		return IsRuleComplete(1343156948) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsTuneUpTutorialComplete()
	{
		return IsRuleComplete(211982852) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsStandardMediumTutorialComplete()
	{
		return IsRuleComplete(635856889) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsFirstScannableDeckComplete()
	{
		return IsRuleComplete(150203756) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsFirstBackOrderedDeckComplete()
	{
		return IsRuleComplete(955356225) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsFirstBackOrderedDeckDeliveredComplete()
	{
		return IsRuleComplete(1229782427) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsFirstCharacterScreenComplete()
	{
		return IsRuleComplete(541849900) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	public bool IsFirstCustomizeScreenComplete()
	{
		return IsRuleComplete(2058041998) || GameManager.instance.DEBUG_unlockAllLevels;
	}
	
	public bool IsFirstOutOfEnergyComplete()
	{
		return IsRuleComplete(112943050) || GameManager.instance.DEBUG_unlockAllLevels;
	}

	/// <summary>
	/// Resolves a rule reference to its completion flag. Ids of 0 or below mean no rule is required
	/// and count as complete; ids not in the rule dictionary count as incomplete.
	/// </summary>
	public bool IsRuleComplete(ManagedEntryRef entry)
	{
		// The debug unlock applies here only when the build type is not 0, and the null check
		// keeps this usable before GameManager exists.
		if (entry.id <= 0 || (GameManager.instance != null && GameManager.instance.DEBUG_unlockAllLevels && GeneratedBuildData.instance.type != 0))
		{
			return true;
		}

		if (progressionRulesDict.ContainsKey(entry.id))
		{
			return progressionRulesDict[entry.id].isComplete;
		}

		return false;
	}

	/// <summary>
	/// Marks a rule complete and newly complete, then saves. Ids not in the dictionary are ignored
	/// entirely, including the chained effects below.
	/// </summary>
	public void CompleteRule(int id)
	{
		GeneratedPlugin.DebugLog("ProgressionManager.CompleteRule(" + id + ")");

		if (progressionRulesDict.ContainsKey(id))
		{
			// Finishing each location's completion rule posts a leaderboard score and, for the
			// first three locations, recursively completes the unlock rule of the next one; that
			// nested call marks and saves its rule before this rule is marked.
			if (id == 1133284272)
			{
				//finished Fungi Town, so set the leaderboard to push his top score
				ChallengeManager.instance.SetScore(525603348, 1);

				//enable the next level
				CompleteRule(318692004);
			}
			else if (id == 745515649)
			{
				//finished Soda Soda, so set the leaderboard to push his top score
				ChallengeManager.instance.SetScore(1037392043, 1);

				//enable the next level
				CompleteRule(267466836);
			}
			else if (id == 1152269554)
			{
				//finished Mega Malls, so set the leaderboard to push his top score
				ChallengeManager.instance.SetScore(2114618803, 1);

				//enable the next level
				CompleteRule(423641335);
			}
			else if (id == 1138596925)
			{
				//finished Windy Harbor, so set the leaderboard to push his top score
				ChallengeManager.instance.SetScore(1732958152, 1);
			}

			if (id == 2068255800) //shows "hard" unlock dialog AFTER "first tournament win" dialog
			{
				ReviewManager.AskForReview(48);
			}

			// These flags are set only after the chained work above, so the save below records
			// both this rule and any rule it chained.
			progressionRulesDict[id].isComplete = true;
			progressionRulesDict[id].isNewlyComplete = true;

			SaveDataInterface.Save();
		}
	}

	/// <summary>
	/// Reverses CompleteRule's flags and saves, but has none of its chained leaderboard or unlock
	/// effects; unknown ids are ignored.
	/// </summary>
	public void UnCompleteRule(int id)
	{
		if (progressionRulesDict.ContainsKey(id))
		{
			progressionRulesDict[id].isComplete = false;
			progressionRulesDict[id].isNewlyComplete = false;

			SaveDataInterface.Save();
		}
	}

	public void DumpProgressionStatus()
	{
	}
	#endregion

	/// <summary>
	/// Registers a default for every key that Save writes and Load reads: ladder and tournament
	/// results keyed by map and event id, daily timer, streak, migration counter, one flag per
	/// daily slot and one per rule. Load casts these values directly, so every key it reads has to
	/// exist.
	/// </summary>
	public override void AddDefaults()
	{
		GeneratedPlugin.DebugLog("ProgressionManager.DEFAULTS");

		for (int i = 0; i < mapInfo.Count; i++)
		{
			MapInfo mi = mapInfo[i];
			for (int j = 0; j < mi.events_ladder.Count; j++)
			{
				EventInfo ei = mi.events_ladder[j];
				AddDictionaryValue(GetLadderString(mi.entry.id, ei.entry.id), false);
			}

			for (int j = 0; j < mi.events_tournament.Count; j++)
			{
				EventInfo ei = mi.events_tournament[j];
				AddDictionaryValue(GetTournamentString(mi.entry.id, ei.entry.id), false);
			}
		}

		AddDictionaryValue("LastDailyStartTime", string.Empty);
		AddDictionaryValue("ConsecutiveDailys", 0);
		AddDictionaryValue("LastProgressionFixNumber", 0);
		for (int j = 0; j < GameManager.tuningData.Tuning_NumDailyChallenges; j++)
		{
			AddDictionaryValue(GetDailyString(j), false);
		}

		//progression rules
		foreach (var pair in progressionRulesDict)
		{
			AddDictionaryValue(GetRuleString(pair.Key), pair.Value.isComplete);
		}
	}

	/// <summary>
	/// Writes completion flags and the daily timer into the key/value store. Only isComplete is
	/// stored; newly-complete flags stay in memory.
	/// </summary>
	public override void Save()
	{
		GeneratedPlugin.DebugLog("ProgressionManager.SAVE");

		for (int i = 0; i < mapInfo.Count; i++)
		{
			MapInfo mi = mapInfo[i];
			for (int j = 0; j < mi.events_ladder.Count; j++)
			{
				EventInfo ei = mi.events_ladder[j];
				SetDictionaryValue(GetLadderString(mi.entry.id, ei.entry.id), ei.isComplete);
			}

			for (int j = 0; j < mi.events_tournament.Count; j++)
			{
				EventInfo ei = mi.events_tournament[j];
				SetDictionaryValue(GetTournamentString(mi.entry.id, ei.entry.id), ei.isComplete);
			}
		}

		// Stored as the DateTime's default text form, which Load parses back with
		// DateTime.TryParse.
		SetDictionaryValue("LastDailyStartTime", lastDailyStartTime.ToString());
		SetDictionaryValue("ConsecutiveDailys", consecutiveDailys);
		SetDictionaryValue("LastProgressionFixNumber", lastProgressionFixNumber);
		string thes = string.Empty;
		for (int j = 0; j < GameManager.tuningData.Tuning_NumDailyChallenges; j++)
		{
			// Indexes events_daily up to the tuning count, so the list must already hold that many
			// slots.
			thes += events_daily[j].isComplete + " ";
			SetDictionaryValue(GetDailyString(j), events_daily[j].isComplete);
		}

		GeneratedPlugin.DebugLogWarning("SAVING => LastDailyStartTime: " + lastDailyStartTime + ", consecutive: " + consecutiveDailys + ", " + thes);

		//progression rules
		foreach (var pair in progressionRulesDict)
		{
			SetDictionaryValue(GetRuleString(pair.Key), pair.Value.isComplete);
		}
	}

	/// <summary>
	/// Restores completion flags, the streak, the daily timer and the migration counter. When the
	/// daily window has run out it requests regeneration and may reset the streak. Newly-complete
	/// flags are not restored.
	/// </summary>
	public override void Load()
	{
		GeneratedPlugin.DebugLog("ProgressionManager.LOAD");

		for (int i = 0; i < mapInfo.Count; i++)
		{
			MapInfo mi = mapInfo[i];
			for (int j = 0; j < mi.events_ladder.Count; j++)
			{
				EventInfo ei = mi.events_ladder[j];
				ei.isComplete = (bool)GetDictionaryValue(GetLadderString(mi.entry.id, ei.entry.id));
			}

			for (int j = 0; j < mi.events_tournament.Count; j++)
			{
				EventInfo ei = mi.events_tournament[j];
				ei.isComplete = (bool)GetDictionaryValue(GetTournamentString(mi.entry.id, ei.entry.id));
			}
		}
		string thes = string.Empty;
		// Collects the flags from before loading, for the log line only.
		for (int j = 0; j < GameManager.tuningData.Tuning_NumDailyChallenges; j++)
		{
			thes += events_daily[j].isComplete + " ";
		}
		GeneratedPlugin.DebugLogWarning("LOADING A => LastDailyStartTime: " + lastDailyStartTime + ", consecutive: " + consecutiveDailys + ", " + thes);

		for (int j = 0; j < GameManager.tuningData.Tuning_NumDailyChallenges; j++)
		{
			events_daily[j].isComplete = (bool)GetDictionaryValue(GetDailyString(j));
		}

		consecutiveDailys = (int)GetDictionaryValue("ConsecutiveDailys");
		// An empty stored string, as written by AddDefaults, skips the expiry check and leaves the
		// current start time in place.
		string tempLastDailyStartTime = (string)GetDictionaryValue("LastDailyStartTime");
		if (!string.IsNullOrEmpty(tempLastDailyStartTime))
		{
			// If parsing fails, TryParse sets lastDailyStartTime to DateTime.MinValue and the
			// expiry check is skipped.
			if (DateTime.TryParse(tempLastDailyStartTime, out lastDailyStartTime))
			{
				TimeSpan ts = DateTime.Now - lastDailyStartTime;
				// At 24 hours or more the current dailies have expired, so Update regenerates them
				// on a following frame.
				if (ts.TotalHours >= 24)
				{
					updateDailyEvents = true;

					//check to see if any dailies have been completed:
					bool completedAnyDailies = false;
					foreach (var de in events_daily)
					{
						if (de.isComplete)
						{
							completedAnyDailies = true;
							break;
						}
					}
					// The streak survives only if the last set was either untouched or fully
					// finished, and less than 48 hours have passed. Examples: 30 hours with slots
					// 1 and 2 done but not the last resets it; 30 hours with nothing done keeps
					// it; 50 hours resets it in every case.
					if ((completedAnyDailies && !events_daily[events_daily.Count - 1].isComplete) || ts.TotalHours >= 48)
					{
						consecutiveDailys = 0;
					}
				}
			}
		}
		GeneratedPlugin.DebugLogWarning("LOADING B => LastDailyStartTime: " + lastDailyStartTime + ", consecutive: " + consecutiveDailys + ", " + thes + ", update: " + updateDailyEvents);

		//progression rules
		foreach (var pair in progressionRulesDict)
		{
			// Overwrites each rule's completion flag with the stored value for its id.
			pair.Value.isComplete = (bool)GetDictionaryValue(GetRuleString(pair.Key));
		}

		lastProgressionFixNumber = (int)GetDictionaryValue("LastProgressionFixNumber");
	}

	/// <summary>
	/// Key builders shared by AddDefaults, Save and Load; changing a format would orphan flags
	/// saved under the old keys.
	/// </summary>
	private string GetRuleString(int key)
	{
		return "Rule_" + key;
	}

	private string GetLadderString(int key1, int key2)
	{
		return "Ladder_" + key1 + "_" + key2;
	}

	private string GetTournamentString(int key1, int key2)
	{
		return "Tournament_" + key1 + "_" + key2;
	}

	private string GetDailyString(int key)
	{
		return "Daily_" + key;
	}

	private void FixProgressionRules()
	{
		StartCoroutine(DoFixProgressionRules());
	}

	/// <summary>
	/// Waits a frame at a time until MasterObject is initialized, so the migration counter and rule
	/// flags are read then rather than when Init runs.
	/// </summary>
	IEnumerator DoFixProgressionRules()
	{
		while (!MasterObject.initialized)
		{
			yield return null;
		}

		// Runs the correction once per save: the counter is raised to 1 afterwards and persisted
		// by the save at the end.
		if (lastProgressionFixNumber < 1)
		{
			// Targets saves where location 4 is unlocked while location 3 is not complete, and
			// clears location 4's unlock, progress and dialog rules. With the debug unlock on,
			// both checks read complete, so the condition is false.
			if (IsLocation4_Unlocked() && !IsLocation3_Complete())
			{
				UnCompleteRule(423641335); //"beat 2/San Diego Strip

				UnCompleteRule(1431588978);
				UnCompleteRule(1622021818);
				UnCompleteRule(1362025617);

				UnCompleteRule(21815683);

				UnCompleteRule(379214430);
				UnCompleteRule(1211312093);
				UnCompleteRule(2043409756);
				UnCompleteRule(936946951);
				UnCompleteRule(1421390388);
				UnCompleteRule(257158375);
				UnCompleteRule(1138596925);
				UnCompleteRule(1027693981);
				UnCompleteRule(314155357);
				UnCompleteRule(2091197063);
				UnCompleteRule(38329624);
				UnCompleteRule(1263719864);
				UnCompleteRule(1727411596);
				UnCompleteRule(1811307472);

				UnCompleteRule(1737684282);
				UnCompleteRule(621693721);
			}

			lastProgressionFixNumber = 1;
		}

		// Saves even when no rule changed, so the raised counter is stored; each UnCompleteRule
		// above also saves on its own.
		SaveDataInterface.Save();

		yield break;
	}

	/// <summary>
	/// Rebuilds rules, maps and trick-line links from the newly synced JSON, repeating Init's
	/// loading steps.
	/// </summary>
	private void RemoteSyncCallback()
	{
		GeneratedPlugin.DebugLog("ProgressionManager.RemoteSyncCallback");

		// The rule objects are replaced, not updated, so the in-memory completion flags become
		// whatever the new ProgressionRuleInfo instances start with; the same applies to map event
		// states through the new MapInfo objects.
		progressionRulesDict.Clear();
		ProgressionData pd = (ProgressionData)JsonManager.GetJsonData(typeof(ProgressionData));
		for (int i = 0; i < pd.entries.Length; i++)
		{
			progressionRulesDict.Add(pd.entries[i].id, new ProgressionRuleInfo(pd.entries[i]));
		}

		mapInfo.Clear();
		MapData ld = (MapData)JsonManager.GetJsonData(typeof(MapData));
		for (int i = 0; i < ld.entries.Length; i++)
		{
			mapInfo.Add(new MapInfo(ld.entries[i]));
		}

		//link up golden points to corresponding inputs:
		lineDict = JsonManager.ManagedEntriesDictionary[typeof(TrickLine)];
		foreach (KeyValuePair<int, ManagedEntry> line in lineDict)
		{
			TrickLine tl = line.Value as TrickLine;
			for (int i = 0; i < tl.inputs.Length; i++)
			{
				tl.inputs[i].trickInput = JsonManager.GetItem<TrickInput>((int)tl.inputs[i].input);
			}
		}

		// Dailies are kept with their completion flags but rebound to the reloaded maps, then the
		// active map is recomputed directly instead of waiting for Update.
		UpdateDailyEvents(true);
		UpdateProceduralEvents();
	}
}
