/*
 * Manages the lifetime of a pooled audio object. When enabled, it resets its AudioSource and
 * low-pass filter to neutral settings. Each frame it advances a timer until the timer reaches
 * killTime, which SoundManager sets after playback starts. It then disables the filter and passes
 * the object to Pool.Destroy, keyed by the override prefab, or else the manager's OneShotPrefab.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PooledAudioOneShot : MonoBehaviour {
	private float timer = 0.0f;
	internal float killTime;
	internal AudioLowPassFilter lpf;
    Transform prefabOverride;

	public void Awake() {
		// Awake makes sure a filter exists, so SoundManager can set one.lpf directly when it
		// applies a cutoff frequency.
		lpf = gameObject.GetComponent<AudioLowPassFilter>();
		if (lpf == null)
		{
			lpf = gameObject.AddComponent<AudioLowPassFilter>();
		}
	}

	void OnEnable() {
		// Executed when you snatch this lovely gem from the Pool.
		
		timer = 0.0f;
		GetComponent<AudioSource>().volume = 1;
		GetComponent<AudioSource>().pitch = 1;
		GetComponent<AudioSource>().priority = 128;
		if (lpf != null) { 
			lpf.cutoffFrequency = 22000.0f;
			lpf.enabled = false;
		}

		GetComponent<AudioSource>().bypassEffects = false;
		GetComponent<AudioSource>().minDistance = SoundManager.defaultRolloffMinDistance;
		GetComponent<AudioSource>().maxDistance = SoundManager.defaultRolloffMaxDistance;
	}
    public void SetPrefabOverride(Transform t) {
        prefabOverride = t;
    }
	// Update is called once per frame
	public void Update () {
		// killTime is 0 until it is assigned, and 0 <= 0 holds, so the object is released on its
		// first Update. With killTime 2, release happens on the first frame where the accumulated
		// time reaches 2.
		if (killTime <= timer)
		{
			if (lpf != null)
			{
				lpf.cutoffFrequency = 22000.0f;
				lpf.enabled = false;
			}
            if (prefabOverride != null)
            {
                Pool.Destroy(gameObject, prefabOverride);
            }
            else if (SoundManager.instance != null && SoundManager.instance.OneShotPrefab != null)
			{
                Pool.Destroy(gameObject, SoundManager.instance.OneShotPrefab);
            }
            else
            {
                // this shouldn't be
                // called unless pausing
                // executing the game
                // outside runtime
                // environment.

                Pool.Destroy(gameObject);
            }
		}
		timer += Time.deltaTime;
	}
}
