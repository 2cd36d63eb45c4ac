/*
 * Finds all loaded Renderers at start and shows two buttons. One sets each renderer's material
 * colour, which gives every renderer its own material copy. The other assigns the mat field as
 * every renderer's shared material.
 */
using UnityEngine;

public class materialInstanceTest : MonoBehaviour
{
    public Material mat;

    Renderer[] renderers;

    void Start()
    {
        // FindObjectsOfTypeAll also returns inactive objects and loaded assets, not just active
        // scene renderers.
        renderers = (Renderer[])Resources.FindObjectsOfTypeAll(typeof(Renderer));

        GeneratedPlugin.DebugLog("renderers " + renderers.Length);
    }

    void OnGUI()
    {
        if(GUILayout.Button("set all to separate material"))
        {
            GeneratedPlugin.DebugLog("set all to material");

            foreach(Renderer r in renderers)
            {
                r.material.SetColor("_Color",Color.white);
            }
        }

        if (GUILayout.Button("set all to same material"))
        {
            GeneratedPlugin.DebugLog("set all to same material");

            foreach (Renderer r in renderers)
            {
                r.sharedMaterial = mat;
            }
        }

    }

}
