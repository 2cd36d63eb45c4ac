using System.Collections;
using UnityEngine;

/*
================
Unloader
Lives in the "Unloader" scene, loaded between the menu and a level so that the old scene's assets
are let go before the next loads; isDone tells GameManager that it may go on.
================
*/
public class Unloader : MonoBehaviour
{
	public static bool isDone = false;

	public static void Reset()
	{
		isDone = false;
	}

	IEnumerator Start()
	{
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
		isDone = true;
	}
}
