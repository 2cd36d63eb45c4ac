/*
 * Lazily finds the one component of type T among the children of the ParentOfDisabled object,
 * inactive ones included, and caches it in a static field. ParentOfDisabled is itself resolved
 * through Singleton, so it must exist before the first lookup.
 */
using UnityEngine;

// Base class for a singleton that starts up as a disabled game object in the Disabled folder
public class DisabledSingleton<T> where T : Component
{
    private static T sInstance;
    
    public static T instance
    {
        get
        {
            if (sInstance == null)
            {
                if (ParentOfDisabled.instance != null)
                {
                    Component[] findings = ParentOfDisabled.instance.GetComponentsInChildren(typeof(T), true);
                    
                    // When zero or several matches are found, an error is logged and nothing is
                    // cached, so null is returned and the search repeats on the next access.
                    if (findings.Length != 1)
                    {
                        GeneratedPlugin.DebugLogError("expecting there to be 1 " + typeof(T) + " singleton, found " + findings.Length + " instead");
                    }
                    else
                    {
                        sInstance = findings[0] as T;
                    }
                }
                else
                {
                    GeneratedPlugin.DebugLogWarning("ParentOfDisabled.instance was null?");
                }
            }
            
            return sInstance;
        }
    }
}

public class ParentOfDisabled : MonoBehaviour
{
    public static ParentOfDisabled instance
	{
		get
		{
			return Singleton<ParentOfDisabled>.instance;
		}
	}
}
