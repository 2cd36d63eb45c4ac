// Stand-in for the Vuforia camera and cloud recognition SDK (a device, not rebuilt): the tracker
// never sees a target by itself; the Host or a test hands a search result to the registered
// handlers with CloudRecoBehaviour.Recognise.
using System.Collections.Generic;
using UnityEngine;

public interface ICloudRecoEventHandler
{
	void OnInitialized();
	void OnInitError(TargetFinder.InitState initError);
	void OnUpdateError(TargetFinder.UpdateState updateError);
	void OnStateChanged(bool scanning);
	void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
}

public class TargetFinder
{
	public enum InitState { INIT_DEFAULT = 0, INIT_RUNNING = 1, INIT_SUCCESS = 2, INIT_ERROR_NO_NETWORK_CONNECTION = -1, INIT_ERROR_SERVICE_NOT_AVAILABLE = -2 }
	public enum UpdateState
	{
		UPDATE_NO_MATCH = 0, UPDATE_NO_REQUEST = 1, UPDATE_RESULTS_AVAILABLE = 2, UPDATE_ERROR_AUTHORIZATION_FAILED = -1,
		UPDATE_ERROR_PROJECT_SUSPENDED = -2, UPDATE_ERROR_NO_NETWORK_CONNECTION = -3, UPDATE_ERROR_SERVICE_NOT_AVAILABLE = -4,
		UPDATE_ERROR_BAD_FRAME_QUALITY = -5, UPDATE_ERROR_UPDATE_SDK = -6, UPDATE_ERROR_TIMESTAMP_OUT_OF_RANGE = -7, UPDATE_ERROR_REQUEST_TIMEOUT = -8
	}

	public struct TargetSearchResult
	{
		public string TargetName;
		public string UniqueTargetId;
		public string MetaData;
	}

	public bool IsRequesting { get; private set; }
	public void StartRecognition() { IsRequesting = true; }
	public void Stop() { IsRequesting = false; }
	public void ClearTrackables(bool destroyGameObjects) { }
}

public abstract class Tracker
{
	public enum Type { IMAGE_TRACKER, MARKER_TRACKER }
}

public class ImageTracker : Tracker
{
	public TargetFinder TargetFinder { get; private set; } = new TargetFinder();
}

public class TrackerManager
{
	public static TrackerManager Instance { get; } = new TrackerManager();
	readonly ImageTracker imageTracker = new ImageTracker();
	public Tracker GetTracker(Tracker.Type type) { return type == Tracker.Type.IMAGE_TRACKER ? imageTracker : null; }
}

public class ImageTargetBehaviour : MonoBehaviour { }

public class CloudRecoBehaviour : MonoBehaviour
{
	readonly List<ICloudRecoEventHandler> handlers = new List<ICloudRecoEventHandler>();

	public void RegisterEventHandler(ICloudRecoEventHandler handler)
	{
		handlers.Add(handler);
		handler.OnInitialized();
	}

	// The camera sees the board with this name in the cloud database.
	public void Recognise(string targetName)
	{
		foreach (ICloudRecoEventHandler h in handlers.ToArray())
			h.OnNewSearchResult(new TargetFinder.TargetSearchResult { TargetName = targetName, UniqueTargetId = targetName });
	}
}
