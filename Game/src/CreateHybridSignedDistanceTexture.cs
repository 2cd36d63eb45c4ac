/*
 * At start, checks that the two textures have the same size, then copies the top mip of
 * signedDistanceTexture over the top mip of normalMippedTexture while its lower mips stay. It also
 * builds a control texture that is white at mip 0 and black at mips 1 to 7, so a shader can tell
 * level 0 from the rest. Both go to this renderer's material, and the object then turns one degree
 * about Y each frame.
 */
using UnityEngine;

public class CreateHybridSignedDistanceTexture : MonoBehaviour
{
    public Texture2D signedDistanceTexture;
    public Texture2D normalMippedTexture;

    internal Texture2D controlTex;

    private void Start()
    {
        if (signedDistanceTexture.width != normalMippedTexture.width)
        {
            GeneratedPlugin.DebugLogError("width needs to be the same");
            // Mismatched sizes disable the component, so Update never rotates it.
            enabled = false;
            return;
        }
        if (signedDistanceTexture.height != normalMippedTexture.height)
        {
            GeneratedPlugin.DebugLogError("height needs to be the same");
            enabled = false;
            return;
        }

        normalMippedTexture.SetPixels(signedDistanceTexture.GetPixels(0), 0);
        // Apply(false) keeps the existing lower mips instead of rebuilding them from the replaced
        // level 0.
        normalMippedTexture.Apply(false);


        controlTex = new Texture2D(signedDistanceTexture.width, signedDistanceTexture.height, TextureFormat.Alpha8, true);

        Color white = new Color(1, 1, 1, 1);
        Color black = new Color(0, 0, 0, 0);

        Color[] col = null;
        for (int i = 0; i < 8; i++)
        {
            col = controlTex.GetPixels(i);
            for (int j = 0; j < col.Length; j++)
            {
                if (i == 0)
                {
                    col[j] = white;
                }
                else
                {
                    col[j] = black;
                }
            }
            controlTex.SetPixels(col, i);
        }
        controlTex.Apply(false);
        controlTex.filterMode = FilterMode.Trilinear;

        GetComponent<Renderer>().material.SetTexture("_MainTex", normalMippedTexture);
        GetComponent<Renderer>().material.SetTexture("_ControlTex", controlTex);
    }

    private void Update()
    {
        transform.Rotate(new Vector3(0, 1, 0));
    }
}
