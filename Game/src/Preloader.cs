using UnityEngine;

[AddComponentMenu("_Game/Common/Preloader")]
/*
================
Preloader
Loading component that kicks off the preloading data processes. 
We need this here because we can't afford to display a blank screen
for the amount of time preloading takes.
================
*/
public class Preloader : MonoBehaviour
{
	public MUIImage firstSplash = null;
	public MUIImage secondSplash = null;
	
	private int	framesDelayed = 0;
	private bool isActive = false;
	private bool loadLevel = false;
	private float timer = 0.0f;
	
	private float alpha = 1.0f;
	
	private const float FADE_TIME = 0.01f;
	
	private bool loadedLevel = false;

	/*
	================
	Preloader.instance
	The Preloader instance.
	================
	*/
	public static Preloader instance
	{
		get { return Singleton<Preloader>.instance; }
	}
	
	/*
	================
	Start
	================
	*/
	void Start()
	{
	    DontDestroyOnLoad(this);

		isActive = true;
		timer	= FADE_TIME;
		
		// Hack: this is here to fix this:
		// http://forum.unity3d.com/threads/78768-Input-freeze-until-UI-Manager-init
		InputManager.Instance.Update ();
		
		if (RemoteSyncManager.instance == null)
		{
			Debug.LogError("failed to create remote sync manager instance!");
		}
	}
	
	/*
	================
	Update
	================
	*/
	void Update()
	{
		if (loadedLevel)
			return;

		if (framesDelayed < 3)
		{
			framesDelayed++;
			return;
		}

		if (loadLevel)
		{
			Application.LoadLevel(1);
			loadedLevel = true;
		}
		else
		{
			if (isActive && timer > 0.0f)
			{
				timer -= Time.deltaTime;
				alpha = timer / FADE_TIME;

				// fade out the alpha of the image, then deactivate the gameObject
				firstSplash.SetAlpha(alpha);
				
				if (timer <= 0.0f)
				{
					firstSplash.gameObject.SetActive(false);	
					alpha = 0.0f; 
					loadLevel = true;
				}
			}
		}
    }
}
