/*
================
SliderMusic
The music volume, as MusicManager keeps it.
================
*/
public class SliderMusic : SliderBase
{
	public override float GetSliderValue()
	{
		return MusicManager.GetVolume();
	}

	public override void OnSliderUpdated(float val)
	{
		MusicManager.SetVolume(val);
	}
}
