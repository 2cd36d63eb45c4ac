/*
 * Builds the run-time state for one map by looking up each ladder and tournament event id from the
 * map entry among the loaded TrickEventEntry records. Each event found is wrapped in an EventInfo
 * that holds its default values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MapInfo
{
    public MapEntry entry;
    public List<EventInfo> events_ladder = new List<EventInfo>();
    public List<EventInfo> events_tournament = new List<EventInfo>();

    public MapInfo(MapEntry entry)
    {
        this.entry = entry;

        var allTrickEvents = JsonManager.ManagedEntriesDictionary[typeof(TrickEventEntry)];
        int i, id;

        for (i = 0; i < entry.events_ladder.Length; i++)
        {
            id = entry.events_ladder[i].id;
            // Ids with no loaded entry are skipped, so these lists can be shorter than the entry's
            // arrays. A repeated id yields separate EventInfo objects.
            if (allTrickEvents.ContainsKey(id))
            {
                events_ladder.Add(new EventInfo(allTrickEvents[id] as TrickEventEntry));
            }
        }
        for (i = 0; i < entry.events_tournament.Length; i++)
        {
            id = entry.events_tournament[i].id;
            if (allTrickEvents.ContainsKey(id))
            {
                events_tournament.Add(new EventInfo(allTrickEvents[id] as TrickEventEntry));
            }
        }
    }
}
