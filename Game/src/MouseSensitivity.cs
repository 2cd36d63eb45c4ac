/*
 * Converts between the slider's 0–1 position and a mouse sensitivity from 0.1 to 1 stored in
 * PlayerPrefs, then has InputEx reapply it.
 */
using UnityEngine;

public class MouseSensitivity : SliderBase
{
	float maxSensitivity = 1f;
	float minSensitivity = 0.1f;

	public override float GetSliderValue()
	{
		float result;
		float sensitivity = PlayerPrefs.GetFloat ("Mouse Sensitivity", InputEx.defaultSensitivity);
		// E.g. a stored 0.55 gives 0.45 / 0.9 = 0.5; out-of-range stored values are not clamped
		// here.
		result = (sensitivity - minSensitivity) / (maxSensitivity - minSensitivity);
		return result;
	}
	
	public override void OnSliderUpdated(float val)
	{
		float sensitivity = Mathf.Clamp01(val);
		sensitivity = Mathf.Lerp(minSensitivity, maxSensitivity, sensitivity);
		PlayerPrefs.SetFloat("Mouse Sensitivity", sensitivity);
		InputEx.SetSensitivity();
	}
}
