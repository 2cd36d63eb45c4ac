/*
 * Runs the end-of-run results screen. On enable it picks a bail, win or loss layout and either
 * plays a won or lost effect or goes straight to the tally. Update waits until a tap or both
 * effect objects are turned off, then starts the PopulateResults coroutine. That coroutine adds
 * one row per reward category, grants the rewards while canGiveLevelRewards is set, and then may
 * offer tune-up or pay-to-win dialogs. The static shouldAnimateResults and canGiveLevelRewards
 * flags carry state between showings; a tap during an animated tally restarts it unanimated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIResultsScreen : GUIScreenBase 
{
	public static GUIResultsScreen instance
	{
		get { return DisabledSingleton<GUIResultsScreen>.instance; }
	}

	public BitmapTextRenderer text_score;
	public BitmapTextRenderer text_opponentsscore;
	public BitmapTextRenderer text_cash;
	public BitmapTextRenderer text_bonusCash;
	public BitmapTextRenderer text_retry;
	public BitmapTextRenderer text_share;
    public BitmapTextRenderer text_deckCollectionProgress;
    public BitmapTextRenderer text_bailed;
	
	public MUIButton button_retry;
	public MUIButton button_next;
	public MUIButton button_share;
	public MUIButton button_proshop;
	public MUIButton button_profile;
    public MUIButton button_suckLess_ok;
    public MUIButton button_suckLess_cancel;

	public MUIImage image_logo;
	public MUIImage image_me;
    public MUIImage image_enemy;
	public MUIImage image_win_bg;
	public MUIImage image_lose_bg;
	public MUIImage image_retry_icon;
	public MUIImage image_share_icon;
	
	public MUIList list;
	
    /// <summary>
    /// Static text copied as-is into text_opponentsscore each time a non-bailed result is shown.
    /// </summary>
    public static string opponentsScore = string.Empty;

	public GameObject screen_logo;
	public GameObject screen_buttons;
    public GameObject screen_bailed;
	public GameObject screen_finished;
	public GameObject screen_win;
	public GameObject screen_lose;
	public GameObject screen_totals;
	public GameObject screen_fx_won;
	public GameObject screen_fx_lost;
    public GameObject screen_suckLess;
	
	private Transform headingPrefab;
	private Transform subHeadingPrefab;
    /// <summary>
    /// Static, so it outlives this screen's enable cycles. It is cleared once a tally finishes and
    /// set again by retry or next, so re-showing the same result skips the delays.
    /// </summary>
    private static bool shouldAnimateResults = true;
	/// <summary>
	/// True only while an animated tally is running, which lets Update skip it on a tap.
	/// </summary>
	private bool populatingResults = false;
	/// <summary>
	/// Set while the won or lost effect plays; Update watches it to move on to the tally.
	/// </summary>
	private bool doingFX;
	/// <summary>
	/// Set by DoPayToWin so the repeat OnScreenEnabled call does not spend another tune-up and the
	/// no-misses reward is withheld; cleared on disable.
	/// </summary>
	private bool paidToWin;
    /// <summary>
    /// Static gate for the pay-to-win offer made after a loss.
    /// </summary>
    public static bool allowPaidToWin = false;
	
    /// <summary>
    /// Pause in seconds before each result row when animating.
    /// </summary>
    private const float DELAY_BETWEEN_RESULT_DISPLAY = 0.25f;

	/// <summary>
	/// Every row instance this screen pooled, so ClearResults can return them.
	/// </summary>
	private List<Transform> headings = new List<Transform>();

	// Use this for initialization
	protected void Start () 
	{
		button_retry.SetClickCallback(OnBtnRetryClicked);
		button_next.SetClickCallback(delegate(MUIElement elem) { shouldAnimateResults = true; GameManager.instance.GotoMainMenu(); });
		button_proshop.SetClickCallback(delegate(MUIElement elem) { GUIManager.ChangeScreen(GUITuneUpScreen.instance, true, true); });
		button_profile.SetClickCallback(delegate(MUIElement elem) { GUIManager.ChangeScreen(GUIStatsScreen.instance, true, true); });
        button_suckLess_ok.SetClickCallback(GoToDeckShop);
        button_suckLess_cancel.SetClickCallback(CloseSuckScreen);
	}
	
	void Update() 
	{
        // Moves on when the effect is playing and either the player taps or both effect objects
        // have been deactivated.
        if ((doingFX) && (Input.GetMouseButtonDown(0) || (!screen_fx_lost.activeSelf && !screen_fx_won.activeSelf)))
		{
			doingFX = false;
            screen_fx_lost.SetActive(false);
            screen_fx_won.SetActive(false);
			screen_finished.SetActive(true);

			// A score equal to the event target counts as a win.
			bool didWin = GameManager.instance.score >= GameManager.activeEvent.score;
			screen_win.SetActive(didWin);
			screen_lose.SetActive(!didWin);       

            GUIManager.instance.ClearBackStack();
            GUIPersistentScreen.instance.UpdateBackButton();
            GUIPersistentScreen.instance.SetEnabled(true);

            // Only an animated tally can be skipped, so the flag copies the animation choice.
            populatingResults = shouldAnimateResults;
			StartCoroutine("PopulateResults", shouldAnimateResults);
		}
        else if (populatingResults && (Input.GetMouseButtonDown(0)))
        {
            // The running tally was started by name, so it can be stopped by name. Its rows are
            // cleared and it reruns at once with no delays. That rerun is started from an
            // IEnumerator, and populatingResults is dropped so a second tap does nothing.
            StopCoroutine("PopulateResults");
            ClearResults();
            StartCoroutine(PopulateResults(false));
            populatingResults = false;
        }
	}
	
	override public void OnScreenEnabled(bool on)
	{
		// Disabling clears the rows and the paid-to-win state; everything else happens on enable.
		if (on)
		{
            if (GUIWarmupScreen.isTutorialB)
            {
                AnalyticsManager.GlobalEvent("Tutorial.B.Complete." + GUIWarmupScreen.tutorialBCount);
                Analytics.FuseEvent("Tutorial","Section","B","Complete",GUIWarmupScreen.tutorialBCount);
                GUIWarmupScreen.isTutorialB = false;
            }

            GameManager.cameraFX.Disable();
            // Any bail counts as bailed, whatever the score.
            bool didNotBail = GameManager.instance.bails <= 0;
            bool didWin = GameManager.instance.score >= GameManager.activeEvent.score;

            if (GUIWarmupScreen.icon != null)
            {
                image_enemy.gameObject.SetActive(true);
                image_enemy.SetImageTexture(GUIWarmupScreen.icon); // last event's icon - though it shouldn't matter                
            }
            else
            {
                image_enemy.gameObject.SetActive(false);
            }

            image_me.SetImageTexture(AssetManager.GetAsset<MUITextureAsset>(GameManager.activeCharacter.icon));
			image_lose_bg.gameObject.SetActive(!didWin);
			image_win_bg.gameObject.SetActive(didWin);

            if (GUIWarmupScreen.logo != null)
            {
                screen_logo.SetActive(true);
    			image_logo.SetImageTexture(GUIWarmupScreen.logo); // last event's logo - though it shouldn't matter
            }
            else
            {
                screen_logo.SetActive(false);
            }

			// Each showing uses up one tune-up, unless this is the second pass after paying to
			// win, and never drops below zero.
			if ((!paidToWin) && (RPGManager.tuneUps > 0))
			{
				RPGManager.tuneUps--;
			}

			GameManager.instance.ResetTuneUpBonuses();

			// Row prefabs are loaded on first use. Without them, AddEntry adds no rows.
			if (headingPrefab == null)
			{
				headingPrefab = AssetManager.GetAsset<Transform>("ResultsHeadingEntry");
			}
			if (subHeadingPrefab == null)
			{
				subHeadingPrefab = AssetManager.GetAsset<Transform>("ResultsSubHeadingEntry");
			}
			
			screen_buttons.SetActive(false);
			screen_finished.SetActive(false);
            screen_bailed.SetActive(!didNotBail);

			// A run without a bail starts with win, lose and totals hidden; they are revealed by
			// Update or by the else branch below.
			if(didNotBail)
			{
				screen_win.SetActive(false);
				screen_lose.SetActive(false);
				screen_totals.SetActive(false);
                text_opponentsscore.SetText(opponentsScore);
				text_score.SetText(GameManager.instance.score.ToString("N0"));
				
				// When rewards can be given, the won or lost effect plays first and Update starts
				// the tally. Otherwise the outcome and tally start here.
				if (GameManager.canGiveLevelRewards)
				{
					// Each active HUD tutorial flag completes its own progression rule.
					if (GUIHudScreen.instance.isDoingCashTutorial)
					{
						ProgressionManager.instance.CompleteRule(895209522); 
					}
					if (GUIHudScreen.instance.isDoingComboTutorial)
					{
						ProgressionManager.instance.CompleteRule(1210417196);
					}
					if (GUIHudScreen.instance.isDoingLongTutorial)
					{
						ProgressionManager.instance.CompleteRule(1842675098);
					}
					if (GUIHudScreen.instance.isDoingBailTutorial)
					{
						ProgressionManager.instance.CompleteRule(1945491572);
					}
					if (GUIHudScreen.instance.isDoingOptionalTutorial)
					{
						ProgressionManager.instance.CompleteRule(755424405);
					}
					doingFX = true;
					screen_fx_won.SetActive(didWin);
					screen_fx_lost.SetActive(!didWin);
				}
				else
				{
					screen_win.SetActive(didWin);
					screen_lose.SetActive(!didWin);
					screen_finished.SetActive(true);
	                populatingResults = shouldAnimateResults;
					StartCoroutine("PopulateResults", shouldAnimateResults);
				}
				
                // Weekly ladder scores are submitted to the map's leaderboard only if the map
                // entry is found.
                if (GameManager.activeEventCategory == EventCategory.WeeklyLadder)
                {
                    MapEntry activeMap = JsonManager.GetItem<MapEntry>(GameManager.activeWeeklyLadderMapId);
                    if (activeMap != null)
                    {
                        GeneratedPlugin.DebugLog("HIGH SCORE on map :" + activeMap.playerIOLeaderboardId + ", score=" + GameManager.instance.score.ToString());
                        
                        GameManager.instance.SubmitWeeklyLadderScore(activeMap.playerIOLeaderboardId, (int)GameManager.instance.score);
                        PlayerIOClientDBManager.instance.GetServerTime();
                    }
                }
			}
			else
			{
				// A bailed run gets no tally: stats are collated when rewards were possible, the
				// event is completed as a loss, and the buttons appear at once.
				if (GameManager.canGiveLevelRewards)
				{
					screen_fx_won.SetActive(false);
					screen_fx_lost.SetActive(true);
                    GameManager.instance.CollateStats();
				}
				else
				{
                    screen_fx_won.SetActive(false);
                    screen_fx_lost.SetActive(false);
    				screen_lose.SetActive(true);
				}

				GUIManager.instance.ClearBackStack();
                GUIPersistentScreen.instance.UpdateBackButton();
                GUIPersistentScreen.instance.SetEnabled(true);

				ProgressionManager.instance.CompleteEvent(false);
				screen_buttons.SetActive(true);
				SaveDataInterface.Save();
			} 
			
			// Retry needs enough energy for the event, a bail or a loss, and a non-Daily event.
			// For example, with 3 energy and a cost of 5 the button is dimmed to 0.1 alpha and
			// disabled.
			bool hasEnergy = (RPGManager.energy >= GameManager.activeEvent.energy);
			bool retryEnabled = ((GUIHudScreen.instance.bailed || !didWin) && (GameManager.activeEventCategory != EventCategory.Daily));
			button_retry.SetDisabled(!(hasEnergy && retryEnabled));
			
			if (hasEnergy && retryEnabled)
			{
				image_retry_icon.SetAlpha(1);
				text_retry.SetAlpha(1);
                text_bailed.SetText(Util.GetLocalizedString(347391839));
			}
			else
			{
				image_retry_icon.SetAlpha(0.1f);
				text_retry.SetAlpha(0.1f);
                text_bailed.SetText(Util.GetLocalizedString(1244653317));
			}

            // Share is shown at full alpha only for a win without a bail.
            if (didWin && didNotBail)
			{
				image_share_icon.SetAlpha(1);
				text_share.SetAlpha(1);
			}
			else
			{
				image_share_icon.SetAlpha(0.1f);
				text_share.SetAlpha(0.1f);
			}

			if (GameManager.canGiveLevelRewards)
			{
				Analytics.Screen("Results");
				AnalyticsManager.ReportSession();
                // A missing key reads as -1, so the first results screen ever shown reports a
                // first-run level and sets the key.
                if (PlayerPrefs.GetInt("Analytics.FirstRun",-1) == -1)
                {
                    PlayerPrefs.SetInt("Analytics.FirstRun",1);
                    AnalyticsManager.ReportLevel("FirstRun");
                    AnalyticsManager.FuseLevelEvent("First Run",1);
                }
                else 
                {
        			AnalyticsManager.ReportLevel(GameManager.activeTrickLine.displayName);
        			AnalyticsManager.FuseLevelEvent(GameManager.activeTrickLine.displayName,1);
                }
			}
	
			// Cleared after the analytics block so a bailed run still reports, but the later tally
			// does not grant rewards.
			if (!didNotBail)
			{
				GameManager.canGiveLevelRewards = false;
			}

            int numModSlots = ProgressionManager.instance.GetNumPlayableLocations();
            int numItems = InventoryManager.instance.GetNumberOfItemsForSlot(GameManager.slot_Board);
            // Shows boards owned against 36 per playable location; with 2 locations the total
            // reads 72.
            text_deckCollectionProgress.SetText(Util.GetLocalizedString(1335080473, numItems.ToString("N0"), (36*numModSlots).ToString("N0")));
		}
		else
		{
			ClearResults();
			paidToWin = false;
		}
	}
	
    /// <summary>
    /// Dialog callback that grants a free tune-up. It resets the failure streak, marks the tune-up
    /// free, uses up one incentive and saves, but does not restart the run.
    /// </summary>
    private void DoFreeTuneUp(MUIElement elem)
    {
        GameManager.instance.runsFailedInARow = 0;

        SoundManager.PlayOneShot("Tune_Up_02");
        RPGManager.tuneUps++;
        GameManager.instance.freeTuneUpActive = true;
        RPGManager.freeTuneUpIncentive--;
        
        ChallengeManager.instance.SetScore(1181399324, 1);
        SaveDataInterface.Save();
    }

    /// <summary>
    /// Charges premium currency for a tune-up with bails off, then retries at once through
    /// RetryCallback, which also spends the event's energy.
    /// </summary>
    private void DoDiamondTuneUp(MUIElement elem)
    {
        if (InventoryManager.instance.premiumCurrency >= GameManager.tuningData.Price_ToDiamondTuneUp)
        {
            RPGManager.instance.runsFailedForDiamondTuneUp = 0;
            GameManager.bailsEnabled = false;
            RPGManager.tuneUps++;
            GameManager.instance.diamondTuneUpEnabled = true;
            SoundManager.PlayOneShot("Tally_Gold_02");
            InventoryManager.instance.premiumCurrency -= GameManager.tuningData.Price_ToDiamondTuneUp;
            RetryCallback();
        }
        else 
        {
            DialogGenerator.DoNotEnoughGoldDialog();
        }
    }

    /// <summary>
    /// Declining resets the counter, so the offer waits for another streak of failures.
    /// </summary>
    private void DontDoDiamondTuneUp(MUIElement elem)
    {
        RPGManager.instance.runsFailedForDiamondTuneUp = 0;
    }

    private void GoToDeckShop(MUIElement elem)
    {
        // Flag set before leaving for the main menu.
        GameManager.instance.goStraightToDeckShop = true;
        GameManager.instance.GotoMainMenu();
    }
    private void CloseSuckScreen(MUIElement elem)
    {
        screen_suckLess.SetActive(false);
    }

	/// <summary>
	/// Charges premium currency, then rewrites the run as a clean win. Bails go to zero and the
	/// score is set to one above the target, so a target of 10000 becomes 10001. OnScreenEnabled
	/// then runs again with rewards re-enabled.
	/// </summary>
	private void DoPayToWin(MUIElement elem)
	{
		if (InventoryManager.instance.premiumCurrency >= GameManager.tuningData.Price_ToWin)
		{
			paidToWin = true;
			SoundManager.PlayOneShot("Tally_Cash_02");
			InventoryManager.instance.premiumCurrency -= GameManager.tuningData.Price_ToWin;
			ClearResults();
			GameManager.canGiveLevelRewards = true;
            GameManager.instance.bails = 0;
            GUIHudScreen.instance.bailed = false;
	        GameManager.instance.score = GameManager.activeEvent.score + 1;
	        OnScreenEnabled(true);
		}
		else 
		{
			DialogGenerator.DoNotEnoughGoldDialog();
		}
	}
	
	private void ClearResults()
	{		
		// Rows go back to the pool before the list and the tracking list are emptied.
		for (int ii = 0; ii < headings.Count; ii++)
		{
			Pool.Destroy(headings[ii].gameObject);
		}
		
		list.Clear();
		headings.Clear();
	}
	
	private void OnBtnGameCenterClicked(MUIElement elem)
	{
	}
		
	/// <summary>
	/// Shared by the retry button and the diamond tune-up. It turns animation back on for the next
	/// result and deducts the event's energy before restarting.
	/// </summary>
	private void RetryCallback()
	{
        shouldAnimateResults = true;
		RPGManager.energy -= GameManager.activeEvent.energy;
		GameManager.instance.RestartGame();
	}
	
	private void OnBtnRetryClicked(MUIElement elem)
	{
		RetryCallback();
	}
	
	private void OnBtnExitClicked(MUIElement elem)
	{		
		GameManager.instance.GotoMainMenu();
	}
	    
	private void OnBtnNextClicked(MUIElement elem)
	{
		NextLevelClicked();
	}
	
	private void NextLevelClicked()
	{		
		GameManager.instance.GotoNextLevel();
	}
	
	private void StartDownload(MUIElement elem)
	{
		GeneratedPlugin.DebugLogError("todo: ResultsScreen: start the f'n download then load the next level!");
	}
	
	/// <summary>
	/// Each reward is a run counter times its tuning multiplier times the cash bonus, rounded. For
	/// example, 12 perfect inputs with multiplier 5 and bonus 2 give 120. While animating, each row
	/// waits 0.25 s; rewards are only added when canGiveLevelRewards is set.
	/// </summary>
	private IEnumerator PopulateResults(bool animate)
	{
		if (animate)
		{
			yield return new WaitForSeconds(DELAY_BETWEEN_RESULT_DISPLAY);
		}
		
		bool didWin = GameManager.instance.score >= GameManager.activeEvent.score;
		int baseCashBonus = RPGManager.GetCashBonusValue();
		
		int perfectReward = Mathf.RoundToInt(GameManager.instance.perfectInputs * GameManager.tuningData.Reward_PerfectInputMultiplier * baseCashBonus);
		int cashBonusReward = Mathf.RoundToInt(GameManager.instance.cashInputs * GameManager.tuningData.Reward_CashInputMultiplier * baseCashBonus);
		int combosReward = Mathf.RoundToInt(GameManager.instance.combos * GameManager.tuningData.Reward_ComboInputMultiplier * baseCashBonus);
		int streakReward = Mathf.RoundToInt(GameManager.instance.streak * GameManager.tuningData.Reward_StreakInputMultiplier * baseCashBonus);
		int noMissesReward = 0;
		int perfectRunReward = 0;
		int victoryReward = (didWin) ? GameManager.activeEvent.reward : 0;
		
		// The no-misses reward needs zero misses and is withheld after paying to win.
		if ((GameManager.instance.missedInputs == 0) && (!paidToWin))
		{
			noMissesReward = Mathf.RoundToInt(GameManager.tuningData.Reward_NoMissesMultiplier * baseCashBonus);
		}
			
		// A perfect run needs zero missed, early and good inputs; it also sets a challenge score.
		if ((GameManager.instance.missedInputs == 0) && (GameManager.instance.earlyInputs == 0) && (GameManager.instance.goodInputs == 0))
		{
			ChallengeManager.instance.SetScore(1281314975, 1);

			perfectRunReward = Mathf.RoundToInt(GameManager.tuningData.Reward_PerfectRunMultiplier * baseCashBonus);
		}
		
        // Each row's value uses the same prefix as the cash total text.
        AddHeading(Util.GetLocalizedString(75120069), "}" + perfectReward.ToString("N0"), animate);
		 
		if (animate)
		{
			yield return new WaitForSeconds(DELAY_BETWEEN_RESULT_DISPLAY);
		}

        AddHeading(Util.GetLocalizedString(1016781461), "}" + cashBonusReward.ToString("N0"), animate);     

		if (animate)
		{
			yield return new WaitForSeconds(DELAY_BETWEEN_RESULT_DISPLAY);
		}

        AddHeading(Util.GetLocalizedString(1651234512), "}" + combosReward.ToString("N0"), animate);     

		if (animate)
		{
			yield return new WaitForSeconds(DELAY_BETWEEN_RESULT_DISPLAY);
		}

        AddHeading(Util.GetLocalizedString(1926603279), "}" + streakReward.ToString("N0"), animate);     

		if (animate)
		{
			yield return new WaitForSeconds(DELAY_BETWEEN_RESULT_DISPLAY);
		}

        AddHeading(Util.GetLocalizedString(154517854), "}" + noMissesReward.ToString("N0"), animate);
		
		if (animate)
		{
			yield return new WaitForSeconds(DELAY_BETWEEN_RESULT_DISPLAY);
		}
		
        AddHeading(Util.GetLocalizedString(1424162183), "}" + perfectRunReward.ToString("N0"), animate);     

		if (animate)
		{
			yield return new WaitForSeconds(DELAY_BETWEEN_RESULT_DISPLAY);
		}
		
        // The absolute value is shown, so a negative reward appears without its sign.
        AddHeading(Util.GetLocalizedString(1197948210), "}" + Mathf.Abs(victoryReward).ToString("N0"), animate);     

		if (animate)
		{
			yield return new WaitForSeconds(DELAY_BETWEEN_RESULT_DISPLAY);
		}
		
		SoundManager.PlayOneShot("Tally_Cash_01");
		screen_totals.SetActive(true);
		
		if (animate)
		{
			// Two frames pass after the totals panel appears, before rewards are applied.
			yield return 0;
			yield return 0;
		}

		if (ProgressionManager.instance.IsRuleComplete(2068255800))
		{
			ReviewManager.AskForReview(48);
		}

        // The event is completed as a win or loss before any rewards are added.
        ProgressionManager.instance.CompleteEvent(didWin);
		
		// Grants every row's amount. The whole grant, the save and the flag reset below run in one
		// step with no yield between them, so a tap-to-skip rerun cannot grant twice.
		if (GameManager.canGiveLevelRewards)
		{		
            GameManager.instance.AddCash(perfectReward);
            GameManager.instance.AddCash(cashBonusReward);
            GameManager.instance.AddCash(combosReward);
            GameManager.instance.AddCash(streakReward);
            GameManager.instance.AddCash(noMissesReward);
            GameManager.instance.AddCash(perfectRunReward);

            // The victory reward goes to cash or gold, as the event entry says.
            if (GameManager.activeEvent.entry.rewardIsBaseCurrency)
            {
                GameManager.instance.AddCash(victoryReward);
            }
            else 
            {
                GameManager.instance.AddGold(victoryReward);
            }
			
    		// Extra gold is given only on a non-global weekly ladder that allows it, and only for
    		// a score at or above the global score.
    		if (GameManager.activeEventCategory == EventCategory.WeeklyLadder)
            {
                if (!GameManager.isWeeklyLadderGlobal)
                {
                    if (GameManager.canGiveWeeklyLadderReward)
                    {
                        if (GameManager.instance.score >= GameManager.globalScore)
                        {
                            GameManager.instance.AddGold(GameManager.activeWeeklyLadderGoldReward);
                       }
                    }
                }
            }

			RPGManager.xp += RPGManager.GetXPBonusValue();
			// The multiplier is applied to the player's whole cash total after the grant.
			GameManager.instance.cash = Mathf.RoundToInt(GameManager.instance.cash * RPGManager.cashMultiplier);
        }
		
		// Undoes the multiplier to find the pre-bonus cash. For example, 1500 with multiplier 1.5
		// gives 1000, so the bonus shown is 500. This also runs when nothing was granted.
		float originalCash = Mathf.RoundToInt(GameManager.instance.cash / RPGManager.cashMultiplier);
		
		float bonusCashValue = GameManager.instance.cash - originalCash;
		
		string cashTxt = string.Empty;
        
		// Gold is shown in front of cash only when there is some.
		if (GameManager.instance.gold > 0)
		{
			cashTxt = cashTxt + "<#F0CC22>{" + GameManager.instance.gold.ToString("N0") + "<#>  ";
		}
		
		cashTxt = cashTxt + "}" + GameManager.instance.cash.ToString("N0");

        text_cash.SetText(cashTxt);
		text_bonusCash.SetText(Util.GetLocalizedString(1730964820, bonusCashValue.ToString("N0")));
		
		GameManager.instance.CollectRewards();
        SaveDataInterface.Save();
		// Cleared after saving so later showings grant nothing.
		GameManager.canGiveLevelRewards = false;

        // reset results parameters to default
        shouldAnimateResults = false;
		populatingResults = false;

		if (animate)
		{
			yield return new WaitForSeconds(0.75f);
		}
		
		screen_buttons.SetActive(true);
        GUIManager.instance.ClearBackStack();
        GUIPersistentScreen.instance.UpdateBackButton();
        GUIPersistentScreen.instance.SetEnabled(true);
		
		// After a loss or bail, once a tutorial loss dialog is complete, both failure counters go
		// up and at most one offer is made. A free tune-up needs incentives left and at least 2
		// failures in a row. Otherwise the diamond tune-up needs more than 5, and exactly 3 opens
		// the suck-less panel. Before that tutorial is complete, pay-to-win can be offered
		// instead.
		if ((!didWin) || (GameManager.instance.bails > 0))
		{
            if (ProgressionManager.instance.IsLocation1_Tourney1LossDialog_Complete())
            {
                GameManager.instance.runsFailedInARow++;
                RPGManager.instance.runsFailedForDiamondTuneUp++;

                if ((RPGManager.freeTuneUpIncentive > 0) && (GameManager.instance.runsFailedInARow > 1))
                {
                    DialogGenerator.DoDialog(2051559926, null, new MUICallback(DoFreeTuneUp));
                }
                else if (RPGManager.instance.runsFailedForDiamondTuneUp > 5)
                {
                    DialogGenerator.DoDialog(1658863650, null, new MUICallback(DoDiamondTuneUp), new MUICallback(DontDoDiamondTuneUp), GameManager.tuningData.Price_ToDiamondTuneUp.ToString("N0"));
                }
                else if (RPGManager.instance.runsFailedForDiamondTuneUp == 3)
                {
                    screen_suckLess.SetActive(true);
                }
            }
            else if (allowPaidToWin && (GameManager.activeEventCategory != default(EventCategory) && GameManager.activeEventCategory != EventCategory.Daily))
			{
				DialogGenerator.DoDialog(1089938573, null, new MUICallback(DoPayToWin));
			}            
		}

		yield return new WaitForSeconds(0.5f);

        // Review prompt after an animated win, once a ladder win rule is complete.
        if (animate && didWin && ProgressionManager.instance.IsLocation1_Ladder1WinComplete())
        {
            ReviewManager.AskForReview(48);
        }
	}
	
	private Transform AddHeading(string heading, string details, bool animate)
	{
		return AddEntry(headingPrefab, heading, details, animate);
	}
	
	private Transform AddSubHeading(string heading, string details, bool animate)
	{
		return AddEntry(subHeadingPrefab, heading, details, animate);
	}
	
	/// <summary>
	/// Returns null with no prefab. Otherwise it takes a pooled copy at the prefab's pose, fills
	/// its placeholders, and appends it to the list, scrolled. It is tracked in headings for
	/// ClearResults.
	/// </summary>
	private Transform AddEntry(Transform prefab, string heading, string details, bool animate)
	{
		if (prefab == null)
		{
			return null;
		}
		
		if (animate)
		{
			SoundManager.PlayOneShot("Input_Sweet_01");
		}

		Transform newChild = (Pool.Instantiate(prefab, prefab.position, prefab.rotation));
		SetHeadingAndDetails(newChild, heading, details);
		list.AddListElement(newChild.gameObject);
		list.ScrollList(false);
		headings.Add(newChild);
		return newChild;
	}
		
	private void SetHeadingAndDetails(Transform t, string heading, string details)
	{
		// The keys name placeholders that Util.DoReplacements fills in the row prefab.
		Dictionary<string, object> replacementData = new Dictionary<string, object>();
		replacementData["heading"] = heading;
		replacementData["details"] = details;
		Util.DoReplacements(t, replacementData);
	}	

	private void SetDetails(Transform t, string details)
	{
		Dictionary<string, object> replacementData = new Dictionary<string, object>();
		replacementData["details"] = details;
		Util.DoReplacements(t, replacementData);
	}
}
