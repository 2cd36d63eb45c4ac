/*
 * Takes over the second splash image from Preloader, keeps it alive across scene loads, and fades
 * it out after Deactivate is called. Start reparents the splash under this object and removes the
 * Preloader component. Update then waits three frames and lowers the alpha over fadeOutTime on the
 * splash and its direct children. After that it destroys the splash component and disables this
 * object.
 */
using UnityEngine;

[AddComponentMenu("_Game/Common/Postloader")]
public class Postloader : MonoBehaviour
{
	private MUIImage splash = null;
	
	public float fadeOutTime = 0.5f;
	
	float timer	= 0.0f;
	
	private bool isActive = false;
	private int framesDelayed = 0;
	
	internal float alpha = 1.0f;
	
	/*
	================
	Postloader.instance
	The Postloader instance.
	================
	*/
	public static Postloader instance
	{
		get { return Singleton<Postloader>.instance; }
	}
	
	/*
	================
	Start
	================
	*/
	void Start()
	{
	    DontDestroyOnLoad(this);

		if (Preloader.instance != null)
		{
			splash = Preloader.instance.secondSplash;
			splash.transform.parent = transform;
			// Destroy on a component removes only the Preloader component, not its GameObject.
			Destroy(Preloader.instance);
		}
	}
	
	/*
	================
	Deactivate
	================
	*/
	public void Deactivate()
	{
		timer	= fadeOutTime;
		isActive = true;
	}

	/*
	================
	Update
	================
	*/
	void Update()
	{
		if (!isActive)
			return;
			
		// framesDelayed is never reset, so only the first activation waits three frames.
		if (framesDelayed < 3)
		{
			framesDelayed++;
			return;
		}
		
		timer -= Time.deltaTime;
		// The alpha falls from 1 toward 0; for example, with a fadeOutTime of 0.5 and 0.25 seconds
		// elapsed, it is 0.5. The last frame can drive it below zero, and the check below handles
		// that case.
		alpha = timer / fadeOutTime;

		// fade out the alpha of the image, then deactivate the gameObject
		if (splash != null)
		{
			splash.SetAlpha(alpha);
			foreach (Transform child in splash.transform)
			{
				MUIImage childImage = child.GetComponent<MUIImage>();
				
				if (childImage != null)
					childImage.SetAlpha(alpha);
			}
		}
		
		if (alpha <= 0.0f)
		{
			if (splash != null)
				Destroy(splash);
				
			gameObject.SetActive(false);
			this.isActive = false;
		}
	}
}
