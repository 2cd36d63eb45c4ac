/*
================
InputManager
Polls the device's input for the UI; Preloader calls it before the UI is up so that the first
frames don't see stale input.
================
*/
public class InputManager
{
	private static InputManager sInstance;

	public static InputManager Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = new InputManager();

			return sInstance;
		}
	}

	public void Update()
	{
		InputEx.UpdateInput();
	}
}
