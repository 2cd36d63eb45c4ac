/*
 * Tracks one trick event's run-time state: completion flags, cash reward, target score, maximum
 * score, difficulty and energy cost. The first constructor copies the entry's default values. The
 * second constructor derives these values through Proceduralize from the map's hard-line unlock
 * and a requested difficulty. Both constructors raise energy to at least 1, and both call
 * RPGManager.GetScoresForEvent with this object only after the other fields are set.
 */
using UnityEngine;

[System.Serializable]
public class EventInfo
{
    public TrickEventEntry entry;
    public bool isComplete;
    public bool isNewlyComplete;
    public int reward;
    public float score;
    public float maxScore;
    public TrickLineDifficulty difficulty = TrickLineDifficulty.Medium;
    public int energy = 1;

	public EventInfo(TrickEventEntry entry)
	{
		this.entry = entry;
        isComplete = false;
        isNewlyComplete = false;

	    energy = entry.energy_cost;
        // A zero or negative energy_cost in the entry becomes 1; for example, an energy_cost of 0
        // gives an energy of 1.
        if (energy <= 0)
            energy = 1;

        difficulty = entry.default_difficulty;
        reward = entry.default_reward;
        score = entry.default_score;

        float min, med, max;
        max = 0.0f;
        RPGManager.GetScoresForEvent(this, true, out min, out med, out max);

        // Only the top of the score range is kept here, so score stays at the entry's
        // default_score.
        maxScore = max;
    }

    public EventInfo(TrickEventEntry entry, MapInfo mapInfo, TrickLineDifficulty proceduralDifficulty, bool isDaily)
    {
        this.entry = entry;
        isComplete = false;
        isNewlyComplete = false;

        energy = entry.energy_cost;
        if (energy <= 0)
            energy = 1;

        // Proceduralize reads entry and leaves all fields untouched when entry is null, so entry
        // has to be assigned before this call.
        Proceduralize(mapInfo, proceduralDifficulty, isDaily);
    }

    public override string ToString()
    {
        return "Event Info:"
            + "\n    Name: " + entry.displayName
            + "\n    Reward: $" + reward
            + "\n    Score: " + score
            + "\n    Energy: " + energy
            + "\n    Difficulty: " + difficulty
            + "\n    isComplete: " + isComplete;
    }

    // Fills difficulty, reward, score, and maxScore with a reasonable difficulty.
    public void Proceduralize(MapInfo mapInfo, TrickLineDifficulty proceduralDifficulty, bool isDaily)
    {
        if (entry != null)
        {
            // With no map, hard lines count as locked.
            bool isHardUnlocked = (mapInfo == null) ? false : ProgressionManager.instance.IsRuleComplete(mapInfo.entry.unlock_hard_lines);
            // Easy is never offered, and exactly one of Medium or Hard is allowed, so the random
            // pick always yields Medium when hard lines are locked and Hard when they are
            // unlocked.
            bool canBeEasy = false;
            bool canBeMedium = !isHardUnlocked;
            bool canBeHard = isHardUnlocked;

            difficulty = TrickLineDifficulty.Medium;

            var validDifficulties = new System.Collections.Generic.List<TrickLineDifficulty>();

            if (canBeEasy)
            {
                validDifficulties.Add(TrickLineDifficulty.Easy);
            }

            if (canBeMedium)
            {
                validDifficulties.Add(TrickLineDifficulty.Medium);
            }

            if (canBeHard)
            {
                validDifficulties.Add(TrickLineDifficulty.Hard);
            }

            if (validDifficulties.Count > 0)
            {
                // The integer Random.Range excludes its upper bound, so the index runs from 0 to
                // Count - 1.
                difficulty = validDifficulties[Random.Range(0, validDifficulties.Count)];
            }

            float rewardMultiplier = 1.0f;
            float percentOfMaxRating = 0.5f;

            if (mapInfo != null)
            {
                // Reward and score scaling follow the requested proceduralDifficulty, not the
                // difficulty picked above. Without a map, the multiplier stays 1.0 and the score
                // fraction stays 0.5. For example, with Tuning_Difficulty_Med at 0.4, Easy uses
                // Lerp(0.05, 0.4, 0.5) = 0.225.
                switch (proceduralDifficulty)
                {
                    case TrickLineDifficulty.Easy:
                    default:
                        {
                            // With a coefficient of 0.25, Easy pays 0.75 of the cash bonus and
                            // Hard pays 1.25.
                            rewardMultiplier = 1.0f - GameManager.tuningData.Tuning_CashBonusCoefficient;
                            percentOfMaxRating = Mathf.Lerp(0.05f, GameManager.tuningData.Tuning_Difficulty_Med, 0.5f);
                        }
                        break;

                    case TrickLineDifficulty.Medium:
                        {
                            rewardMultiplier = 1.0f;
                            percentOfMaxRating = Mathf.Lerp(GameManager.tuningData.Tuning_Difficulty_Med, GameManager.tuningData.Tuning_Difficulty_Hard, 0.5f);
                        }
                        break;

                    case TrickLineDifficulty.Hard:
                        {
                            rewardMultiplier = 1.0f + GameManager.tuningData.Tuning_CashBonusCoefficient;
                            percentOfMaxRating = Mathf.Lerp(GameManager.tuningData.Tuning_Difficulty_Hard, 0.95f, 0.5f);
                        }
                        break;
                }
            }

            // For example, a cash bonus of 200 times a multiplier of 1.25 gives a reward of 250.
            reward = Mathf.RoundToInt(RPGManager.GetCashBonusValue() * rewardMultiplier);
            // Daily events, and events without a map, discard the computed reward and use the
            // daily reward instead.
            if (mapInfo == null || isDaily)
            {
                reward = ProgressionManager.instance.GetDailyReward();
            }

            float min, med, max;
            RPGManager.GetScoresForEvent(this, true, out min, out med, out max);

            // For example, with min 100, max 500 and a fraction of 0.5, the target score is 300.
            score = Mathf.Lerp(min, max, percentOfMaxRating);
            maxScore = max;
        }
    }
}
