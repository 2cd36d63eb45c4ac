/*
 * Registers this handler with the manager while enabled; on request it clicks the MUIButton on the
 * same object unless that button is disabled.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour
{
	public int priority;

	private void OnEnable()
	{
		if (AndroidBackButtonManager.instance != null)
		{
			AndroidBackButtonManager.instance.AddButton(this);
		}
	}

	private void OnDisable()
	{
		if (AndroidBackButtonManager.instance != null)
		{
			AndroidBackButtonManager.instance.RemoveButton(this);
		}
	}

	/// <summary>
	/// Returns true only if a click was sent, and the manager stops at the first handler that
	/// returns true.
	/// </summary>
	public bool Activate()
	{
		MUIButton component = base.GetComponent(typeof(MUIButton)) as MUIButton;
		if (component != null)
		{
			if (component.GetDisabled())
			{
				return false;
			}
			component.DoEvent(MUIEvent.Click);
			return true;
		}
		GeneratedPlugin.DebugLogError("no button!");
		return false;
	}
}
