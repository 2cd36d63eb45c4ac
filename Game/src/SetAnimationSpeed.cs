/*
 * Applies animSpeed to the Animation component's "Take 001" state once, at Start.
 */
using UnityEngine;

public class SetAnimationSpeed : MonoBehaviour {

	public float animSpeed = 1.0f;
	// Use this for initialization
	void Start () 
	{
		this.GetComponent<Animation> () ["Take 001"].speed = animSpeed;
	}
}
