using UnityEngine;

/*
================
GeneratedPlugin
Logging entry points of the game's code.
================
*/
public static class GeneratedPlugin
{
	public static void DebugLog(string message)
	{
		Debug.Log(message);
	}

	public static void DebugLogWarning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void DebugLogError(string message)
	{
		Debug.LogError(message);
	}
}
