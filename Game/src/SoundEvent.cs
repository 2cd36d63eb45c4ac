/*
 * Defines a sound event as an array of SubEvents, each holding its own clips, per-clip volumes and
 * playback and filter settings. The event as a whole also has a Type, a looping flag and an
 * optional length override. The helper methods edit the arrays by copying them into a List,
 * changing the list and copying it back. AddClip and RemoveClip keep each SubEvent's sounds array
 * and soundVolumes list the same length and in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class SoundEvent : MonoBehaviour
{


    /// <summary>
    /// Serializable, so Unity saves a SubEvent's fields and shows them inline wherever a SoundEvent
    /// is edited.
    /// </summary>
    [Serializable]
    public class SubEvent
    {

        public float delay = 0;

        // Array of sounds
        public AudioClip[] sounds;
        // seperate list of supplementary Volume levels per sound
        public List<float> soundVolumes = new List<float>();

        // Sound effect
        // (Underwater, Rain, Broken Radio, etc.)
        public Transform FXprefab;

        public bool useLowPass;
        public bool useReverb;
        public bool useHighPass;
        public bool useEcho;

        public bool followCamera; // disable for spatial sounds - pin at Vector3.zero
        public bool overrideDistance; // use a custom distance during this event
        public float minDistance;

        public bool randomizePitch;
        public bool randomizeVolume;

        public float volume = 1;
        public float pitch = 1;

        public float maxDistance = 100;

        public float minPitch = 0.9f;
        public float maxPitch = 1.1f;
        public float minVol = 0.8f;
        public float maxVol = 1f;
    }

    public enum Type
    {
        SFX,
        MUSIC,
        UI
    }

    public SubEvent[] subEvents;
    public Type type;
    public bool looping;
    public bool overrideLength;

    public float length = 1f;

    private SoundEventManager.ActiveSoundEvent _previewEvent = null;

    public void Preview()
    {
    }

    public void StopPreview()
    {

    }

    private void EditorUpdate()
    {
    }

    /// <summary>
    /// subEvents must not be null, because the List constructor throws on a null collection. The
    /// new SubEvent starts with its field defaults: volume 1, pitch 1, maxDistance 100 and an empty
    /// volume list.
    /// </summary>
    public void AddSubEvent()
    {
        List<SoundEvent.SubEvent> subs = new List<SubEvent>(subEvents);
        subs.Add(new SoundEvent.SubEvent());
        subEvents = subs.ToArray();
    }

    /// <summary>
    /// List.Remove drops only the first entry equal to subEvent, and SubEvent has no Equals
    /// override, so this compares references. A SubEvent that isn't in the array leaves it
    /// unchanged.
    /// </summary>
    public void RemoveSubEvent(SoundEvent.SubEvent subEvent)
    {
        List<SoundEvent.SubEvent> subs = new List<SubEvent>(subEvents);
        subs.Remove(subEvent);
        subEvents = subs.ToArray();
    }

    /// <summary>
    /// The new slot is left null for the caller to fill. For example, with 2 existing clips newSize
    /// is 3, indices 0 and 1 are copied, index 2 stays null, and a volume of 1.0 is appended to
    /// match.
    /// </summary>
    public void AddClip(SoundEvent.SubEvent subEvent)
    {

        int newSize = 1;
        if (subEvent.sounds != null)
        {
            newSize = subEvent.sounds.Length + 1;
        }

        AudioClip[] _temp = new AudioClip[newSize];
        // The bound is Length - 1, so the loop skips the new last slot. When sounds was null,
        // newSize is 1 and the loop never runs, which avoids reading the null array.
        for (int i = 0; i < _temp.Length - 1; i++)
        {
            _temp[i] = subEvent.sounds[i];
        }
        subEvent.sounds = _temp;
        subEvent.soundVolumes.Add(1.0f);
    }

    /// <summary>
    /// The same index is removed from both collections so they stay paired. An index outside either
    /// one makes RemoveAt throw ArgumentOutOfRangeException.
    /// </summary>
    public void RemoveClip(SoundEvent.SubEvent subEvent, int index)
    {
        List<AudioClip> clips = new List<AudioClip>(subEvent.sounds);
        clips.RemoveAt(index);
        subEvent.sounds = clips.ToArray();
        subEvent.soundVolumes.RemoveAt(index);
    }

    /// <summary>
    /// MUSIC and UI clear the FX prefab and the low-pass flag on every sub-event. SFX changes only
    /// the type, and no branch touches the reverb, echo or high-pass flags.
    /// </summary>
    public void SetToDefaultType(Type newType)
    {
        type = newType;

        foreach (SubEvent se in subEvents)
        {
            if (type == SoundEvent.Type.MUSIC)
            {
                se.FXprefab = null;
                se.useLowPass = false;
            }

            if (type == SoundEvent.Type.UI)
            {
                se.FXprefab = null;
                se.useLowPass = false;
            }
        }
    }
}
