/*
 * Keeps all progress in static fields, so every caller shares one state whichever RPGManager
 * object the Singleton finds; only Update and the Saveable overrides need a live instance. Setters
 * clamp or convert their input and then raise the matching event, while Load writes most backing
 * fields directly, so restoring XP fires no level-up. Scores, XP and cash rewards are worked out
 * on demand from the level, the average board stat and collection bonus multipliers read by
 * reflection from TuningData. Load relies on AddDefaults having registered each key, since an
 * unknown key reads as the int 0 and the string casts would fail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
================
RPGManager
The player's progress as a skater: XP and level (level = 1 + Tuning_LevelingCoefficient * the
square root of XP, up to Tuning_LevelCap), energy that refills one point every
Time_ToRegen1Energy seconds up to Tuning_MaxEnergy, tune-ups, board stats, character levels,
collection bonuses (their values are TuningData's ColBonus_<Bonus>_<level>) and boards waiting to
be delivered. Everything is saved; the events fire when their values change.
================
*/
public class RPGManager : Saveable
{
	/// <summary>
	/// Raised with no arguments after the value changes; handlers read the new value from the
	/// static properties.
	/// </summary>
	public static event Action EnergyUpdatedEvent;
	public static event Action StatsUpdatedEvent;
	public static event Action LevelUpdatedEvent;
	public static event Action XPUpdatedEvent;
	public static event Action CashMultiplierUpdatedEvent;

	/// <summary>
	/// Backing fields; set them through the properties so that clamping and events happen. Load
	/// writes _xp, _energy and _cashMultiplier directly.
	/// </summary>
	private static int _xp = 0;
	private static int _energy = 0;
	private static int _tuneUps = 0;
	private static float _cashMultiplier = 1.0f;
	/// <summary>
	/// Indexed by RPGStatType and CollectionBonus cast to int, so the arrays are sized by their
	/// NUM_ members.
	/// </summary>
	private static float[] stats = new float[(int)RPGStatType.NUM_STATS];
	/// <summary>
	/// Holds only characters whose level was set; any other character reads as level 1.
	/// </summary>
	private static Dictionary<int, int> characterLevels = new Dictionary<int, int>();
	private static int[] collectionBonuses = new int[(int)CollectionBonus.NUM_COLLECTION_BONUSES];
	private static List<BackOrderedItemData> backOrderedItems = new List<BackOrderedItemData>();
	private static List<string> scannedBoards = new List<string>();

	/// <summary>
	/// level is recomputed from XP by the xp setter and by Load; lastLevel holds the level before
	/// the latest rise.
	/// </summary>
	public static int level = 1;
	public static int lastLevel = 1;
	public static int freeTuneUpIncentive = 0;
	public static int totalAppStartCount = 0;
	public static int realStoreDiscountDealsCount = 0;
	public static int eventNumberToShowNextDeal = 0;
	public static int eventNumberToBoardSetDeal = 0;
	/// <summary>
	/// Seconds left until the next energy point; held at one full interval while energy is full.
	/// </summary>
	public static float energyTimer = 0.0f;
	/// <summary>
	/// Set by a rise in the xp setter; here only Load clears it.
	/// </summary>
	public static bool hasJustLeveledUp = false;
	public static bool hasLoggedInToFacebook = false;
	public static bool hasEverPurchased = false;
	public static bool doWelcomeBackReward = false;

	/// <summary>
	/// Per-object fields, unlike the statics above; Save and Load here do not write them.
	/// </summary>
	public EventCategory activeEventMapOne;
	public EventCategory activeEventMapTwo;
	public EventCategory activeEventMapThree;
	public EventCategory activeEventMapFour;
	public int activeGrindSessionMapOne;
	public int activeGrindSessionMapTwo;
	public int activeGrindSessionMapThree;
	public int activeGrindSessionMapFour;
	public int runsFailedForDiamondTuneUp;

	public static RPGManager instance
	{
		get { return Singleton<RPGManager>.instance; }
	}

	#region XP and level

	/// <summary>
	/// Negative input becomes 0. A lower level from less XP is stored but not marked as a rise.
	/// XPUpdatedEvent always fires; LevelUpdatedEvent needs hasJustLeveledUp set and lastLevel
	/// differing from the new level. Example: at level 2, XP that converts to level 4 makes
	/// lastLevel 2, level 4 and fires both events.
	/// </summary>
	public static int xp
	{
		get { return _xp; }
		set
		{
			_xp = Mathf.Max(0, value);
			int newLevel = ConvertXPToLevel(_xp);
			if (newLevel > level)
			{
				lastLevel = level;
				hasJustLeveledUp = true;
			}
			level = newLevel;
			if (XPUpdatedEvent != null)
				XPUpdatedEvent();
			if (hasJustLeveledUp && lastLevel != level && LevelUpdatedEvent != null)
				LevelUpdatedEvent();
		}
	}

	/// <summary>
	/// Floors 1 + coefficient * sqrt(xp), then clamps to 1..Tuning_LevelCap. With a coefficient of
	/// 0.5, 100 XP gives 1 + floor(0.5 * 10) = 6.
	/// </summary>
	private static int ConvertXPToLevel(int xpIn)
	{
		int l = 1 + Mathf.FloorToInt(GameManager.tuningData.Tuning_LevelingCoefficient * Mathf.Sqrt(xpIn));
		return Mathf.Clamp(l, 1, GameManager.tuningData.Tuning_LevelCap);
	}

	// The XP at which a level starts.
	public static int ConvertLevelToXP(int levelIn)
	{
		// Inverse of ConvertXPToLevel: with coefficient 0.5, level 6 gives 10 steps and 100 XP,
		// matching the example there.
		float steps = (levelIn - 1) / GameManager.tuningData.Tuning_LevelingCoefficient;
		return Mathf.CeilToInt(steps * steps);
	}

	// How far the player is from this level's start to the next one's, 0 to 1.
	public static float GetLevelProgress()
	{
		// At the cap the next level's start would lie past the cap, so progress is reported as
		// full.
		if (level >= GameManager.tuningData.Tuning_LevelCap)
			return 1.0f;

		int start = ConvertLevelToXP(level);
		// With coefficient 0.5, level 6 starts at 100 XP and level 7 at 144, so 122 XP gives 22 /
		// 44 = 0.5.
		return Mathf.Clamp01((float)(_xp - start) / (ConvertLevelToXP(level + 1) - start));
	}

	// XP for a purchase: a share of the XP this level takes.
	public static int GetXPPurchaseBonusValue()
	{
		// The XP span of the current level times Tuning_XPPurchaseBonusCoefficient, never below 1;
		// a span of 44 with coefficient 0.1 gives 4.
		return Mathf.Max(1, Mathf.RoundToInt((ConvertLevelToXP(level + 1) - ConvertLevelToXP(level)) * GameManager.tuningData.Tuning_XPPurchaseBonusCoefficient));
	}

	// XP for a run, growing with the board stats.
	public static int GetXPBonusValue()
	{
		// Same span, scaled by Tuning_XPBonusCoefficient and by 1 plus the raw average stat, which
		// is not divided by 100 here as GetStatPct does.
		return Mathf.Max(1, Mathf.RoundToInt((ConvertLevelToXP(level + 1) - ConvertLevelToXP(level)) * GameManager.tuningData.Tuning_XPBonusCoefficient * (1.0f + GetAverageStat())));
	}

	// Cash for a run before its multipliers: grows with the level and the cash bonuses.
	public static int GetCashBonusValue()
	{
		// With level 3, Tuning_LevelToCashCoefficient 0.5 and Tuning_CashBonusCoefficient 1, cash
		// is 100 * (1 + 2 * 0.5) = 200; at level 1 it is 100 before multipliers.
		float cash = 100.0f * (1.0f + (level - 1) * GameManager.tuningData.Tuning_LevelToCashCoefficient * GameManager.tuningData.Tuning_CashBonusCoefficient);
		// The cash multiplier and the BonusCash collection value both multiply the base.
		return Mathf.RoundToInt(cash * cashMultiplier * GetCollectionBonusValue(CollectionBonus.BonusCash));
	}

	#endregion

	// Tune-ups waiting to be used; a change is shown with the stats.
	public static int tuneUps
	{
		get { return _tuneUps; }
		set
		{
			// Raises StatsUpdatedEvent rather than an event of its own.
			_tuneUps = value;
			if (StatsUpdatedEvent != null)
				StatsUpdatedEvent();
		}
	}

	#region energy

	public static int energy
	{
		get { return _energy; }
		set
		{
			// Only the lower bound is enforced; a value above Tuning_MaxEnergy is kept, and
			// regeneration stays paused until energy drops below it.
			_energy = Mathf.Max(0, value);
			// Resetting the timer while full means the first point after spending comes a full
			// interval later.
			if (_energy >= GameManager.tuningData.Tuning_MaxEnergy)
				energyTimer = GameManager.tuningData.Time_ToRegen1Energy;
			if (EnergyUpdatedEvent != null)
				EnergyUpdatedEvent();
		}
	}

	void Update()
	{
		// Static state is ticked by whichever instance runs Update; nothing counts down while
		// full.
		if (_energy >= GameManager.tuningData.Tuning_MaxEnergy)
			return;

		energyTimer -= Time.deltaTime;
		if (energyTimer <= 0.0f)
		{
			// Adding rather than assigning carries any overshoot into the next interval; at most
			// one point is gained per frame.
			energyTimer += GameManager.tuningData.Time_ToRegen1Energy;
			energy = _energy + 1;
		}
	}

	public static float cashMultiplier
	{
		get { return _cashMultiplier; }
		set
		{
			_cashMultiplier = value;
			if (CashMultiplierUpdatedEvent != null)
				CashMultiplierUpdatedEvent();
		}
	}

	#endregion

	#region stats

	public static void AddStat(RPGStatType stat, float amount)
	{
		// Stats accumulate with no upper bound here, while GetStatPct treats 100 as the top.
		stats[(int)stat] += amount;
		if (StatsUpdatedEvent != null)
			StatsUpdatedEvent();
	}

	public static float GetStat(RPGStatType stat)
	{
		return stats[(int)stat];
	}

	public static float GetAverageStat()
	{
		float sum = 0.0f;
		for (int i = 0; i < stats.Length; i++)
			sum += stats[i];
		// Mean over all NUM_STATS entries, so stats never raised count as 0.
		return sum / stats.Length;
	}

	// Where the average stat lies in the stat range (0 to 100), 0 to 1.
	public static float GetStatPct()
	{
		// Stats averaging 50 give 0.5; an average over 100 gives 1.
		return Mathf.Clamp01(GetAverageStat() / 100.0f);
	}

	/*
	================
	GetScoresForEvent
	The scores a run of the event's trick line reaches: max with every input perfect (100 points an
	input, more with better board stats and the score bonus), shortened by Tuning_ScoreVariance;
	med with every input at the start of its good window, min with every input early.
	================
	*/
	public static void GetScoresForEvent(EventInfo eventInfo, bool useBonuses, out float min, out float med, out float max)
	{
		TuningData tuning = GameManager.tuningData;
		// A missing entry or an unknown trick line leaves the count at 0, so all three scores come
		// out 0.
		TrickLine line = eventInfo.entry == null ? null : JsonManager.GetItem<TrickLine>(eventInfo.entry.trickLine);
		int inputs = 0;
		if (line != null)
		{
			foreach (TrickLineInputData input in line.inputs)
			{
				TrickInput trickInput = JsonManager.GetItem<TrickInput>(input.input);
				// Only inputs the HUD accepts as user inputs are counted.
				if (trickInput != null && GUIHudScreen.IsValidUserInput(trickInput.inputType))
					inputs++;
			}
		}

		// Each counted input is worth 100 points, raised by up to double from the stats and
		// multiplied by the BonusScore value when useBonuses is set. Example: 5 inputs, stat pct
		// 0.5, bonus 1.2 and variance 0.9 give 5 * 180 * 0.9 = 810.
		float perInput = 100.0f * (1.0f + GetStatPct()) * (useBonuses ? GetCollectionBonusValue(CollectionBonus.BonusScore) : 1.0f);
		max = inputs * perInput * tuning.Tuning_ScoreVariance;
		// med and min are successive fractions of max, so min <= med <= max when both tuning
		// values lie in 0..1.
		med = max * tuning.Input_AnalogScoreStartPct;
		min = med * tuning.Input_EarlyInputPenalty;
	}

	// How hard the event's target is for the player, 0 (trivial) to 1 and over (out of reach).
	public static float GetDifficulty(EventInfo eventInfo, out bool isTrivial, out bool isImpossible)
	{
		float min, med, max;
		GetScoresForEvent(eventInfo, true, out min, out med, out max);
		// A target equal to min counts as trivial; one equal to max still counts as reachable.
		isTrivial = eventInfo.score <= min;
		isImpossible = eventInfo.score > max;
		// With no scorable inputs max is 0, so 1 is returned instead of dividing; otherwise a
		// target of 405 against a max of 810 gives 0.5.
		return max <= 0.0f ? 1.0f : eventInfo.score / max;
	}

	#endregion

	#region characters and collection bonuses

	public static int GetCharacterLevel(int characterId)
	{
		int l;
		return characterLevels.TryGetValue(characterId, out l) ? l : 1;
	}

	public static void SetCharacterLevel(int characterId, int newLevel)
	{
		// Clamped to 1..Character_MaxLevel before storing; raises StatsUpdatedEvent.
		characterLevels[characterId] = Mathf.Clamp(newLevel, 1, GameManager.tuningData.Character_MaxLevel);
		if (StatsUpdatedEvent != null)
			StatsUpdatedEvent();
	}

	public static int GetCollectionBonus(CollectionBonus bonus)
	{
		// None is never used as an index and reads as level 0.
		return bonus == CollectionBonus.None ? 0 : collectionBonuses[(int)bonus];
	}

	public static void SetCollectionBonus(CollectionBonus bonus, int bonusLevel)
	{
		if (bonus != CollectionBonus.None)
			collectionBonuses[(int)bonus] = Mathf.Clamp(bonusLevel, 0, 5);
	}

	public static bool IsCollectionBonusOwned(CollectionBonus bonus, int bonusLevel)
	{
		return GetCollectionBonus(bonus) >= bonusLevel;
	}

	// A level can be had once the one below it is owned.
	public static bool IsCollectionBonusUnlocked(CollectionBonus bonus, int bonusLevel)
	{
		// Level 1 is unlocked with nothing owned; level 3 needs level 2.
		return GetCollectionBonus(bonus) >= bonusLevel - 1;
	}

	public static float GetCollectionBonusValue(CollectionBonus bonus)
	{
		return GetCollectionBonusValue(bonus, GetCollectionBonus(bonus));
	}

	private static float GetCollectionBonusValue(CollectionBonus bonus, int bonusLevel)
	{
		// Builds a name such as ColBonus_Cash_2 and reads that TuningData field by reflection; a
		// field that does not exist yields 1, a neutral multiplier.
		string field = "ColBonus_" + BonusFieldName(bonus) + "_" + Mathf.Clamp(bonusLevel, 0, 5);
		System.Reflection.FieldInfo info = typeof(TuningData).GetField(field);
		return info == null ? 1.0f : (float)info.GetValue(GameManager.tuningData);
	}

	private static string BonusFieldName(CollectionBonus bonus)
	{
		switch (bonus)
		{
			case CollectionBonus.BonusScore: return "Score";
			case CollectionBonus.BonusCash: return "Cash";
			case CollectionBonus.BonusEnergy: return "Energy";
			case CollectionBonus.BonusTuneUp: return "TuneUp";
			// Bonuses without a case use their enum name, so their tuning fields must use that
			// spelling.
			default: return bonus.ToString();
		}
	}

	public static string GetCollectionBonusName(CollectionBonus bonus)
	{
		return GetCollectionBonusName(bonus, GetCollectionBonus(bonus));
	}

	public static string GetCollectionBonusName(CollectionBonus bonus, int bonusLevel)
	{
		// The label is the field name and level, not a localized string.
		return BonusFieldName(bonus) + " " + bonusLevel;
	}

	public static string GetCollectionBonusDescription(CollectionBonus bonus, int bonusLevel)
	{
		// Shows the multiplier with at most two decimals, e.g. 1.25.
		return BonusFieldName(bonus) + " " + GetCollectionBonusValue(bonus, bonusLevel).ToString("0.##");
	}

	#endregion

	#region deliveries

	public static void AddBackOrderedItem(EquippableEntry entry)
	{
		// At most one order per entry id; ordering the same item again keeps the first delivery
		// time.
		if (FindBackOrder(entry) == null)
			backOrderedItems.Add(new BackOrderedItemData(entry));
	}

	private static BackOrderedItemData FindBackOrder(EquippableEntry entry)
	{
		// Matches by id, not by reference; a null entry finds nothing.
		return entry == null ? null : backOrderedItems.Find(b => b.entry.id == entry.id);
	}

	public static bool IsBeingDelivered(EquippableEntry entry)
	{
		BackOrderedItemData order = FindBackOrder(entry);
		// Compared with local DateTime.Now, so the answer can change between calls without any
		// event.
		return order != null && DateTime.Now < order.deliveryTime;
	}

	public static bool IsDelivered(EquippableEntry entry)
	{
		BackOrderedItemData order = FindBackOrder(entry);
		// Stays true until TakeDelivery removes the order.
		return order != null && DateTime.Now >= order.deliveryTime;
	}

	public static bool HasDeliveredItems()
	{
		return backOrderedItems.Exists(b => DateTime.Now >= b.deliveryTime);
	}

	public static void TakeDelivery(EquippableEntry entry)
	{
		BackOrderedItemData order = FindBackOrder(entry);
		if (order != null)
			backOrderedItems.Remove(order);
	}

	// Records a board scanned for its gold reward.
	public static void ScannedBoard(string boardId)
	{
		// Null, empty and repeated ids are ignored, so each board is recorded once.
		if (!string.IsNullOrEmpty(boardId) && !scannedBoards.Contains(boardId))
			scannedBoards.Add(boardId);
	}

	#endregion

	#region saving

	public override void AddDefaults()
	{
		// Registers each key with its default; a value already saved under the key is kept
		// instead.
		AddDictionaryValue("RPG.xp", 0);
		AddDictionaryValue("RPG.energy", GameManager.tuningData.Tuning_MaxEnergy);
		// lastSaved defaults to now, so a first Load credits almost no offline time.
		AddDictionaryValue("RPG.energyTimer", (float)GameManager.tuningData.Time_ToRegen1Energy);
		AddDictionaryValue("RPG.lastSaved", DateTime.Now.ToBinary().ToString());
		AddDictionaryValue("RPG.tuneUps", 0);
		AddDictionaryValue("RPG.freeTuneUpIncentive", 0);
		AddDictionaryValue("RPG.totalAppStartCount", 0);
		AddDictionaryValue("RPG.realStoreDiscountDealsCount", 0);
		AddDictionaryValue("RPG.cashMultiplier", 1.0f);
		AddDictionaryValue("RPG.hasLoggedInToFacebook", false);
		AddDictionaryValue("RPG.hasEverPurchased", false);
		// Empty strings stand for empty lists; Load's split drops empty entries.
		AddDictionaryValue("RPG.stats", string.Empty);
		AddDictionaryValue("RPG.characterLevels", string.Empty);
		AddDictionaryValue("RPG.collectionBonuses", string.Empty);
		AddDictionaryValue("RPG.backOrders", string.Empty);
		AddDictionaryValue("RPG.scannedBoards", string.Empty);
	}

	public override void Save()
	{
		SetDictionaryValue("RPG.xp", _xp);
		SetDictionaryValue("RPG.energy", _energy);
		SetDictionaryValue("RPG.energyTimer", energyTimer);
		// Stamped on each save; Load measures offline time from it.
		SetDictionaryValue("RPG.lastSaved", DateTime.Now.ToBinary().ToString());
		SetDictionaryValue("RPG.tuneUps", tuneUps);
		SetDictionaryValue("RPG.freeTuneUpIncentive", freeTuneUpIncentive);
		SetDictionaryValue("RPG.totalAppStartCount", totalAppStartCount);
		SetDictionaryValue("RPG.realStoreDiscountDealsCount", realStoreDiscountDealsCount);
		SetDictionaryValue("RPG.cashMultiplier", _cashMultiplier);
		SetDictionaryValue("RPG.hasLoggedInToFacebook", hasLoggedInToFacebook);
		SetDictionaryValue("RPG.hasEverPurchased", hasEverPurchased);
		// Stats as round-trip floats joined by ';' in RPGStatType order; Load restores them by
		// position.
		SetDictionaryValue("RPG.stats", string.Join(";", Array.ConvertAll(stats, s => s.ToString("R"))));
		List<string> levels = new List<string>();
		foreach (KeyValuePair<int, int> kvp in characterLevels)
			levels.Add(kvp.Key + ":" + kvp.Value);
		// Character levels as id:level pairs separated by ';'.
		SetDictionaryValue("RPG.characterLevels", string.Join(";", levels.ToArray()));
		SetDictionaryValue("RPG.collectionBonuses", string.Join(";", Array.ConvertAll(collectionBonuses, b => b.ToString())));
		List<string> orders = new List<string>();
		foreach (BackOrderedItemData order in backOrderedItems)
			orders.Add(order.entry.id + ":" + order.deliveryTime.ToBinary());
		SetDictionaryValue("RPG.backOrders", string.Join(";", orders.ToArray()));
		SetDictionaryValue("RPG.scannedBoards", string.Join(";", scannedBoards.ToArray()));
	}

	public override void Load()
	{
		// level and lastLevel both come from the saved XP, so loading marks no level rise and
		// fires no XP or level event.
		level = lastLevel = ConvertXPToLevel((int)GetDictionaryValue("RPG.xp"));
		_xp = (int)GetDictionaryValue("RPG.xp");
		hasJustLeveledUp = false;
		_energy = (int)GetDictionaryValue("RPG.energy");
		energyTimer = (float)GetDictionaryValue("RPG.energyTimer");
		// Unlike its neighbours this goes through the property and raises StatsUpdatedEvent.
		tuneUps = (int)GetDictionaryValue("RPG.tuneUps");
		freeTuneUpIncentive = (int)GetDictionaryValue("RPG.freeTuneUpIncentive");
		totalAppStartCount = (int)GetDictionaryValue("RPG.totalAppStartCount");
		realStoreDiscountDealsCount = (int)GetDictionaryValue("RPG.realStoreDiscountDealsCount");
		_cashMultiplier = (float)GetDictionaryValue("RPG.cashMultiplier");
		hasLoggedInToFacebook = (bool)GetDictionaryValue("RPG.hasLoggedInToFacebook");
		hasEverPurchased = (bool)GetDictionaryValue("RPG.hasEverPurchased");

		string[] statValues = ((string)GetDictionaryValue("RPG.stats")).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		// Only as many stats as were saved are overwritten; missing ones keep their current value
		// and extras are ignored.
		for (int i = 0; i < statValues.Length && i < stats.Length; i++)
			stats[i] = float.Parse(statValues[i]);

		// Cleared first so that a second Load does not merge old and new entries.
		characterLevels.Clear();
		foreach (string pair in ((string)GetDictionaryValue("RPG.characterLevels")).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split(':');
			characterLevels[int.Parse(kv[0])] = int.Parse(kv[1]);
		}

		string[] bonusValues = ((string)GetDictionaryValue("RPG.collectionBonuses")).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < bonusValues.Length && i < collectionBonuses.Length; i++)
			collectionBonuses[i] = int.Parse(bonusValues[i]);

		backOrderedItems.Clear();
		foreach (string pair in ((string)GetDictionaryValue("RPG.backOrders")).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split(':');
			EquippableEntry entry = JsonManager.GetItem<EquippableEntry>(int.Parse(kv[0]));
			// Orders whose entry no longer resolves are dropped.
			if (entry != null)
				backOrderedItems.Add(new BackOrderedItemData(entry, DateTime.FromBinary(long.Parse(kv[1]))));
		}

		scannedBoards.Clear();
		scannedBoards.AddRange(((string)GetDictionaryValue("RPG.scannedBoards")).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

		// Energy refilled while the game was closed.
		double away = (DateTime.Now - DateTime.FromBinary(long.Parse((string)GetDictionaryValue("RPG.lastSaved")))).TotalSeconds;
		// Spends the time away on the running timer, then on full intervals, until it runs out or
		// energy is full; a partial wait is taken off the timer. Example: interval 300, timer 100,
		// 700 s away: points at 100, 400 and 700 s, leaving the timer at 300.
		while (away > 0 && _energy < GameManager.tuningData.Tuning_MaxEnergy)
		{
			if (away < energyTimer)
			{
				energyTimer -= (float)away;
				break;
			}
			away -= energyTimer;
			energyTimer = GameManager.tuningData.Time_ToRegen1Energy;
			_energy++;
		}
	}

	#endregion
}
