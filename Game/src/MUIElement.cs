/*
 * Base UI element holding input flags and sound settings. DoEvent plays the click or mouse-over
 * sound chosen by soundType, skipping the click sound for disabled buttons, and Compare orders
 * elements by world z.
 */
using System;
using UnityEngine;

public class MUIElement : Replaceable
{
	[Flags]
	public enum MUIInputFlags
	{
		Clickable = 0x1,
		Draggable = 0x2
	}

	public MUISoundType soundType;

	public AudioClip onClickSound;

	public AudioClip onMouseOverSound;

	public string onClickSoundEvent;

	public string onMouseOverSoundEvent;

	public MUIInputFlags inputFlags = MUIInputFlags.Clickable;

	public bool isClickable()
	{
		return (inputFlags & MUIInputFlags.Clickable) != 0;
	}

	public bool isDraggable()
	{
		return (inputFlags & MUIInputFlags.Draggable) != 0;
	}

	/// <summary>
	/// AnchorChanged runs for every event before any sound, and the method returns false for every
	/// event.
	/// </summary>
	public virtual bool DoEvent(MUIEvent ev)
	{
		AnchorChanged();
		switch (ev)
		{
		case MUIEvent.Click:
		{
			bool flag = true;
			// Only MUIButton has a disabled mode; every other element counts as enabled here.
			if (this is MUIButton)
			{
				MUIButton mUIButton = this as MUIButton;
				flag = mUIButton.GetButtonMode() != MUIButton.MUIButtonMode.Disabled;
			}
			if (flag)
			{
				if (soundType == MUISoundType.Default)
				{
					MUISounds.instance.PlayUISound(MUISounds.instance.uiSelect);
				}
				else if (soundType == MUISoundType.Custom)
				{
					MUISounds.instance.PlayUISound(onClickSound);
				}
				else if (soundType == MUISoundType.SoundEvent)
				{
					MUISounds.instance.PlayUISoundEvent(onClickSoundEvent);
				}
			}
			break;
		}
		case MUIEvent.NewMouseOver:
			if (soundType == MUISoundType.Default)
			{
				MUISounds.instance.PlayUISound(MUISounds.instance.uiMouseOver);
			}
			else if (soundType == MUISoundType.Custom)
			{
				MUISounds.instance.PlayUISound(onMouseOverSound);
			}
			else if (soundType == MUISoundType.SoundEvent)
			{
				MUISounds.instance.PlayUISoundEvent(onMouseOverSoundEvent);
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Returns 1 when this element has the larger z, -1 when smaller and 0 on equal z.
	/// </summary>
	public int Compare(MUIElement otherElem)
	{
		float z = base.transform.position.z;
		float z2 = otherElem.transform.position.z;
		if (z == z2)
		{
			return 0;
		}
		return (z > z2) ? 1 : (-1);
	}
}
