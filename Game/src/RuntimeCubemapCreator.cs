/*
 * On Awake, writes each mip level's index into the alpha of every pixel of a cubemap, for up to 8
 * levels on all six faces. Each frame, it ramps a material float from 0 to 1 and repeats.
 */
using UnityEngine;

public class RuntimeCubemapCreator : MonoBehaviour
{
    public Cubemap cubeToConvert;

    public Material testMat;

    float time;

    // Use this for initialization
    void Awake()
    {
        for (int f = 0; f < 6; ++f)
        {
            for (int level = 0; level < Mathf.Min(8, cubeToConvert.mipmapCount); ++level)
            {
                Color[] mips = cubeToConvert.GetPixels((CubemapFace)f, level);

                for (int i = 0; i < mips.Length; ++i)
                {
                    // The integer multiply happens first, then the float division: level 2 gives
                    // 32/255, about 0.125, and level 7 gives 112/255.
                    mips[i].a = level * 16 / 255.0f;
                }

                cubeToConvert.SetPixels(mips, (CubemapFace)f, level);
            }
        }

        // Apply(false) keeps the mip levels as written instead of regenerating them from level 0.
        cubeToConvert.Apply(false);
    }

    void Update()
    {
        time += Time.deltaTime;

        if (time > 1)
        {
            time = 0;
        }

        testMat.SetFloat("_SpecPower", time);
    }
}
