/*
 * Checks that the SFX volume persists across two host starts in one folder. It also checks that
 * the menu's playlist starts within 60 frames and stops after a 0.5 fade, and that the pool hands
 * a returned object out again.
 */
using UnityEngine;
using Xunit;

public class SoundAndPoolTests
{
	[Fact]
	public void SfxVolumeIsKeptAcrossARestart()
	{
		string folder = TestData.NewFolder();
		GameHost.Start(folder);
		SoundManager.SetSFXVolume(0.4f);
		// No Save is called between the two starts, so setting the volume is enough to keep it.
		GameHost.Start(folder);
		Assert.Equal(0.4f, SoundManager.GetSFXVolume(), 3);
	}

	[Fact]
	public void MenuPlaysItsPlaylistAndStopStopsIt()
	{
		TestData.Boot();
		GameHost.RunFrames(60);
		AudioSource source = MusicManager.instance.GetComponent<AudioSource>();
		Assert.Equal("menu", MusicManager.currentPlaylist.displayName);
		Assert.Equal("menu_theme", source.clip.name);
		Assert.True(source.isPlaying);
		Assert.Equal(MusicManager.GetVolume(), source.volume, 3);

		MusicManager.Stop(0.5f);
		GameHost.RunFrames(30);
		Assert.False(source.isPlaying);
		Assert.Null(MusicManager.currentPlaylist);
	}

	[Fact]
	public void PooledObjectGoesBackToItsPoolAndIsReused()
	{
		TestData.Boot();
		GameObject prefab = new GameObject("Spark");

		Transform first = Pool.Instantiate(prefab.transform);
		Assert.True(first.gameObject.activeSelf);
		// Destroy returns true for a pooled object and only deactivates it; the next Instantiate
		// of the same prefab reuses that object.
		Assert.True(Pool.Destroy(first));
		Assert.False(first.gameObject.activeSelf);

		Transform second = Pool.Instantiate(prefab.transform);
		Assert.Same(first, second);
		Assert.True(second.gameObject.activeSelf);
	}
}
