using UnityEngine;

/*
================
SimpleFPSCounter
Counts frames per second; AttachToCamera puts it under the main camera so it travels with the view.
================
*/
public class SimpleFPSCounter : MonoBehaviour
{
	public float updateInterval = 0.5f;
	public float fps;

	private int frames = 0;
	private float timeLeft;

	public void AttachToCamera()
	{
		if (Camera.main != null)
			transform.parent = Camera.main.transform;
	}

	void Update()
	{
		frames++;
		timeLeft -= Time.unscaledDeltaTime;

		if (timeLeft <= 0.0f)
		{
			fps = frames / (updateInterval - timeLeft);
			frames = 0;
			timeLeft = updateInterval;
		}
	}
}
