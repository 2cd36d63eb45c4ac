/*
 * Reports device capabilities and screen traits that feed graphics quality choices. Virtual
 * methods give defaults (High rating, all bundles, unlimited shader LOD, not low memory) that
 * subclasses can replace, and the three tier checks all derive from GetDeviceQualityRating. A
 * high-end graphics override is kept in PlayerPrefs and mirrored in static fields, which
 * CheckGraphicsOverride loads once; ToggleQualityLevel rewrites it and reapplies shader LOD.
 * Resolution checks prefer the main camera's pixel size over the screen's, and the phone guess is
 * computed once per instance and cached.
 */
using UnityEngine;

public class SystemIdentifier : MonoBehaviour
{
	/// <summary>
	/// Whether a stored override exists; only meaningful after CheckGraphicsOverride has run.
	/// </summary>
	protected static bool graphicsOverrideSet;

	protected static bool graphicsOverrideToHighEnd;

	/// <summary>
	/// Static, so PlayerPrefs is read at most once per process.
	/// </summary>
	protected static bool hasCheckedGraphicsOverride = false;

	private bool haveDeterminedPhoneGuess;

	private bool isPhoneBestGuess;

	public static SystemIdentifier instance => Singleton<SystemIdentifier>.instance;

	public static void ToggleQualityLevel()
	{
		CheckGraphicsOverride();
		// A device currently rated low end gets the override pointing to high end (stored 1); any
		// other rating stores 0.
		bool isLowEnd = instance.IsLowEndGraphicsDevice();
		PlayerPrefs.SetInt("HIGH_END_GRAPHICS_OVERRIDE", isLowEnd ? 1 : 0);
		graphicsOverrideSet = true;
		graphicsOverrideToHighEnd = isLowEnd;
		// Reapplies shader LOD right away so the new setting takes effect without a restart.
		instance.SetupShaderLOD();
	}

	protected static void CheckGraphicsOverride()
	{
		if (!hasCheckedGraphicsOverride)
		{
			hasCheckedGraphicsOverride = true;
			// -1 is the "never set" sentinel, e.g. a stored 0 gives set=true and toHighEnd=false,
			// while no key gives set=false.
			int overrideValue = PlayerPrefs.GetInt("HIGH_END_GRAPHICS_OVERRIDE", -1);
			graphicsOverrideSet = overrideValue != -1;
			graphicsOverrideToHighEnd = overrideValue == 1;
		}
	}

	public virtual void LogSystemInfo()
	{
		GeneratedPlugin.DebugLog("SystemInfo.deviceModel " + SystemInfo.deviceModel + "\nSystemInfo.deviceName " + SystemInfo.deviceName + "\nSystemInfo.deviceUniqueIdentifier " + SystemInfo.deviceUniqueIdentifier + "\nDeviceInfo.GetDeviceUDID() " + DeviceInfo.GetDeviceUDID() + "\nSystemInfo.graphicsDeviceID " + SystemInfo.graphicsDeviceID + "\nSystemInfo.graphicsDeviceName " + SystemInfo.graphicsDeviceName + "\nSystemInfo.graphicsDeviceVendor " + SystemInfo.graphicsDeviceVendor + "\nSystemInfo.graphicsDeviceVendorID " + SystemInfo.graphicsDeviceVendorID + "\nSystemInfo.graphicsDeviceVersion " + SystemInfo.graphicsDeviceVersion + "\nSystemInfo.graphicsMemorySize " + SystemInfo.graphicsMemorySize + "\nSystemInfo.graphicsPixelFillrate " + SystemInfo.graphicsPixelFillrate + "\nSystemInfo.graphicsShaderLevel " + SystemInfo.graphicsShaderLevel + "\nSystemInfo.operatingSystem " + SystemInfo.operatingSystem + "\nSystemInfo.processorCount " + SystemInfo.processorCount + "\nSystemInfo.processorType " + SystemInfo.processorType + "\nSystemInfo.supportsImageEffects " + SystemInfo.supportsImageEffects + "\nSystemInfo.supportsRenderTextures " + SystemInfo.supportsRenderTextures + "\nSystemInfo.supportsShadows " + SystemInfo.supportsShadows + "\nSystemInfo.supportsVertexPrograms " + SystemInfo.supportsVertexPrograms + "\nSystemInfo.systemMemorySize " + SystemInfo.systemMemorySize + "\nScreen.width " + Screen.width + "\nScreen.height " + Screen.height + "\nApplication.internetReachability " + Application.internetReachability + "\n");
	}

	public virtual DeviceQualityRating GetDeviceQualityRating()
	{
		return DeviceQualityRating.High;
	}

	public virtual bool IsLowEndGraphicsDevice()
	{
		return GetDeviceQualityRating() == DeviceQualityRating.Low;
	}

	public virtual bool IsMidRangeGraphicsDevice()
	{
		return GetDeviceQualityRating() == DeviceQualityRating.Medium;
	}

	public virtual bool IsHighEndGraphicsDevice()
	{
		return GetDeviceQualityRating() == DeviceQualityRating.High;
	}

	public virtual BundleDownloadType GetBundleDownloadType()
	{
		return BundleDownloadType.All;
	}

	public virtual void SetupShaderLOD()
	{
		// int.MaxValue leaves every shader LOD allowed.
		Shader.globalMaximumLOD = int.MaxValue;
	}

	public virtual bool IsLowMemoryDevice()
	{
		return false;
	}

	public bool IsIpadResolution()
	{
		float width = Screen.width;
		float height = Screen.height;
		// The main camera's pixel size wins over Screen when a main camera exists.
		if (Camera.main != null)
		{
			width = Camera.main.pixelWidth;
			height = Camera.main.pixelHeight;
		}
		// Exact landscape match only, so 768x1024 returns false.
		if (width == 1024f && height == 768f)
		{
			return true;
		}
		return false;
	}

	public bool IsRetinaResolution()
	{
		float width = Screen.width;
		float height = Screen.height;
		if (Camera.main != null)
		{
			width = Camera.main.pixelWidth;
			height = Camera.main.pixelHeight;
		}
		if (width == 960f && height == 640f)
		{
			return true;
		}
		return false;
	}

	public bool Is3GSResolution()
	{
		float width = Screen.width;
		float height = Screen.height;
		if (Camera.main != null)
		{
			width = Camera.main.pixelWidth;
			height = Camera.main.pixelHeight;
		}
		if (width == 480f && height == 320f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Caches the first answer, so later screen changes do not alter it.
	/// </summary>
	public bool IsPhoneBestGuess()
	{
		if (!haveDeterminedPhoneGuess)
		{
			isPhoneBestGuess = DeterminePhoneBestGuess();
			haveDeterminedPhoneGuess = true;
		}
		return isPhoneBestGuess;
	}

	public bool DeterminePhoneBestGuess()
	{
		// Any screen under 500 pixels tall counts as a phone on every platform.
		if (Screen.height < 500)
		{
			return true;
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			using AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			using AndroidJavaClass displayMetricsClass = new AndroidJavaClass("android.util.DisplayMetrics");
			using AndroidJavaObject displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics");
			using AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
			using AndroidJavaObject windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager");
			using AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
			defaultDisplay.Call("getMetrics", displayMetrics);
			float xdpi = displayMetrics.Get<float>("xdpi");
			float ydpi = displayMetrics.Get<float>("ydpi");
			// The smaller of the two axis densities is used, giving the larger inch estimate.
			float minDpi = xdpi;
			if (ydpi < xdpi)
			{
				minDpi = ydpi;
			}
			// E.g. height 1080 at 320 dpi gives 3.375 inches, under 4, so a phone.
			float heightInches = Screen.height / minDpi;
			if (heightInches < 4f)
			{
				return true;
			}
		}
		return false;
	}
}
