/*
 * Scrolls two normal-map textures on the renderer's material each frame, each at its own U and V
 * rates.
 */
using UnityEngine;

public class WaterScroller : MonoBehaviour
{

    public float scrollU1 = 0.1f;
    public float scrollV1 = 0.1f;
    public float scrollU2 = 0.1f;
    public float scrollV2 = 0.1f;

    void Update()
    {
        // Wrapped with % 1, so at speed 0.1 the offset reaches 0.5 after 5 seconds and returns to
        // 0 at 10.
        float offsetU = Time.time * scrollU1 % 1;
        float offsetV = Time.time * scrollV1 % 1;

        gameObject.GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(offsetU, offsetV));

        offsetU = Time.time * scrollU2 % 1;
        offsetV = Time.time * scrollV2 % 1;
        gameObject.GetComponent<Renderer>().material.SetTextureOffset("_BumpMap2", new Vector2(offsetU, offsetV));
    }

}
