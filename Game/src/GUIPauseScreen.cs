/*
 * Pause menu: the resume button unpauses the game, and each time the screen is shown it logs a
 * Pause Menu view.
 */
using UnityEngine;

public class GUIPauseScreen : GUIScreenBase 
{
	public MUIButton button_resume;
	
	public static GUIPauseScreen instance { get { return DisabledSingleton<GUIPauseScreen>.instance; } }
	
	protected void Start()
	{
		button_resume.SetClickCallback(OnBtnResumeClicked);
	}
	
	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			Analytics.Screen("Pause Menu");
		}
	}
	
	void OnBtnResumeClicked(MUIElement elem)
	{
		GameManager.instance.UnPauseGame();
	}
}
