/*
 * Records the light's starting shadow strength. Each call to UpdateShadowStrength restores that
 * strength under deferred lighting and applies forwardShadowStrength otherwise.
 */
using UnityEngine;

public class SunController : MonoBehaviour
{
    private float originalShadowStrength;
    public float forwardShadowStrength;

    // Use this for initialization
    void Start()
    {
        originalShadowStrength = GetComponent<Light>().shadowStrength;
    }

    internal void UpdateShadowStrength()
    {
        // Relies on Start having run first; before that, the stored original strength is still 0.
        if (Camera.main.renderingPath == RenderingPath.DeferredLighting)
        {
            GetComponent<Light>().shadowStrength = originalShadowStrength;
        }
        else
        {
            GetComponent<Light>().shadowStrength = forwardShadowStrength;
        }
    }
}
