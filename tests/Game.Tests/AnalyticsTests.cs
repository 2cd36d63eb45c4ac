/*
 * Checks that a session counter is reported as the range bucket that holds its value, so a count
 * of 5 appears as Result.Runs=4-7 in the last sent event.
 */
using System.Linq;
using Xunit;

public class AnalyticsTests
{
	[Fact]
	public void SessionCounterIsReportedInItsBucket()
	{
		TestData.Boot();
		Analytics.sentEvents.Clear();

		AnalyticsManager.SessionCounter("Result.Runs", 5);
		AnalyticsManager.ReportSession();

		string report = Analytics.sentEvents.Last();
		Assert.Contains("Result.Runs=4-7", report);
		Assert.Equal("4-7", Analytics.Bucketize(5, AnalyticsManager.defaultBuckets));
		Assert.Equal("0", Analytics.Bucketize(0, AnalyticsManager.defaultBuckets));
		Assert.Equal("1024+", Analytics.Bucketize(5000, AnalyticsManager.defaultBuckets));
	}
}
