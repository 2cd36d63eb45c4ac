/*
 * Plays sounds from a pool. Callers fill the static data, or their own AudioClipData, and
 * PlayOneShot spawns an OneShotPrefab or override instance. It copies the settings onto the
 * instance's AudioSource, starts it, and sets killTime so the object is released when the clip
 * ends. The parameterless PlayOneShot resets data after each call, so settings apply to one sound
 * only. SFX volume is saved in PlayerPrefs as the raw listener volume and exposed as a fraction of
 * MAX_SFX_VOLUME.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance
    {
        get
        {
            return Singleton< SoundManager >.instance;
        }
    }

    public Transform OneShotPrefab;

    internal static float defaultRolloffMinDistance = 5;
    internal static float defaultRolloffMaxDistance = 50;

	public class AudioClipData
	{
		public AudioClip clip;
		public Vector3 pos;
		public float volume;
		public float pitch;
        public float pan;
		public int priority;

		public float minDistance = defaultRolloffMinDistance;
		public float maxDistance = defaultRolloffMaxDistance;

		public float cutoffFreq = 0;
		public bool bypassFx = false;

		public Transform master = null;

        public Transform poolObjectOverride = null;

		public AudioClipData() { Reset(); }

		public void Reset()
		{
			clip     = null;
			pos      = Vector3.one;
			volume   = 1;
            pitch    = 1;
            pan      = 0;
			priority = 128;

			maxDistance = defaultRolloffMaxDistance;
			minDistance = defaultRolloffMinDistance;

			cutoffFreq = 0;
			bypassFx   = false;

			master = null;
            poolObjectOverride = null;
		}
	}

    public const float MAX_SFX_VOLUME = 0.25f;
    public static float GetSFXVolume()
    {
        // The saved value is turned back into a fraction: a saved 0.125 gives 0.5, and when
        // nothing is saved the default gives 1.
        return PlayerPrefs.GetFloat("SFX Volume", MAX_SFX_VOLUME) / MAX_SFX_VOLUME;
    }
    public static void SetSFXVolume(float pct)
    {
        // The listener volume and the saved value are the same scaled number: pct 0.5 sets both to
        // 0.125.
        PlayerPrefs.SetFloat("SFX Volume", AudioListener.volume = pct * MAX_SFX_VOLUME);
    }

	// Use this for initialization
	void Awake ()
    {
        // Reapplies the saved volume to AudioListener at startup.
        SetSFXVolume(GetSFXVolume());
	}

	/// <summary>
	/// Because this is static, settings written here by one caller affect whichever PlayOneShot()
	/// call comes next.
	/// </summary>
	public static AudioClipData data = new AudioClipData();

	internal  float   voiceTimer = 0;
	internal  bool    canPlayVoice = true;

	internal float    minVoiceTimeBetweenBails = 1.5f;

	// Update is called once per frame
	void Update ()
    {
		if (!canPlayVoice)
		{
			voiceTimer += Time.deltaTime;
			// Once canPlayVoice is false, it becomes true again after minVoiceTimeBetweenBails
			// seconds (1.5 by default) of frame time, and the timer restarts from zero.
			if (voiceTimer >= minVoiceTimeBetweenBails)
			{
				canPlayVoice = true;
				voiceTimer = 0;
			}
		}
	}

	public static GameObject PlayOneShot(string assetName)
    {
		return PlayOneShot(AssetManager.GetAsset<AudioClip>(assetName));
	}

	public static GameObject PlayOneShot(AudioClip clip)
    {
		if (clip == null)
            return null;

		data.clip = clip;
		return PlayOneShot();
	}

	public static GameObject PlayOneShot()
    {
		GameObject go = PlayOneShot(data);

		data.Reset();

		return go;
	}


	public static GameObject PlayLooping(AudioClipData dataIn)
    {
		return PlayOneShot(dataIn, true);
	}

	public static GameObject PlayOneShot(AudioClipData dataIn, bool looping = false)
    {
        // The same override prefab is later handed to SetPrefabOverride, so release uses the
        // prefab the object was spawned from.
        Transform objToUse = dataIn.poolObjectOverride;

        if (objToUse == null)
        {
            objToUse = instance.OneShotPrefab;
        }

		Transform t = Pool.Instantiate(objToUse, dataIn.pos, Quaternion.identity);
		AudioSource src = t.GetComponent<AudioSource>();

		src.clip         = dataIn.clip;
		src.volume       = dataIn.volume;
        src.panStereo = dataIn.pan;
        src.pitch        = dataIn.pitch;
		src.priority     = dataIn.priority;
		src.bypassEffects = dataIn.bypassFx;
		src.minDistance = dataIn.minDistance;
		src.maxDistance = dataIn.maxDistance;
		src.loop = looping;
		
		PooledAudioOneShot one = t.GetComponent<PooledAudioOneShot>();
		one.enabled = true;

        // Linear rolloff, the cutoff frequency and zero doppler are applied only to default-prefab
        // objects.
        if (dataIn.poolObjectOverride != null)
        {
            one.SetPrefabOverride(dataIn.poolObjectOverride);
        }
		else
		{
			src.rolloffMode = AudioRolloffMode.Linear;
			if (dataIn.cutoffFreq != 0)
			{
				one.lpf.enabled = true;
				one.lpf.cutoffFrequency = dataIn.cutoffFreq;
			}
			src.dopplerLevel = 0;
		}

		PlayAudioSource(src);

		if (looping)
		{
			// An infinite killTime keeps a looping sound alive until KillBunny forces its release.
			one.killTime = float.PositiveInfinity;
		}
		else
		{
			// Lifetime scales with pitch: a 3 second clip at pitch 1.5 is released after 2
			// seconds.
			one.killTime = dataIn.clip.length / src.pitch;
		}

		if (dataIn.master != null)
		{
			t.parent = dataIn.master;
		}

		return t.gameObject;
	}

	public static void KillBunny(GameObject bunny, AudioClip clip)
    {
		// The clip check stops the object only while it still holds the given clip.
		if (bunny != null && clip == bunny.GetComponent<AudioSource>().clip)
		{
			bunny.GetComponent<AudioSource>().Stop();
			PooledAudioOneShot one = bunny.GetComponent<PooledAudioOneShot>();
			// Setting killTime to zero and calling Update directly releases the object now instead
			// of on the next frame.
			one.killTime = 0;
			one.Update();
		}
	}

	public static void PlayAudioSource(AudioSource src)
    {
		src.Play();
	}
    public static void PlayAudioSourceOneShot(AudioSource src, AudioClip clip)
    {
        src.PlayOneShot(clip);
    }
}
