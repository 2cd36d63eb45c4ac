/*
 * Pre-run overlay that shows either the current tutorial page or an opponent warmup card. Static
 * fields carry the title, score, icon and logo, and OnScreenEnabled reads them, overwriting title
 * and score itself only for the standard tutorial. GUIHudScreen's isDoing flags decide which
 * tutorial pages are visible. The continue button steps from the standard page to the directional
 * page, then either to the warmup card or closes the screen, and Update closes the warmup card on
 * any primary press.
 */
using UnityEngine;

public class GUIWarmupScreen : GUIScreenBase
{
	public BitmapTextRenderer text_title;
	public BitmapTextRenderer text_score;
    public MUIButton button_continue;
    public MUIImage image_icon;
    public MUIImage image_logo;
    
    public GameObject screen_logo;
    public GameObject screen_warmup;
    public GameObject screen_normal;
    public GameObject screen_tutorial;
    public GameObject screen_tutorial_standard;
    public GameObject screen_tutorial_directional;
    public GameObject screen_tutorial_optional;
    public GameObject screen_tutorial_bail;
    public GameObject screen_tutorial_cash;
    public GameObject screen_tutorial_long;
    public GameObject screen_tutorial_combo;

    /// <summary>
    /// These are static, so their values outlive the screen instance and persist across enables
    /// until reassigned.
    /// </summary>
    internal static string title = string.Empty;
    internal static string score = string.Empty;
	
    internal static MUITextureAsset icon = null;
    internal static MUITextureAsset logo = null;
    
    /// <summary>
    /// These last only for the current run: isTutorialA is not stored, so after a restart the next
    /// standard tutorial counts as A again.
    /// </summary>
    internal static bool isTutorialA = false;
    internal static bool isTutorialB = false;
    internal static int tutorialBCount = 0;

    public static GUIWarmupScreen instance
    {
        get { return DisabledSingleton<GUIWarmupScreen>.instance; }
    }
   
	protected void Start()
	{
		// Skipped outside play mode, so the callback is wired only while the game runs.
		if (!Application.isPlaying) return;
		
        button_continue.SetClickCallback(ExitTutorial);
	}
	
	private void ExitTutorial(MUIElement elem)
	{
		// The first tap swaps the standard page for the directional page. Later taps show the
		// warmup card once tutorial 1 is complete, or otherwise hide the whole screen.
		if (screen_tutorial_standard.activeInHierarchy)
		{
			screen_tutorial_standard.SetActive(false);
			screen_tutorial_directional.SetActive(true);
		}
		else if (ProgressionManager.instance.IsTutorial1Complete())
        {
            screen_tutorial.SetActive(false);
			screen_warmup.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
	}

	void Update()
	{
        // A primary press anywhere closes the screen only while the warmup card is showing;
        // tutorial pages need the continue button.
        if (screen_warmup.activeSelf)
        {
            if (InputEx.GetMouseButtonDown(0))
            {
                gameObject.SetActive(false);
            }
        }
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
            GUIHudScreen.instance.SetupInputs();
            
            // The normal panel shows only after tutorial 1. The tutorial panel shows if any
            // tutorial flag is set, and several flags may be active at once.
            screen_normal.SetActive(ProgressionManager.instance.IsTutorial1Complete());
            
            screen_tutorial.SetActive(GUIHudScreen.instance.isDoingStandardTutorial ||
                GUIHudScreen.instance.isDoingCashTutorial ||
                GUIHudScreen.instance.isDoingLongTutorial ||
                GUIHudScreen.instance.isDoingComboTutorial ||
                GUIHudScreen.instance.isDoingBailTutorial ||
                GUIHudScreen.instance.isDoingOptionalTutorial);
            
            if (GUIHudScreen.instance.isDoingStandardTutorial)
            {
                AnalyticsManager.LevelAndSessionEvent("Tutorial", "Standard");
				AnalyticsManager.FuseParameter("Tutorial", "Standard");
            }
            if (GUIHudScreen.instance.isDoingCashTutorial)
            {
                AnalyticsManager.LevelAndSessionEvent("Tutorial", "Cash");
				AnalyticsManager.FuseParameter("Tutorial", "Cash");
            }
            if (GUIHudScreen.instance.isDoingLongTutorial)
            {
                AnalyticsManager.LevelAndSessionEvent("Tutorial", "Long");
				AnalyticsManager.FuseParameter("Tutorial", "Long");
            }
            if (GUIHudScreen.instance.isDoingComboTutorial)
            {
                AnalyticsManager.LevelAndSessionEvent("Tutorial", "Combo");
				AnalyticsManager.FuseParameter("Tutorial", "Combo");
            }
            if (GUIHudScreen.instance.isDoingBailTutorial)
            {
                AnalyticsManager.LevelAndSessionEvent("Tutorial", "Bail");
				AnalyticsManager.FuseParameter("Tutorial", "Bail");
            }
            if (GUIHudScreen.instance.isDoingOptionalTutorial)
            {
                AnalyticsManager.LevelAndSessionEvent("Tutorial", "Optional");
				AnalyticsManager.FuseParameter("Tutorial", "Optional");
            }
            
            screen_tutorial_standard.SetActive(GUIHudScreen.instance.isDoingStandardTutorial);
			// The directional page always starts hidden; ExitTutorial reveals it.
			screen_tutorial_directional.SetActive(false);
            screen_tutorial_cash.SetActive(GUIHudScreen.instance.isDoingCashTutorial);
            screen_tutorial_long.SetActive(GUIHudScreen.instance.isDoingLongTutorial);
            screen_tutorial_combo.SetActive(GUIHudScreen.instance.isDoingComboTutorial);
            screen_tutorial_optional.SetActive(GUIHudScreen.instance.isDoingOptionalTutorial);
            screen_tutorial_bail.SetActive(GUIHudScreen.instance.isDoingBailTutorial);

            // The warmup card and the tutorial container are exclusive: the card shows only when
            // no tutorial flag is set.
            screen_warmup.SetActive(!screen_tutorial.activeSelf);

            if (GUIHudScreen.instance.isDoingStandardTutorial)
            {
                // The first standard tutorial this run logs Tutorial.A and resets the stored B
                // counter. Each later one increments the counter, e.g. the second showing logs
                // Tutorial.B.1 and the third logs Tutorial.B.2.
                if (!isTutorialA)
                {
                    AnalyticsManager.GlobalEvent("Tutorial.A");
					Analytics.FuseEvent("Tutorial", "Section", "A");
                    isTutorialA = true;
                    
                    PlayerPrefs.SetInt("TutorialBCount", 0);
                }
                else
                {
                    tutorialBCount = PlayerPrefs.GetInt("TutorialBCount", 0);
                    tutorialBCount++;
                    PlayerPrefs.SetInt("TutorialBCount", tutorialBCount);
                    
                    AnalyticsManager.GlobalEvent("Tutorial.B."+tutorialBCount);
					Analytics.FuseEvent("Tutorial", "Section", "B");
                    isTutorialB = true;
                }

                title = Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.TUTORIAL_IDS.CHALLENGE_IDS.JERK);
                score = GameManager.activeEvent.score.ToString("N0");
                
                // The same score string is handed to the results screen as the opponent's score.
                GUIResultsScreen.opponentsScore = score;
            }
			
			text_title.SetText(title);
			text_score.SetText(score);
			
            // With a null icon, the HUD and warmup images keep whatever texture they already had.
            if (icon != null)
            {
                GUIHudScreen.instance.image_opponent.SetImageTexture(icon);
                
                image_icon.SetImageTexture(icon);
            }
            
            // The logo panel is shown only when a logo is set.
            if (logo != null)
            {
                screen_logo.SetActive(true);
                image_logo.SetImageTexture(logo);
            }
            else
            {
                screen_logo.SetActive(false);
            }
            
			Analytics.Screen("Warmup");
		}
	}
}
