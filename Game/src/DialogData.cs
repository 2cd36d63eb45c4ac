/*
 * Holds one dialog's instance, replacement data, id and animation and progress-bar references.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogData
{
	public Transform transform;
	public Dictionary<string, object> replacementData;
	public int id = -1;

	public AnimationState animState;
	public Animation animation;
	public MUIProgressBar progressBar;
}
