/*
 * Shows a text readout of the four stats and their average, the active map, line difficulty, the
 * map's stat range, and the early, good and perfect window lengths for cash, standard and hold
 * tricks. The readout is refreshed each time the screen is enabled and on every StatsUpdatedEvent.
 * That subscription is made in Start and stays in place while the screen is hidden.
 */
using UnityEngine;

public class GUIProfileScreen : GUIScreenBase 
{
	public BitmapTextRenderer text_stat_up;
	public BitmapTextRenderer text_stat_down;
	public BitmapTextRenderer text_stat_tap;
	public BitmapTextRenderer text_stat_hold;
	public BitmapTextRenderer text_stat_average;
	
	public BitmapTextRenderer text_mapIdx;
	public BitmapTextRenderer text_mapName;
	public BitmapTextRenderer text_difficulty;

	public BitmapTextRenderer text_statrange;
	public BitmapTextRenderer text_statrangePct;

	public BitmapTextRenderer text_window_cash;
	public BitmapTextRenderer text_window_norm;
	public BitmapTextRenderer text_window_hold;

	internal static GUIProfileScreen instance { get { return DisabledSingleton<GUIProfileScreen>.instance; } }
	
	void Start()
	{
		RPGManager.StatsUpdatedEvent += UpdateDebugStats;
	}
	
	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			GameManager.instance.SetupShellLine(1880306665);

			if (GameManager.skaterAnimationController != null)
				GameManager.skaterAnimationController.Shell_Stats = true;
			
			UpdateDebugStats();
			Analytics.Screen("Profile");
		}
	}
	
	void UpdateDebugStats()
	{
		text_stat_up.SetText("Up: " + RPGManager.GetStat(RPGStatType.Up));
		text_stat_down.SetText("Down: " + RPGManager.GetStat(RPGStatType.Down));
		text_stat_tap.SetText("Tap: " + RPGManager.GetStat(RPGStatType.Tap));
		text_stat_hold.SetText("Hold: " + RPGManager.GetStat(RPGStatType.Hold));
		text_stat_average.SetText("Average: " + RPGManager.GetAverageStat());
		
		MapInfo map = ProgressionManager.instance.GetMapInfo(GameManager.activeMap);
		text_mapIdx.SetText("Map Idx: " + GameManager.activeMap);
		text_mapName.SetText("Map: " + map.entry.displayName);
		// Whether the map's hard-lines rule is complete decides the label, which stat range is
		// shown, and the difficulty of the trick inputs below.
		bool hardlines = ProgressionManager.instance.IsRuleComplete(map.entry.unlock_hard_lines);
		text_difficulty.SetText("Line Difficulty: " + (hardlines ? "Hard" : "Medium"));

		// Prints the hard or medium minimum and maximum for the active map, e.g. "Stat Range: 10 -
		// 20".
		text_statrange.SetText("Stat Range: " + (hardlines ? map.entry.stat_hard_min : map.entry.stat_medium_min) + " - " + (hardlines ? map.entry.stat_hard_max : map.entry.stat_medium_max));
		// The fraction is scaled to a percent with two decimals, e.g. 0.4567 shows as 45.67%.
		text_statrangePct.SetText("Stat Range Pct: " + (RPGManager.GetStatPct() * 100).ToString("N2") + "%");

		float totalLen = 0;

		// A TrickInput built only to read its window lengths. The total is the sum of the three
		// windows and is printed before them, e.g. 0.2 + 0.15 + 0.05 gives "(0.4): 0.2/0.2/0.1"
		// with N1 rounding.
		TrickInput cashTrick = new TrickInput() { inputType = TrickInputType.Bonus_Cash, difficulty = hardlines ? TrickLineDifficulty.Hard : TrickLineDifficulty.Easy };
		totalLen = cashTrick.EarlyLength + cashTrick.GoodLength + cashTrick.PerfectLength;
		text_window_cash.SetText("Cash Window (" + totalLen.ToString("N1") + "): " + cashTrick.EarlyLength.ToString("N1") + "/" + cashTrick.GoodLength.ToString("N1") + "/" + cashTrick.PerfectLength.ToString("N1"));
		
		TrickInput normTrick = new TrickInput() { inputType = TrickInputType.Standard, difficulty = hardlines ? TrickLineDifficulty.Hard : TrickLineDifficulty.Easy };
		totalLen = normTrick.EarlyLength + normTrick.GoodLength + normTrick.PerfectLength;
		text_window_norm.SetText("Standard Window (" + totalLen.ToString("N1") + "): " + normTrick.EarlyLength.ToString("N1") + "/" + normTrick.GoodLength.ToString("N1") + "/" + normTrick.PerfectLength.ToString("N1"));

		TrickInput holdTrick = new TrickInput() { inputType = TrickInputType.Long_Hold, difficulty = hardlines ? TrickLineDifficulty.Hard : TrickLineDifficulty.Easy };
		// Hold tricks report the Release window lengths rather than the press windows used above.
		totalLen = holdTrick.ReleaseEarlyLength + holdTrick.ReleaseGoodLength + holdTrick.ReleasePerfectLength;
		text_window_hold.SetText("Release Window (" + totalLen.ToString("N1") + "): " + holdTrick.ReleaseEarlyLength.ToString("N1") + "/" + holdTrick.ReleaseGoodLength.ToString("N1") + "/" + holdTrick.ReleasePerfectLength.ToString("N1"));
	}
}
