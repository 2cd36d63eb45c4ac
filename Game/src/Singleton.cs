using UnityEngine;

/*
================
Singleton
The one T in the loaded scenes (a subclass of T counts), found on first use and again once it is
destroyed. Null when the scenes hold none.
================
*/
public class Singleton<T> where T : Component
{
	private static T sInstance;

	public static T instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = Object.FindObjectOfType(typeof(T)) as T;
			}

			return sInstance;
		}
	}
}
