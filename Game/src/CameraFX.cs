/*
 * Drives the bloom and fisheye effects found on Camera.main, plus its field of view. The Do*Bloom
 * methods and DeactivateWarmupBloom set a target colour, a duration and a start time. Update then
 * ramps a value from 0 to 1 over the first half of the duration and from 1 back to 0 over the
 * second half. It applies that value to the threshold colour, and also to the intensity when the
 * pulse owns the bloom. SetBloomPct, SetFisheyePct and SetFOVPct lerp toward the slow-motion
 * tuning values for callers that supply their own percentage.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFX : MonoBehaviour
{
	private Bloom _bloom;
	/// <summary>
	/// Looks the component up on Camera.main, not on the camera this script requires. It caches the
	/// first non-null result and retries on each access while the lookup is still null.
	/// </summary>
	private Bloom bloom
	{
		get
		{
			if (_bloom == null)
				_bloom = Camera.main.GetComponent<Bloom>();

			return _bloom;
		}
	}

	private Fisheye _fisheye;
	private Fisheye fisheye
	{
		get
		{
			if (_fisheye == null)
				_fisheye = Camera.main.GetComponent<Fisheye>();

			return _fisheye;
		}
	}

	/// <summary>
	/// isDoingBloom animates intensity, isDoingBloomColor animates the threshold colour, and
	/// isDoingCrazyBloom doubles both ends of the intensity lerp in SetBloomPct.
	/// </summary>
	private bool isDoingBloom;
	private bool isDoingBloomColor;
	private bool isDoingCrazyBloom;
	private float bloomTimer;
	private Color bloomTargetColor = Color.white;
	private float bloomTime = BLOOM_TIME_BLINK;


	public void Reset()
	{
		// Does nothing until MasterObject.initialized is set.
		if (!MasterObject.initialized)
			return;

		Camera.main.fieldOfView = GameManager.tuningData.Gameplay_Default_FOV;
		bloom.enabled           = false;
		bloom.bloomIntensity	= 0;
		bloom.bloomThreshholdColor = Color.white;

		fisheye.enabled	  = false;
		fisheye.strengthX = 0;
		fisheye.strengthY = 0;

	}

	public void Enable()
	{
		if (bloom != null && GameManager.useBloom)
			bloom.enabled = true;
		if (fisheye != null && GameManager.useFisheye)
			fisheye.enabled = true;
	}
	public void Disable()
	{
		if (bloom != null)
			bloom.enabled = false;
		if (fisheye != null)
			fisheye.enabled = false;
	}

	/// <summary>
	/// Shifts a viewport point by an approximation of the fisheye distortion, centred on (0.5,
	/// 0.5). The centre stays put. For example, (1, 0.5) gives adjusted (1, 0), so x moves by 1.5 *
	/// 0.15625 * strengthY, about 0.234 * strengthY.
	/// </summary>
	public Vector3 GetFisheyedViewportCoord(Vector3 viewportPos)
	{
		if (!fisheye.enabled)
			return viewportPos;

		float camAspect = ((float)Screen.width / (float)Screen.height);
		float x = fisheye.strengthX * camAspect * 0.15625f;
		float y = fisheye.strengthY * 0.15625f;
		Vector3 adjustedPos = viewportPos;
		adjustedPos.x = (adjustedPos.x - 0.5f) * 2;
		adjustedPos.y = (adjustedPos.y - 0.5f) * 2;

		Vector3 fisheyeDelta = viewportPos;
		fisheyeDelta.z = 0;
		fisheyeDelta.x = (1.0f - (adjustedPos.y * adjustedPos.y)) * y * adjustedPos.x;
		fisheyeDelta.y = (1.0f - (adjustedPos.x * adjustedPos.x)) * x * adjustedPos.y;

		return viewportPos + (fisheyeDelta * 1.5f);
	}

	private const float BLOOM_TIME_BLINK = 0.3f;
	private const float BLOOM_TIME_WARMUP = 1.25f;

	public void ActivateWarmupBloom()
	{
		if (!GameManager.useBloom)
			return;

		// Sets a black threshold and doubled intensity. SetBloomPct(1, false) lands exactly on 2 *
		// Gameplay_SlowMo_Bloom. No timed pulse starts here.
		bloom.bloomThreshholdColor = Color.black;
		isDoingCrazyBloom = true;
		SetBloomPct(1f, false);
	}

	public void DeactivateWarmupBloom()
	{
		if (!GameManager.useBloom)
			return;

		isDoingBloomColor = true;
		bloomTargetColor = Color.white;
		isDoingBloom = bloom.enabled;
		// Starting the timer halfway through the 1.25 s window puts Update straight into the decay
		// half. At 0.625 s the value is (1 - 0.5) * 2 = 1, and it falls to 0 at 1.25 s.
		// isDoingCrazyBloom stays set until then, so the fade uses the doubled target.
		bloomTimer = BLOOM_TIME_WARMUP / 2;
		bloomTime = BLOOM_TIME_WARMUP;
	}

	public void DoStandardBloom()
	{
		if (!GameManager.useBloom)
			return;

		isDoingBloomColor = true;
		bloomTargetColor = Color.yellow;
		// Intensity is animated only if bloom was off, and that includes turning bloom off again
		// at the end. If bloom is already on, for example during slow motion, only the colour
		// blinks.
		isDoingBloom = !bloom.enabled;
		bloomTimer = 0;
		// With 0.3 s the blink peaks at 0.15 s and is back to zero at 0.3 s.
		bloomTime = BLOOM_TIME_BLINK;
	}

	public void DoCashBloom()
	{
		if (!GameManager.useBloom)
			return;

		isDoingBloomColor = true;
		bloomTargetColor = Color.magenta;
		isDoingBloom = !bloom.enabled;
		bloomTimer = 0;
		bloomTime = BLOOM_TIME_BLINK;
	}
	public void DoHoldBloom()
	{
		if (!GameManager.useBloom)
			return;

		isDoingBloomColor = true;
		bloomTargetColor = Color.Lerp(Color.red, Color.yellow, 0.5f);
		isDoingBloom = !bloom.enabled;
		bloomTimer = 0;
		bloomTime = BLOOM_TIME_BLINK;
	}
	public void DoBailBloom()
	{
		if (!GameManager.useBloom)
			return;

		isDoingBloomColor = true;
		bloomTargetColor = Color.green;
		isDoingBloom = !bloom.enabled;
		bloomTimer = 0;
		bloomTime = BLOOM_TIME_BLINK;
	}

	public void StartSlowmo()
	{
		// Cancels any running pulse without resetting its timer and puts the threshold colour back
		// to white.
		isDoingBloom = false;
		isDoingBloomColor = false;
		bloom.bloomThreshholdColor = Color.white;
	}

	void Update()
	{
		if (isDoingBloom || isDoingBloomColor)
		{
			bloomTimer += Time.deltaTime;
			float lerpTarget = Mathf.Clamp01(bloomTimer / bloomTime);
			bool isDecay = false;

			// Triangle ramp. With bloomTime 0.3, a timer of 0.1 gives 0.333 * 2 = 0.667, and a
			// timer of 0.2 gives (1 - 0.667) * 2 = 0.667.
			if (bloomTimer < bloomTime / 2)
			{
				lerpTarget *= 2;
			}
			else
			{
				isDecay = true;
				lerpTarget = (1.0f - lerpTarget) * 2;
			}

			if (isDoingBloom)
			{
				// In the decay half, lerpFromZero is true, so intensity is recomputed from 0 each
				// frame. In the rising half it lerps from the current intensity, so the increase
				// compounds frame to frame.
				SetBloomPct(lerpTarget, isDecay);
			}
			if (isDoingBloomColor)
			{
				bloom.bloomThreshholdColor = Color.Lerp(Color.white, bloomTargetColor, lerpTarget);
			}

			// Bloom is switched off at the end only if this pulse was the one animating intensity.
			if (bloomTimer >= bloomTime)
			{
				if (isDoingBloom)
				{
					bloom.enabled = false;
				}
				isDoingBloom = false;
				isDoingBloomColor = false;
				isDoingCrazyBloom = false;
				bloomTargetColor = Color.white;
			}
		}

	}

	public void SetBloomPct(float pct, bool lerpFromZero)
	{
		if (GameManager.useBloom)
		{
			if (pct <= 0 && bloom.enabled)
			{
				bloom.enabled = false;
			}
			else if (pct > 0 && !bloom.enabled)
			{
				bloom.enabled = true;
			}

			if (bloom.enabled)
			{
				// For example, with no crazy bloom, lerpFromZero true and pct 0.5, the result is
				// 0.5 * Gameplay_SlowMo_Bloom. With crazy bloom it is twice that.
				bloom.bloomIntensity = Mathf.Lerp((isDoingCrazyBloom ? 2 : 1) * (lerpFromZero ? 0 : bloom.bloomIntensity), (isDoingCrazyBloom ? 2 : 1) * GameManager.tuningData.Gameplay_SlowMo_Bloom, pct);
			}
		}
	}

	public void SetFisheyePct(float pct, bool lerpFromZero)
	{
		if (GameManager.useFisheye)
		{
			// A pct at or below 0 turns fisheye off, and any positive pct turns it on before the
			// strengths are lerped.
			if (pct <= 0 && fisheye.enabled)
			{
				fisheye.enabled = false;
			}
			else if (pct > 0 && !fisheye.enabled)
			{
				fisheye.enabled = true;
			}

			if (fisheye.enabled)
			{
				fisheye.strengthX = Mathf.Lerp(lerpFromZero ? 0 : fisheye.strengthX, GameManager.tuningData.Gameplay_SlowMo_xFisheye, pct);
				fisheye.strengthY = Mathf.Lerp(lerpFromZero ? 0 : fisheye.strengthY, GameManager.tuningData.Gameplay_SlowMo_yFisheye, pct);
			}
		}
	}
	public void SetFOVPct(float pct, bool lerpFromZero)
	{
		if (GameManager.useFOV)
		{
			// Unlike bloom and fisheye, nothing is enabled or disabled here. pct 0 with
			// lerpFromZero gives the default FOV, and pct 1 gives the slow-motion FOV.
			Camera.main.fieldOfView = Mathf.Lerp(lerpFromZero ? GameManager.tuningData.Gameplay_Default_FOV : Camera.main.fieldOfView, GameManager.tuningData.Gameplay_SlowMo_FOV, pct);
		}
	}
}
