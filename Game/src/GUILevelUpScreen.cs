/*
 * Shows the old and new level, then grants premium currency equal to the number of levels gained.
 * The screen animates when it is enabled right after a level up, or when an earlier animation
 * never reached its end. In that case the collect button is hidden and a coroutine fills the bar
 * over two seconds, swaps old level for new, then reveals the reward and the button. Otherwise the
 * reward panel appears at once. Collecting adds the reward and disables the screen.
 */
using System.Collections;
using UnityEngine;

public class GUILevelUpScreen : GUIScreenBase {
    public GUILevelUpScreen()
    {
    }
    public static GUILevelUpScreen instance {
        get {
            return DisabledSingleton<GUILevelUpScreen>.instance;
        }
    }
	public MUIButton button_collectReward;
	public MUIButton button_share;
	
	public BitmapTextRenderer text_oldLevel;
	public BitmapTextRenderer text_newLevel;
	public BitmapTextRenderer text_reward;
	public MUIProgressBar bar_progress;
	public GameObject screen_oldLevel,screen_newLevel,screen_reward,screen_bar;
	/// <summary>
	/// This flag stays true until Animate reaches its end, so an animation that is cut short
	/// replays on the next enable.
	/// </summary>
	private static bool animate = false;
    protected void Start()
    {
        this.button_collectReward.SetClickCallback(new MUICallback(this.CollectReward));
    }
	/// <summary>
	/// Overwritten on every enable; the collect button only becomes visible after that point.
	/// </summary>
	private int reward = 1;
	private void CollectReward(MUIElement elem){
		SoundManager.PlayOneShot("Tally_Cash_02");
		InventoryManager.instance.premiumCurrency += reward;
		this.SetEnabled(false);
	}
    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
			text_oldLevel.SetText(Util.GetLocalizedString(1547924903)+" "+RPGManager.lastLevel);
			text_newLevel.SetText(Util.GetLocalizedString(1547924903)+" "+RPGManager.level);
			// For example, lastLevel 4 and level 6 give a reward of 2.
			reward = RPGManager.level - RPGManager.lastLevel;
			
			text_reward.SetText("<#F0CC22>{"+reward+"<#>");
			
			if(RPGManager.hasJustLeveledUp || animate){
				SoundManager.PlayOneShot("Level_Up");
				// The level-up flag is consumed here, so a later enable without a new level up
				// skips the animation unless animate is still set.
				RPGManager.hasJustLeveledUp = false;
				animate = true;
				button_collectReward.gameObject.SetActive(false);
				screen_bar.SetActive(true);
				screen_oldLevel.SetActive(true);
				screen_newLevel.SetActive(false);
				screen_reward.SetActive(false);
				StartCoroutine(Animate());
			} else {
				screen_bar.SetActive(false);
				screen_oldLevel.SetActive(false);
				screen_newLevel.SetActive(false);
				screen_reward.SetActive(true);
				button_collectReward.gameObject.SetActive(true);
			}
			
			
            Analytics.Screen("Level Up");
        }
    }
	private IEnumerator Animate(){
		float time = 0;
		float animTime = 2;
		// Progress is elapsed time over two seconds, so at 1s the bar reads 0.5. The last frame
		// can pass slightly above 1.
		while(time <= animTime){
			time+=Time.deltaTime;
			bar_progress.SetProgress(time/animTime);
			yield return 0;
		}
		yield return new WaitForSeconds(0.75f);
		screen_oldLevel.SetActive(false);
		screen_newLevel.SetActive(true);
		yield return new WaitForSeconds(1);
		screen_newLevel.SetActive(false);
		screen_reward.SetActive(true);
		screen_bar.SetActive(false);
		button_collectReward.gameObject.SetActive(true);
		animate = false;
	}
}
