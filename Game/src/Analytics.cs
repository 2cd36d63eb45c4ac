using System.Collections.Generic;
using UnityEngine;

/*
================
Analytics
Sends the game's analytics to the services (Localytics, Google, Fuse, Swrve). The services
themselves are not part of the game: each event is logged and kept in sentEvents, in the order
sent, while a session is open.
================
*/
public static class Analytics
{
	public static readonly List<string> sentEvents = new List<string>();
	public static bool sessionOpen = false;
	private static readonly List<string> startedServices = new List<string>();

	private static void Send(string text)
	{
		sentEvents.Add(text);
		GeneratedPlugin.DebugLog("Analytics: " + text);
	}

	private static void StartService(string service)
	{
		if (!startedServices.Contains(service))
			startedServices.Add(service);
		sessionOpen = true;
		GeneratedPlugin.DebugLog("Analytics: " + service + " started");
	}

	public static void StartLocalytics() { StartService("Localytics"); }
	public static void StartGoogle() { StartService("Google"); }
	public static void StartFuse() { StartService("Fuse"); }
	public static void StartSwrve() { StartService("Swrve"); }

	/*
	================
	DetectCrash
	A run that didn't close its session last time ended in a crash.
	================
	*/
	public static void DetectCrash()
	{
		if (PlayerPrefs.GetInt("Analytics.SessionOpen", 0) == 1)
			Send("Crash Detected");
		PlayerPrefs.SetInt("Analytics.SessionOpen", 1);
	}

	public static void PauseOrExit()
	{
		sessionOpen = false;
		PlayerPrefs.SetInt("Analytics.SessionOpen", 0);
		Send("Session Closed");
	}

	public static void Resume()
	{
		sessionOpen = true;
		PlayerPrefs.SetInt("Analytics.SessionOpen", 1);
		Send("Session Resumed");
	}

	public static void Screen(string screenName)
	{
		Send("Screen " + screenName);
	}

	public static void Event(string eventName)
	{
		Send(eventName);
	}

	public static void Event(string eventName, string value)
	{
		Send(eventName + " = " + value);
	}

	public static void Event(string eventName, Dictionary<string, object> values)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, object> kvp in values)
			pairs.Add(kvp.Key + "=" + kvp.Value);
		Send(eventName + " {" + string.Join(", ", pairs.ToArray()) + "}");
	}

	public static void FuseEvent(string name, string paramName, string paramValue)
	{
		Send("Fuse " + name + " " + paramName + "=" + paramValue);
	}

	public static void FuseEvent(string name, string paramName, string paramValue, string variableName, double variableValue)
	{
		Send("Fuse " + name + " " + paramName + "=" + paramValue + " " + variableName + "=" + variableValue);
	}

	public static void FuseEvent(string name, string paramName, string paramValue, Dictionary<string, object> variables)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, object> kvp in variables)
			pairs.Add(kvp.Key + "=" + kvp.Value);
		Send("Fuse " + name + " " + paramName + "=" + paramValue + " {" + string.Join(", ", pairs.ToArray()) + "}");
	}

	/*
	================
	Bucketize
	The bucket a value falls in, from the bucket lower limits: with limits 0, 1, 2, 4, 8 the value 5
	gives "4-7", and a value at or past the last limit gives "8+".
	================
	*/
	public static string Bucketize(int value, int[] buckets)
	{
		if (buckets == null || buckets.Length == 0)
			return value.ToString();

		if (value < buckets[0])
			return "<" + buckets[0];

		for (int i = 0; i < buckets.Length - 1; i++)
		{
			if (value < buckets[i + 1])
				return buckets[i + 1] - 1 == buckets[i] ? buckets[i].ToString() : buckets[i] + "-" + (buckets[i + 1] - 1);
		}

		return buckets[buckets.Length - 1] + "+";
	}
}
