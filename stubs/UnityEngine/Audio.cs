// Stand-in for the Unity engine's audio types: they hold their values and play nothing
// (the audio device is not rebuilt); isPlaying follows Play/Stop and the clip's length.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum AudioReverbPreset { Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar, CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe, Underwater, Drugged, Dizzy, Psychotic, User }
	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	public class AudioClip : Object
	{
		public float length = 1f;
		public int samples, channels = 1, frequency = 44100;
		public bool isReadyToPlay { get { return true; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency }; }
		/// <summary>
		/// GetData leaves the array untouched and SetData stores nothing, yet both return true;
		/// Unity copies samples out of and into the clip.
		/// </summary>
		public bool GetData(float[] data, int offsetSamples) { return true; }
		public bool SetData(float[] data, int offsetSamples) { return true; }
	}

	public class AudioSource : Behaviour
	{
		float startedAt = -1f;
		float pausedFor;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, pan, panStereo, panLevel = 1f, spread, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f, priority = 128;
		public bool loop, mute, playOnAwake = true, bypassEffects, bypassListenerEffects, bypassReverbZones, ignoreListenerVolume, ignoreListenerPause;
		public AudioRolloffMode rolloffMode;
		public AudioVelocityUpdateMode velocityUpdateMode;
		public float time { get { return isPlaying ? Time.unscaledTime - startedAt : 0f; } set { startedAt = Time.unscaledTime - value; } }
		public int timeSamples;
		public bool isPlaying { get { return startedAt >= 0f && (loop || clip == null || Time.unscaledTime - startedAt < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch))); } }
		public void Play() { startedAt = Time.unscaledTime; }
		/// <summary>
		/// The delay is ignored and play starts at once, whereas Unity waits that many samples at
		/// 44.1 kHz; PlayScheduled likewise starts now rather than at the given dspTime.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { startedAt = Time.unscaledTime + delay; }
		public void PlayScheduled(double time) { Play(); }
		public void Stop() { startedAt = -1f; }
		public void Pause() { pausedFor = time; startedAt = -1f; }
		public void UnPause() { startedAt = Time.unscaledTime - pausedFor; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		/// <summary>
		/// Neither method writes to the array, whereas Unity fills it with output samples or
		/// spectrum values.
		/// </summary>
		public void GetOutputData(float[] samples, int channel) { }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { }
	}

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f, lowpassResonaceQ = 1f, lowpassResonanceQ = 1f;
	}

	public class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f, highpassResonaceQ = 1f, highpassResonanceQ = 1f;
	}

	public class AudioEchoFilter : Behaviour
	{
		public float delay = 500f, decayRatio = 0.5f, dryMix = 1f, wetMix = 1f;
	}

	public class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset;
		public float dryLevel, room, roomHF, roomLF, decayTime = 1f, decayHFRatio = 0.5f, reflectionsLevel = -10000f, reflectionsDelay, reverbLevel, reverbDelay = 0.04f, diffusion = 100f, density = 100f, hfReference = 5000f, lFReference = 250f, roomRolloff;
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Time.unscaledTime; } }
		public static int outputSampleRate = 44100;
	}
}
