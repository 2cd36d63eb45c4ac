using UnityEngine;

/*
================
SoundEventManager
Plays SoundEvents; an ActiveSoundEvent is one that is sounding.
================
*/
public class SoundEventManager : MonoBehaviour
{
	public class ActiveSoundEvent
	{
		public SoundEvent soundEvent;
		public AudioSource source;
	}
}
