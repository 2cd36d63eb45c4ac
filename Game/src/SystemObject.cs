/*
 * Exposes two static hooks for refreshing assets and switching devices, both empty.
 */
using UnityEngine;

public class SystemObject : MonoBehaviour
{
	public static void RefreshAssets()
	{
	}

	public static void SwitchToIphone()
	{
	}
}
