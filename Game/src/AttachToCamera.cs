/*
 * Finds an object by name at start and keeps it parented to the main camera at zero local offset
 * every frame. When there is no main camera, it instead moves that object to this object's
 * position.
 */
using UnityEngine;

public class AttachToCamera : MonoBehaviour {

	public GameObject ObjToAttach;
	public string Objname;


	// Use this for initialization
	void Start() 
	{
		// GameObject.Find matches only active objects.
		ObjToAttach = GameObject.Find(Objname);		

		if(Camera.main != null)
		{			
			ObjToAttach.transform.parent = Camera.main.transform;			
		}
		ObjToAttach.transform.localPosition = new Vector3(0,0,0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Camera.main == null)
		{
			// Any earlier parent is kept. The object is just moved in world space.
			ObjToAttach.transform.position = this.gameObject.transform.position;
		}
		else
		{
			if(Camera.main != null)
			{			
				ObjToAttach.transform.parent = Camera.main.transform;
			}
			ObjToAttach.transform.localPosition = new Vector3(0,0,0);
		}
	}
}
