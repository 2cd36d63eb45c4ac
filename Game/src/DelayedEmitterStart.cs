/*
 * Suppresses emission on the attached ParticleEmitter when the object wakes or is enabled. It then
 * turns emission on after delay seconds, restarting the wait on each re-enable.
 */
using UnityEngine;

public class DelayedEmitterStart : MonoBehaviour
{
    public float delay;

    ParticleEmitter emitter;

    void Awake()
    {
        emitter = GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
        emitter.emit = false;
    }

    public void OnEnable()
    {
        if (emitter == null) return;

        emitter.emit = false;
        CancelInvoke("StartEmitter");
        Invoke("StartEmitter", delay);
    }

    void StartEmitter()
    {
        if (emitter == null) return;

        emitter.emit = true;
    }
}
