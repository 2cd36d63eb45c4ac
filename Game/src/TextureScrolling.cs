/*
 * Scrolls the main texture of this object's renderer over time, horizontally, vertically or both,
 * per the u and v flags; with neither flag set it changes nothing.
 */
using UnityEngine;

[System.Serializable]
public partial class TextureScrolling : MonoBehaviour {
	public TextureScrolling() {
		scrollSpeed = 0.5f;
	}

	public virtual void Update() {
        // Wraps into [0,1) for non-negative speed: at time 5.2 and speed 0.5, 2.6 becomes 0.6.
        var offset = Time.time * scrollSpeed % 1;
		if (u && v) {
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset, offset));
        } else if (u) {
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
        } else if (v) {
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, offset));
        }
    }

	public virtual void Main() {
	}
}
