/*
 * Connects a player to the leaderboard manager, reports two weekly scores to one board and reads
 * the global top list back through its success callback. The list is read straight after the
 * request, so the callback has to have run by then. After both reports the board holds one entry,
 * 1234, marked as the current player.
 */
using System.Collections.Generic;
using Xunit;

public class LeaderboardTests
{
	[Fact]
	public void WeeklyScoreIsReadBackInTheLeaderboard()
	{
		TestData.Boot();
		PlayerIOClientDBManager db = PlayerIOClientDBManager.instance;
		db.ConnectPlayer("player-one");
		GameHost.RunFrames(2);
		Assert.True(db.isClientConnected());
		Assert.True((System.DateTime.UtcNow - db.GetUtcNow()).TotalMinutes < 5);

		db.ReportWeeklyScore("weekly_ladder", 1234, db.GetUtcNow());
		db.ReportWeeklyScore("weekly_ladder", 900, db.GetUtcNow());
		List<PlayerIOClientDBManager.LeaderboardScore> scores = null;
		db.GetGlobalTopScores("weekly_ladder", 10, result => scores = result, error => Assert.Fail(error.Message));

		Assert.Single(scores);
		Assert.Equal(1234, scores[0].score);
		Assert.True(scores[0].isCurrentPlayer);
	}
}
