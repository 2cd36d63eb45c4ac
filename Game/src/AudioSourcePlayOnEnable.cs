/*
 * Plays the object's AudioSource through SoundManager each time the component is enabled;
 * RequireComponent makes sure the source exists.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourcePlayOnEnable : MonoBehaviour
{
	void OnEnable()
	{
		SoundManager.PlayAudioSource(GetComponent<AudioSource>());
	}
}
