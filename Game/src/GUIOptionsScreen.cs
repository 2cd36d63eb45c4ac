/*
 * Runs the options screen: Start hooks up the privacy policy, customer support and high-end
 * graphics buttons, and OnScreenEnabled records state when the screen opens and closes. Music and
 * SFX slider values are captured on open and compared on close, so a changed volume is reported
 * once per visit. The graphics toggle either flips the quality level at once or, on a device
 * flagged low-end, asks for confirmation first and may route to a bundle download instead.
 */
using UnityEngine;

public class GUIOptionsScreen : GUIScreenBase
{
	public MUIImage highEndGraphicsCheckMark;
	public MUIButton highEndGraphicsToggle;
	
	public MUIButton button_privacyPolicy;
	public MUIButton button_customerSupport;
	
	public SliderMusic sliderMusic;
	public SliderSFX sliderSFX;
	
	public static GUIOptionsScreen instance { get { return DisabledSingleton<GUIOptionsScreen>.instance; } }
	
	/// <summary>
	/// Captured in OnScreenEnabled(true) and read only in OnScreenEnabled(false) to detect a volume
	/// change.
	/// </summary>
	float startingMusicVolume;
	float startingSFXVolume;
	
	protected void Start()
	{
		highEndGraphicsToggle.SetClickCallback(OnTglHighEndGraphicsClicked);
		button_privacyPolicy.SetClickCallback(PrivacyPolicyClicked);
		button_customerSupport.SetClickCallback(CustomerSupportClicked);
	}
	
	private void PrivacyPolicyClicked(MUIElement elem)
	{
		URLOpener.OpenURL(GameManager.tuningData.URL_GarviVelPrivacyPolicy, true,
			"PrivacyPolicy/index_noimages.html", string.Empty);
	}
	
	private void CustomerSupportClicked(MUIElement elem)
	{
		URLOpener.OpenURL(GameManager.tuningData.URL_GarviVelCustomerSupport, true);
	}
	
	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			GameManager.instance.SetupShellLine(110132734);
		
			if (GameManager.skaterAnimationController != null)
				GameManager.skaterAnimationController.Shell_Options = true;

			startingMusicVolume = sliderMusic.GetSliderValue();
			startingSFXVolume = sliderSFX.GetSliderValue();

			// The graphics toggle is hidden every time this screen opens.
			highEndGraphicsToggle.gameObject.SetActive(false);
			Analytics.Screen("Options");
		}
		else
		{
			float curMusic = sliderMusic.GetSliderValue();
			float curSFX = sliderSFX.GetSliderValue();
			// An exact float comparison, so moving a slider away and back to the same value sends
			// nothing.
			if (curMusic != startingMusicVolume)
			{
				// Sent as a whole percent, e.g. a slider value of 0.456 becomes 46.
				AnalyticsManager.SessionCounter("Music Volume", Mathf.RoundToInt(curMusic * 100));
				Analytics.FuseEvent("Options", "Audio", "Music Volume", "Percent", Mathf.RoundToInt(curMusic * 100));
			}

			if (curSFX != startingSFXVolume)
			{
				AnalyticsManager.SessionCounter("SFX Volume", Mathf.RoundToInt(curSFX * 100));
				Analytics.FuseEvent("Options", "Audio", "SFX Volume", "Percent", Mathf.RoundToInt(curSFX * 100));
			}
		}
	}
	
	void OnTglHighEndGraphicsClicked(MUIElement elem)
	{
		// On a low-end device the switch goes through a two-button dialog whose confirm callback
		// is YesClicked. Otherwise the quality level flips immediately.
		bool isLow = SystemIdentifier.instance.IsLowEndGraphicsDevice();
		
		if (isLow)
		{
			DialogManager.instance.DoTwoButtonDialog(
				Util.GetLocalizedString((ManagedEntryRef)2118693068),
				Util.GetLocalizedString((ManagedEntryRef)2032585057),
				YesClicked,
				Util.GetLocalizedString((ManagedEntryRef)497877695),
				null,
				Util.GetLocalizedString((ManagedEntryRef)1655337133));
		}
		else
		{
			SystemIdentifier.ToggleQualityLevel();
			UpdateQualityToggle();
		}
	}
	
	void YesClicked(MUIElement elem)
	{
		// If the high-end bundles are present, the switch happens now. Otherwise the download set
		// is chosen: only HighEnd if LowEnd bundles exist, else All. A download dialog then opens
		// and the quality level is left unchanged.
		if (SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.HighEnd))
		{
			DoToggle();
		}
		else
		{
			// figure out which bundles we need to download
			if (SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.LowEnd))
				GUIDownloadingScreen.bundlesToDownload = BundleDownloadType.HighEnd;
			else
				GUIDownloadingScreen.bundlesToDownload = BundleDownloadType.All;
				
			DialogGenerator.DoDownloadDialog("Android", true);
		}
	}
	
	void DoToggle()
	{
		SystemIdentifier.ToggleQualityLevel();
		UpdateQualityToggle();
	}
	
	public void UpdateQualityToggle()
	{
		// After the quality level flips, the toggle and check mark mirror the device's resulting
		// tier.
		ToggleHighEndGraphics(!SystemIdentifier.instance.IsLowEndGraphicsDevice());
		// update detail levels across the game
		GameManager.RefreshSpecialFXSettings();
	}
	
	void ToggleHighEndGraphics(bool on)
	{
		highEndGraphicsToggle.SetOn(on);
		// The check mark is optional; without it only the toggle state changes.
		if (highEndGraphicsCheckMark != null)
			highEndGraphicsCheckMark.gameObject.SetActive(on);
	}
}
