using UnityEngine;

[AddComponentMenu("FX/Animating Texture")]
public class Animating_Texture_Script : MonoBehaviour
{

    public float startFrame;
    public bool reverse;
    public float uvAnimationTileX = 4.0f; //Here you can place the number of columns of your sheet.
    public float uvAnimationTileY = 2.0f;//Here you can place the number of rows of your sheet.
    public float framesPerSecond = 10.0f;

    void Update()
    {
        // Calculate index
        float index = Time.time * framesPerSecond;
        // repeat when exhausting all frames
        index = index % (uvAnimationTileX * uvAnimationTileY);

        if (reverse)
        {
            index = (uvAnimationTileX * uvAnimationTileY) - index;
        }

        index = (index + startFrame) % (uvAnimationTileX * uvAnimationTileY);

        index = Mathf.Floor(Mathf.Max(0, Mathf.Min((uvAnimationTileX * uvAnimationTileY) - 1, index)));


        // Size of every tile
        Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);

        // split into horizontal and vertical index
        float uIndex = index % uvAnimationTileX;
        float vIndex = Mathf.Floor(index / uvAnimationTileX);

        // build offset
        // v coordinate is the bottom of the image in opengl so we need to invert.
        Vector2 offset = new Vector2(uIndex * size.x, (1.0f - size.y) - vIndex * size.y);
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", size);
    }
}
