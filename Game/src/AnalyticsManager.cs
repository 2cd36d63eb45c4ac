/*
 * Collects analytics at three scopes (global, session and level) and forwards them through the
 * Analytics class. Global events go out at once. Level and session events and counters build up in
 * static dictionaries until ReportLevel or ReportSession sends them. Those reports first turn each
 * counter into a bucket label with Analytics.Bucketize, then send the batch under one event name
 * and clear the dictionaries. Lasting totals such as Launches, Sessions and the purchase
 * categories live in the Saveable dictionary, seeded by AddDefaults from JSON settings. Start sets
 * up the analytics services once, for the singleton instance only. Pause, resume and quit
 * callbacks report the session, and a long idle starts a new one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Send stats to analytics.
/// Usage:
/// AnalyticsManager.GlobalEvent("My Event");
/// AnalyticsManager.GlobalEvent("My Event", "val");
/// AnalyticsManager.GlobalEvent("My Event.My val");
/// </summary>
public class AnalyticsManager: Saveable 
{
    /// <summary>
    /// Analytics manager singleton
    /// </summary>
    public static AnalyticsManager instance { get {return Singleton<AnalyticsManager>.instance;} }

    /// <summary>
    /// Pairs a lasting counter's dictionary key (Name) with the short prefix that GetSessionString
    /// writes in front of its bucketed total.
    /// </summary>
    public class CategoryBucketData
    {
        public CategoryBucketData(string NameIn, string AbbreviationIn)
        {
            Name = NameIn;
            Abbreviation = AbbreviationIn;
        }
        public string Name;
        public string Abbreviation;
    } 

    /// <summary>
    /// Loaded in AddDefaults; it supplies extra counter keys with their bucket tables, and while it
    /// is still null OnApplicationPause never starts a new session on resume.
    /// </summary>
    private static AnalyticsSettingsData analyticsSettingsData;

    /// <summary>
    /// Level values used only for Analytics.FuseEvent: ReportLevel sends one event per parameter
    /// entry, each carrying the whole fuseLevelData map, and then clears both.
    /// </summary>
    private static Dictionary<string, string> fuseLevelParameterData = new Dictionary<string, string>();
    private static Dictionary<string, object> fuseLevelData = new Dictionary<string, object>();
    /// <summary>
    /// Bucketed counters: at report time each total becomes a label through Bucketize, using the
    /// key's table in counterBuckets if one exists and defaultBuckets otherwise.
    /// </summary>
    private static Dictionary<string, int> sessionCounterData = new Dictionary<string, int>();
    private static Dictionary<string, int> levelCounterData = new Dictionary<string, int>();
    /// <summary>
    /// Counters that are reported as their raw total, written as a decimal string, instead of as a
    /// bucket label.
    /// </summary>
    private static Dictionary<string, int> sessionCounterDataNoBuckets = new Dictionary<string, int>();
    private static Dictionary<string, int> levelCounterDataNoBuckets = new Dictionary<string, int>();
    /// <summary>
    /// Threshold tables per counter key, filled from the settings JSON in AddDefaults; a key not
    /// listed here falls back to defaultBuckets.
    /// </summary>
    public static Dictionary<string, int[]> counterBuckets = new Dictionary<string, int[]>();
    /// <summary>
    /// Lasting counters whose bucketed totals make up the session event name; AddDefaults registers
    /// each Name in the Saveable dictionary so GetSessionString can read it.
    /// </summary>
    public static CategoryBucketData[] categoryBuckets = new CategoryBucketData[]
    {
        new CategoryBucketData("Sessions", "P"),
        new CategoryBucketData("InGameCurrencyPurchase", "IG"),
        new CategoryBucketData("IAP", "$")
    };
    /// <summary>
    /// Thresholds that roughly double, used when a counter has no table of its own; for example a
    /// total of 5 lies between the entries 4 and 8.
    /// </summary>
    public static int[] defaultBuckets = new int[12]{0, 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024};

    /// <summary>
    /// Pending string values per key, where a repeated key overwrites the old value; each map is
    /// sent as the payload of its session or level report and then cleared.
    /// </summary>
    private static Dictionary<string, object> sessionData = new Dictionary<string, object>();
    private static Dictionary<string, object> levelData = new Dictionary<string, object>();

    /// <summary>
    /// Seconds (five minutes) the app may stay paused before a resume counts as a new session.
    /// </summary>
    const int sessionIdleTimeLimit = (60 * 5);
    /// <summary>
    /// Set only at the end of Start, so pause and resume callbacks that arrive earlier report
    /// nothing.
    /// </summary>
    bool initted = false;
    /// <summary>
    /// Local time of the last pause; on resume it gives the idle span that is compared with
    /// sessionIdleTimeLimit.
    /// </summary>
    DateTime pauseTime;

    public void Start()
    {
        // Only the object the Singleton returns goes on, so a duplicate component never starts the
        // services or logs a second Application.Start.
        if (AnalyticsManager.instance != this)
        {
            return;
        }

        // Kept across scene loads so the pause and quit callbacks keep arriving on this instance.
        DontDestroyOnLoad(this);

        Analytics.StartLocalytics();
        Analytics.StartGoogle();
        Analytics.StartFuse();
        Analytics.StartSwrve();

        GlobalEvent("Application.Start");

        Analytics.Screen("Startup");

        initted = true;

        // The first launch sets FirstLaunch and the second sets SecondLaunch; from the third start
        // on neither key reads -1, so nothing is written.
        if (PlayerPrefs.GetInt("AnalyticsManager.FirstLaunch", -1) == -1)
        {
            PlayerPrefs.SetInt("AnalyticsManager.FirstLaunch", 1);
        }
        else if (PlayerPrefs.GetInt("AnalyticsManager.SecondLaunch", -1) == -1)
        {
            PlayerPrefs.SetInt("AnalyticsManager.SecondLaunch", 1);
        }
        Analytics.DetectCrash();
    }

    public override void AddDefaults()
    {
        // Settings are read first because their bucket list supplies both extra counter keys and
        // the threshold tables stored below.
        analyticsSettingsData = (AnalyticsSettingsData)JsonManager.GetJsonData(typeof(AnalyticsSettingsData));
        foreach (var bucketData in categoryBuckets)
        {
            AddDictionaryValue(bucketData.Name, 0);
        }
        // Each configured counter gets a 0 entry and its own threshold table, which ReportSession
        // and ReportLevel look up by the same name.
        foreach (var bucketData in analyticsSettingsData.buckets)
        {
			AddDictionaryValue(bucketData.Name, 0);
			counterBuckets[bucketData.Name] = bucketData.buckets;
        }
		AddDictionaryValue("Launches", 0);
		// Created and Last hold epoch time as strings; Save refreshes Last each time state is
		// saved.
		AddDictionaryValue("Created", GoogleBinding.GetEpochTime().ToString());
		AddDictionaryValue("Last", GoogleBinding.GetEpochTime().ToString());
    }

    public override void Save()
    {
		SetDictionaryValue("Last", GoogleBinding.GetEpochTime().ToString());
    }

    public override void Load()
    {
		// Every load counts one launch, so the value read back is 1 on the first launch and 2 on
		// the second.
		instance.Increment("Launches");

        int launches = (int)GetDictionaryValue("Launches");
        if (launches == 1)
        {
            //first launch
        }
        else if (launches == 2)
        {
            //second launch
        }
    }

    public static void IncrementKey(string key)
    {
        // Static shortcut that increments a lasting counter in the singleton's saved dictionary.
        instance.Increment(key);
    }

    /// <summary>
    /// Call to log when a session starts
    /// </summary>
    public static void SessionStart()
    {
        GeneratedPlugin.DebugLog("AnalyticsManager.StartSession()");

        // The device model is the first value of every new session, because ReportSession clears
        // sessionData before it calls here.
        SessionEvent("Device", SystemInfo.deviceModel);

        instance.Increment("Sessions");

		// Saves right after counting the session so the new Sessions total lasts even if the app
		// is killed later.
		SaveDataInterface.Save();
    }

    /// <summary>
    /// Call to log when a level starts
    /// </summary>
    public static void LevelStart()
    {
        // Tags the coming level report with the device model.
        LevelEvent("Device", SystemInfo.deviceModel);
    }

    public static void GlobalAndSessionEvent(string key, string value)
    {
        GlobalEvent(key, value);
        SessionEvent(key, value);
    }
    
    public static void LevelAndSessionEvent(string key, string value)
    {
        LevelEvent(key, value);
        SessionEvent(key, value);
    }

    public static void LevelAndSessionCounter(string key)
    {
        LevelAndSessionCounter(key, 1);
    }
    
    /// <summary>
    /// Adds the same amount to both the level and the session totals, so one call appears in both
    /// reports.
    /// </summary>
    public static void LevelAndSessionCounter(string key, int value)
    {
        LevelCounter(key, value);
        SessionCounter(key, value);
    }

    public static void LevelAndSessionCounterNoBuckets(string key)
    {
        LevelAndSessionCounterNoBuckets(key, 1);
    }
    
    /// <summary>
    /// Same as LevelAndSessionCounter, but the totals are reported as plain numbers rather than
    /// bucket labels.
    /// </summary>
    public static void LevelAndSessionCounterNoBuckets(string key, int value)
    {
        LevelCounterNoBuckets(key, value);
        SessionCounterNoBuckets(key, value);
    }

    /// <summary>
    /// Event that is always logged (item purchase, currency earn, etc)
    /// Key seperates with like events with '.' (currency.gems.purchase)
    /// </summary>
    /// <param name="key"> Event key </param>
    public static void GlobalEvent(string key)
    {
        Analytics.Event(key);
    }

    /// <summary>
    /// Event that is always logged (item purchase, currency earn, etc)
    /// Key seperates with like events with '.' (currency.gems.purchase)
    /// </summary>
    /// <param name="key"> Event key </param>
    /// <param name="value"> Event value </param>
    public static void GlobalEvent(string key, string value)
    {
        Analytics.Event(key, value);
    }

    /// <summary>
    /// Sends a whole map under one event name at once, the form the session and level reports also
    /// use.
    /// </summary>
    public static void GlobalEvent(string key, Dictionary<string, object> value)
    {
        Analytics.Event(key, value);
    }

    /// <summary>
    /// Events that accumalate until the next log (session start or level end), meant
    /// to be like counters. Number of units killed, coins collected, etc. Supports
    /// duplicate events where num particular events are alittle more valuable than 
    /// others and both are logged.
    /// </summary>
    /// <param name="key"> Event key </param>
    public static void LevelCounter(string key)
    {
        LevelCounter(key, 1);
    }

    /// <summary>
    /// Events that accumalate until the next log (session start or level end), meant
    /// to be like counters. Number of units killed, coins collected, etc. Supports
    /// duplicate events where num particular events are alittle more valuable than 
    /// others and both are logged.
    /// </summary>
    /// <param name="key"> Event key </param>
    public static void LevelCounter(string key, int value)
    {
        // Keeps a running total per key; negative values lower it, nothing clamps it, and int
        // addition is unchecked by default, so a total past int.MaxValue wraps around.
        if (levelCounterData.ContainsKey(key))
        {
            levelCounterData[key] += value;
        }
        else
        {
            levelCounterData.Add(key, value);
        }
    }

    /// <summary>
    /// Events that accumalate until the next log (session start only), meant
    /// to be like counters. Number of units killed, coins collected, etc. Supports
    /// duplicate events where num particular events are alittle more valuable than 
    /// others and both are logged.
    /// </summary>
    /// <param name="key"> Event key </param>
    public static void SessionCounter(string key)
    {
        SessionCounter(key, 1);
    }

    /// <summary>
    /// Events that accumalate until the next log (session start only), meant
    /// to be like counters. Number of units killed, coins collected, etc. Supports
    /// duplicate events where num particular events are alittle more valuable than 
    /// others and both are logged.
    /// </summary>
    /// <param name="key"> Event key </param>
    /// <param name="value"> Event value </param>
    public static void SessionCounter(string key, int value)
    {
        if (sessionCounterData.ContainsKey(key))
        {
            sessionCounterData[key] += value;
        }
        else
        {
            sessionCounterData.Add(key, value);
        }
    }

    /// <summary>
    /// Events that accumalate until the next log (session start or level end), meant
    /// to be like counters. Number of units killed, coins collected, etc. Supports
    /// duplicate events where num particular events are alittle more valuable than 
    /// others and both are logged.
    /// </summary>
    /// <param name="key"> Event key </param>
    public static void LevelCounterNoBuckets(string key)
    {
        LevelCounterNoBuckets(key, 1);
    }

    /// <summary>
    /// Events that accumalate until the next log (session start or level end), meant
    /// to be like counters. Number of units killed, coins collected, etc. Supports
    /// duplicate events where num particular events are alittle more valuable than 
    /// others and both are logged.
    /// </summary>
    /// <param name="key"> Event key </param>
    public static void LevelCounterNoBuckets(string key, int value)
    {
        if (levelCounterDataNoBuckets.ContainsKey(key))
        {
            levelCounterDataNoBuckets[key] += value;
        }
        else
        {
            levelCounterDataNoBuckets.Add(key, value);
        }
    }

    /// <summary>
    /// Events that accumalate until the next log (session start only), meant
    /// to be like counters. Number of units killed, coins collected, etc. Supports
    /// duplicate events where num particular events are alittle more valuable than 
    /// others and both are logged.
    /// </summary>
    /// <param name="key"> Event key </param>
    public static void SessionCounterNoBuckets(string key)
    {
        SessionCounterNoBuckets(key, 1);
    }

    /// <summary>
    /// Events that accumalate until the next log (session start only), meant
    /// to be like counters. Number of units killed, coins collected, etc. Supports
    /// duplicate events where num particular events are alittle more valuable than 
    /// others and both are logged.
    /// </summary>
    /// <param name="key"> Event key </param>
    /// <param name="value"> Event value </param>
    public static void SessionCounterNoBuckets(string key, int value)
    {
        if (sessionCounterDataNoBuckets.ContainsKey(key))
        {
            sessionCounterDataNoBuckets[key] += value;
        }
        else
        {
            sessionCounterDataNoBuckets.Add(key, value);
        }
    }

    /// <summary>
    /// Stores an event to be reported when the level ends
    /// </summary>
    /// <param name="key"> Event key </param>
    /// <param name="value"> Event value </param>
    public static void LevelEvent(string key, string value)
    {
        // The last write wins: a repeated key replaces the earlier value instead of adding to it.
        if (levelData.ContainsKey(key))
        {
            levelData[key] = value;
        }
        else
        {
            levelData.Add(key, value);
        }
    }

    /// <summary>
    /// Stores an event to be reported when the session is reported
    /// </summary>
    /// <param name="key"> Event key </param>
    /// <param name="value"> Event value </param>
    public static void SessionEvent(string key, string value)
    {
        if (sessionData.ContainsKey(key))
        {
            sessionData[key] = value;
        }
        else
        {
            sessionData.Add(key, value);
        }
    }

    public static void FuseParameter(string key, string val)
    {
        // Each stored parameter later produces one FuseEvent in ReportLevel.
        if (fuseLevelParameterData.ContainsKey(key))
        {
            fuseLevelParameterData[key] = val;
        }
        else
        {
            fuseLevelParameterData.Add(key, val);
        }
    }

    public static void FuseLevelEvent(string key, object val)
    {
        if (fuseLevelData.ContainsKey(key))
        {
            fuseLevelData[key] = val;
        }
        else
        {
            fuseLevelData.Add(key, val);
        }
    }

    /// <summary>
    /// Reports session counters
    /// </summary>
    public static void ReportSession()
    {
        ReportSession(true);
    }

    public static string GetSessionString()
    {
        string session = string.Empty;
        // Builds the session name from each category's lasting total, bucketed with defaultBuckets
        // and joined by a comma and space, in the form P(..), IG(..), $(..).
        for (int i = 0; i < categoryBuckets.Length; ++i)
        {
            var category = categoryBuckets[i];
            session += category.Abbreviation + "(" + Analytics.Bucketize((int)AnalyticsManager.instance.GetDictionaryValue(category.Name), AnalyticsManager.defaultBuckets)  + ")";
            if ((i + 1) < categoryBuckets.Length)
            {
                session += ", ";
            }
        }
        return session;
    }

    /// <summary>
    /// Sends a default session end, bucketing counters.
    /// </summary>
    public static void ReportSession(bool StartSessionImmediately)
    {
        // Does nothing before the master object is initialized, so counters and events collected
        // until then stay queued for the next report.
        if (!MasterObject.initialized)
        {
            return;
        }
        string session = GetSessionString();
        GeneratedPlugin.DebugLog("Reporting data for user in category: " + session);
        
        // Counters become session events first so that they travel in the same sessionData payload
        // as the other session values.
        foreach (var pair in sessionCounterData)
        {
            if (counterBuckets.ContainsKey(pair.Key))
            {
                var bucketsVal = counterBuckets[pair.Key];
                SessionEvent(pair.Key.ToString(), Analytics.Bucketize(pair.Value, bucketsVal));
            }
            else
            {
                SessionEvent(pair.Key.ToString(), Analytics.Bucketize(pair.Value, defaultBuckets));
            }
        }
        foreach (var pair in sessionCounterDataNoBuckets)
        {
            SessionEvent(pair.Key.ToString(), pair.Value.ToString());
        }
        sessionCounterData.Clear();
        sessionCounterDataNoBuckets.Clear();
        // The event name is the category summary, so session reports are grouped by the player's
        // bucketed session and purchase totals.
        Analytics.Event(session, sessionData);
        sessionData.Clear();

        // Pause and quit pass false; true opens the next session at once and counts it in
        // Sessions.
        if (StartSessionImmediately)
        {
            SessionStart();
        }
    }

    public static void ReportLevelDelayed(string suffix)
    {
        // Defers ReportLevel by one frame through a coroutine on the singleton, so events logged
        // later in the same frame still reach the report.
        instance.StartCoroutine(instance.ReportLevelCoroutine(suffix));
    }

    private System.Collections.IEnumerator ReportLevelCoroutine(string suffix)
    {
        yield return 0;
        ReportLevel(suffix);
    }

    public static void ReportLevel()
    {
        ReportLevel(string.Empty);
    }

    /// <summary>
    /// Sends a default level end, bucketing counters.
    /// </summary>
    public static void ReportLevel(string suffix)
    {
        foreach (var pair in levelCounterData)
        {
            if (counterBuckets.ContainsKey(pair.Key))
            {
                var bucketsVal = counterBuckets[pair.Key];
                LevelEvent(pair.Key.ToString(), Analytics.Bucketize(pair.Value, bucketsVal));
            } 
            else
            {
                LevelEvent(pair.Key.ToString(), Analytics.Bucketize(pair.Value, defaultBuckets));
            }
        }
        foreach (var pair in levelCounterDataNoBuckets)
        {
            LevelEvent(pair.Key.ToString(), pair.Value.ToString());
        }
        // A Run entry replaces the event name: its value becomes the name and is removed from the
        // payload. Otherwise the name is "Level:" plus the suffix, so the suffix Win gives
        // Level:Win.
        if (levelData.ContainsKey("Run"))
        {
            string runEvName = levelData["Run"].ToString();
            levelData.Remove("Run");
            Analytics.Event(runEvName, levelData);
        }
        else
        {
            Analytics.Event("Level:" + suffix, levelData);
        }
        // These events always use the "Level:" name, even when a Run value was set.
        foreach (var pair in fuseLevelParameterData)
        {
            Analytics.FuseEvent("Level:" + suffix, pair.Key, pair.Value, fuseLevelData);
        }

        // All level state is cleared after sending so the next level starts empty; session totals
        // are left alone.
        fuseLevelParameterData.Clear();
        fuseLevelData.Clear();
        levelCounterData.Clear();
        levelCounterDataNoBuckets.Clear();
        levelData.Clear();
    }

    public void OnApplicationQuit()
    {
        // Records the completion reason in both pending payloads before the final session report,
        // which passes false so no new session starts during exit.
        LevelAndSessionEvent("Completion", "Application Quit");
        GlobalEvent("Completion.Quit");
        ReportSession(false);

        Analytics.PauseOrExit();
    }

    void OnApplicationPause(bool paused)
    {
        // Skipped while PurchaseManager.purchasing is set, so the pause and resume around a
        // purchase neither closes the session nor starts a new one.
        if (PurchaseManager.purchasing)
        {
            return;
        }

        if (initted)
        {
            if (paused)
            {
                pauseTime = DateTime.Now;
                LevelAndSessionEvent("Completion", "Application Pause");
                GlobalEvent("Application.Pause");
                ReportSession(false);

                Analytics.PauseOrExit();
            }
            else
            {
                Analytics.Resume();

                LevelAndSessionEvent("Completion", "Application Resume");
                GlobalEvent("Application.Resume");

                DateTime endTime = DateTime.Now;
                TimeSpan ts = endTime.Subtract(pauseTime);

                // A new session starts only after more than 300 seconds away. After a 400 s pause
                // SessionStart runs; after a 200 s pause logging goes on into the session data
                // cleared at pause, and Sessions is not counted again.
                if (analyticsSettingsData != null && ts.TotalSeconds > sessionIdleTimeLimit)
                {
                    SessionStart();
                }
            }
        }
    }

    public static void SendSocialEvent(SocialEventType t, string key, string val)
    {
        // For every type except AskForReview, first logs the type name as the value of the plain
        // Social key.
        if (t != SocialEventType.AskForReview)
        {
            SendSocialEvent(string.Empty, t.ToString());
        }
        // The detail is logged under Social plus a dot and the key, so the key Share becomes
        // Social.Share.
        key = "." + key;
        SendSocialEvent(key, val);
    }

    private static void SendSocialEvent(string key, string val)
    {
        // Writes the same key and value to the global, session and level scopes.
        GlobalEvent("Social" + key, val);
        SessionEvent("Social" + key, val);
        LevelEvent("Social" + key, val);
    }
    
    public void ShowFuseAd()
    {
    }
}
