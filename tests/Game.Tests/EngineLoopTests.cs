using UnityEngine;
using Xunit;

public class EngineLoopTests
{
	[Fact]
	public void HostStartRunsThePreloaderSceneThroughTheFrameLoop()
	{
		GameHost.Start(TestData.NewFolder());
		Preloader preloader = Preloader.instance;
		Assert.True(preloader.firstSplash.gameObject.activeSelf);

		GameHost.RunFrames(10);

		// Start made the remote sync manager (Awake, Start), whose download coroutine has given up
		// on the empty address; Update faded the splash out and loaded the next scene.
		Assert.Equal(RemoteSyncManagerState.Error, RemoteSyncManager.instance.state);
		Assert.False(preloader.firstSplash.gameObject.activeSelf);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(preloader != null);
		Assert.True(MasterObject.initialized);
	}

	[Fact]
	public void FirstRunBootsToTheCharacterScreenAndLaterRunsToTheLanding()
	{
		string folder = TestData.NewFolder();
		TestData.Boot(folder);
		Assert.True(GUICharacterScreen.instance.gameObject.activeSelf);
		Assert.False(GUILandingScreen.instance.gameObject.activeSelf);
		Assert.NotNull(GameManager.skater);

		ProgressionManager.instance.CompleteRule(539672958);
		SaveDataInterface.Save();
		TestData.Boot(folder);

		Assert.True(GUILandingScreen.instance.gameObject.activeSelf);
		Assert.True(GUIPersistentScreen.instance.gameObject.activeSelf);
		Assert.False(GUICharacterScreen.instance.gameObject.activeSelf);
	}
}
