using UnityEngine;

// The settings half of TextureScrolling: which texture axes scroll, and how fast (turns a second).
public partial class TextureScrolling : MonoBehaviour {
	public bool u;
	public bool v;
	public float scrollSpeed;
}
