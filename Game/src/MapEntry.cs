/*
 * Holds one map's data entry and renders its row in the map list. Refresh fills a dictionary keyed
 * by UI element name with texts, images, toggles and button callbacks, then applies it to the row
 * with Util.DoReplacements. The row shows one of several states: coming soon, locked with an
 * unlock offer, waiting on a bundle download, or unlocked with the active category's panel of
 * event slots, difficulty and play button. The weekly ladder panel depends on a chain of
 * asynchronous leaderboard requests: player score, then global scores, then friends in friends
 * mode. Each finished or failed step asks the map screen to refresh, and Refresh advances the
 * chain by checking which results are already cached. Button handlers change the shared
 * GameManager selection, then refresh the list or start the game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MonoBehaviourExtension;


[System.Serializable]
public class MapEntry : ListEntryData
{
	[DefaultNameField]
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef	name;
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef	description;
	[RequireType(typeof(ProgressionEntry))]
	public ManagedEntryRef	unlock;
	[RequireType(typeof(ProgressionEntry))]
	public ManagedEntryRef	rule_scroll_to;
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef	unlock_name;
	[RequireType(typeof(Texture2D))]
	public AssetManagerRef	imageBG;

	[RequireType(typeof(ProgressionEntry))]
	public ManagedEntryRef	unlock_standard_easy;
	[RequireType(typeof(ProgressionEntry))]
	public ManagedEntryRef	unlock_hard_lines;
	[RequireType(typeof(ProgressionEntry))]
	public ManagedEntryRef	unlock_ladder;
	[RequireType(typeof(ProgressionEntry))]
	public ManagedEntryRef	unlock_tournament;
	[RequireType(typeof(ProgressionEntry))]
	public ManagedEntryRef	unlock_daily;

	[RequireType(typeof(TrickEventEntry))]
	public ManagedEntryRef[] events_ladder;
	[RequireType(typeof(TrickEventEntry))]
	public ManagedEntryRef[] events_tournament;
	[RequireType(typeof(TrickEventEntry))]
	public ManagedEntryRef[] events_procedural;

	public int				stat_medium_min				= 0;

	/// <summary>
	/// Position of the map in unlock order, default -1. Refresh shows the unlock info panel only
	/// when the tournament is locked and GameManager.activeMap is below this value.
	/// </summary>
	public int				mapOrder					= -1;

	public int				reward_for_unlock			= 5;
	public int				reward_for_completion		= 5;
	public int				stat_medium_max				= 20;
	public int				stat_hard_max				= 50;
	public int				stat_hard_min				= 20;

	/// <summary>
	/// When true the row gets only the common keys and the coming-soon toggle; neither the locked
	/// nor the unlocked panel is filled.
	/// </summary>
	public bool				comingSoon;

	/// <summary>
	/// Set by each Refresh that has an active event, from RPGManager.GetDifficulty. PlayGameClicked
	/// reads it on the entry passed as the button's data to decide whether to warn before starting.
	/// </summary>
	internal bool			isImpossible;

	//Weekly Ladder
	public string			playerIOLeaderboardId;
	/// <summary>
	/// Weekly ladder event for this location, looked up on each weekly Refresh. Its default_score,
	/// default_reward and rewardIsBaseCurrency are rewritten from leaderboard results before it
	/// becomes the active event.
	/// </summary>
	internal TrickEventEntry		weeklyLadderEvent;
	/// <summary>
	/// hasGlobalLeaderboard is set by FinishedGlobalLeaderboard and cleared when the nearby-scores
	/// request fails; Refresh treats it as global results being cached. hasFriendsLeaderboard is
	/// set by FinishedFriendsLeaderboard.
	/// </summary>
	internal bool					hasGlobalLeaderboard;
	internal	bool					hasFriendsLeaderboard;
	/// <summary>
	/// In-flight guards for the chained leaderboard requests. Refresh clears the player and global
	/// guards on every pass; the friends guard is cleared only by FinishedFriendsLeaderboard.
	/// </summary>
	private bool	gettingPlayerLeadderboardScore;
	private bool	gettingGlobalLeaderboard;
	private bool	gettingFriendsLeaderboard;

	/// <summary>
	/// Cached leaderboard row: the server's score record, its display rank, and a profile picture
	/// filled in through GUIMapScreen.RequestFacebookPictures. The default record has score -1.
	/// </summary>
	public class LeaderboardEntry
	{
		public Texture2D	profilePicture;
		public string		facebookId					= string.Empty;

		public int			rank;
		
		public PlayerIOClientDBManager.LeaderboardScore scoreRecord				= new PlayerIOClientDBManager.LeaderboardScore(string.Empty, string.Empty, -1);
		
		public LeaderboardEntry()
		{
		}
		
		public LeaderboardEntry(string fbId)
		{
			facebookId						= fbId;
		}
	}

	/// <summary>
	/// Prefab images gathered by GetEventIcons: keys starting with "event" go in the first
	/// dictionary, keys starting with "wl_event" in the second. They serve as fallbacks for the
	/// category and slot icons.
	/// </summary>
	Dictionary<string, MUITextureAsset>		eventIconDict					= new Dictionary<string, MUITextureAsset>();
	Dictionary<string, MUITextureAsset>		weeklyLadderIcons				= new Dictionary<string, MUITextureAsset>();
	/// <summary>
	/// Results of the leaderboard chain, kept between refreshes: the player's own record, the
	/// leader (first of the global top scores), the rows for the global panel, and the friends
	/// list.
	/// </summary>
	LeaderboardEntry						playerLeaderboardScore			= new LeaderboardEntry(string.Empty);
	LeaderboardEntry						leaderLeaderboardScore			= new LeaderboardEntry(string.Empty);
	List<LeaderboardEntry>					topLeaderboardScores			= new List<LeaderboardEntry>();
	List<LeaderboardEntry>					friendsLeaderboardScores		= new List<LeaderboardEntry>();

	public MapEntry()
	{
	}

	/// <summary>
	/// Takes the list row from the pool, built from the asset named MapListEntry.
	/// </summary>
	protected override Transform			CreateIfValid()
	{
		return Pool.Instantiate(AssetManager.GetAsset<Transform>("MapListEntry"));
	}

	/// <summary>
	/// Walks the row's transform tree depth first and records the texture of every MUIImage whose
	/// replacement key starts with "event" or "wl_event". A later image with the same key
	/// overwrites an earlier one. A key starting with "wl_event" never starts with "event", so the
	/// two dictionaries never share a key.
	/// </summary>
	void GetEventIcons(Transform parent)
	{
		MUIImage	mui	= parent.GetComponent<MUIImage>();

		if(mui != null)
		{
			if(mui.replacementKey.StartsWith("event"))
			{
				eventIconDict[mui.replacementKey]	= mui.textureAsset;
			}
			else if(mui.replacementKey.StartsWith("wl_event"))
			{
				weeklyLadderIcons[mui.replacementKey]	= mui.textureAsset;
			}
		}

		foreach(Transform child in parent)
		{
			GetEventIcons(child);
		}
	}

	/// <summary>
	/// Runs only in the menu. Later assignments to the same key override earlier ones, so the order
	/// of sections matters. Nothing reaches the row until the single DoReplacements call at the
	/// end.
	/// </summary>
	public override void			Refresh(Transform t)
	{
		if(!GameManager.instance.IsMenu())
		{
			return;
		}

		GeneratedPlugin.DebugLog("MapData->Refresh on " + id.ToString() + " :: Active Category=" + GameManager.activeEventCategory.ToString());

		// Icons are read from the first row passed in. If that prefab has no matching images, the
		// scan runs again on every refresh.
		if(eventIconDict.Count == 0)
		{
			GetEventIcons(t);
		}

		bool					selected				= GUIMapScreen.instance.IsMapSelected(t);
		int						mapId					= GUIMapScreen.instance.GetMap();
		MapInfo					mapInfo					= ProgressionManager.instance.GetMapInfo(mapId);

		// Writes each tournament and ladder event's maxScore on the shared MapInfo from RPGManager
		// before any panel reads it; the other two outputs are discarded.
		for(int i = 0; i < mapInfo.events_tournament.Count; i++)
		{
			float dummy;
			float dummy2;
			float maxScore = 0.0f;

			RPGManager.GetScoresForEvent(mapInfo.events_tournament[i], true, out dummy, out dummy2, out maxScore);

			mapInfo.events_tournament[i].maxScore = maxScore;
		}

		for(int i = 0; i < mapInfo.events_ladder.Count; i++)
		{
			float dummy;
			float dummy2;
			float maxScore = 0.0f;

			RPGManager.GetScoresForEvent(mapInfo.events_ladder[i], true, out dummy, out dummy2, out maxScore);

			mapInfo.events_ladder[i].maxScore = maxScore;
		}

		bool					isIntroComplete			= ProgressionManager.instance.IsRuleComplete(unlock);
		bool					isBundleDownloaded		= true;						
		bool					canGiveWLReward			= false;
		gettingPlayerLeadderboardScore					= false;
		gettingGlobalLeaderboard						= false;
		// Weekly ladder data needs both a valid Facebook session and some network reachability.
		bool					facebookLoggedIn		= DALVEROFacebookBinding.isSessionValid() && Application.internetReachability != NetworkReachability.NotReachable;

		// Map id 0 always counts as downloaded; other maps need the LowEnd bundles.
		if(mapId > 0)
		{
			isBundleDownloaded	= SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.LowEnd);
		}


		Dictionary<string, object>	replaceMap	= new Dictionary<string, object>();

		replaceMap["location"]							= Util.GetLocalizedString(name);
		replaceMap["location_description"]				= Util.GetLocalizedString(description);
		
		// For a selected row that is not coming soon, exactly one of locked, unlocked and
		// not-downloaded is true. An unselected row shows none of them, while the coming-soon
		// toggle ignores selection.
		replaceMap["screen_locked_toggle"]				= !isIntroComplete && selected && !comingSoon;
		replaceMap["screen_comingsoon_toggle"]			= comingSoon;
		replaceMap["screen_unlocked_toggle"]			= isIntroComplete && selected && !comingSoon && isBundleDownloaded;
		replaceMap["screen_notdownloaded_toggle"]		= isIntroComplete && selected && !comingSoon && !isBundleDownloaded;
		
		replaceMap["button_facebook_login"]				= new MUIButton.ButtonReplacementData(new MUICallback(GUIMapScreen.instance.FBLoginClicked), null);
		replaceMap["button_download"]					= new MUIButton.ButtonReplacementData(new MUICallback(DownloadClicked), this);
		
		replaceMap["image_bg"]							= imageBG;
		
		// Cleared here and filled again only for the tournament category.
		replaceMap["text_name"]							= string.Empty;

		if(!comingSoon)
		{
			if(!isIntroComplete)
			{
				replaceMap["event_heading"]					= Util.GetLocalizedString(name);
				replaceMap["event_description"]				= Util.GetLocalizedString(description);
				// Default locked text, formatted with the unlock name. Three specific map ids
				// replace it below with a text that also shows that map's unlock price from tuning
				// data.
				replaceMap["text_location_locked"]			= Util.GetLocalizedString((ManagedEntryRef)468237952, Util.GetLocalizedString(unlock_name));
				replaceMap["button_unlock"]					= new MUIButton.ButtonReplacementData(new MUICallback(UnlockLocation), null);
				replaceMap["button_unlock_toggle"]			= true;
				replaceMap["screen_unlock_info_toggle"]		= false;

				if( id == 1823221310)
				{
					replaceMap["text_location_locked"]			= Util.GetLocalizedString((ManagedEntryRef)526416995, Util.GetLocalizedString(unlock_name), GameManager.tuningData.Price_ToUnlockSunset.ToString("N0"));
				}
				else if( id == 864604638)
				{
					// For this map and the next one, the price offer appears only once the
					// preceding location is unlocked. Until then the plain locked text stays and
					// the unlock button is hidden.
					if( ProgressionManager.instance.IsLocation2_Unlocked() == false)
					{
						replaceMap["text_location_locked"]			= Util.GetLocalizedString((ManagedEntryRef)468237952, Util.GetLocalizedString(unlock_name));
						replaceMap["button_unlock_toggle"]			= false;
					}
					else
					{
						GeneratedPlugin.DebugLog("unlock name = " + unlock_name + ", string = " + Util.GetLocalizedString((ManagedEntryRef)526416995));
						replaceMap["text_location_locked"]			= Util.GetLocalizedString((ManagedEntryRef)526416995, Util.GetLocalizedString(unlock_name), GameManager.tuningData.Price_ToUnlockDowntown.ToString("N0"));
					}
				}
				else if (id == 634354335)
				{
					if ( ProgressionManager.instance.IsLocation3_Unlocked() == false)
					{
						replaceMap["text_location_locked"]			= Util.GetLocalizedString((ManagedEntryRef)468237952, Util.GetLocalizedString(unlock_name));
						replaceMap["button_unlock_toggle"]			= false;
					}
					else
					{
						replaceMap["text_location_locked"]			= Util.GetLocalizedString((ManagedEntryRef)526416995, Util.GetLocalizedString(unlock_name), GameManager.tuningData.Price_ToUnlockSkatepark.ToString("N0"));
					}
				}
			}
			else
			{
				string					heading				= string.Empty;
				string					description			= string.Empty;
				MUITextureAsset			eventIcon			= null;
				MUITextureAsset			logoIcon			= null;

				// Each category stays locked until its progression rule is complete; the weekly
				// ladder instead waits on the first standard win at the first location.
				bool	showStandardLocked	= !ProgressionManager.instance.IsRuleComplete(unlock_standard_easy);
				bool	showDailyLocked		= !ProgressionManager.instance.IsRuleComplete(unlock_daily);
				bool	showLadderLocked	= !ProgressionManager.instance.IsRuleComplete(unlock_ladder);
				bool	showTournamentLocked= !ProgressionManager.instance.IsRuleComplete(unlock_tournament);
				bool	showWeeklyLocked	= !ProgressionManager.instance.IsLocation1_FirstStandardWinComplete();
				string	runName				= string.Empty;

				MUITextureAsset	iconGlobal	= null;

				// Tournament icon precedence: the next tournament's own icon first. Then, if the
				// prefab has an event_tournament_icon image, the first tournament event's icon for
				// this map, or that prefab image itself. If neither source exists the key is left
				// unset.
				if(GUIMapScreen.nextTournament != null && GUIMapScreen.nextTournament.entry != null)
				{
					iconGlobal = AssetManager.GetAsset<MUITextureAsset>(GUIMapScreen.nextTournament.entry.icon);
				}
				else if( eventIconDict.ContainsKey("event_tournament_icon") )
				{
					List<EventInfo>		events			= ProgressionManager.instance.GetEvents(mapId, EventCategory.Tournament);
					if( events != null && events.Count > 0 )
					{
						iconGlobal	= AssetManager.GetAsset<MUITextureAsset>(events[0].entry.icon);
					}
					else
					{
						iconGlobal	= eventIconDict["event_tournament_icon"];
					}
				}

				if( iconGlobal != null )
				{
					replaceMap["event_tournament_icon"]		= iconGlobal;
				}

				// Sets the heading, description and main icon for the active category. PickUp and
				// any unlisted category share the standard texts.
				switch( GameManager.activeEventCategory )
				{
				case EventCategory.PickUp:
				default:
					heading		= Util.GetLocalizedString((ManagedEntryRef)2104991371);
					description	= Util.GetLocalizedString((ManagedEntryRef)685874093);
					if( eventIconDict.ContainsKey("event_standard_icon") )
					{
						eventIcon	= eventIconDict["event_standard_icon"];
					}
					break;
				
				case EventCategory.Ladder:
					heading		= Util.GetLocalizedString((ManagedEntryRef)916124396);
					description	= Util.GetLocalizedString((ManagedEntryRef)455623790);
					if( eventIconDict.ContainsKey("event_ladder_icon") )
					{
						eventIcon	= eventIconDict["event_ladder_icon"];
					}

					// A ladder sponsor logo is fetched only when the next ladder has a sponsor
					// with a positive id.
					if(GUIMapScreen.nextLadder != null && GUIMapScreen.nextLadder.entry != null && GUIMapScreen.nextLadder.entry.sponsor.id > 0 )
					{
						ManufacturerEntry	manu	= JsonManager.GetItem<ManufacturerEntry>((int)GUIMapScreen.nextLadder.entry.sponsor);

						if( manu != null )
						{
							logoIcon	= AssetManager.GetAsset<MUITextureAsset>(manu.logo);
						}
					}
					break;
				
				case EventCategory.Tournament:
					heading		= Util.GetLocalizedString((ManagedEntryRef)1146374699);
					description	= Util.GetLocalizedString((ManagedEntryRef)1444821392);
					if(GUIMapScreen.nextTournament != null && GUIMapScreen.nextTournament.entry != null)
					{
						replaceMap["text_name"]	= Util.GetLocalizedString(GUIMapScreen.nextTournament.entry.name);
					}
					if( iconGlobal != null )
					{
						eventIcon	= iconGlobal;
					}
					break;
				
				case EventCategory.Daily:
					heading		= Util.GetLocalizedString((ManagedEntryRef)1863297532);
					description	= Util.GetLocalizedString((ManagedEntryRef)1874741068);
					if( eventIconDict.ContainsKey("event_daily_icon") )
					{
						eventIcon	= eventIconDict["event_daily_icon"];
					}
					break;
				
				case EventCategory.WeeklyLadder:
					heading		= Util.GetLocalizedString((ManagedEntryRef)161024976);
					description	= Util.GetLocalizedString((ManagedEntryRef)567900030);

					if (eventIconDict.ContainsKey("event_weekly_ladder_icon"))
					{
						eventIcon = eventIconDict["event_weekly_ladder_icon"];
					}

					// Exactly one of the global and friends buttons is shown as on.
					if (GameManager.isWeeklyLadderGlobal)
					{
						replaceMap["button_weekly_ladder_global_set_on"] = true;
						replaceMap["button_weekly_ladder_friends_set_on"] = false;
					}
					else
					{
						replaceMap["button_weekly_ladder_global_set_on"] = false;
						replaceMap["button_weekly_ladder_friends_set_on"] = true;
					}

					weeklyLadderEvent				= GUIMapScreen.instance.GetWeeklyEventForLocation(displayName);

					if (weeklyLadderEvent != null)
					{
						TrickLine		trick = JsonManager.GetItem<TrickLine>(weeklyLadderEvent.trickLine.id);

						if (trick != null)
						{
							eventIcon = AssetManager.GetAsset<MUITextureAsset>(trick.icon);
							runName = Util.GetLocalizedString(trick.name);
							replaceMap["event_weekly_ladder_icon"] = eventIcon;
						}

						// Weekly ladder chain, advanced one step per refresh. If no player record
						// is cached for the current Facebook id, the player score is requested,
						// and FinishedPlayerLeaderboard leads on to the global scores. With global
						// results cached, global mode is ready, while friends mode also needs the
						// friends board. canGiveWLReward marks the ready state that the weekly
						// panel below requires.
						if (playerLeaderboardScore != null && playerLeaderboardScore.facebookId == DALVEROFacebookBinding.facebookId)
						{
							if (hasGlobalLeaderboard)
							{
								// The target score is taken from the cached leader before the mode
								// check. The weekly panel below raises it to at least the run's
								// minimum.
								weeklyLadderEvent.default_score = (int)leaderLeaderboardScore.scoreRecord.score;

								if (!GameManager.isWeeklyLadderGlobal)
								{
									if (hasFriendsLeaderboard)
									{
										canGiveWLReward = true;
										GUIMapScreen.instance.FinishWeeklyLadderUpdate();
										GeneratedPlugin.DebugLog("ALL WEEKLY DATA RETRIEVED");
									}
									else
									{
										GetFriendsLeaderboard();
									}
								}
								else
								{
									canGiveWLReward = true;
									GUIMapScreen.instance.FinishWeeklyLadderUpdate();
									GeneratedPlugin.DebugLog("ALL WEEKLY DATA RETRIEVED");
								}
							}
							else
							{
								UnityEngine.Debug.Log("Getting Player Score Record " + playerLeaderboardScore.scoreRecord.score.ToString());
								GetPlayerLeaderboardScore();
							}
						}
						else
						{
							GetPlayerLeaderboardScore();
						}
					}
					break;
				}

				// Default for the play button is any energy at all. The weekly and active-event
				// sections replace it with a comparison against the event's energy cost.
				bool					canSkate		= RPGManager.energy > 0;
				string					progressString	= ProgressionManager.instance.GetProgressString(mapId, GameManager.activeEventCategory, GameManager.activeEvent);
				replaceMap["text_progress"]				= progressString;
				replaceMap["screen_infopanel_normal_toggle"]		= true;
				replaceMap["screen_infopanel_multiplayer_toggle"]	= false;

				float progressDaily = ProgressionManager.instance.GetDailyProgress();
				float progressTournament = ProgressionManager.instance.GetTournamentProgress(mapId);
				float progressLadder = ProgressionManager.instance.GetLadderProgress(mapId);

				replaceMap["screen_standard_locked_toggle"]		= showStandardLocked;
				replaceMap["event_standard_icon_gray"]			= showStandardLocked;

				replaceMap["screen_daily_locked_toggle"]		= showDailyLocked;
				// Daily, ladder and tournament icons also gray out once their progress reaches
				// 1.0.
				replaceMap["event_daily_icon_gray"]			= showDailyLocked || progressDaily >= 1.0f;

				replaceMap["screen_ladder_locked_toggle"]		= showLadderLocked;
				replaceMap["event_ladder_icon_gray"]			= showLadderLocked || progressLadder >= 1.0f;
				
				replaceMap["screen_tournament_locked_toggle"]	= showTournamentLocked;
				replaceMap["event_tournament_icon_gray"]		= showTournamentLocked || progressTournament >= 1.0f;
				
				replaceMap["screen_weekly_ladder_locked_toggle"] = showWeeklyLocked;
				replaceMap["event_weekly_ladder_icon_gray"]		= showWeeklyLocked;

				replaceMap["screen_unlock_info_toggle"]			= showTournamentLocked && GameManager.activeMap < this.mapOrder;

				// At most one of these is true, since each needs a different active category, and
				// a locked category never counts as selected.
				bool	isStandardSelected	= !showStandardLocked && GameManager.activeEventCategory == EventCategory.PickUp;
				bool	isLadderSelected	= !showLadderLocked && GameManager.activeEventCategory == EventCategory.Ladder;
				bool	isTournamentSelected= !showTournamentLocked && GameManager.activeEventCategory == EventCategory.Tournament;
				bool	isDailySelected		= !showDailyLocked && GameManager.activeEventCategory == EventCategory.Daily;
				bool	isWeeklySelected	= !showWeeklyLocked && GameManager.activeEventCategory == EventCategory.WeeklyLadder;

				// Dark gray for slots that are done or not yet reachable.
				Color	completeEventColor	= new Color(0.2f, 0.2f, 0.2f, 1.0f);

							
				if( isStandardSelected)
				{
					// One white slot per procedural event of this map. The slot matching
					// GameManager.activeGrindSession is marked and, as a side effect of
					// refreshing, becomes the active event at Medium difficulty. Each button
					// carries its slot index, which GrindSessionEventClicked reads back.
					for( int i = 0; i < mapInfo.entry.events_procedural.Length; i++ )
					{
						TrickEventEntry 	eventEntry		= JsonManager.GetItem<TrickEventEntry>((int)mapInfo.entry.events_procedural[i]);
						TrickLine			trickLineEntry	= JsonManager.GetItem<TrickLine>((int)eventEntry.trickLine);
						bool				thisSelected	= false;

						if( GameManager.activeGrindSession == i)
						{
							thisSelected					= true;

							GameManager.activeEvent			= new EventInfo(eventEntry, mapInfo, TrickLineDifficulty.Medium, false);
						}

						string selectedToggle				= "image_selected" + i + "_toggle";
						string iconImage					= "event_icon" + i;
						string iconColor					= iconImage + "_color";
						string button						= "button_event" + i;
						
						replaceMap[iconImage]				= AssetManager.GetAsset<MUITextureAsset>(trickLineEntry.icon);
						replaceMap[button + "_toggle"]		= true;
						replaceMap[button]					= new MUIButton.ButtonReplacementData(new MUICallback(GrindSessionEventClicked), i);
						replaceMap[iconColor]				= Color.white;
						replaceMap[selectedToggle]			= thisSelected;
					}
				}
				else if( isDailySelected)
				{
					replaceMap["progress_daily"]		= progressDaily;

					List<EventInfo> dailyEvents	= ProgressionManager.instance.GetEvents(mapId, EventCategory.Daily);
					bool	nextEventFound	= false;

					for( int i = 0; i < dailyEvents.Count; i++)
					{		
						bool		thisSelected	= false;
						string		selectedToggle	= "image_selected" + i + "_toggle";
						string		iconImage		= "event_icon" + i;
						string		completeToggle	= "event_icon_complete" + i + "_toggle";
						string		iconColor		= iconImage + "_color";
						

						// The colour is chosen before the selection below. With events [done,
						// open, open], slot 0 is gray and marked complete, and slot 1 is white and
						// selected. Slot 2 is gray because an earlier open event was already
						// found.
						if(dailyEvents[i].isComplete || nextEventFound)
						{	
							replaceMap[iconColor]			= completeEventColor;
						}
						else
						{
							replaceMap[iconColor]			= Color.white;
						}


						if( dailyEvents[i].isComplete == false && nextEventFound == false )
						{
							thisSelected = true;
							nextEventFound = true;
						}

						TrickLine		line			= JsonManager.GetItem<TrickLine>((int)dailyEvents[i].entry.trickLine);
						
						replaceMap[iconImage]			= AssetManager.GetAsset<MUITextureAsset>(line.icon);
						replaceMap[completeToggle]		= dailyEvents[i].isComplete;
						replaceMap[selectedToggle]		= thisSelected;
					}
				}
				else if( isLadderSelected)
				{
					replaceMap["progress_ladder"]		= progressLadder;

					List<EventInfo>	ladderEvents		= ProgressionManager.instance.GetEvents(mapId, EventCategory.Ladder);

					// Ladder events are shown five at a time. With 12 events and event 7 the first
					// open one, group becomes 1 at i = 5 and the loop stops at 7. Slots 0–4 then
					// show events 5–9, numbered 6–10: 5 and 6 complete, 7 white and selected, 8
					// and 9 gray. If every event is complete the index stays at Count and the last
					// group shows all complete.
					int group = 0;
					int nextEventFoundIndex = ladderEvents.Count;
					bool nextEventFound = false;

					for( int i = 0; i < ladderEvents.Count; i++)
					{
						if(i != 0 && i % 5 == 0)
						{
							group += 1;
						}

						if(ladderEvents[i].isComplete == false && nextEventFound == false )
						{
							nextEventFound = true;
							nextEventFoundIndex = i;
							break;
						}
					}

					int iconIndex = 0;
					for( int i = group * 5; i < ladderEvents.Count && i < (group + 1) * 5; i++)
					{		
						string		selectedToggle	= "image_selected" + iconIndex + "_toggle";
						string		iconImage		= "event_icon" + iconIndex;
						string		completeToggle	= "event_icon_complete" + iconIndex + "_toggle";
						string		iconColor		= iconImage + "_color";
						string		iconNumberText	= "event_icon_number" + iconIndex;

						TrickLine		line			= JsonManager.GetItem<TrickLine>((int)ladderEvents[i].entry.trickLine);						
						replaceMap[iconImage]			= AssetManager.GetAsset<MUITextureAsset>(line.icon);
						replaceMap[completeToggle]		= i < nextEventFoundIndex;
						replaceMap[iconColor]			= (i == nextEventFoundIndex ? Color.white : completeEventColor);
						replaceMap[iconNumberText]		= (i+1).ToString();
						replaceMap[selectedToggle]		= i == nextEventFoundIndex;

						iconIndex++;
					}

				}
				else if( isTournamentSelected)
				{
					replaceMap["progress_tournament"]	= progressTournament;

					//Consecutive tournaments completion
					List<EventInfo>		tournamentEvents	= ProgressionManager.instance.GetEvents(mapId, EventCategory.Tournament);
					bool				foundCurrentOpp		= false;

					for( int i = 0; i < tournamentEvents.Count; i++)
					{		
						string		selectedToggle	= "image_selected" + i + "_toggle";
						string		iconImage		= "event_icon" + i;
						string		completeToggle	= "event_icon_complete" + i + "_toggle";
						string		iconColor		= iconImage + "_color";
						bool		isComplete		= tournamentEvents[i].isComplete;

						// The fifth slot shows as complete only when every event from the sixth on
						// is complete too. With 8 events where the fifth is done but the seventh
						// is open, slot 4 counts as open and can become the selected opponent.
						if( i == 4 && isComplete == true)
						{
							for( int k = 5; k < tournamentEvents.Count; k++)
							{
								if(tournamentEvents[k].isComplete == false)
								{
									isComplete	= false;
									break;
								}
							}
						}

						bool		isSelected		= false;
						Color		color			= Color.white;

						if( isComplete )//if already beat, play gray
						{						
							color					= completeEventColor;
						}
						else if( foundCurrentOpp == false )//If not beat, look for first line not beat
						{
							replaceMap["opponent"]	= Util.GetLocalizedString(tournamentEvents[i].entry.name);
							foundCurrentOpp			= true;
							isSelected				= true;
						}
						else//if not beat, but bext line already found, play gray
						{
							color					= completeEventColor;
						}		

						replaceMap[iconImage]			= AssetManager.GetAsset<MUITextureAsset>(tournamentEvents[i].entry.icon);
						replaceMap[completeToggle]		= isComplete;
						replaceMap[iconColor]			= color;
						replaceMap[selectedToggle]		= isSelected;
					}
				}
				else if(isWeeklySelected)
				{
					replaceMap["screen_infopanel_normal_toggle"]		= false;
						
					
					
					// The weekly panel is filled only once the chain has produced data
					// (canGiveWLReward), a Facebook session is live and the map screen is not
					// loading ladder data. Otherwise the else branch shows the login or loading
					// screen.
					if (facebookLoggedIn && canGiveWLReward && !GUIMapScreen.instance.gettingLadderData)
					{
						LeaderboardEntry leaderScore			= leaderLeaderboardScore;
						LeaderboardEntry playerScore			= playerLeaderboardScore;
						List<LeaderboardEntry>	scoreList		= null;

						PlayerIOClientDBManager.WeeklyLadderRun		currWeeklyRun	= GUIMapScreen.instance.GetWeeklyLadderRun(displayName);

						// No reward is offered when the current player already leads.
						GameManager.canGiveWeeklyLadderReward						= true;
						if(leaderLeaderboardScore.scoreRecord.isCurrentPlayer)
						{
							GameManager.canGiveWeeklyLadderReward = false;
						}

						GameManager.activeWeeklyLadderStartTime				= PlayerIOClientDBManager.instance.GetUtcNow();
						GameManager.activeWeeklyLadderGoldReward			= (int)currWeeklyRun.rewardAmount;
						// The target is the run's minimum, raised to the leader's score when that
						// is at least as high. With a minimum of 1,000, a leader at 1,500 gives
						// 1,500, while a leader at 800 keeps 1,000.
						GameManager.globalScore								= (int)currWeeklyRun.minimumScore;

						if(leaderLeaderboardScore != null && leaderLeaderboardScore.scoreRecord.score >= GameManager.globalScore)
						{
							GameManager.globalScore									= (int)leaderScore.scoreRecord.score;
						}

						weeklyLadderEvent.default_score			= GameManager.globalScore;

						bool		leaderIsCurrentPlayer				= false;
						bool		useDefaultLeader					= false;
						LeaderboardEntry[]	leaderboard					= new LeaderboardEntry[5];
						
						if(GameManager.isWeeklyLadderGlobal)
						{
							scoreList			= topLeaderboardScores;

							UnityEngine.Debug.LogWarning("Leader is " + leaderScore.scoreRecord.score.ToString());
							// default_score equals the target computed above, so the real leader
							// shows whenever they have a Facebook id and reached the minimum.
							// Otherwise a fixed default leader name and the minimum score are
							// shown, and useDefaultLeader is set.
							if (!string.IsNullOrEmpty(leaderScore.facebookId) && leaderScore.scoreRecord.score >= weeklyLadderEvent.default_score)
							{
								replaceMap["text_leader_name"]	= leaderScore.scoreRecord.name;
								replaceMap["text_top_score"]	= leaderScore.scoreRecord.score.ToString("N0");
							}
							else
							{
								replaceMap["text_leader_name"]	= "Tech Deck";
								replaceMap["text_top_score"]	= weeklyLadderEvent.default_score.ToString("N0");
								useDefaultLeader				= true;
							}

							// A player who is the real leader gets no gold reward for this run.
							if(leaderScore.scoreRecord.isCurrentPlayer && useDefaultLeader == false)
							{
								leaderIsCurrentPlayer					= true;
								GameManager.activeWeeklyLadderGoldReward	= 0;
								weeklyLadderEvent.default_reward		= 0;
							}
							// Global mode shows the first five cached global rows unchanged.
							// Depending on how GetGlobalLeaderboardScores fetched them, these are
							// the top scores or the rows around the player's score.
							if(scoreList.Count > 0)
							{
								for( int i = 0; i < scoreList.Count && i < leaderboard.Length; i++)
								{
									leaderboard[i]		= scoreList[i];
								}
							}
						}
						else
						{
							scoreList			= friendsLeaderboardScores;

							// Friends mode pays in base currency: one friendRewardAmount, plus one
							// more per listed entry when the top friend has a positive score. It
							// pays nothing when the player is on top.
							weeklyLadderEvent.rewardIsBaseCurrency			= true;
							weeklyLadderEvent.default_reward				= (int)currWeeklyRun.friendRewardAmount;

							if(scoreList.Count > 0 && scoreList[0].scoreRecord.score > 0)
							{
								replaceMap["text_leader_name"]	= scoreList[0].scoreRecord.name;
								replaceMap["text_top_score"]	= scoreList[0].scoreRecord.score.ToString("N0");
								weeklyLadderEvent.default_score			= (int)scoreList[0].scoreRecord.score;
								// With friendRewardAmount 10 and four entries the reward is 10 +
								// 40 = 50. If the player is among them, 10 is taken off below,
								// giving 40.
								weeklyLadderEvent.default_reward		+= (int)currWeeklyRun.friendRewardAmount * scoreList.Count;
								if(scoreList[0].scoreRecord.isCurrentPlayer)
								{
									leaderIsCurrentPlayer					= true;
									weeklyLadderEvent.default_reward		= 0;
								}
							}
							else
							{
								replaceMap["text_leader_name"]					= string.Empty;
								replaceMap["text_top_score"]					= 0;
								weeklyLadderEvent.default_score					= 0;
							}

							if(scoreList.Count > 0)
							{
								int personalRank				= -1;

								// Ranks are list positions, 1 to n. A player missing from a
								// non-empty list but with a positive score of their own is
								// appended with rank n + 1.
								for(int i = 0; i < scoreList.Count; i++)
								{
									scoreList[i].rank				= i + 1;

									if(scoreList[i].scoreRecord.isCurrentPlayer)
									{
										personalRank				= i;
									}
								}

								if(personalRank < 0 && playerScore.scoreRecord.score > 0)
								{
									playerScore.rank			= scoreList.Count + 1;
									scoreList.Add(playerScore);
									personalRank				= scoreList.Count - 1;
								}

								int		startRank				= 0;

								if(personalRank >= 0)
								{
									if( weeklyLadderEvent.default_reward > 0)
									{
										weeklyLadderEvent.default_reward	-= (int)currWeeklyRun.friendRewardAmount;
									}

									// The five visible rows start at the top unless the player is
									// past the fourth position in a list of more than five. Then
									// the window starts one above the player, or is pinned to the
									// last five. With ten rows and the player at index 6, start is
									// 5 (ranks 6–10, player second); at index 8, 8 > 7 so start is
									// again 5.
									if(personalRank > 3 && scoreList.Count > 5)
									{
										if( personalRank <= scoreList.Count - 3)
										{
											startRank					= personalRank - 1;
										}
										else
										{
											startRank					= scoreList.Count - 5;
										}
									}
								}

								// Slots past the end of the list stay null and are rendered hidden
								// below.
								for( int i = 0; i < leaderboard.Length; i++)
								{
									if( startRank < scoreList.Count)
									{
										leaderboard[i]				= scoreList[startRank];
									}

									startRank++;
								}
							}
						}


						replaceMap["screen_infopanel_multiplayer_toggle"]	= true;
						replaceMap["screen_multiplayer_loading_toggle"]		= false;

						// The weekly event, with its rewritten score and reward, becomes the
						// active event; the reward and energy texts below read from it.
						GameManager.activeEvent = new EventInfo(weeklyLadderEvent);

						CharacterEntryData	characters = (CharacterEntryData)JsonManager.GetJsonData(typeof(CharacterEntryData));

						// Five weekly slots. An empty slot is hidden, grayed and given the
						// prefab's weekly icon if there is one. A filled slot uses the loaded
						// profile picture, else the player's own character icon, or for others a
						// randomly chosen character icon that can differ between refreshes.
						for( int i = 0; i < leaderboard.Length; i++)
						{
							if(leaderboard[i] == null)
							{
								replaceMap["wl_event_icon_rank" + i + "_toggle"]					= false;
								replaceMap["wl_event_icon" + i + "_toggle"]							= false;
								replaceMap["wl_event_image_selected" + i + "_toggle"]				= false;
								replaceMap["wl_event_icon" + i + "_color"]							= Color.gray;
								replaceMap["wl_event_icon_name" + i]								= string.Empty;
								replaceMap["wl_event_icon_rank" + i]								= string.Empty;
								replaceMap["wl_event_icon_score" + i]								= string.Empty;

								if(eventIconDict.ContainsKey("event_weekly_ladder_icon") )
								{
									replaceMap["wl_event_icon" + i]			= eventIconDict["event_weekly_ladder_icon"];
								}
							}
							else
							{
								replaceMap["wl_event_icon" + i + "_toggle"]							= true;
								replaceMap["wl_event_icon" + i + "_color"]							= Color.white;
								
								if(leaderboard[i].profilePicture == null)
								{
									if(leaderboard[i].scoreRecord.isCurrentPlayer)
									{
										replaceMap["wl_event_icon" + i]							= AssetManager.GetAsset<MUITextureAsset>(GameManager.activeCharacter.icon);
									}
									else if(characters != null && characters.entries != null)
									{
										replaceMap["wl_event_icon" + i]							= AssetManager.GetAsset<MUITextureAsset>(characters.entries[UnityEngine.Random.Range(0, characters.entries.Length)].icon);
									}
								}
								else
								{
									replaceMap["wl_event_icon" + i]			= leaderboard[i].profilePicture;				
								}
								
								if(leaderboard[i].scoreRecord.isCurrentPlayer)
								{
									replaceMap["wl_event_image_selected" + i + "_toggle"]			= true;
								}
								else
								{
									replaceMap["wl_event_image_selected" + i + "_toggle"]			= false;
								}

								// Names are cut to 12 characters by ShortenLeaderboardName.
								replaceMap["wl_event_icon_name" + i]								= ShortenLeaderboardName(leaderboard[i].scoreRecord.name, 12);
								replaceMap["wl_event_icon_rank" + i + "_toggle"]					= true;
								replaceMap["wl_event_icon_rank" + i]								= leaderboard[i].rank.ToString("N0");
								replaceMap["wl_event_icon_score" + i]								= leaderboard[i].scoreRecord.score.ToString("N0");
							}
						}

 
						if( weeklyLadderEvent.rewardIsBaseCurrency )
						{
							// Doubled braces are format escapes, so each string puts a single
							// literal brace before the amount. The colour tag and the brace differ
							// between base and premium currency.
							replaceMap["text_reward"]						= string.Format("<#A0EBF7>}}{0:N0}<#>", GameManager.activeEvent.reward);
						}
						else
						{
							replaceMap["text_reward"]						= string.Format("<#F0CC22>{{{0:N0}<#>", GameManager.activeEvent.reward);
						}

						replaceMap["text_energy_cost"]						= GameManager.activeEvent.energy.ToString();
						replaceMap["text_run"]								= runName;


						canSkate											= RPGManager.energy >= GameManager.activeEvent.energy;
						replaceMap["screen_canskate_toggle"]				= canSkate;
						replaceMap["screen_cantskate_noenergy_toggle"]		= !canSkate;
					}
					else
					{
						// Without ready data neither skate screen shows. The login prompt appears
						// when there is no session, and the loading screen when there is one.
						replaceMap["screen_canskate_toggle"]				= false;
						replaceMap["screen_cantskate_noenergy_toggle"]		= false;
						replaceMap["screen_multiplayer_facebook_login_toggle"]	= !facebookLoggedIn;
						
						if(facebookLoggedIn)
						{
							replaceMap["screen_multiplayer_loading_toggle"]		= true;
						}
						else
						{
							replaceMap["screen_multiplayer_loading_toggle"]		= false;
						}

					}
				}

				// Common to every category with an active event: heading suffix, cost, reward text
				// and difficulty band.
				if(GameManager.activeEvent != null && GameManager.activeEvent.entry != null)
				{
					string				suffix			= ProgressionManager.instance.GetEventHeadingSuffix(mapId, GameManager.activeEventCategory, GameManager.activeEvent);
					if(string.IsNullOrEmpty(suffix) == false)
					{
						heading						= heading + " (" + suffix + ")";
					}

					// Overwrites the string cost set in the weekly panel with the raw value.
					replaceMap["text_energy_cost"]	= GameManager.activeEvent.energy;
					replaceMap["reward"]			= "}" + GameManager.activeEvent.reward;

					bool	trivial				= false;
					isImpossible				= false;
					float 	difficulty			= RPGManager.GetDifficulty(GameManager.activeEvent, out trivial, out isImpossible);

					// Difficulty is floored at 0.05 before a band is chosen. Impossible excludes
					// every band; otherwise hard is above the hard threshold, medium above the
					// medium one, and easy is what remains unless trivial. With thresholds 0.7 and
					// 0.4, 0.5 is medium and 0.3 is easy.
					if( difficulty < 0.05f)
					{
						difficulty				= 0.05f;
					}

					bool	hard				= isImpossible == false && difficulty > GameManager.tuningData.Tuning_Difficulty_Hard;
					bool	medium				= isImpossible == false && hard == false && difficulty > GameManager.tuningData.Tuning_Difficulty_Med;
					bool	easy				= isImpossible == false && hard == false && medium == false && trivial == false;

					if( isWeeklySelected == false )
					{
						replaceMap["text_difficulty_trivial_toggle"]	= trivial;
						replaceMap["text_difficulty_easy_toggle"]		= easy;
						replaceMap["text_difficulty_medium_toggle"]		= medium;
						replaceMap["text_difficulty_hard_toggle"]		= hard;
						replaceMap["text_difficulty_superhard_toggle"]	= isImpossible;
					}
					else
					{
						replaceMap["text_difficulty_trivial_toggle"]	= false;
						replaceMap["text_difficulty_easy_toggle"]		= false;
						replaceMap["text_difficulty_medium_toggle"]		= false;
						replaceMap["text_difficulty_hard_toggle"]		= false;
						replaceMap["text_difficulty_superhard_toggle"]	= false;
					}

					// Recomputed against the active event; for the weekly category this value is
					// not applied below.
					canSkate										= RPGManager.energy >= GameManager.activeEvent.energy;


					TrickLine		line			= JsonManager.GetItem<TrickLine>((int)GameManager.activeEvent.entry.trickLine);
					replaceMap["text_location_name"]				= Util.GetLocalizedString(line.name);
				}
			
				
				// Static fields read by the warmup screen, so they hold whichever row refreshed
				// last.
				GUIWarmupScreen.title									= heading;
				GUIWarmupScreen.icon									= eventIcon;
				GUIWarmupScreen.logo									= logoIcon;

				replaceMap["event_icon"]				= eventIcon;
				replaceMap["event_heading"]				= heading;
				replaceMap["event_description"]			= description;

				// The weekly panel sets its own skate and login toggles; every other category gets
				// them here.
				if( isWeeklySelected == false )
				{
					replaceMap["screen_canskate_toggle"]		= canSkate;
					replaceMap["screen_cantskate_noenergy_toggle"]	= !canSkate;
					replaceMap["screen_multiplayer_facebook_login_toggle"]	= false;
					replaceMap["screen_multiplayer_loading_toggle"]	= false;
				}

				replaceMap["screen_standard_selected_toggle"]		= isStandardSelected;
				replaceMap["screen_ladder_selected_toggle"]			= isLadderSelected;
				replaceMap["screen_tournament_selected_toggle"]		= isTournamentSelected;
				replaceMap["screen_daily_selected_toggle"]			= isDailySelected;
				// The weekly selected screen needs the same readiness conditions as the weekly
				// panel.
				replaceMap["screen_weekly_ladder_selected_toggle"]	= isWeeklySelected && facebookLoggedIn && canGiveWLReward && !GUIMapScreen.instance.gettingLadderData;

				replaceMap["screen_daily_complete_toggle"]			= !showDailyLocked && progressDaily >= 1.0f;
				replaceMap["screen_daily_incomplete_toggle"]		= !showDailyLocked && progressDaily < 1.0f;
				replaceMap["screen_ladder_complete_toggle"]			= !showLadderLocked && progressLadder >= 1.0f;
				replaceMap["screen_ladder_incomplete_toggle"]		= !showLadderLocked && progressLadder < 1.0f;
				replaceMap["screen_tournament_complete_toggle"]		= !showTournamentLocked && progressTournament >= 1.0f;
				replaceMap["screen_tournament_incomplete_toggle"]	= !showTournamentLocked && progressTournament < 1.0f;
				replaceMap["screen_weekly_ladder_complete_toggle"]	= false;
				replaceMap["screen_weekly_ladder_incomplete_toggle"]	= !showWeeklyLocked;
				
				// Category and play buttons carry this entry as their data; PlayGameClicked reads
				// it back.
				replaceMap["button_daily"]							= new MUIButton.ButtonReplacementData(new MUICallback(DailyClicked), this);
				replaceMap["button_ladder"]							= new MUIButton.ButtonReplacementData(new MUICallback(LadderClicked), this);
				replaceMap["button_tournament"]						= new MUIButton.ButtonReplacementData(new MUICallback(TournamentClicked), this);
				replaceMap["button_standard"]						= new MUIButton.ButtonReplacementData(new MUICallback(StandardClicked), this);
				replaceMap["button_weekly_ladder"]					= new MUIButton.ButtonReplacementData(new MUICallback(WeeklyLadderClicked), this);
				replaceMap["button_weekly_ladder_global"]					= new MUIButton.ButtonReplacementData(new MUICallback(WeeklyLadderGlobalClicked), this);
				replaceMap["button_weekly_ladder_friends"]					= new MUIButton.ButtonReplacementData(new MUICallback(WeeklyLadderFriendsClicked), this);

				replaceMap["button_wl_invite_friends"]				= new MUIButton.ButtonReplacementData(new MUICallback(InviteFacebookFriends), this);

				replaceMap["button_play"]							= new MUIButton.ButtonReplacementData(new MUICallback(PlayGameClicked), this);
			}
		}

		// A coming-soon row reaches here with only the common keys set.
		Util.DoReplacements(t, replaceMap);
	}

	/// <summary>
	/// The grind session counter advances first, even when a dialog follows or is cancelled. A
	/// warning appears only if the last Refresh flagged the event as impossible and the
	/// first-tournament-loss rule is complete. The weekly ladder then offers a paid platinum
	/// tune-up or playing on; other categories offer start or do nothing.
	/// </summary>
	public void PlayGameClicked(MUIElement element)
	{
		MapEntry						dummy					= element.customData as MapEntry;

		GUIMapScreen.instance.IncrementActiveGrindSession();

		if(dummy != null && dummy.isImpossible && ProgressionManager.instance.IsLocation1_Tourney1LossComplete() )
		{
			if(GameManager.activeEventCategory == EventCategory.WeeklyLadder)
			{
				DialogGenerator.DoDialog(2036928419, null, new MUICallback(BuyPlatinumTuneUp), new MUICallback(StartGame), GameManager.tuningData.Price_ToPlatinumTuneUp.ToString());
			}
			else
			{
				DialogGenerator.DoDialog(522527809, null, new MUICallback(StartGame), new MUICallback(Dummy));
			}
		}
		else
		{
			StartGame(null);
		}
	}

	/// <summary>
	/// Charges the tune-up price from premium currency and starts the game. With too little
	/// currency only the not-enough-gold dialog appears and the game does not start.
	/// </summary>
	void BuyPlatinumTuneUp(MUIElement elem)
	{
		if(InventoryManager.instance.premiumCurrency < GameManager.tuningData.Price_ToPlatinumTuneUp)
		{
			DialogGenerator.DoNotEnoughGoldDialog();
		}
		else
		{	
			RPGManager.tuneUps++;
			GameManager.instance.diamondTuneUpEnabled = true;

			SoundManager.PlayOneShot("Tally_Gold_02");
			InventoryManager.instance.premiumCurrency -= GameManager.tuningData.Price_ToPlatinumTuneUp;

			StartGame(null);
		}
	}
	
	/// <summary>
	/// Cancel target for the warning dialog.
	/// </summary>
	void Dummy(MUIElement elem)
	{
	}

	/// <summary>
	/// Compares by reference with the first daily event of map -1; a match stamps the daily start
	/// time with local time. A weekly ladder run records this map's id before the game starts.
	/// </summary>
	void StartGame(MUIElement elem)
	{
		List<EventInfo>	events				= ProgressionManager.instance.GetEvents(-1, EventCategory.Daily);

		if( GameManager.activeEvent == events[0] )//daily is selected
		{
			ProgressionManager.instance.lastDailyStartTime = System.DateTime.Now;
		}

		if(GameManager.activeEventCategory == EventCategory.WeeklyLadder)
		{
			GameManager.activeWeeklyLadderMapId					= this.id;
		}

		GameManager.instance.StartGame();
	}

	/// <summary>
	/// The unlock price depends on the map id, and any other id keeps a price of 0. On success the
	/// rule is completed, the currency taken, the list refreshed and the save written, in that
	/// order.
	/// </summary>
	void UnlockLocation(MUIElement elem)
	{
		int price = 0;
		if( id == 1823221310)
		{
			price = GameManager.tuningData.Price_ToUnlockSunset;
		}
		else if( id == 864604638)
		{
			price = GameManager.tuningData.Price_ToUnlockDowntown;
		}
		else if (id == 634354335)
		{
			price = GameManager.tuningData.Price_ToUnlockSkatepark;
		}

		if(InventoryManager.instance.premiumCurrency < price)
		{
			DialogGenerator.DoNotEnoughGoldDialog();
		}
		else
		{

			SoundManager.PlayOneShot("Tally_Cash_02");
			ProgressionManager.instance.CompleteRule(unlock.id);
			InventoryManager.instance.premiumCurrency -= price;
			GUIMapScreen.instance.RefreshList();
			SaveDataInterface.Save();
		}
	}

	/// <summary>
	/// customData is the slot index set in the standard panel of Refresh. The event is rebuilt at
	/// Medium difficulty and stored with the index, and the list refresh redraws the selection.
	/// </summary>
	public static void GrindSessionEventClicked(MUIElement element)
	{
		int						session					= (int)element.customData;
		int						mapId					= GUIMapScreen.instance.GetMap();
		MapInfo					mapInfo					= ProgressionManager.instance.GetMapInfo(mapId);
		TrickEventEntry 		eventEntry				= JsonManager.GetItem<TrickEventEntry>((int)mapInfo.entry.events_procedural[session]);
		EventInfo				evInfo					= new EventInfo(eventEntry, mapInfo, TrickLineDifficulty.Medium, false);

		GameManager.activeEvent							= evInfo;
		GameManager.activeGrindSession					= session;

		GeneratedPlugin.DebugLog("event selected: " + evInfo.ToString());
		GUIMapScreen.instance.RefreshList();
	}

	/// <summary>
	/// The bundle type is set on the downloading screen before the dialog opens.
	/// </summary>
	public static void DownloadClicked(MUIElement element)
	{
		GUIDownloadingScreen.bundlesToDownload		= BundleDownloadType.LowEnd;
		DialogGenerator.DoDownloadDialog("Late.Map", false);	
	}

	/// <summary>
	/// The category buttons log analytics, then select their category with false; the weekly ladder
	/// buttons pass true.
	/// </summary>
	public static void DailyClicked(MUIElement element)
	{
		AnalyticsManager.GlobalEvent( "Map.DailySession");
		Analytics.FuseEvent("Map", "Type", "Daily Session");
		GUIMapScreen.instance.SelectElement(EventCategory.Daily, false);
	}
	
	public static void LadderClicked(MUIElement element)
	{
		AnalyticsManager.GlobalEvent( "Map.Ladder");
		Analytics.FuseEvent("Map", "Type", "Ladder");
		GUIMapScreen.instance.SelectElement(EventCategory.Ladder, false);
	}
	
	public static void TournamentClicked(MUIElement element)
	{
		AnalyticsManager.GlobalEvent( "Map.Tournament");
		Analytics.FuseEvent("Map", "Type", "Tournament");
		GUIMapScreen.instance.SelectElement(EventCategory.Tournament, false);
	}
	
	public static void StandardClicked(MUIElement element)
	{
		AnalyticsManager.GlobalEvent( "Map.GrindSession");
		Analytics.FuseEvent("Map", "Type", "Grind Session");
		GUIMapScreen.instance.SelectElement(EventCategory.PickUp, false);
	}

	public static void MechanicClicked(MUIElement element)
	{
		GUIManager.ChangeScreen(GUITuneUpScreen.instance, true, true);
	}

	/// <summary>
	/// Reselects the weekly ladder in whichever mode is current.
	/// </summary>
	public void WeeklyLadderClicked(MUIElement element)
	{
		if (GameManager.isWeeklyLadderGlobal)
		{
			WeeklyLadderGlobalClicked(element);
		}
		else
		{
			WeeklyLadderFriendsClicked(element);
		}
	}

	public void WeeklyLadderGlobalClicked(MUIElement element)
	{
		AnalyticsManager.GlobalEvent("Map.WeeklyLadder");
		Analytics.FuseEvent("Map", "Type", "Weekly Ladder Global");
		GameManager.isWeeklyLadderGlobal = true;
		GUIMapScreen.instance.SelectElement(EventCategory.WeeklyLadder, true);
	}

	public void WeeklyLadderFriendsClicked(MUIElement element)
	{
		AnalyticsManager.GlobalEvent("Map.WeeklyLadder");
		Analytics.FuseEvent("Map", "Type", "Weekly Ladder Friends");
		GameManager.isWeeklyLadderGlobal = false;
		GUIMapScreen.instance.SelectElement(EventCategory.WeeklyLadder, true);
	}

	/// <summary>
	/// First step of the weekly chain: fetch the player's best score. A changed Facebook id drops
	/// the cached picture. A negative score means no record and is stored as 0 with the same key
	/// and name. Pictures are then requested with FinishedPlayerLeaderboard as callback; on error
	/// the cached entry is reset and the screen is told to finish and refresh.
	/// </summary>
	void GetPlayerLeaderboardScore()
	{
		if(gettingPlayerLeadderboardScore)
		{
			return;
		}

		GeneratedPlugin.DebugLog("MapEntry.GetPlayerLeaderboardScore START");
		gettingPlayerLeadderboardScore			= true;
		PlayerIOClientDBManager.instance.GetCurrentUserTopScore(playerIOLeaderboardId,
			delegate(PlayerIOClientDBManager.LeaderboardScore score) 
			{
				if(playerLeaderboardScore.facebookId != score.facebookIdFromKey)
				{
					playerLeaderboardScore.facebookId				= score.facebookIdFromKey;
					playerLeaderboardScore.profilePicture			= null;
				}

				if(score.score >= 0)
				{
					playerLeaderboardScore.scoreRecord				= score;
				}
				else
				{
					playerLeaderboardScore.scoreRecord				= new PlayerIOClientDBManager.LeaderboardScore(score.key, score.name, 0);
				}
				GUIMapScreen.instance.RequestFacebookPictures(playerLeaderboardScore, FinishedPlayerLeaderboard);
			}, 
			delegate(PlayerIOClient.PlayerIOError err) 
			{
				gettingPlayerLeadderboardScore	= false;
				playerLeaderboardScore			= new LeaderboardEntry(string.Empty);
				GUIMapScreen.instance.FinishWeeklyLadderUpdate();
				GUIMapScreen.instance.RefreshList();
			});
		
	}

	/// <summary>
	/// Second step: clears the player guard and fetches global scores based on the player's score.
	/// </summary>
	public void FinishedPlayerLeaderboard(MUIElement element = null)
	{
		gettingPlayerLeadderboardScore = false;
		UnityEngine.Debug.Log("More player scores " + playerLeaderboardScore.scoreRecord.score.ToString());
		GetGlobalLeaderboardScores(playerLeaderboardScore.scoreRecord.score);
	}

	/// <summary>
	/// A zero score fetches the global top five, ranked 1 to 5, with the first as leader. Otherwise
	/// it fetches five scores near the player's, asks the global rank of the first and numbers the
	/// rest consecutively. It then fetches the top five only to update the leader, and the near
	/// rows become the global list. Global mode next requests pictures ending in
	/// FinishedGlobalLeaderboard; friends mode goes on to GetFriendsLeaderboard.
	/// </summary>
	void GetGlobalLeaderboardScores(long playerScore)
	{
		if(gettingGlobalLeaderboard)
		{
			return;
		}
				
		GeneratedPlugin.DebugLog("MapEntry.GetGlobalLeaderboardScores START");
		gettingGlobalLeaderboard			= true;
		topLeaderboardScores.Clear();

		if(playerScore == 0)
		{
			PlayerIOClientDBManager.instance.GetGlobalTopScores(playerIOLeaderboardId, 5, 
				delegate(List<PlayerIOClientDBManager.LeaderboardScore> topScores)
				{
					List<LeaderboardEntry>			newScores				= new List<LeaderboardEntry>();

					if(topScores != null && topScores.Count > 0)
					{
						leaderLeaderboardScore.scoreRecord				= topScores[0];
						leaderLeaderboardScore.facebookId				= topScores[0].facebookIdFromKey;

						for (int i=0; i < topScores.Count; i++)
						{
							LeaderboardEntry				entry			= new LeaderboardEntry(topScores[i].facebookIdFromKey);
							entry.scoreRecord												= topScores[i];
							entry.rank														= i + 1;
							newScores.Add(entry);				
						}
					}

					topLeaderboardScores					= newScores;

					if(GameManager.isWeeklyLadderGlobal)
					{
						GUIMapScreen.instance.RequestFacebookPictures(topLeaderboardScores, FinishedGlobalLeaderboard);
					}
					else
					{
						GetFriendsLeaderboard();
					}

				},
				delegate(PlayerIOClient.PlayerIOError err)
				{
					gettingGlobalLeaderboard			= false;
					GeneratedPlugin.DebugLog("MapEntry.GetGlobalLeaderboardScores FAILED");
					UnityEngine.Debug.Log(err.ErrorCode);
					GUIMapScreen.instance.FinishWeeklyLadderUpdate();
					GUIMapScreen.instance.RefreshList();
				});
		}
		else
		{
			PlayerIOClientDBManager.instance.GetGlobalNearbyScores(playerIOLeaderboardId, Convert.ToInt32(playerScore), 5, 
				delegate(List<PlayerIOClientDBManager.LeaderboardScore> gscores)
				{
					if(gscores != null && gscores.Count > 0)
					{
						PlayerIOClientDBManager.instance.GetGlobalRank(playerIOLeaderboardId, gscores[0].key, Convert.ToInt32(playerScore), 
							delegate(int rank)
							{
								List<LeaderboardEntry>			newScores				= new List<LeaderboardEntry>();
								
								foreach (PlayerIOClientDBManager.LeaderboardScore scr in gscores)
								{
									LeaderboardEntry				entry					= new LeaderboardEntry(scr.facebookIdFromKey);
									entry.scoreRecord										= scr;
									
									// If the first near score has rank 41, the five rows are
									// ranked 41 to 45.
									entry.rank												= rank;

									newScores.Add(entry);

									rank++;
								}

								PlayerIOClientDBManager.instance.GetGlobalTopScores(playerIOLeaderboardId, 5, 
									delegate(List<PlayerIOClientDBManager.LeaderboardScore> topPlayers)
									{
										if(topPlayers != null && topPlayers.Count > 0)
										{
											leaderLeaderboardScore.scoreRecord				= topPlayers[0];
											leaderLeaderboardScore.facebookId				= topPlayers[0].facebookIdFromKey;
										}

										UnityEngine.Debug.LogWarning("TOP PLAYER IS " + leaderLeaderboardScore.scoreRecord.name);
										
										topLeaderboardScores								= newScores;
	
										if(GameManager.isWeeklyLadderGlobal)
										{
											GUIMapScreen.instance.RequestFacebookPictures(topLeaderboardScores, FinishedGlobalLeaderboard);
										}
										else
										{
											GetFriendsLeaderboard();
										}
										
									},
									delegate(PlayerIOClient.PlayerIOError err)
									{
										gettingGlobalLeaderboard			= false;
										GeneratedPlugin.DebugLog("MapEntry.GetGlobalLeaderboardScores FAILED");
										UnityEngine.Debug.Log(err.ErrorCode);
										GUIMapScreen.instance.FinishWeeklyLadderUpdate();
										GUIMapScreen.instance.RefreshList();
									});
								
								
							},
							delegate(PlayerIOClient.PlayerIOError err)
							{
								gettingGlobalLeaderboard			= false;
								GeneratedPlugin.DebugLog("MapEntry.GetGlobalLeaderboardScores FAILED");
								UnityEngine.Debug.Log(err.ErrorCode);
								GUIMapScreen.instance.FinishWeeklyLadderUpdate();
								GUIMapScreen.instance.RefreshList();
							});
					}
					else
					{
						// An empty near result leaves the global list empty but still continues
						// the chain.
						topLeaderboardScores.Clear();

						if(GameManager.isWeeklyLadderGlobal)
						{
							GUIMapScreen.instance.RequestFacebookPictures(topLeaderboardScores, FinishedGlobalLeaderboard);
						}
						else
						{
							GetFriendsLeaderboard();
						}
					}
				},
				delegate(PlayerIOClient.PlayerIOError obj) 
				{
					// Only this failure path also marks global results as not cached.
					gettingGlobalLeaderboard		= false;
					hasGlobalLeaderboard			= false;
					GUIMapScreen.instance.FinishWeeklyLadderUpdate();
					GUIMapScreen.instance.RefreshList();
				});
		}
	}
	
	/// <summary>
	/// Final step: clears the guard and marks global results cached, so the next Refresh finds both
	/// the player record and the global data and can enable the weekly panel.
	/// </summary>
	public void FinishedGlobalLeaderboard(MUIElement element = null)
	{
		GeneratedPlugin.DebugLog("MapEntry.GetGlobalLeaderboardScores FINISHED");
		gettingGlobalLeaderboard			= false;
		hasGlobalLeaderboard				= true;
		GUIMapScreen.instance.FinishWeeklyLadderUpdate();
		GUIMapScreen.instance.RefreshList();
	}

	/// <summary>
	/// Marks the friends request as running and empties the cached friends list.
	/// </summary>
	void GetFriendsLeaderboard()
	{
		if(gettingFriendsLeaderboard)
		{
			return;
		}

		GeneratedPlugin.DebugLog("MapEntry.GetFriendsLeaderboard START");
		gettingFriendsLeaderboard			= true;
		friendsLeaderboardScores.Clear();
	}

	/// <summary>
	/// Completes the friends step by marking friends results cached, then runs the global
	/// completion, which marks global as cached too and refreshes.
	/// </summary>
	public void FinishedFriendsLeaderboard(MUIElement element = null)
	{
		GeneratedPlugin.DebugLog("MapEntry.GetFriendsLeaderboard FINISHED");
		gettingFriendsLeaderboard			= false;
		hasFriendsLeaderboard				= true;
		FinishedGlobalLeaderboard();
	}

	/// <summary>
	/// With two or more words, keeps the first word cut to length and the last word's initial with
	/// a dot. With length 12, "Abcdefghijklmn Qrs" gives "Abcdefghijkl Q.". A single word is only
	/// cut to length, and null or empty is returned unchanged.
	/// </summary>
	string ShortenLeaderboardName(string name, int length)
	{
		if(string.IsNullOrEmpty(name))
		{
			return name;
		}

		string[] splitName = name.Split(' ');
		
		if(splitName.Length > 1)
		{
			string firstName = splitName[0];

			if( firstName.Length > length)
			{
				firstName = firstName.Substring(0, length);
			}

			string lastName = splitName[splitName.Length - 1];

			if(lastName.Length > 1)
			{
				lastName = lastName.Substring(0, 1);
			}

			return firstName + " " + lastName + ".";
		}

		if(name.Length > length)
		{
			return name.Substring(0, length);
		}

		return name;
	}

	/// <summary>
	/// Opens the platform app invite dialog with the build's Facebook app id.
	/// </summary>
	void InviteFacebookFriends(MUIElement element)
	{
		GeneratedPlugin.DebugLog("MapData.InviteFacebookFriends");

		Dictionary<string, string>		parameters			= new Dictionary<string, string>();
		
		parameters.Add("app_id", MasterObject.build.FacebookAppID);
		parameters.Add("title", Util.GetLocalizedString((ManagedEntryRef)1498257165));
		parameters.Add("message", "Play Tech Deck with me!");

		Prime31.FacebookAndroid.showAppInviteDialog(MasterObject.build.FacebookAppID, null);
	}
}
