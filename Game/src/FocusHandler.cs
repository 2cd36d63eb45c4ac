/*
 * Keeps one persistent instance that tracks whether the app has focus and, when muteAudioListener
 * is on, pauses all audio while focus is lost. Later copies destroy themselves in Awake, and
 * focused reports true when no instance exists.
 */
using UnityEngine;

public class FocusHandler : MonoBehaviour
{
	static FocusHandler instance;
	private bool _focused = true;
	
	public bool muteAudioListener = true;
	
	public static bool focused
	{
		get
		{
			if (!instance) return true;
			return instance._focused;
		}
	}
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			transform.parent = null;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}
	
	void OnApplicationFocus(bool focus)
	{
		_focused = focus;
		if (muteAudioListener)
		{
			AudioListener.pause = !_focused;
		}
	}
}
