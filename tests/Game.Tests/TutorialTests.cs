using UnityEngine;
using Xunit;

public class TutorialTests
{
	static void RunUntil(System.Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done(); i++)
			GameHost.RunFrames(1);
		Assert.True(done());
	}

	static void Tap()
	{
		Input.SetMouseButton(0, true);
		GameHost.RunFrames(1);
		Input.SetMouseButton(0, false);
		GameHost.RunFrames(1);
	}

	static void ClickDialogOK()
	{
		RunUntil(() => DialogManager.instance.IsDialogActive());
		TestData.Click(DialogManager.instance.activeDialog.transform.Find("ok_button"));
	}

	// The warm-up of a tutorial shows its panel, whose continue button leads into the run.
	static GUIHudScreen PlayThroughWarmup()
	{
		RunUntil(() => Object.FindObjectOfType(typeof(GUIWarmupScreen)) != null);
		GUIWarmupScreen warmup = GUIWarmupScreen.instance;
		while (warmup.gameObject.activeSelf && warmup.screen_tutorial.activeSelf)
			TestData.Click(warmup.button_continue);
		if (warmup.gameObject.activeSelf)
			TestData.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		RunUntil(() => GameManager.instance.IsGameplay());
		return GUIHudScreen.instance;
	}

	// Taps each input of the run late in its good window.
	static void TapEveryInput(GUIHudScreen hud)
	{
		foreach (ActiveInputData input in hud.activeInputs)
		{
			RunUntil(() => hud.runTime >= input.endTime - 0.05f);
			Tap();
		}
		RunUntil(() => !GameManager.instance.IsGameplay());
	}

	[Fact]
	public void FirstRunPlaysBothTutorialsAndReachesTheLandingScreen()
	{
		string folder = TestData.NewFolder();
		TestData.Boot(folder);
		TestData.Click(GUICharacterScreen.instance.button_play);
		ClickDialogOK();

		RunUntil(() => Object.FindObjectOfType(typeof(GUIWarmupScreen)) != null);
		Assert.True(GUIHudScreen.instance.isDoingStandardTutorial);
		Assert.True(GUIWarmupScreen.instance.screen_tutorial_standard.activeSelf);
		GUIHudScreen hud = PlayThroughWarmup();
		TapEveryInput(hud);
		Assert.Equal(0, GameManager.instance.missedInputs + GameManager.instance.badInputs);
		Assert.True(ProgressionManager.instance.IsTutorial1Complete());

		ClickDialogOK();
		hud = PlayThroughWarmup();
		Assert.False(hud.isDoingStandardTutorial);
		Assert.Equal(2037921946, GameManager.activeEvent.entry.id);
		TapEveryInput(hud);
		RunUntil(() => GUIResultsScreen.instance.gameObject.activeSelf);
		Assert.True(ProgressionManager.instance.IsTutorial2Complete());

		RunUntil(() => GUIResultsScreen.instance.button_next.gameObject.activeInHierarchy);
		TestData.Click(GUIResultsScreen.instance.button_next);
		RunUntil(() => GameManager.instance.IsMenu());
		TestData.Click(GUIPersistentScreen.instance.button_back);
		Assert.True(GUILandingScreen.instance.gameObject.activeSelf);

		TestData.Boot(folder);
		Assert.True(GUILandingScreen.instance.gameObject.activeSelf);
	}

	[Fact]
	public void BailingInATutorialOffersARetryThatPlaysItAgain()
	{
		TestData.Boot();
		TestData.Click(GUICharacterScreen.instance.button_play);
		ClickDialogOK();
		GUIHudScreen hud = PlayThroughWarmup();
		for (int i = 0; i < GameManager.tuningData.Input_NumBadInputsBeforeBail; i++)
			Tap();
		Assert.True(hud.bailed);

		ClickDialogOK();
		RunUntil(() => GUIWarmupScreen.instance.gameObject.activeSelf);
		Assert.Equal(376905588, GameManager.activeEvent.entry.id);
		Assert.False(ProgressionManager.instance.IsTutorial1Complete());
		hud = PlayThroughWarmup();
		Assert.False(hud.bailed);
	}
}
