/// <summary>
/// Shows progress while the bundles named in the static bundlesToDownload are fetched. Enabling
/// starts the download, and Update polls for completion each frame while filling the bar.
/// Completion, the cancel button, or cancel in the error dialog each hand control back through
/// GameManager.DoneDownloading. On an error, a two-button dialog offers a retry, which restarts the
/// same download with the same error callback.
/// </summary>
public class GUIDownloadingScreen : GUIScreenBase
{
	internal static BundleDownloadType bundlesToDownload = 0;

	public MUIProgressBar bar_downloadPct;
	public MUIButton button_cancel;

	/// <summary>
	/// Makes Update report completion only once per enable.
	/// </summary>
	bool isDone;

	public static GUIDownloadingScreen instance
	{
		get { return DisabledSingleton<GUIDownloadingScreen>.instance; }
	}

	private void Start()
	{
		this.button_cancel.SetClickCallback(CancelClicked);
		return;
	}

	private void CancelClicked(MUIElement elem)
	{
		// Stops the download before handing control back.
		SimpleBundleManager.instance.CancelDownload();

		GameManager.instance.DoneDownloading();

		return;
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			this.isDone = false;

			GeneratedPlugin.DebugLogWarning("Downloading " + bundlesToDownload.ToString() + " bundles...");

			SimpleBundleManager.instance.DownloadBundles(bundlesToDownload, this.DownloadErrorCallback);
		}

		return;
	}

	private void Update()
	{
		if (!isDone && SimpleBundleManager.instance.HasDownloadedBundles(bundlesToDownload))
		{
			isDone = true;
			this.bar_downloadPct.SetProgress(1f);

			GameManager.instance.DoneDownloading();
		}
		else
		{
			this.bar_downloadPct.SetProgress(SimpleBundleManager.instance.GetTotalDownloadProgress());
		}

		return;
	}

	public void DownloadErrorCallback()
	{
		GeneratedPlugin.DebugLog("DownloadErrorCallback() called!");
		DialogManager.instance.DoTwoButtonDialog(
			Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageNetworkError),
			Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleNetworkError),
			RetryDownload,
			Util.GetLocalizedString(CommonLocalizedStrings.instance.Retry),
			CancelDownload,
			Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel)
			);
	}

	private void RetryDownload(MUIElement elem)
	{
		SimpleBundleManager.instance.DownloadBundles(GUIDownloadingScreen.bundlesToDownload, this.DownloadErrorCallback);
		return;
	}

	private void CancelDownload(MUIElement elem)
	{
		GameManager.instance.DoneDownloading();
		return;
	}
}
