/*
 * Plays timed runs of three_taps_event and checks scoring, bailing, pausing, rewards and levelling
 * up. StartRun boots a fresh player, completes the tutorial rules and raises every stat to 100. It
 * then sets the event, starts the game, taps the warm-up away and waits for gameplay. Timing
 * follows the HUD's runTime, which advances only as GameHost runs frames. Taps go through
 * TestData.Tap at the mouse's current position.
 */
using UnityEngine;
using Xunit;

public class RunTests
{
	// From the menu of a player past the tutorials: the event is chosen and started, the warm-up
	// is tapped away, and the run plays.
	static GUIHudScreen StartRun(string eventName)
	{
		TestData.Boot();
		// These are three of the four rules BootPastTutorials completes, here without saving or
		// rebooting.
		foreach (int tutorialRule in new[] { 539672958, 856264343, 127277774 })
			ProgressionManager.instance.CompleteRule(tutorialRule);
		// The amount added is 100 minus the current value, for example 63 for a stat at 37, which
		// brings each stat to 100. The loop covers every enum value below NUM_STATS.
		for (RPGStatType stat = 0; stat < RPGStatType.NUM_STATS; stat++)
			RPGManager.AddStat(stat, 100f - RPGManager.GetStat(stat));
		GameManager.activeEvent = new EventInfo(JsonManager.GetItem<TrickEventEntry>(Util.ReferenceToUint(eventName)));
		GameManager.instance.StartGame();

		TestData.RunUntil(() => Object.FindObjectOfType(typeof(GUIWarmupScreen)) != null);
		// A tap at the screen's centre dismisses the warm-up.
		TestData.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		TestData.RunUntil(() => GameManager.instance.IsGameplay());
		return GUIHudScreen.instance;
	}

	static void RunUntil(GUIHudScreen hud, float runTime)
	{
		// runTime grows in frame steps, so the wait may end up to 0.02 s early rather than late;
		// for 1.9 it stops once runTime reaches 1.88.
		TestData.RunUntil(() => hud.runTime >= runTime - 0.02f);
	}

	[Fact]
	public void PerfectTapScoresMoreThanAnEarlyOneAndAnUntouchedInputIsMissed()
	{
		GUIHudScreen hud = StartRun("three_taps_event");
		GameManager gm = GameManager.instance;

		// The first tap lands at 1.9 s and the second at 3.4 s, and the third input is never
		// tapped, giving one perfect, one early and one missed input. early is what the second tap
		// added to the score.
		RunUntil(hud, 1.9f);
		TestData.Tap();
		float perfect = gm.score;
		RunUntil(hud, 3.4f);
		TestData.Tap();
		float early = gm.score - perfect;
		TestData.RunUntil(() => !gm.IsGameplay());

		Assert.Equal(1, gm.perfectInputs);
		Assert.Equal(1, gm.earlyInputs);
		Assert.True(perfect > early && early > 0f);
		Assert.Equal(1, gm.missedInputs);
		Assert.False(hud.bailed);
	}

	[Fact]
	public void EnoughTapsOutsideAnyWindowBailTheRun()
	{
		GUIHudScreen hud = StartRun("three_taps_event");
		// Taps sent right after the run starts fall outside every window. The check before each
		// tap shows the bail comes only with the last one; with a limit of 3, the third tap bails.
		for (int i = 0; i < GameManager.tuningData.Input_NumBadInputsBeforeBail; i++)
		{
			Assert.False(hud.bailed);
			TestData.Tap();
		}

		Assert.True(hud.bailed);
		Assert.True(hud.bailedDueToBadClick);
		Assert.Equal(0f, GameManager.instance.score);
		Assert.False(GameManager.instance.IsGameplay());
	}

	[Fact]
	public void EscapeDuringGameplayPausesAndResumeContinuesTheRun()
	{
		GUIHudScreen hud = StartRun("three_taps_event");
		RunUntil(hud, 1.0f);

		TestData.Press(KeyCode.Escape);
		Assert.True(GameManager.instance.IsPaused());
		Assert.True(GUIPauseScreen.instance.gameObject.activeSelf);
		// Pausing lets the device sleep again and resuming sets NeverSleep, and runTime holds
		// still over 10 paused frames.
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
		float pausedAt = hud.runTime;
		GameHost.RunFrames(10);
		Assert.Equal(pausedAt, hud.runTime);

		TestData.Click(GUIPauseScreen.instance.button_resume);
		Assert.True(GameManager.instance.IsGameplay());
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		RunUntil(hud, pausedAt + 0.5f);
		Assert.False(GUIPauseScreen.instance.gameObject.activeSelf);
	}

	[Fact]
	public void WinningRunEndsInTheResultsAndItsRewardsReachTheInventoryAndXP()
	{
		GUIHudScreen hud = StartRun("three_taps_event");
		int cash = InventoryManager.instance.baseCurrency;
		int xp = RPGManager.xp;
		// AutoPlay taps every input, so all three count as perfect and the score reaches the
		// event's target.
		hud.AutoPlay = true;

		TestData.RunUntil(() => Object.FindObjectOfType(typeof(GUIResultsScreen)) != null);
		Assert.True(GameManager.instance.score >= GameManager.activeEvent.score);
		Assert.Equal(3, GameManager.instance.perfectInputs);
		// A tap on the results screen moves on, and the cash reward is waited for over frames
		// rather than read at once.
		TestData.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		TestData.RunUntil(() => InventoryManager.instance.baseCurrency > cash);
		Assert.True(RPGManager.xp > xp);
	}

	[Fact]
	public void RunThatPassesALevelReachesItsResultsAndPays()
	{
		GUIHudScreen hud = StartRun("three_taps_event");
		// XP is set one below level 2's threshold after StartRun, so any XP the run pays crosses
		// it.
		RPGManager.xp = RPGManager.ConvertLevelToXP(2) - 1;
		int cash = InventoryManager.instance.baseCurrency;
		hud.AutoPlay = true;

		TestData.RunUntil(() => Object.FindObjectOfType(typeof(GUIResultsScreen)) != null);
		TestData.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		TestData.RunUntil(() => InventoryManager.instance.baseCurrency > cash);
		Assert.True(RPGManager.level >= 2);
		Assert.True(RPGManager.hasJustLeveledUp);
	}
}
