using UnityEngine;

/*
================
SliderBase
Ties the MUISlider on its object to a setting: the slider starts at GetSliderValue and each move
hands the new value (0 to 1) to OnSliderUpdated.
================
*/
public class SliderBase : MonoBehaviour
{
	protected MUISlider slider;

	protected virtual void Start()
	{
		slider = GetComponent<MUISlider>();
		if (slider == null)
			return;

		slider.SetScrollValue(GetSliderValue(), false);
		slider.SetSlidingCallback(delegate(MUIElement element)
		{
			OnSliderUpdated(slider.GetScrollValue());
		});
	}

	public virtual float GetSliderValue()
	{
		return 0.0f;
	}

	public virtual void OnSliderUpdated(float val)
	{
	}
}
