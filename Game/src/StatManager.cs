using System.Collections.Generic;

/*
================
StatManager
The text shown for each of the player's stats on the stats screen: GameManager updates it after a
run; the heading of a stat is the localized string its StatsEntry names.
================
*/
public static class StatManager
{
	private static Dictionary<Stat, string> details = new Dictionary<Stat, string>();

	public static void UpdateStat(Stat stat, string text)
	{
		details[stat] = text;
	}

	public static string GetStatDetails(Stat stat)
	{
		string text;
		return details.TryGetValue(stat, out text) ? text : string.Empty;
	}

	public static string GetStatHeading(Stat stat)
	{
		StatsData data = (StatsData)JsonManager.GetJsonData(typeof(StatsData));
		if (data != null)
		{
			foreach (StatsEntry entry in data.entries)
			{
				if (entry.left_stat == stat)
					return Util.GetLocalizedString(entry.left_headingEntry);
				if (entry.right_stat == stat)
					return Util.GetLocalizedString(entry.right_headingEntry);
			}
		}

		return stat.ToString();
	}
}
