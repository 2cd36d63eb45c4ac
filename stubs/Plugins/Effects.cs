// Stand-ins for the image effects the camera code sets (nothing is drawn) and two small device
// plug-ins: DeviceInfo (the device id) and GoogleBinding (this machine's clock).
using System;
using UnityEngine;

public class Bloom : MonoBehaviour
{
	public float bloomIntensity = 0.5f;
	public float bloomThreshhold = 0.5f;
	public Color bloomThreshholdColor = Color.white;
}

public class Fisheye : MonoBehaviour
{
	public float strengthX = 0.05f;
	public float strengthY = 0.05f;
}

public static class DeviceInfo
{
	public static string GetDeviceUDID() { return SystemInfo.deviceUniqueIdentifier; }
}

public static class GoogleBinding
{
	// Seconds since 1970 by this machine's clock.
	public static long GetEpochTime() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
}
