/*
 * Effect components reset their state in OnEnable, so an object that is enabled again replays from
 * the start. FXController restarts its child particle systems and can count down to Pool.Destroy.
 * FXLegacyParticleController clears a legacy emitter and stops emission after a lifetime.
 * FXRandomRotateOnEnable applies a random local rotation on the chosen axes.
 */
using UnityEngine;

public class FXController : MonoBehaviour
{
    public bool destroySelf = false;
    public float destroySelfTime = 3.0f;

    private float destroySelfTimer = 0;
    private ParticleSystem[] particleSystems = null;

    private void Start()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    public void FX_DestroySelf()
    {
        Pool.Destroy(gameObject);
    }

    private void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, so the array is still null and the
        // systems play on their own.
        if(particleSystems != null)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Stop();
                particleSystems[i].Clear();
                particleSystems[i].Play();
            }
        }

        // Resetting here restarts the countdown each time the object is enabled again, e.g. 3.0
        // seconds of frame time.
        destroySelfTimer = destroySelfTime;
    }

    private void Update()
    {
        if(destroySelf)
        {
            destroySelfTimer -= Time.deltaTime;

            if(destroySelfTimer <= 0)
                FX_DestroySelf();
        }
    }
}
public class FXLegacyParticleController : MonoBehaviour
{
    public float lifetime = -1.0f;
    private float timer;
    private ParticleEmitter emitter;

    private void Start()
    {
        emitter = GetComponent<ParticleEmitter>();
    }

    private void OnEnable ()
    {
        if (emitter != null)
        {
            emitter.ClearParticles();
            emitter.emit = true;
        }

        timer = lifetime;
    }

    private void Update ()
    {
        // A lifetime of zero or less, such as the default -1, leaves the emitter emitting.
        if (lifetime > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0 && emitter != null)
            {
                emitter.emit = false;
            }
        }
    }
}
public class FXRandomRotateOnEnable : MonoBehaviour
{
    public bool x = false;
    public bool y = false;
    public bool z = false;

    private void OnEnable()
    {
        if (x)
            transform.RotateAroundLocal(Vector3.right, Random.Range(0, 360));

        if (y)
            transform.RotateAroundLocal(Vector3.up, Random.Range(0, 360));

        if (z)
            transform.RotateAroundLocal(Vector3.forward, Random.Range(0, 360));
    }
}
