/*
 * Tracks when the player last opened the game, deriving time away, first-run and first-today
 * flags, and a count of consecutive calendar days. Init fixes this session's time, then Load reads
 * the saved last visit and streak, compares calendar dates and moves lastVisit forward; Save
 * writes lastVisit back as a culture-formatted string. Debug override strings, when set, replace
 * the current time and the stored last visit.
 */
using System;
using UnityEngine;

public class DayCounter : Saveable
{
    private DateTime lastVisit, thisVisit;
    public TimeSpan timeSinceLastVisit;
    public bool firstTimeToday;
    public bool firstTime;
    public int consecutiveDays;
    public string debugOverrideLastVisit;
    public string debugOverrideNow;

    bool initialized = false;

    public static DayCounter instance
    {
        get { return Singleton<DayCounter>.instance; }
    }

    /// <summary>
    /// Returns debugOverrideNow parsed as a date when it is set, so day logic can be exercised on
    /// any day; otherwise the local clock.
    /// </summary>
    public DateTime GetCurrentTime()
    {
        if (!string.IsNullOrEmpty(debugOverrideNow))
        {
            return DateTime.Parse(debugOverrideNow);
        }

        return System.DateTime.Now;
    }

    override public void Init()
    {
        if (initialized) return;
        initialized = true;

        firstTime = true;
        firstTimeToday = false;

        if (!string.IsNullOrEmpty(debugOverrideLastVisit))
        {
            lastVisit = DateTime.Parse(debugOverrideLastVisit);
        }
        else
        {
            lastVisit = System.DateTime.Now;
        }
        // Load reads thisVisit, so Init has to run before Load for the day comparison to use this
        // session's time.
        thisVisit = GetCurrentTime();

        timeSinceLastVisit = new TimeSpan(0);
    }

    public override void AddDefaults()
    {
        base.AddDefaults();

        // "X" marks that no visit has been stored yet; Load treats it as a first run.
        string lastVisitDefault = "X";
        AddDictionaryValue("lastVisit", lastVisitDefault);
        AddDictionaryValue("consecutiveDays", consecutiveDays);
    }

    public override void Save()
    {
        base.Save();

        SetDictionaryValue("lastVisit", lastVisit.ToString());
        SetDictionaryValue("consecutiveDays", consecutiveDays);
    }

    public override void Load()
    {
        base.Load();

        consecutiveDays = (int)GetDictionaryValue("consecutiveDays");
        string lastVisitString = (string)GetDictionaryValue("lastVisit");

        if (!string.IsNullOrEmpty(debugOverrideLastVisit)) lastVisitString = debugOverrideLastVisit;

        if (lastVisitString == "X")
        {
            lastVisit = thisVisit;
            firstTime = true;
            firstTimeToday = false;
        }
        else
        {            
            // A string that cannot be parsed falls back to thisVisit, so it counts as the same day
            // and the streak is left unchanged.
            if (!DateTime.TryParse(lastVisitString, out lastVisit))
            {
                lastVisit = thisVisit;
            }

            firstTime = false;
        }

        timeSinceLastVisit = thisVisit - lastVisit;

        GeneratedPlugin.DebugLog(thisVisit.Date.ToString() + ", " + lastVisit.Date.ToString());

        // Only date parts are compared. Example: last visit 23:50 Monday, this visit 00:10 Tuesday
        // gives days = 1 and the streak rises; a two-day gap, or a last visit dated after today,
        // resets it to 0.
        if (lastVisit.Date != thisVisit.Date)
        {
            firstTimeToday = true;
            int days = (thisVisit.Date - lastVisit.Date).Days;

            GeneratedPlugin.DebugLog("you have been away for " + days + " days");

            if (days == 1)
            {
                consecutiveDays++;
                GeneratedPlugin.DebugLog("consecutive days bonus! " + consecutiveDays);
            }
            else
            {
                consecutiveDays = 0;
            }
        }

        // Moves lastVisit to now so the next Save stores this session as the last visit.
        lastVisit = thisVisit;
    }

    //Call this if you want to mark a new visit
    public void MarkVisit()
    {
        firstTime = false;
        firstTimeToday = false;

        // Uses the real clock, not GetCurrentTime, so debugOverrideNow has no effect here.
        lastVisit = System.DateTime.Now;
        thisVisit = System.DateTime.Now;

        timeSinceLastVisit = new TimeSpan(0);
        SaveDataInterface.Save();
        GeneratedPlugin.DebugLog("Marking visit, " + lastVisit.Date.ToString());
    }
}
