using UnityEngine;
using Xunit;

public class RunTests
{
	// From the menu of a player past the tutorials: the event is chosen and started, the warm-up
	// is tapped away, and the run plays.
	static GUIHudScreen StartRun(string eventName)
	{
		TestData.Boot();
		foreach (int tutorialRule in new[] { 539672958, 856264343, 127277774 })
			ProgressionManager.instance.CompleteRule(tutorialRule);
		for (RPGStatType stat = 0; stat < RPGStatType.NUM_STATS; stat++)
			RPGManager.AddStat(stat, 100f - RPGManager.GetStat(stat));
		GameManager.activeEvent = new EventInfo(JsonManager.GetItem<TrickEventEntry>(Util.ReferenceToUint(eventName)));
		GameManager.instance.StartGame();

		RunUntil(() => Object.FindObjectOfType(typeof(GUIWarmupScreen)) != null);
		TestData.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		RunUntil(() => GameManager.instance.IsGameplay());
		return GUIHudScreen.instance;
	}

	static void RunUntil(System.Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
			GameHost.RunFrames(1);
		Assert.True(done());
	}

	static void RunUntil(GUIHudScreen hud, float runTime)
	{
		RunUntil(() => hud.runTime >= runTime - 0.02f);
	}

	static void Tap()
	{
		Input.SetMouseButton(0, true);
		GameHost.RunFrames(1);
		Input.SetMouseButton(0, false);
		GameHost.RunFrames(1);
	}

	[Fact]
	public void PerfectTapScoresMoreThanAnEarlyOneAndAnUntouchedInputIsMissed()
	{
		GUIHudScreen hud = StartRun("three_taps_event");
		GameManager gm = GameManager.instance;

		RunUntil(hud, 1.9f);
		Tap();
		float perfect = gm.score;
		RunUntil(hud, 3.4f);
		Tap();
		float early = gm.score - perfect;
		RunUntil(() => !gm.IsGameplay());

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
		for (int i = 0; i < GameManager.tuningData.Input_NumBadInputsBeforeBail; i++)
		{
			Assert.False(hud.bailed);
			Tap();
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
		float pausedAt = hud.runTime;
		GameHost.RunFrames(10);
		Assert.Equal(pausedAt, hud.runTime);

		TestData.Click(GUIPauseScreen.instance.button_resume);
		Assert.True(GameManager.instance.IsGameplay());
		RunUntil(hud, pausedAt + 0.5f);
		Assert.False(GUIPauseScreen.instance.gameObject.activeSelf);
	}

	[Fact]
	public void WinningRunEndsInTheResultsAndItsRewardsReachTheInventoryAndXP()
	{
		GUIHudScreen hud = StartRun("three_taps_event");
		int cash = InventoryManager.instance.baseCurrency;
		int xp = RPGManager.xp;
		hud.AutoPlay = true;

		RunUntil(() => Object.FindObjectOfType(typeof(GUIResultsScreen)) != null);
		Assert.True(GameManager.instance.score >= GameManager.activeEvent.score);
		Assert.Equal(3, GameManager.instance.perfectInputs);
		TestData.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		RunUntil(() => InventoryManager.instance.baseCurrency > cash);
		Assert.True(RPGManager.xp > xp);
	}

	[Fact]
	public void RunThatPassesALevelReachesItsResultsAndPays()
	{
		GUIHudScreen hud = StartRun("three_taps_event");
		RPGManager.xp = RPGManager.ConvertLevelToXP(2) - 1;
		int cash = InventoryManager.instance.baseCurrency;
		hud.AutoPlay = true;

		RunUntil(() => Object.FindObjectOfType(typeof(GUIResultsScreen)) != null);
		TestData.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		RunUntil(() => InventoryManager.instance.baseCurrency > cash);
		Assert.True(RPGManager.level >= 2);
		Assert.True(RPGManager.hasJustLeveledUp);
	}
}
