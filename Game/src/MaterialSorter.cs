/*
 * Sets its renderer's material render queue on Awake, to 3001 unless changed in the inspector.
 */
using UnityEngine;

public class MaterialSorter : MonoBehaviour
{

    public int renderQueue = 3001;

    // Use this for initialization
    void Awake()
    {
        Renderer r = (Renderer)GetComponent(typeof(Renderer));
        // Reading material gives this renderer its own copy, so only this object's queue changes.
        r.material.renderQueue = renderQueue;
    }

}
