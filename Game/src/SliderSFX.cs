/*
================
SliderSFX
The sound effects volume, as SoundManager keeps it.
================
*/
public class SliderSFX : SliderBase
{
	public override float GetSliderValue()
	{
		return SoundManager.GetSFXVolume();
	}

	public override void OnSliderUpdated(float val)
	{
		SoundManager.SetSFXVolume(val);
	}
}
