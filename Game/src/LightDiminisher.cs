/*
 * Fades this object's Light by its distance to the main camera, using the intensity read at Start
 * as full strength. The light is at full strength up to startFadeDistance, dims linearly beyond
 * it, and is switched off at endFadeDistance.
 */
using UnityEngine;

public class LightDiminisher : MonoBehaviour
{
    private float intensity;

    public float startFadeDistance = 10.0f;
    public float endFadeDistance = 40.0f;

    private void Start()
    {
        intensity = GetComponent<Light>().intensity;
    }

    private void Update()
    {
        if (Camera.main == null)
        {
            return;
        }

        float dist = (Camera.main.transform.position - transform.position).magnitude;
        if (dist >= endFadeDistance)
        {
            GetComponent<Light>().enabled = false;
        }
        else if (dist <= startFadeDistance)
        {
            GetComponent<Light>().enabled = true;
            GetComponent<Light>().intensity = intensity;
        }
        else
        {
            GetComponent<Light>().enabled = true;
            // With the defaults of 10 and 40, a distance of 25 gives intensity × 15/30, which is
            // half.
            GetComponent<Light>().intensity = intensity * (endFadeDistance - dist) / (endFadeDistance - startFadeDistance);
        }
    }
}
