// Stand-in for the Unity engine's device state: Time, Debug, Input, Screen, Application, SystemInfo,
// PlayerPrefs. The Host or a test sets the input, the screen size and the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public const float Step = 1f / 30f;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = Step;
		public static float maximumDeltaTime = 0.3333333f;
		public static int captureFramerate;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// realtimeSinceStartup follows the simulated clock rather than the wall clock as in Unity,
		/// and fixedTime and smoothDeltaTime simply reuse time and deltaTime.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedTime { get { return time; } }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			// Each frame adds exactly Step of unscaled time, whatever time really passed, whereas
			// Unity measures the real frame time; with timeScale 0.5, deltaTime comes out as 1/60.
			unscaledDeltaTime = Step;
			unscaledTime += Step;
			deltaTime = Step * timeScale;
			time += deltaTime;
		}

		// frameCount goes on counting: the game's static state outlives a reset in the same process
		// and remembers frame numbers.
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static bool developerConsoleVisible;
		static void Write(string kind, object message)
		{
			Console.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		public static void LogException(Exception e, Object context) { Write("Exception: ", e); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void Assert(bool condition) { if (!condition) Write("Assert: ", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assert: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum IMECompositionMode { Auto, On, Off }

	public static class Input
	{
		static Vector3 mouse;
		static readonly bool[] buttons = new bool[3], prevButtons = new bool[3], frameButtons = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), frameKeys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touchList = new Touch[0];
		// The desktop player has a mouse and no touch screen.
		public static bool multiTouchEnabled = false;
		public static bool simulateMouseWithTouches = true;
		public static bool imeIsSelected;
		public static string compositionString = "";
		public static IMECompositionMode imeCompositionMode;
		public static Vector2 compositionCursorPos;
		public static string inputString { get; private set; }
		public static Vector3 acceleration { get; set; }
		public static DeviceOrientation deviceOrientation { get; set; }

		// Device side, for the Host and tests: the state seen from the next frame on.
		public static void SetMousePosition(Vector3 position) { mouse = position; }
		public static void SetMouseButton(int button, bool down) { buttons[button] = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetTouches(params Touch[] touches) { touchList = touches; }
		public static void SetInputString(string s) { pendingString = s; }
		static string pendingString = "";

		internal static void BeginFrame()
		{
			Array.Copy(frameButtons, prevButtons, 3);
			Array.Copy(buttons, frameButtons, 3);
			prevKeys.Clear();
			prevKeys.UnionWith(frameKeys);
			frameKeys.Clear();
			frameKeys.UnionWith(keys);
			inputString = pendingString;
			pendingString = "";
		}

		internal static void Reset()
		{
			Array.Clear(buttons, 0, 3);
			Array.Clear(prevButtons, 0, 3);
			Array.Clear(frameButtons, 0, 3);
			keys.Clear();
			frameKeys.Clear();
			prevKeys.Clear();
			axes.Clear();
			touchList = new Touch[0];
			mouse = Vector3.zero;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool mousePresent { get { return true; } }
		public static bool GetMouseButton(int button) { return frameButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return frameButtons[button] && !prevButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !frameButtons[button] && prevButtons[button]; }
		public static bool GetKey(KeyCode key) { return frameKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key) && !prevKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !frameKeys.Contains(key) && prevKeys.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyOf(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyOf(name)); }
		public static bool GetButton(string name) { return GetAxis(name) != 0f; }
		/// <summary>
		/// GetButtonDown is true on every frame the axis is non-zero, not only the first frame as
		/// in Unity, and GetButtonUp is never true.
		/// </summary>
		public static bool GetButtonDown(string name) { return GetButton(name); }
		public static bool GetButtonUp(string name) { return false; }
		/// <summary>
		/// The value set for the axis comes back as is, so GetAxis and GetAxisRaw agree, whereas
		/// Unity's GetAxis eases keyboard and joystick axes toward the raw value.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static bool anyKey { get { return frameKeys.Count > 0 || frameButtons.Any(b => b); } }
		public static bool anyKeyDown { get { return frameKeys.Except(prevKeys).Any() || Enumerable.Range(0, 3).Any(GetMouseButtonDown); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static void ResetInputAxes() { axes.Clear(); }

		static KeyCode KeyOf(string name)
		{
			KeyCode k;
			if (name.Length == 1 && char.IsLetter(name[0]))
				return (KeyCode)char.ToLower(name[0]);
			// A name that matches no KeyCode gives KeyCode.None here, so the key query is simply
			// false, whereas Unity throws an ArgumentException for an unknown key name.
			return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int w = 1280, h = 720;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static float dpi { get; set; } = 160f;
		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; }
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static bool showCursor = true;
		public static bool lockCursor;
		public static Resolution currentResolution { get { return new Resolution { width = w, height = h, refreshRate = 60 }; } }
		/// <summary>
		/// Only the current size is listed, and SetResolution changes width and height at once,
		/// whereas Unity lists the supported modes and applies a new resolution at the end of the
		/// frame.
		/// </summary>
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int width, int height, bool full) { w = width; h = height; fullScreen = full; }
		public static void SetResolution(int width, int height, bool full, int preferredRefreshRate) { SetResolution(width, height, full); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, WP8Player = 20, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French,
		German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
		Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class Application
	{
		static string persistentPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
		public static RuntimePlatform platform { get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority;
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "stand-in"; } }
		public static string bundleIdentifier { get { return "com.game"; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return false; } }
		public static int levelCount { get { return Engine.SceneCount; } }
		/// <summary>
		/// This is the working directory, not the player's data folder as in Unity.
		/// </summary>
		public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }
		// The Host or a test names the folder; PlayerPrefs and the cache live under it.
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(persistentPath); return persistentPath; }
			set { persistentPath = value; PlayerPrefs.Reload(); }
		}
		/// <summary>
		/// The address is only logged, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// Only OnApplicationQuit is sent and the program keeps running, whereas a Unity player
		/// shuts down.
		/// </summary>
		public static void Quit()
		{
			Engine.SendToAll("OnApplicationQuit", null);
		}

		public static void LoadLevel(int index) { Engine.RequestLoad(index, null, false); }
		public static void LoadLevel(string name) { Engine.RequestLoad(-1, name, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index, null, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(-1, name, false); }
		public static void LoadLevelAdditive(int index) { Engine.RequestLoad(index, null, true); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(-1, name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.RequestLoad(index, null, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(-1, name, true); }
		/// <summary>
		/// No file is written, whereas Unity saves a screenshot; the stream progress below is
		/// always reported as complete.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static float GetStreamProgressForLevel(int level) { return 1f; }
		public static float GetStreamProgressForLevel(string level) { return 1f; }
		public static bool CanStreamedLevelBeLoaded(int level) { return true; }
		public static bool CanStreamedLevelBeLoaded(string level) { return true; }
		public static void ExternalCall(string functionName, params object[] args) { }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return (Environment.MachineName + "-stand-in").GetHashCode().ToString("x8"); } }
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// Memory sizes and graphics details are fixed values here, whereas Unity reads them from
		/// the device.
		/// </summary>
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "stand-in"; } }
		public static string graphicsDeviceName { get { return "stand-in"; } }
		public static string graphicsDeviceVendor { get { return "stand-in"; } }
		public static string graphicsDeviceVersion { get { return "stand-in"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static int maxTextureSize { get { return 4096; } }
		public static bool supportsShadows { get { return true; } }
		public static bool supportsVertexPrograms { get { return true; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	// Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
							values[pair.Key] = pair.Value is long ? (object)(int)(long)pair.Value : pair.Value is double ? (object)(float)(double)pair.Value : pair.Value;
				}
				return values;
			}
		}

		internal static void Reload() { values = null; }
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
		static void Put(string key, object v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) { Put(key, value); }
		public static void SetFloat(string key, float value) { Put(key, value); }
		public static void SetString(string key, string value) { Put(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && (v is float || v is int) ? Convert.ToSingle(v) : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}
}
