using UnityEngine;

/*
================
GUIScreenBase
Base of the game's screens. GUIManager shows and hides them with SetEnabled; a screen answers
the back button with HandleBackButtonClick (true keeps it on screen).
================
*/
public class GUIScreenBase : MonoBehaviour
{
	public void SetEnabled(bool enabled)
	{
		gameObject.SetActive(enabled);
		OnScreenEnabled(enabled);
	}

	public virtual void OnScreenEnabled(bool enabled)
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual bool HandleBackButtonClick()
	{
		return false;
	}
}
