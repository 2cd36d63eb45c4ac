using System.Collections.Generic;
using UnityEngine;

/*
================
GUIHudScreen
The HUD of a run. SetupInputs makes an ActiveInputData for each input of GameManager's active trick
line; during gameplay Update moves the run's clock and judges the player's taps (GameInputManager)
against each input's windows: early, good or perfect inside the window, bad outside any window,
missed when its window passes untouched. Each judged input adds its share of the event's perfect score to
GameManager; enough bad or missed inputs bail the run. The run ends (GameManager.RunComplete) at a
bail or once every input is done.
================
*/
public class GUIHudScreen : GUIScreenBase
{
	public MUIImage image_opponent;
	public BitmapTextRenderer text_score;
	public MUIButton button_autoplay;
	public TrailRenderer boardTrail;

	public bool AutoPlay = false;
	public bool bailed = false;
	public bool bailedDueToBadClick = false;
	public bool isDoingStandardTutorial = false;
	public bool isDoingOptionalTutorial = false;
	public bool isDoingLongTutorial = false;
	public bool isDoingComboTutorial = false;
	public bool isDoingCashTutorial = false;
	public bool isDoingBailTutorial = false;

	internal List<ActiveInputData> activeInputs = new List<ActiveInputData>();
	internal float runTime = 0.0f;
	private float pointsPerInput = 0.0f;
	private bool runEnded = false;

	public static GUIHudScreen instance
	{
		get { return DisabledSingleton<GUIHudScreen>.instance; }
	}

	#region input kinds

	public static bool IsValidUserInput(TrickInputType type)
	{
		switch (type)
		{
			case TrickInputType.Standard:
			case TrickInputType.Standard_Optional:
			case TrickInputType.Bonus_Cash:
			case TrickInputType.Bonus_Random:
			case TrickInputType.Long_Hold:
			case TrickInputType.Rapid_Tap:
			case TrickInputType.Directional_Swipe:
			case TrickInputType.DisableBails:
				return true;
			default:
				return false;
		}
	}

	public static bool IsHoldInput(TrickInputType type)
	{
		return type == TrickInputType.Long_Hold;
	}

	public static bool IsTapInput(TrickInputType type)
	{
		return IsValidUserInput(type) && !IsHoldInput(type) && type != TrickInputType.Directional_Swipe;
	}

	// Inputs whose reward depends on how well they are timed.
	public static bool IsVariableRewardInput(TrickInputType type)
	{
		return IsValidUserInput(type) && type != TrickInputType.Rapid_Tap;
	}

	#endregion

	public override void OnScreenEnabled(bool enabled)
	{
		if (button_autoplay != null)
			button_autoplay.SetClickCallback(AutoPlayClicked);
		if (AndroidBackButtonManager.instance != null)
			AndroidBackButtonManager.instance.PauseCallback = enabled ? new AndroidBackButtonManager.PauseGame(PauseRun) : null;
	}

	// The device's back button pauses a run in gameplay.
	bool PauseRun()
	{
		if (!GameManager.instance.IsGameplay())
			return false;
		GameManager.instance.PauseGame();
		return true;
	}

	public void AutoPlayClicked(MUIElement element)
	{
		AutoPlay = !AutoPlay;
	}

	public void SetScore(int score)
	{
		if (text_score != null)
			text_score.SetText(score.ToString("N0"));
	}

	public void ToggleBoardTrailRenderer(bool on)
	{
		if (boardTrail != null)
			boardTrail.enabled = on;
	}

	public void Reset()
	{
		activeInputs.Clear();
		runTime = 0.0f;
		runEnded = false;
		bailed = false;
		bailedDueToBadClick = false;
		SetScore(0);
	}

	/*
	================
	SetupInputs
	One ActiveInputData for each of the active trick line's inputs that the player plays.
	================
	*/
	public void SetupInputs()
	{
		Reset();
		TrickLine line = GameManager.activeTrickLine;
		if (line == null)
			return;

		foreach (TrickLineInputData input in line.inputs)
		{
			if (input.trickInput == null)
				input.trickInput = JsonManager.GetItem<TrickInput>(input.input);
			if (input.trickInput == null || !IsValidUserInput(input.trickInput.inputType))
				continue;

			input.dir = input.trickInput.direction == TrickInputDirection.Random_Direction ? (TrickInputDirection)Random.Range(1, 5) : input.trickInput.direction;
			activeInputs.Add(new ActiveInputData(input.trickInput.prefab == null ? null : AssetManager.GetAsset<Transform>(input.trickInput.prefab, false), input));
		}

		// A run teaches each kind of input in its line until that kind's tutorial rule is complete;
		// the standard kind is taught by the first tutorial.
		ProgressionManager progression = ProgressionManager.instance;
		isDoingStandardTutorial = HasInput(TrickInputType.Standard) && !progression.IsTutorial1AComplete();
		isDoingCashTutorial = HasInput(TrickInputType.Bonus_Cash) && !progression.IsCashInputTutorialComplete();
		isDoingLongTutorial = HasInput(TrickInputType.Long_Hold) && !progression.IsLongInputTutorialComplete();
		isDoingComboTutorial = HasInput(TrickInputType.Rapid_Tap) && !progression.IsComboInputTutorialComplete();
		isDoingBailTutorial = HasInput(TrickInputType.DisableBails) && !progression.IsBailTutorialComplete();
		isDoingOptionalTutorial = HasInput(TrickInputType.Standard_Optional) && !progression.IsOptionalInputTutorialComplete();

		// The event's maximum is every input perfect, shortened by Tuning_ScoreVariance.
		float maxScore = GameManager.activeEvent != null ? GameManager.activeEvent.maxScore / GameManager.tuningData.Tuning_ScoreVariance : 0.0f;
		pointsPerInput = activeInputs.Count == 0 ? 0.0f : maxScore / activeInputs.Count;
	}

	bool HasInput(TrickInputType type)
	{
		return activeInputs.Exists(input => input.inputData.trickInput.inputType == type);
	}

	void Update()
	{
		if (bailed || runEnded || !GameManager.instance.IsGameplay())
			return;

		runTime += Time.deltaTime;
		bool tapped = GameInputManager.instance != null && GameInputManager.instance.IsInput(GameInputFlags.Tap_Down);
		bool judgedTap = false;

		foreach (ActiveInputData input in activeInputs)
		{
			if (input.isDone)
				continue;

			if ((tapped || AutoPlay) && !judgedTap && input.IsGoodInput(runTime))
			{
				Judge(input, runTime);
				judgedTap = true;
			}
			else if (runTime > input.endTime)
			{
				input.isDone = true;
				GameManager.instance.missedInputs++;
				GameManager.instance.streak = 0;
				CountBad(false);
			}
		}

		if (tapped && !judgedTap)
		{
			GameManager.instance.badInputs++;
			CountBad(true);
		}

		if (bailed || activeInputs.TrueForAll(input => input.isDone))
		{
			runEnded = true;
			GameManager.instance.RunComplete();
		}
	}

	/*
	================
	Judge
	Early inputs earn the early penalty, good ones grow from Input_AnalogScoreStartPct to all of the
	points across the good window, perfect ones earn everything and the perfect multiplier.
	================
	*/
	private void Judge(ActiveInputData input, float inputTime)
	{
		TuningData tuning = GameManager.tuningData;
		GameManager gm = GameManager.instance;
		input.isDone = true;
		float quality;

		if (IsVariableRewardInput(input.inputData.trickInput.inputType) && inputTime < input.variableTime_Early)
		{
			quality = tuning.Input_AnalogScoreStartPct * tuning.Input_EarlyInputPenalty;
			gm.earlyInputs++;
			gm.streak = 0;
		}
		else if (IsVariableRewardInput(input.inputData.trickInput.inputType) && inputTime < input.variableTime_Good)
		{
			float t = Mathf.InverseLerp(input.variableTime_Early, input.variableTime_Good, inputTime);
			quality = Mathf.Lerp(tuning.Input_AnalogScoreStartPct, 1.0f, t);
			gm.goodInputs++;
			gm.streak = 0;
		}
		else
		{
			quality = tuning.Reward_PerfectInputMultiplier;
			gm.perfectInputs++;
			gm.streak++;
		}

		if (input.inputData.trickInput.inputType == TrickInputType.Bonus_Cash)
		{
			gm.cashInputs++;
			quality *= tuning.Reward_CashInputMultiplier;
		}

		gm.AddScore(pointsPerInput * quality);
	}

	private void CountBad(bool badClick)
	{
		if (isDoingBailTutorial || GameManager.instance.badInputs + GameManager.instance.missedInputs < GameManager.tuningData.Input_NumBadInputsBeforeBail)
			return;

		bailed = true;
		bailedDueToBadClick = badClick;
		GameManager.instance.bails++;
	}
}
