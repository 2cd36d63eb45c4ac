/*
 * Wires the landing buttons to their handlers once in Start, and refreshes the screen each time it
 * is enabled. The download panel shows only while the low-end bundles are missing. The next button
 * sends players who have not finished the second tutorial to a dialog that starts the first
 * tutorial event, and sends everyone else to the main menu. Enabling the screen also hides
 * button_gamecenter, sets the shell line, and raises Shell_Landing on the skater animation
 * controller when one exists.
 */
using UnityEngine;

public class GUILandingScreen : GUIScreenBase {
    public GUILandingScreen()
    {
    }
    public static GUILandingScreen instance {
        get {
            return DisabledSingleton<GUILandingScreen>.instance;
        }
    }
    public MUIButton button_download;
    public MUIButton button_underground;
    public MUIButton button_gamecenter;
    public MUIButton button_options;
    public MUIButton button_stats;
    public MUIButton button_next;
    public BitmapTextRenderer text_download;
    public BitmapTextRenderer text_deckCollectionProgress;
    public GameObject screen_download;
    protected void Start()
    {
        // button_gamecenter gets no callback here, and OnScreenEnabled hides it every time.
        this.button_download.SetClickCallback(new MUICallback(this.DownloadClicked));
        this.button_underground.SetClickCallback(new MUICallback(this.UndergroundClicked));
        this.button_options.SetClickCallback(new MUICallback(this.OnBtnOptionsClicked));
        this.button_stats.SetClickCallback(delegate(MUIElement elem)
		{
			GUIManager.ChangeScreen(GUIStatsScreen.instance, true, true);
		});
        this.button_next.SetClickCallback(new MUICallback(this.OnBtnNextClicked));
    }
    private void DownloadClicked(MUIElement elem)
    {
        // The static bundle type is set before the dialog opens, so it is already in place for
        // whatever the dialog triggers.
        GUIDownloadingScreen.bundlesToDownload = BundleDownloadType.LowEnd;
        DialogGenerator.DoDownloadDialog("Late.Menu", false);
    }
    private void UndergroundClicked(MUIElement elem)
    {
        URLOpener.OpenURL(GameManager.tuningData.URL_GarviVelHomePage, true);
        AnalyticsManager.GlobalEvent("WebsiteClicked.LandingScreen");
		Analytics.FuseEvent("External Link Clicked", "Brand Website", "Landing Page");
    }
    public void UpdateDownloadScreen()
    {
        // The same check drives both the panel and the text, so the text is only written while the
        // panel is visible.
        this.screen_download.SetActive(!SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.LowEnd));
        if (!SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.LowEnd))
        {
            this.text_download.SetText(Util.GetLocalizedString(592321494));
        }
    }
    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            this.button_gamecenter.gameObject.SetActive(false);
            this.UpdateDownloadScreen();
            GameManager.instance.SetupShellLine(1000730014);
			if (GameManager.skaterAnimationController != null)
			{
				GameManager.skaterAnimationController.Shell_Landing = true;
			}
            Analytics.Screen("Landing");
			
			// This runs on every enable, so once the start count reaches three the review request
			// repeats each time the landing screen is shown.
			if(RPGManager.totalAppStartCount >= 3) {
				GeneratedPlugin.DebugLog("GUILandingScreen OnScreenEnabled :: ASKING FOR REVIEW");
				ReviewManager.AskForReview(48);
			}
        }
    }
    private void OnBtnOptionsClicked(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUIOptionsScreen.instance, true, true);
    }
    private void OnBtnNextClicked(MUIElement elem)
    {
        if (!ProgressionManager.instance.IsTutorial2Complete())
        {
            // Two progression rules are cleared before the dialog is shown. Only the dialog's
            // callback, Tutorial1Clicked, goes on to start the game.
            ProgressionManager.instance.UnCompleteRule(539672958);
            ProgressionManager.instance.UnCompleteRule(856264343);
            DialogGenerator.DoDialog(424740663, null, new MUICallback(this.Tutorial1Clicked), new object[0]);
        }
        else
        {
			GUIManager.ChangeScreen(GUIMainMenuScreen.instance, true, true);
        }
    }
    private void Tutorial1Clicked(MUIElement elem)
    {
        // activeEvent must be assigned before StartGame, which runs immediately after it.
        GameManager.activeEvent = new EventInfo(JsonManager.GetItem<TrickEventEntry>(1371774075));
        GameManager.instance.StartGame();
    }
}
