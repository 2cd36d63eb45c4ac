/*
 * Gives the share screen a static accessor to its singleton instance.
 */
using UnityEngine;

public class GUIShareScreen : GUIScreenBase 
{
	public static GUIShareScreen instance 
	{
		get { return DisabledSingleton<GUIShareScreen>.instance; }
	}
}
