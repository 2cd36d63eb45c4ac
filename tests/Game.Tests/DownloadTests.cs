/*
 * Runs the game's download paths against a LocalServer on a free loopback port, whose address each
 * boot's settings action writes into the build data. The tests cover a level bundle download with
 * visible progress that leaves the download screen gone, even after a restart. They also cover the
 * Network Error dialog when no server answers, and remote tuning that stays applied on a later
 * boot without the server. A debug-build test also runs the debug menu's Add Cash command.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	/// <summary>
	/// A 200 response carrying the body as UTF-8, in the status and body pair form the LocalServer
	/// handlers return.
	/// </summary>
	static KeyValuePair<int, byte[]> Found(string body)
	{
		return new KeyValuePair<int, byte[]>(200, Encoding.UTF8.GetBytes(body));
	}

	// The landing's download button, then yes on the dialog that asks.
	static void StartDownload()
	{
		Assert.True(GUILandingScreen.instance.screen_download.activeSelf);
		TestData.Click(GUILandingScreen.instance.button_download);
		TestData.ClickDialog("ok_button");
		TestData.RunUntil(() => GUIDownloadingScreen.instance.gameObject.activeSelf, true);
	}

	[Fact]
	public void LevelBundleDownloadsFromTheServerWithItsProgressAndStaysDone()
	{
		string folder = TestData.NewFolder();
		int port = LocalServer.FreePort();
		System.Action settings = () => MasterObject.build.remoteBundleURL = "http://127.0.0.1:" + port + "/";
		TestData.BootPastTutorials(folder, settings);

		using (LocalServer server = new LocalServer(port, path => Found("{\"scenes\": {\"Park_3gs\": []}}" + new string(' ', 20000))))
		{
			// released is reset before the download and set only once the bar shows a fraction
			// strictly between 0 and 1, so the test waits on that middle state before letting the
			// download finish.
			server.released.Reset();
			StartDownload();
			MUIProgressBar bar = GUIDownloadingScreen.instance.bar_downloadPct;
			TestData.RunUntil(() => bar.idealPct > 0f && bar.idealPct < 1f, true);
			server.released.Set();
			TestData.RunUntil(() => GUILandingScreen.instance.gameObject.activeSelf, true);
		}

		Assert.False(GUILandingScreen.instance.screen_download.activeSelf);
		TestData.Boot(folder, settings);
		Assert.False(GUILandingScreen.instance.screen_download.activeSelf);
	}

	[Fact]
	public void DownloadWithTheServerStoppedShowsTheErrorDialog()
	{
		int port = LocalServer.FreePort();
		TestData.BootPastTutorials(TestData.NewFolder(), () => MasterObject.build.remoteBundleURL = "http://127.0.0.1:" + port + "/");

		StartDownload();
		TestData.RunUntil(() => DialogManager.instance.IsDialogActive(), true);
		Assert.Equal("Network Error", DialogManager.instance.activeDialog.transform.Find("title").GetComponent<BitmapTextRenderer>().text);
	}

	[Fact]
	public void RemoteTuningIsAppliedAndStillAppliedWithTheServerStopped()
	{
		JObject shipped = JObject.Parse(File.ReadAllText(Path.Combine(Resources.folder, "RemoteSync.json")));
		JObject assets = new JObject { { "version", new JObject { { "$type", "RemoteSyncVersion" }, { "oaDate", 1.0 } } } };
		foreach (JObject wrapper in (JArray)shipped["obj"]["dataList"])
		{
			if ((string)wrapper["$type"] == "TuningDataWrapper")
				wrapper["data"]["Tuning_MaxEnergy"] = 7;
			assets.Add((string)wrapper["path"], wrapper);
		}
		string bundleName = RemoteSyncManager.GetRemoteSyncBundleName(GeneratedRemoteVersion.version, GeneratedRemoteVersion.unityVersion);
		string folder = TestData.NewFolder();
		int port = LocalServer.FreePort();
		System.Action settings = () => MasterObject.build.remoteSyncURL = "http://127.0.0.1:" + port + "/";

		// Only the bundle name for this build's remote version gets the tuning bundle; any other
		// path gets a 404 with an empty body.
		using (new LocalServer(port, path => path == bundleName ? Found(new JObject { { "assets", assets } }.ToString()) : new KeyValuePair<int, byte[]>(404, new byte[0])))
			TestData.Boot(folder, settings);
		Assert.Equal(7, GameManager.tuningData.Tuning_MaxEnergy);

		// The server was disposed with its using block, so this boot has no server to reach and
		// the 7 must come from what the first boot kept.
		TestData.Boot(folder, settings);
		Assert.Equal(7, GameManager.tuningData.Tuning_MaxEnergy);
	}
}

public class DebugMenuTests
{
	[Fact]
	public void DebugBuildMenuOpensAndItsAddCashCommandRuns()
	{
		TestData.Boot(TestData.NewFolder(), () => GeneratedBuildData.instance.type = BuildMode.debug);
		DebugMenu menu = DebugMenu.instance;
		MUIList list = menu.GetComponentInChildren<MUIList>(true);
		Assert.False(list.gameObject.activeSelf);
		int cash = InventoryManager.instance.baseCurrency;

		TestData.Click(menu.transform.Find("button"));
		Assert.True(list.gameObject.activeSelf);
		Transform addCash = null;
		foreach (BitmapTextRenderer label in list.GetComponentsInChildren<BitmapTextRenderer>())
			if (label.text == "Add Cash ($1,000)")
				addCash = label.transform.parent;
		TestData.Click(addCash);

		Assert.Equal(cash + 1000, InventoryManager.instance.baseCurrency);
	}
}
