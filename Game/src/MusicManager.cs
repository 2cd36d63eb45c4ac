/*
 * Play picks a playlist entry, and StartPlaylist resets its fade and unplayedClips; Update then
 * ramps fade up, or down after Stop, and calls PlayNextClip whenever the source stops. The pool of
 * unplayed clips is kept on the playlist entry itself.
 */
using System.Collections.Generic;
using UnityEngine;

/*
================
MusicManager
Plays the music playlists (MusicPlaylistData, by playlist name): the clips in order, or shuffled,
each once before any repeats, fading in and out. The music volume is kept in PlayerPrefs.
================
*/
public class MusicManager : MonoBehaviour
{
	private const string VOLUME_KEY = "Music Volume";

	private AudioSource source;
	private MusicPlaylistEntry playlist;
	private float fadeSpeed;
	private float fade = 1.0f;
	private bool stopping;

	public static MusicManager instance
	{
		get { return Singleton<MusicManager>.instance; }
	}

	public static MusicPlaylistEntry currentPlaylist
	{
		get { return instance == null ? null : instance.playlist; }
	}

	public static float GetVolume()
	{
		return PlayerPrefs.GetFloat(VOLUME_KEY, 1.0f);
	}

	public static void SetVolume(float volume)
	{
		PlayerPrefs.SetFloat(VOLUME_KEY, Mathf.Clamp01(volume));
	}

	public static void Play(string playlistName, float fadeTime)
	{
		if (instance == null)
		{
			GeneratedPlugin.DebugLogWarning("no MusicManager to play " + playlistName);
			return;
		}

		MusicPlaylistData data = (MusicPlaylistData)JsonManager.GetJsonData(typeof(MusicPlaylistData));
		MusicPlaylistEntry entry = null;
		if (data != null)
		{
			foreach (MusicPlaylistEntry e in data.entries)
			{
				// A name match replaces any earlier pick, while a default entry is taken only if
				// nothing has been picked yet. With entries [A default, B] and name B, the pick is
				// A, then B; with name X, A stays.
				if (e.displayName == playlistName || (entry == null && e.isDefault))
					entry = e;
			}
		}

		if (entry == null)
		{
			GeneratedPlugin.DebugLogError("no music playlist " + playlistName);
			return;
		}

		instance.StartPlaylist(entry, fadeTime);
	}

	public static void Stop(float fadeTime)
	{
		if (instance == null)
			return;

		instance.stopping = true;
		instance.fadeSpeed = fadeTime > 0.0f ? 1.0f / fadeTime : float.MaxValue;
	}

	private void StartPlaylist(MusicPlaylistEntry entry, float fadeTime)
	{
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();

		playlist = entry;
		playlist.unplayedClips.Clear();
		stopping = false;
		fade = 0.0f;
		// A zero or negative fadeTime makes the fade finish in one frame; a fadeTime of 2 gives a
		// speed of 0.5 per second.
		fadeSpeed = fadeTime > 0.0f ? 1.0f / fadeTime : float.MaxValue;
		PlayNextClip();
	}

	private void PlayNextClip()
	{
		// Refills the pool once every clip has played; the second check stops a playlist that has
		// no clips.
		if (playlist.unplayedClips.Count == 0)
			playlist.unplayedClips.AddRange(playlist.audioClips);
		if (playlist.unplayedClips.Count == 0)
			return;

		int index = playlist.shuffle ? Random.Range(0, playlist.unplayedClips.Count) : 0;
		MusicPlaylistClip clip = playlist.unplayedClips[index];
		playlist.unplayedClips.RemoveAt(index);

		source.clip = AssetManager.GetAsset<AudioClip>(clip.audioClip);
		source.loop = clip.loop;
		source.Play();
	}

	void Update()
	{
		if (source == null || playlist == null)
			return;

		// Unscaled time keeps the fade going while Time.timeScale is 0.
		fade = Mathf.Clamp01(fade + (stopping ? -1.0f : 1.0f) * fadeSpeed * Time.unscaledDeltaTime);
		source.volume = fade * GetVolume();

		if (stopping && fade <= 0.0f)
		{
			source.Stop();
			// With playlist null, Update returns early until the next Play.
			playlist = null;
		}
		else if (!source.isPlaying)
		{
			// A looping clip keeps isPlaying true, so the playlist never moves past it.
			PlayNextClip();
		}
	}
}
