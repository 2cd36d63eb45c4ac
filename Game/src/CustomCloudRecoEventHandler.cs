/*
 * Shows cloud recognition results for scanned boards and logs recognition errors. Start registers
 * this handler with the CloudRecoBehaviour on the same GameObject, and OnInitialized caches the
 * image tracker that OnStateChanged later uses. Each match is reformatted for display and passed
 * on to the scan screen. It also starts a countdown, kept in fields shared with Update, that
 * resets the board label after five seconds.
 */
using UnityEngine;

/// <summary>
/// custom handler that implements the ICloudRecoEventHandler interface
/// 
/// <para>
/// When CloudRecoBehaviour initializes or the state of CloudReco scanning changes 
/// it will send a message to all GameObjects in the scene which implement the ICloudRecoEventHandler interface.
/// This class demonstrates a simple use of this interface which logs the events.
/// </para>
/// </summary>
public class CustomCloudRecoEventHandler : MonoBehaviour, ICloudRecoEventHandler {
  /// <summary>
  /// text_board shows the last recognised board name, or "None" once the countdown ends.
  /// text_status shows whether scanning is on.
  /// </summary>
  public BitmapTextRenderer text_board;
  public BitmapTextRenderer text_status;
  public GameObject screen_debug;
  
  /// <summary>
  /// Counts down only while foundBoard is true. Every new search result sets it back to 5 seconds,
  /// so repeated matches keep the name on screen.
  /// </summary>
  float clearTimer = 0;
  bool foundBoard = false;
  
  //to enable auto targets
  private ImageTracker mImageTracker;
  private Texture mRequestingTexture = null;


  //to enable auto targets, we want a template that we can copy from
  private GameObject mParentOfImageTargetTemplate;  
  public ImageTargetBehaviour ImageTargetTemplate = null;


  private void Awake () {
    // The debug screen stays active unless build data exists and its type is final. A missing
    // instance counts as not final.
    bool show_debug = GeneratedBuildData.instance != null && GeneratedBuildData.instance.type == BuildMode.final;
    if(screen_debug != null) screen_debug.SetActive(!show_debug);
  }


  /// <summary>
  /// Implementation of the ICloudRecoEventHandler interface function called when CloudRecoBehaviour is initialized
  /// </summary>
  public void OnInitialized () {
    // OnStateChanged reads this tracker when scanning starts, so it relies on this call having run
    // first.
    mImageTracker = (ImageTracker)TrackerManager.Instance.GetTracker(Tracker.Type.IMAGE_TRACKER);
  }


  /// <summary>
  /// Implementation of the ICloudRecoEventHandler interface function called if an error occurs when CloudRecoBehaviour initializes
  /// </summary>
  public void OnInitError (TargetFinder.InitState initError) {
    // Any other init state is ignored without logging.
    switch (initError) {
      case TargetFinder.InitState.INIT_ERROR_NO_NETWORK_CONNECTION:
        GeneratedPlugin.DebugLogError("Network Unavailable: Failed to initialize CloudReco because the device has no network connection.");
        break;

      case TargetFinder.InitState.INIT_ERROR_SERVICE_NOT_AVAILABLE:
        GeneratedPlugin.DebugLogError("Service Unavailable: Failed to initialize CloudReco because the service is not available.");
        break;
    }
  }


  /// <summary>
  /// Implementation of the ICloudRecoEventHandler interface function called when the image recognition pipeline 
  /// is updated and the update process fails
  /// </summary>
  public void OnUpdateError (TargetFinder.UpdateState updateError) {
    // Any state not listed here is ignored without logging.
    switch (updateError) {
      case TargetFinder.UpdateState.UPDATE_ERROR_AUTHORIZATION_FAILED:
        GeneratedPlugin.DebugLogError("Authorization Error: The cloud recognition service access keys are incorrect or have expired.");
        break;
      case TargetFinder.UpdateState.UPDATE_ERROR_BAD_FRAME_QUALITY:
        GeneratedPlugin.DebugLogError("Poor Camera Image: The camera does not have enough detail, please try again later");
        break;
      case TargetFinder.UpdateState.UPDATE_ERROR_NO_NETWORK_CONNECTION:
        GeneratedPlugin.DebugLogError("Network Unavailable: Please check your internet connection and try again.");
        break;
      case TargetFinder.UpdateState.UPDATE_ERROR_PROJECT_SUSPENDED:
        GeneratedPlugin.DebugLogError("Authorization Error: The cloud recognition service has been suspended.");
        break;
      case TargetFinder.UpdateState.UPDATE_ERROR_REQUEST_TIMEOUT:
        GeneratedPlugin.DebugLogError("Request Timeout: The network request has timed out, please check your internet connection and try again.");
        break;
      case TargetFinder.UpdateState.UPDATE_ERROR_SERVICE_NOT_AVAILABLE:
        GeneratedPlugin.DebugLogError("Service Unavailable: The service is unavailable, please try again later.");
        break;
      case TargetFinder.UpdateState.UPDATE_ERROR_TIMESTAMP_OUT_OF_RANGE:
        GeneratedPlugin.DebugLogError("Clock Sync Error: Please update the date and time and try again.");
        break;
      case TargetFinder.UpdateState.UPDATE_ERROR_UPDATE_SDK:
        GeneratedPlugin.DebugLogError("Unsupported Version: The application is using an unsupported version of Vuforia.");
        break;
    }
  }


  /// <summary>
  /// Implementation of the ICloudRecoEventHandler interface function called when 
  /// scanning mode is enabled (true) or disabled (false)
  /// </summary>
  public void OnStateChanged (bool scanning) {
    text_status.SetText(scanning ? "Scanning..." : "Inactive");
    // Each time scanning starts, the target finder's trackables are cleared. Stopping scanning
    // clears nothing.
    if(scanning) mImageTracker.TargetFinder.ClearTrackables(false);
  }


  /// <summary>
  /// Implementation of the ICloudRecoEventHandler interface function called 
  /// when CloudReco has detected a new target image
  /// <para>
  /// This function retrieves details about the target that was found and
  /// is using the mTargetFinder object
  /// </para>
  /// </summary>
  public void OnNewSearchResult (TargetFinder.TargetSearchResult targetSearchResult) {
    // This code can be used to access details about the target that was found
    var targetName = targetSearchResult.TargetName;
    GeneratedPlugin.DebugLog("found " + targetName);
    // The name is split only at the first underscore, and the rest goes in brackets. For example,
    // "Board_Maker" becomes "Board (Maker)", "A_B_C" becomes "A (B_C)", and "X_" becomes "X ()".
    // Names without an underscore are shown as they are.
    if(targetName.Contains("_")) {
      int index = targetName.IndexOf("_");
      string name = targetName.Substring(0, index);
      targetName = name + " (" + targetName.Substring(index + 1, targetName.Length - index - 1) + ")";
    }
    // The scan screen gets the raw search result, not the reformatted name. If there is no scan
    // screen instance, this step is skipped and only the label updates.
    if(GUIBoardScanScreen.instance != null) GUIBoardScanScreen.instance.FoundBoard(targetSearchResult);
    text_board.SetText(targetName);
    foundBoard = true;
    clearTimer = 5;
  }

  private void Start() {
    CloudRecoBehaviour cloudReco = GetComponent<CloudRecoBehaviour>();

    // Without a CloudRecoBehaviour on this GameObject, the handler is never registered, so no
    // callbacks arrive and both labels keep their editor values.
    if (cloudReco) {
      // Register this event handler at the CloudRecoBehaviour
      cloudReco.RegisterEventHandler(this);
    }
  }

  void Update() {
    if(foundBoard) {
      // For example, with clearTimer at 5 and a 0.02-second frame, it takes about 250 frames to
      // reach zero.
      clearTimer -= Time.deltaTime;
      // When the countdown expires, the board label returns to "None" and the timer stops until
      // the next match. The status label is left unchanged.
      if(clearTimer <= 0) {
        foundBoard = false;
        text_board.SetText("None");
      }
    }
  }
}
