using UnityEngine;
using Xunit;

public class RunTests
{
	// Does GameManager's part each frame: GameManager.Update hands the frame's touches to
	// GameInputManager before the HUD judges them.
	class FrameInput : MonoBehaviour
	{
		void Update() { GameInputManager.instance.DoUpdate(); }
	}

	static GUIHudScreen StartRun()
	{
		GameHost.Start(TestData.NewFolder());
		GameHost.RunFrames(10);
		GameObject managers = new GameObject("Game Manager");
		managers.AddComponent<GameManager>().enabled = false;
		managers.AddComponent<GameInputManager>();
		managers.AddComponent<FrameInput>();
		GameObject ui = new GameObject("In Game UI", typeof(ParentOfDisabled));
		GameObject hud = new GameObject("HUD");
		hud.SetActive(false);
		hud.transform.parent = ui.transform;
		hud.AddComponent<GUIHudScreen>();

		for (RPGStatType stat = 0; stat < RPGStatType.NUM_STATS; stat++)
			RPGManager.AddStat(stat, 100f - RPGManager.GetStat(stat));
		GameManager.activeEvent = new EventInfo(JsonManager.GetItem<TrickEventEntry>(Util.ReferenceToUint("three_taps_event")));
		GameManager.activeTrickLine = JsonManager.GetItem<TrickLine>(Util.ReferenceToUint("three_taps"));
		GUIHudScreen.instance.SetEnabled(true);
		GUIHudScreen.instance.SetupInputs();
		return GUIHudScreen.instance;
	}

	static void RunUntil(GUIHudScreen hud, float runTime)
	{
		while (hud.runTime < runTime - 0.02f)
			GameHost.RunFrames(1);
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
		GUIHudScreen hud = StartRun();
		GameManager gm = GameManager.instance;

		RunUntil(hud, 1.9f);
		Tap();
		float perfect = gm.score;
		RunUntil(hud, 3.4f);
		Tap();
		float early = gm.score - perfect;
		RunUntil(hud, 6.5f);

		Assert.Equal(1, gm.perfectInputs);
		Assert.Equal(1, gm.earlyInputs);
		Assert.True(perfect > early && early > 0f);
		Assert.Equal(1, gm.missedInputs);
		Assert.False(hud.bailed);
	}

	[Fact]
	public void EnoughTapsOutsideAnyWindowBailTheRun()
	{
		GUIHudScreen hud = StartRun();
		for (int i = 0; i < GameManager.tuningData.Input_NumBadInputsBeforeBail; i++)
		{
			Assert.False(hud.bailed);
			Tap();
		}

		Assert.True(hud.bailed);
		Assert.True(hud.bailedDueToBadClick);
		Assert.Equal(0f, GameManager.instance.score);
	}
}
