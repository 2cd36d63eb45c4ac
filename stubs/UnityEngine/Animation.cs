// Stand-in for the Unity engine's animation types (legacy Animation, Animator, curves): they keep
// their clips and states and advance their time; no pose is computed (nothing is drawn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

	public class AnimationEvent
	{
		public float time;
		public string functionName, stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		public float length = 1f, frameRate = 30f;
		public WrapMode wrapMode;
		public bool legacy = true;
		public Bounds localBounds;
		readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { events.Add(e); }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
		public void ClearCurves() { }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public WrapMode preWrapMode, postWrapMode;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public AnimationCurve() : this(new Keyframe[0]) { }
		public int length { get { return keys.Length; } }
		public Keyframe this[int index] { get { return keys[index]; } }
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key) { var l = keys.ToList(); l.Add(key); keys = l.OrderBy(k => k.time).ToArray(); return Array.IndexOf(keys, key); }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
		/// <summary>
		/// Gives a straight line between the two points, whereas Unity builds keys with flat
		/// tangents so that the curve eases out of the start and into the end.
		/// </summary>
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return Linear(timeStart, valueStart, timeEnd, valueEnd); }

		// Piecewise linear between the keys, clamped at the ends.
		public float Evaluate(float time)
		{
			// Tangents and preWrapMode/postWrapMode are not read here; Unity interpolates each
			// segment with the keys' tangents and wraps times beyond the ends by those modes.
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float span = b.time - a.time;
					return span <= 0f ? b.value : Mathf.Lerp(a.value, b.value, (time - a.time) / span);
				}
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationState : TrackedReference
	{
		public bool enabled;
		public float weight, wrapModeTime, speed = 1f, normalizedSpeed = 1f;
		public float time;
		public WrapMode wrapMode;
		public int layer;
		public string name;
		public AnimationClip clip;
		public AnimationBlendMode blendMode;
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length == 0 ? 0 : time / length; } set { time = value * length; } }
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	public class TrackedReference { }

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;
		public Bounds localBounds;

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return states.Any(s => s.enabled && (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.time < s.length)); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

		AnimationState Start(string name)
		{
			if (name == null && clip != null)
			{
				if (this[clip.name] == null)
					AddClip(clip, clip.name);
				name = clip.name;
			}
			AnimationState s = name == null ? null : this[name];
			if (s != null)
			{
				s.enabled = true;
				s.time = s.speed < 0 ? s.length : 0f;
				s.weight = 1f;
			}
			return s;
		}

		public bool Play() { return Start(null) != null; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>
		/// Every other state is disabled whatever its layer or the mode, whereas Unity's
		/// StopSameLayer stops only the states on the played state's layer.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			foreach (AnimationState s in states)
				if (s.name != animation)
					s.enabled = false;
			return Start(animation) != null;
		}

		/// <summary>
		/// fadeLength is ignored and the state switches at once, where Unity blends the weights
		/// over that time.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Blend(string animation) { Start(animation); }
		public void Blend(string animation, float targetWeight) { Start(animation); }
		public void Blend(string animation, float targetWeight, float fadeLength) { Start(animation); }
		/// <summary>
		/// Starts the named state at once; Unity's queued play begins only after the current
		/// animations finish.
		/// </summary>
		public AnimationState PlayQueued(string animation) { return Start(animation); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return Start(animation); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { return Start(animation); }
		public AnimationState CrossFadeQueued(string animation) { return Start(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return Start(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return Start(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return Start(animation); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
		public void Sample() { }
		public void SyncLayer(int layer) { }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		void Awake()
		{
			if (clip != null && this[clip.name] == null)
				AddClip(clip, clip.name);
		}

		void Update()
		{
			foreach (AnimationState s in states)
				if (s.enabled)
				{
					s.time += Time.deltaTime * s.speed;
					if ((s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default) && s.time >= s.length)
						s.enabled = false;
				}
		}
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float time;
		internal float len;
		public float normalizedTime { get { return len <= 0 ? 0 : time / len; } }
		public float length { get { return len; } }
		public int nameHash { get { return hash; } }
		public bool loop { get { return false; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
		public bool IsTag(string tag) { return false; }
	}

	public class RuntimeAnimatorController : Object { }
	public class Avatar : Object { }

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		int stateHash;
		float stateTime;
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;
		public bool applyRootMotion;
		/// <summary>
		/// Built on .NET's string hash, which is randomized per process, so a stored id can differ
		/// between runs; Unity's StringToHash gives a fixed value for each name.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(StringToHash(name), out v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(StringToHash(name), out v) ? (float)v : 0f; }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(StringToHash(name), out v) ? (int)v : 0; }
		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { parameters.Remove(StringToHash(name)); }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { stateHash = StringToHash(stateName); stateTime = normalizedTime; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		/// <summary>
		/// Reports the state last named by Play with a fixed length of 1, so normalizedTime starts
		/// at the value given to Play and rises by deltaTime × speed each frame; Unity reads the
		/// controller's real state and clip length.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = stateHash, time = stateTime, len = 1f }; }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Rebind() { }
		void Update() { stateTime += Time.deltaTime * speed; }
	}
}
