/*
 * Boots the game and checks its economy and progression rules through the managers' public state.
 * The rules covered are cash purchases, the equipped board surviving a save and restart, XP
 * crossing a level threshold and energy refilling on its timer. The others are a challenge
 * completing, an event win unlocking the second location, and a daily completion surviving a
 * restart. Tests that add handlers to static events remove them in finally, because the engine
 * state is static and a handler left attached would still count in the tests that run after.
 */
using Xunit;

public class EconomyTests
{
	[Fact]
	public void BuyingWithCashSucceedsOrIsRefusedForTooLittle()
	{
		TestData.Boot();
		int board = Util.ReferenceToUint("second_board");
		// With 500 to start, the first 300 purchase fits and leaves 200; the second needs 300 out
		// of those 200 and must leave both cash and the item count as they were.
		Assert.Equal(500, InventoryManager.instance.baseCurrency);

		Assert.True(InventoryManager.instance.AttemptPurchase(300, 0, board));
		Assert.Equal(200, InventoryManager.instance.baseCurrency);
		Assert.Equal(1, InventoryManager.instance.GetItemCount(board));

		Assert.False(InventoryManager.instance.AttemptPurchase(300, 0, board));
		Assert.Equal(200, InventoryManager.instance.baseCurrency);
		Assert.Equal(1, InventoryManager.instance.GetItemCount(board));
	}

	[Fact]
	public void EquippedBoardIsKeptAcrossARestart()
	{
		string folder = TestData.NewFolder();
		TestData.Boot(folder);
		int board = Util.ReferenceToUint("second_board");
		Assert.Equal(Util.ReferenceToUint("default_board"), EquipmentManager.instance.GetSlot(GameManager.slot_Board));

		EquipmentManager.instance.SetSlot(GameManager.slot_Board, board);
		// Saved before the reboot, so the second Boot on the same folder has the changed slot to
		// load.
		SaveDataInterface.Save();
		TestData.Boot(folder);

		Assert.Equal(board, EquipmentManager.instance.GetSlot(GameManager.slot_Board));
	}

	[Fact]
	public void XPPastALevelThresholdRaisesTheLevel()
	{
		TestData.Boot();
		int levelUps = 0;
		System.Action counter = () => levelUps++;
		RPGManager.LevelUpdatedEvent += counter;
		try
		{
			// One XP below the level-2 threshold must still be level 1 with no event; the single
			// extra point crosses it and fires the event exactly once.
			RPGManager.xp = RPGManager.ConvertLevelToXP(2) - 1;
			Assert.Equal(1, RPGManager.level);
			Assert.Equal(0, levelUps);
			RPGManager.xp += 1;
			Assert.Equal(2, RPGManager.level);
			Assert.Equal(1, levelUps);
		}
		finally
		{
			RPGManager.LevelUpdatedEvent -= counter;
		}
	}

	[Fact]
	public void SpentEnergyRefillsWhenItsTimerRunsOut()
	{
		TestData.Boot();
		int max = GameManager.tuningData.Tuning_MaxEnergy;
		Assert.Equal(max, RPGManager.energy);

		RPGManager.energy -= 2;
		// With the timer at 1.0, twenty frames must not refill yet, and thirty-five in all must
		// refill exactly one point; the timer then restarts near the full regen time, within 2 of
		// it.
		RPGManager.energyTimer = 1.0f;
		GameHost.RunFrames(20);
		Assert.Equal(max - 2, RPGManager.energy);
		GameHost.RunFrames(15);
		Assert.Equal(max - 1, RPGManager.energy);
		Assert.True(RPGManager.energyTimer > GameManager.tuningData.Time_ToRegen1Energy - 2);
	}
}

public class ChallengeTests
{
	[Fact]
	public void ChallengeReachingItsRequiredScoreFiresCompletion()
	{
		TestData.Boot();
		int challenge = Util.ReferenceToUint("chlg_three_runs");
		var completed = new System.Collections.Generic.List<int>();
		var updated = new System.Collections.Generic.List<int>();
		ChallengeManager.ChallengeCompleted onCompleted = entry => completed.Add(entry.id);
		ChallengeManager.ChallengeUpdated onUpdated = (entry, score) => updated.Add(score);
		ChallengeManager.challengeCompleted += onCompleted;
		ChallengeManager.challengeUpdated += onUpdated;
		try
		{
			ChallengeManager.instance.AddScore(challenge, 2);
			Assert.Equal(new[] { 2 }, updated);
			Assert.Empty(completed);
			Assert.False(ChallengeManager.instance.IsComplete(challenge));

			// 2 then 5 adds up to 7, yet the stored score is 3 and completion fires once with the
			// challenge id.
			ChallengeManager.instance.AddScore(challenge, 5);
			Assert.Equal(new[] { challenge }, completed);
			Assert.True(ChallengeManager.instance.IsComplete(challenge));
			Assert.Equal(3, ChallengeManager.instance.GetScore(challenge));
		}
		finally
		{
			ChallengeManager.challengeCompleted -= onCompleted;
			ChallengeManager.challengeUpdated -= onUpdated;
		}
	}
}

public class ProgressionTests
{
	[Fact]
	public void WinningAnEventCompletesItsRuleAndUnlocksTheLocationItGates()
	{
		TestData.Boot();
		Assert.False(ProgressionManager.instance.IsLocation2_Unlocked());

		GameManager.activeEvent = new EventInfo(JsonManager.GetItem<TrickEventEntry>(Util.ReferenceToUint("location1_ladder_final")));
		GameManager.activeEventCategory = EventCategory.Ladder;
		// A lost event must not unlock location 2; only the won call does.
		ProgressionManager.instance.CompleteEvent(false);
		Assert.False(ProgressionManager.instance.IsLocation2_Unlocked());
		ProgressionManager.instance.CompleteEvent(true);

		Assert.True(ProgressionManager.instance.IsLocation2_Unlocked());
		Assert.True(GameManager.activeEvent.isComplete);
	}

	[Fact]
	public void CompletedDailyEventIsKeptUntilADayAfterItsStart()
	{
		string folder = TestData.NewFolder();
		TestData.Boot(folder);
		ProgressionManager.instance.events_daily[0].isComplete = true;
		// Started a second before midnight: on the day before, but less than a day ago.
		ProgressionManager.instance.lastDailyStartTime = System.DateTime.Today.AddSeconds(-1);
		SaveDataInterface.Save();

		TestData.Boot(folder);
		Assert.True(ProgressionManager.instance.events_daily[0].isComplete);
	}
}
