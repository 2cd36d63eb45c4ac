/*
 * Plays a new player's first runs through the tutorials by clicking the UI. PlayThroughWarmup
 * waits for the warm-up, clicks continue while a tutorial panel shows, taps the centre if the
 * warm-up is still up and waits for gameplay. TapEveryInput then taps each HUD input in list
 * order. Progress is checked through ProgressionManager and again after rebooting the same folder.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// The warm-up of a tutorial shows its panel, whose continue button leads into the run.
	static GUIHudScreen PlayThroughWarmup()
	{
		TestData.RunUntil(() => Object.FindObjectOfType(typeof(GUIWarmupScreen)) != null);
		GUIWarmupScreen warmup = GUIWarmupScreen.instance;
		// Each continue click may bring up the next panel, so the loop clicks until the panel or
		// the warm-up is gone.
		while (warmup.gameObject.activeSelf && warmup.screen_tutorial.activeSelf)
			TestData.Click(warmup.button_continue);
		if (warmup.gameObject.activeSelf)
			TestData.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		TestData.RunUntil(() => GameManager.instance.IsGameplay());
		return GUIHudScreen.instance;
	}

	// Taps each input of the run late in its good window.
	static void TapEveryInput(GUIHudScreen hud)
	{
		foreach (ActiveInputData input in hud.activeInputs)
		{
			// Waiting on runTime, which moves only as frames run, keeps each tap after the
			// previous input's.
			TestData.RunUntil(() => hud.runTime >= input.endTime - 0.05f);
			TestData.Tap();
		}
		TestData.RunUntil(() => !GameManager.instance.IsGameplay());
	}

	[Fact]
	public void FirstRunPlaysBothTutorialsAndReachesTheLandingScreen()
	{
		string folder = TestData.NewFolder();
		TestData.Boot(folder);
		TestData.Click(GUICharacterScreen.instance.button_play);
		TestData.ClickDialog("ok_button");

		TestData.RunUntil(() => Object.FindObjectOfType(typeof(GUIWarmupScreen)) != null);
		Assert.True(GUIHudScreen.instance.isDoingStandardTutorial);
		Assert.True(GUIWarmupScreen.instance.screen_tutorial_standard.activeSelf);
		GUIHudScreen hud = PlayThroughWarmup();
		TapEveryInput(hud);
		// Tapping every input leaves no missed or bad inputs, and that completes tutorial 1.
		Assert.Equal(0, GameManager.instance.missedInputs + GameManager.instance.badInputs);
		Assert.True(ProgressionManager.instance.IsTutorial1Complete());

		TestData.ClickDialog("ok_button");
		hud = PlayThroughWarmup();
		Assert.False(hud.isDoingStandardTutorial);
		// The second run is the event with this ID and not the standard tutorial.
		Assert.Equal(2037921946, GameManager.activeEvent.entry.id);
		TapEveryInput(hud);
		TestData.RunUntil(() => GUIResultsScreen.instance.gameObject.activeSelf);
		Assert.True(ProgressionManager.instance.IsTutorial2Complete());

		TestData.RunUntil(() => GUIResultsScreen.instance.button_next.gameObject.activeInHierarchy);
		TestData.Click(GUIResultsScreen.instance.button_next);
		TestData.RunUntil(() => GameManager.instance.IsMenu());
		TestData.Click(GUIPersistentScreen.instance.button_back);
		Assert.True(GUILandingScreen.instance.gameObject.activeSelf);

		// A reboot of the same folder opens on the landing screen, so the finished tutorials were
		// stored.
		TestData.Boot(folder);
		Assert.True(GUILandingScreen.instance.gameObject.activeSelf);
	}

	[Fact]
	public void BailingInATutorialOffersARetryThatPlaysItAgain()
	{
		TestData.Boot();
		TestData.Click(GUICharacterScreen.instance.button_play);
		TestData.ClickDialog("ok_button");
		GUIHudScreen hud = PlayThroughWarmup();
		// Taps right after the warm-up fall outside any window and bail the run.
		for (int i = 0; i < GameManager.tuningData.Input_NumBadInputsBeforeBail; i++)
			TestData.Tap();
		Assert.True(hud.bailed);

		// OK on the bail dialog retries the run: the same event starts again and tutorial 1 stays
		// incomplete.
		TestData.ClickDialog("ok_button");
		TestData.RunUntil(() => GUIWarmupScreen.instance.gameObject.activeSelf);
		Assert.Equal(376905588, GameManager.activeEvent.entry.id);
		Assert.False(ProgressionManager.instance.IsTutorial1Complete());
		hud = PlayThroughWarmup();
		Assert.False(hud.bailed);
	}
}
