/*
 * Shows a countdown to the tournament end on timerText, refreshed once a second while the screen
 * is enabled. UpdateClock measures from the current UTC time to the last day of the week, both
 * taken from PlayerIOClientDBManager.instance.
 */
using UnityEngine;
using StringTable = CrossPromoStringTable;

public class GUIMapEntryMultiplayerInfoPanel : GUIScreenBase {
    public BitmapTextRenderer timerText;
    private void UpdateClock()
    {
        System.DateTime utcNow = PlayerIOClientDBManager.instance.GetUtcNow();
        System.DateTime dateTime = PlayerIOClientDBManager.instance.GetLastDayOfWeek(utcNow);
        string text = Util.GetLocalizedString(StringTable.multiplayerTournamentEndsIn);
        System.TimeSpan timeSpan = dateTime - utcNow;
        // Duration makes the span positive, so a passed end time still reads as time remaining.
        timeSpan = timeSpan.Duration();
        // Above one day only whole days show, e.g. 1 day 20 hours shows 1.
        if (timeSpan.TotalDays > 1.0)
        {
            text += string.Format(" {0:N0} ", timeSpan.Days);
            text += Util.GetLocalizedString(StringTable.multiplayerTournamentDays);
        }
        else if (timeSpan.TotalHours < 1.0)
        {
            text += string.Format(" {0:N0}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            // Between one hour and one day hours are truncated, so 5:59 shows 5.
            text += string.Format(" {0:N0} ", (int)timeSpan.TotalHours);
            text += Util.GetLocalizedString(StringTable.multiplayerTournamentHours);
        }
        this.timerText.SetText(text);
    }
    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            this.UpdateClock();
            this.InvokeRepeating("UpdateClock", 1f, 1f);
            return;
        }
        this.CancelInvoke();
    }
}
