using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class MUISounds : MonoBehaviour
{
	[HideInInspector]
	public AudioClip uiMouseOver = null;
	[HideInInspector]
	public AudioClip uiSelect = null;
	
    static MUISounds _instance;
    public static MUISounds instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = MUISystem.instance.GetComponent<MUISounds>();
                if (_instance == null)
                {
                    _instance = MUISystem.instance.gameObject.AddComponent<MUISounds>();
                }
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
	
	
	internal float uiMinDistance = 499.0f;
	internal float uiMaxDistance = 500.0f;
    public void PlayUISound(AudioClip clip)
    {
        if (clip)
        {
			SoundManager.data.clip = clip;
			if ( Camera.main != null )
				SoundManager.data.pos = Camera.main.transform.position;
			
			SoundManager.data.minDistance = uiMinDistance;
			SoundManager.data.maxDistance = uiMaxDistance;
			SoundManager.data.bypassFx = true;
			SoundManager.PlayOneShot();
        }
    }

    public void PlayUISoundEvent(string eventName)
    {
    }
}
