// Stand-in for the Unity engine's player loop: Engine.RunFrame() runs one frame (Start, FixedUpdate,
// Update, Invoke, coroutines, LateUpdate, end of frame, destroys, scene loads). The Host and the
// tests call it; scenes are registered by the Host, as the engine's build settings would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every live object, behaviour, coroutine, pending Invoke and pending destroy in static
	/// lists that RunFrame walks in a fixed order. It reaches each script's message methods by
	/// reflection and caches each lookup by type, name and argument count.
	/// </summary>
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Wait;
		internal float ResumeAt;
		internal int LastStep = -1;
		internal bool Done;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public static class Engine
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static PendingLoad pendingLoad;

		class InvokeEntry { public MonoBehaviour target; public string method; public float at; public float repeat; }
		class PendingLoad { public int index; public string name; public bool additive; public AsyncOperation op; public int frame; }

		// Makes a scene loadable by index and name; build creates what the scene holds.
		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }

		// Destroys every object and forgets all state, as when the player quits.
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go);
			sceneObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			pendingLoad = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			Resources.UnloadAll();
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
		}

		public static void RunFrame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour b in Active())
				if (!b.started)
				{
					b.started = true;
					IEnumerator routine = CallForResult(b, "Start", null) as IEnumerator;
					if (routine != null)
						StartCoroutine(b, routine, "Start");
				}
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
			// times per frame to keep pace with the fixed timestep.
			foreach (MonoBehaviour b in Active())
				if (b.started)
					Call(b, "FixedUpdate", null);
			foreach (MonoBehaviour b in Active())
				if (b.started)
					Call(b, "Update", null);
			RunInvokes();
			StepCoroutines(false);
			foreach (MonoBehaviour b in Active())
				if (b.started)
					Call(b, "LateUpdate", null);
			StepCoroutines(true);
			foreach (var pair in pendingDestroy.ToArray())
				if (pair.Value <= Time.time)
				{
					pendingDestroy.Remove(pair);
					DestroyNow(pair.Key);
				}
			if (pendingLoad != null && pendingLoad.frame < Time.frameCount)
				LoadScene();
		}

		static IEnumerable<MonoBehaviour> Active()
		{
			return behaviours.ToArray().Where(b => !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy);
		}

		// Puts a new hierarchy into the scene and wakes its components.
		internal static void Adopt(GameObject go)
		{
			var all = go.transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
			foreach (GameObject g in all)
			{
				g.inScene = true;
				sceneObjects.Add(g);
			}
			foreach (GameObject g in all)
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						Awaken(c);
		}

		internal static void Awaken(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken)
				return;
			b.awoken = true;
			behaviours.Add(b);
			Call(b, "Awake", null);
			if (b.enabledField && !b.destroyed)
				Call(b, "OnEnable", null);
		}

		internal static void PropagateActive(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed)
					continue;
				if (active && !b.awoken)
					Awaken(b);
				else if (b.enabledField)
				{
					Call(b, active ? "OnEnable" : "OnDisable", null);
					if (!active)
						StopCoroutines(b, co => true);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					PropagateActive(child.gameObject, active);
		}

		internal static void ScheduleDestroy(Object o, float t) { pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform))
						DestroyNow(c);
				go.destroyed = true;
				go.transform.destroyed = true;
				go.transform.SetParentRaw(null);
				sceneObjects.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp is Transform)
			{
				DestroyNow(comp.gameObject);
				return;
			}
			if (comp is MonoBehaviour)
			{
				MonoBehaviour b = (MonoBehaviour)comp;
				if (b.awoken)
				{
					if (b.enabledField && b.gameObject.activeInHierarchy)
						Call(b, "OnDisable", null);
					Call(b, "OnDestroy", null);
				}
				StopCoroutines(b, co => true);
				CancelInvoke(b, null);
				behaviours.Remove(b);
			}
			o.destroyed = true;
			if (comp != null && comp.gameObject != null)
				comp.gameObject.components.Remove(comp);
			o.OnDestroyInternal();
		}

		static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args);
			return methodCache[key] = m;
		}

		// Calls a message method by name, private ones included; an exception is logged and the frame goes on.
		internal static bool Call(Object target, string method, object arg)
		{
			bool found;
			CallForResult(target, method, arg, out found);
			return found;
		}

		internal static object CallForResult(Object target, string method, object arg)
		{
			bool found;
			return CallForResult(target, method, arg, out found);
		}

		static object CallForResult(Object target, string method, object arg, out bool found)
		{
			MethodInfo m = FindMethod(target.GetType(), method, 1);
			object[] args = new[] { arg };
			if (m == null || (arg == null && m.GetParameters()[0].ParameterType.IsValueType))
			{
				m = FindMethod(target.GetType(), method, 0);
				args = null;
			}
			found = m != null;
			if (m == null)
				return null;
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
			co.Stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.Owner == (object)owner && match(co))
				{
					co.Done = true;
					coroutines.Remove(co);
				}
		}

		static void Advance(Coroutine co)
		{
			co.LastStep = Time.frameCount;
			co.Wait = null;
			while (co.Stack.Count > 0)
			{
				IEnumerator top = co.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					moved = false;
					co.Stack.Clear();
				}
				if (co.Done)
					return;
				if (!moved)
				{
					if (co.Stack.Count > 0)
						co.Stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.Stack.Push((IEnumerator)current);
					continue;
				}
				if (current is WaitForSeconds)
					co.ResumeAt = Time.time + ((WaitForSeconds)current).seconds;
				co.Wait = current;
				return;
			}
			co.Done = true;
			coroutines.Remove(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.Wait;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (co.LastStep == Time.frameCount)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= co.ResumeAt;
			if (w is Coroutine)
				return ((Coroutine)w).Done;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is WWW)
				return ((WWW)w).isDone;
			return true;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.Done && !co.Owner.destroyed && Ready(co, endOfFrame))
					Advance(co);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i))
					continue;
				if (i.repeat > 0f)
					i.at += i.repeat;
				else
					invokes.Remove(i);
				if (!i.target.destroyed && i.target.isActiveAndEnabled)
					Call(i.target, i.method, null);
			}
		}

		internal static AsyncOperation RequestLoad(int index, string name, bool additive)
		{
			if (name == null)
				name = scenes.ContainsKey(index) ? scenes[index].Key : "";
			else
				index = scenes.Where(s => s.Value.Key == name).Select(s => s.Key).DefaultIfEmpty(-1).First();
			// A name that is not registered gives index -1, and the load still runs: it unloads
			// the current scene and builds nothing. Unity instead logs an error that the scene is
			// not in the build settings and leaves the current scene as it is.
			pendingLoad = new PendingLoad { index = index, name = name, additive = additive, op = new AsyncOperation(), frame = Time.frameCount };
			return pendingLoad.op;
		}

		static void LoadScene()
		{
			PendingLoad load = pendingLoad;
			pendingLoad = null;
			if (!load.additive)
				foreach (GameObject go in sceneObjects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
						DestroyNow(go);
			Application.loadedLevel = load.index;
			Application.loadedLevelName = load.name;
			KeyValuePair<string, Action> scene;
			if (load.index >= 0 && scenes.TryGetValue(load.index, out scene) && scene.Value != null)
				scene.Value();
			foreach (MonoBehaviour b in Active())
				Call(b, "OnLevelWasLoaded", load.index);
			load.op.Finish();
		}

		internal static int SceneCount { get { return scenes.Count; } }

		// Sends OnApplicationPause/OnApplicationQuit and the like to every live behaviour.
		public static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed)
					Call(b, message, arg);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (t != null)
					return t;
			}
			return null;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress jumps from 0 to 1 here, and allowSceneActivation and priority are ignored. In
		/// Unity progress rises during the load, and with allowSceneActivation false the load holds
		/// at 0.9 until it is set true.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public int priority;
		public bool allowSceneActivation = true;
		internal void Finish() { done = true; }
	}
}
