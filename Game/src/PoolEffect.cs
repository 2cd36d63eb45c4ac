/*
 * Lets a pooled effect hand itself back to Pool once its time runs out. Start works out killTime
 * from one of several sources: an override, the emitter's maxEnergy, child emitters or systems, or
 * an animation clip length. It also turns off ParticleAnimator autodestruct so the object survives
 * for reuse. OnEnable rewinds timers, particles and faded alpha each time the object is activated.
 * Update advances the timer, fades child meshes over the last fadeOutTime seconds, and returns the
 * object through Pool.Destroy, keyed by prefabRef when set. OnDisable also returns the object, but
 * only while Pool is initialized.
 */
using UnityEngine;

[AddComponentMenu("FX/Pool Effect")]
public class PoolEffect : MonoBehaviour {
	
	/// <summary>
	/// PoolEffect components on this object and its children, including this one; OnEnable zeroes
	/// each one's timer. Filled in Start, so it is still null during the first OnEnable, which
	/// Unity runs before Start.
	/// </summary>
	private PoolEffect[] poolers;
	
    ParticleEmitter emitter;
    ParticleSystem system;
    ParticleAnimator animator;
    /// <summary>
    /// When above zero, Start uses this over every other kill-time source; Pool.Instantiate writes
    /// it from a positive timeout.
    /// </summary>
    public float OverRideTime = 0.0f;  // allow user to choose variable time limit from inspectore
    /// <summary>
    /// Example: killTime 3 and fadeOutTime 1 give startFadingTime 2, so child alpha falls from 1 to
    /// 0 between seconds 2 and 3.
    /// </summary>
    public float fadeOutTime = 0.0f;  // Amount of fade time between the end of all systems lifetimes and the particle being destroyed.
    public bool killTimeFromMyParticles = true;
    /// <summary>
    /// Zero or below stops Update from timing the object out; -1 marks the ParticleSystem.IsAlive
    /// mode.
    /// </summary>
    protected float killTime = 0.0f;
    protected float timer = 0.0f;
    public bool killChildrenParticlesAtMaxTime = true;
    /// <summary>
    /// Prefab key set by Pool when it spawns the object, so Pool.Destroy can go straight to the
    /// right pool.
    /// </summary>
    internal Transform prefabRef;
    /// <summary>
    /// A child effect only deactivates itself and is never returned to a pool on its own.
    /// </summary>
    public bool imAChild = false;
    protected ParticleAnimator[] childAnims;
    protected ParticleEmitter[] childEmitters;
    protected ParticleSystem[] childSystems;
    public bool useParticleSystemIsAlive = false;
	public bool killTimeFromMyAnimation = false;
	public bool killTimeFromMyChildrenParticles = false;
	public bool reviveParticlesOnRespawn = false;

	float startFadingTime = 0.0f;
	
	// Use this for initialization
	public void Start () {


		animator = GetComponent<ParticleAnimator>();
        emitter = GetComponent<ParticleEmitter>();
        childEmitters = GetComponentsInChildren<ParticleEmitter>();
        childSystems = GetComponentsInChildren<ParticleSystem>();

        // The first matching branch wins, in this order: override, own emitter, child emitters,
        // IsAlive mode, child system durations.
        if (OverRideTime > 0)
        {
            killTime = OverRideTime;
        }
        else if (emitter && killTimeFromMyParticles)
        {
            // killtime is longest (re)generation time of the particles!
            killTime = emitter.maxEnergy;
        }
        else if (childEmitters != null && childEmitters.Length > 0 && killTimeFromMyChildrenParticles)
        {
            // killtime is longest (re)generation time of the particles in children!
            foreach (ParticleEmitter emi in childEmitters)
            {
                if (emi.maxEnergy > killTime)
                {
                    killTime = emi.maxEnergy;
                }
            }
        }
        else if (childSystems != null && useParticleSystemIsAlive)
        {
            // killtime is set by checking if all particles are dead instead;
            killTime = -1;
        }
		else if (childSystems != null && killTimeFromMyChildrenParticles)
		{
			// killtime is longest (re)generation time of the particles in children!
			foreach (ParticleSystem emi in childSystems)
			{
				if (emi.duration > killTime)
				{
					killTime = emi.duration;
				}
			}			
		}
		// With autodestruct off and no override, killTime is reset to 0, so the effect never times
		// out. Autodestruct is cleared in every case so the animator cannot destroy the pooled
		// object.
		if(animator){
			if(!animator.autodestruct){
				if(OverRideTime == 0){
					killTime = 0;
				}
			}
			animator.autodestruct=false;
		}
		// Clip length replaces any earlier killTime, even an override. The component's own
		// Animation is checked first, then direct children only; the first child with a clip is
		// used.
		if (killTimeFromMyAnimation){
			if (GetComponent<Animation>() != null && GetComponent<Animation>().clip != null){
				killTime = GetComponent<Animation>().clip.length;
			}else{
				bool foundAnim = false;
				foreach (Transform i in transform) {
					if(i.GetComponent<Animation>() != null && i.GetComponent<Animation>().clip != null){
						killTime = i.GetComponent<Animation>().clip.length;
						foundAnim = true;
						break;
					}
				}
				if (!foundAnim){
					GeneratedPlugin.DebugLogError(name+": PoolEffect is set to killTimeFromMyAnimation but effect (or immediate child) does not have an animation!");
				}
			}
			
		}

		
		childAnims = GetComponentsInChildren<ParticleAnimator>();
		foreach (ParticleAnimator p in childAnims) {
			p.autodestruct = false;
			
		}
        poolers = GetComponentsInChildren<PoolEffect>();

        timer = 0.0f;
		// Clamped at zero: killTime 1 with fadeOutTime 2 gives -1, which becomes 0, so fading
		// starts at once.
		startFadingTime = killTime - fadeOutTime;
		if (startFadingTime<=0.0f)
			startFadingTime=0.0f;
	}

    void OnEnable()
    {
        if (imAChild)
        {
            Util.SetActive(gameObject,true);
        }
        if (poolers != null)
        {

            foreach (PoolEffect p in poolers)
            {
				p.timer = 0.0f;
            }
        }

	
        // Each emitter is simulated briefly and then cleared to drop leftover particles.
        // reviveParticlesOnRespawn reactivates children that Update switched off at their
        // maxEnergy.
        if (childEmitters != null && gameObject != null && gameObject.activeSelf)
        {
            foreach (ParticleEmitter emi in childEmitters)
            {
                if (reviveParticlesOnRespawn)
                {
                    emi.gameObject.SetActive(true);
                }

                if (emi.gameObject.activeSelf)
                {
                    emi.Simulate(0.1f);
                }
                emi.ClearParticles();
            }
        }
        // Rewinds every child system to time zero and replays it.
        if (childSystems != null && gameObject != null && gameObject.activeSelf)
        {
            foreach (ParticleSystem syst in childSystems)
            {
                if (reviveParticlesOnRespawn)
                {
                    syst.gameObject.SetActive(true);
                }
                syst.time = 0.0f;
                syst.Play();
            }
        }
 
        if (GetComponent<ParticleEmitter>() != null)
        {
            if (gameObject.activeSelf)
            {
                GetComponent<ParticleEmitter>().Simulate(0.1f);
            }
            GetComponent<ParticleEmitter>().ClearParticles();
        }

        //also reset opacity in childrens (for those where we lowered the opacity and faded them out)
        foreach (Transform child in transform)
        {
            // Restores full alpha on direct child meshes that Update faded out.
            MeshRenderer meshRend = child.GetComponent<MeshRenderer>();
            if (meshRend && meshRend.material.HasProperty("_Color"))
            {
                Color tempo = meshRend.material.color;
				tempo.a=1.0f;
                meshRend.material.color = tempo;
            }
        }

        timer = 0.0f;
    }
	
	// Update is called once per frame
	public virtual void Update () {

        // Returns the object once no child system is alive. This runs before the killTime check,
        // so it still works when killTime is -1.
        if (useParticleSystemIsAlive && childSystems != null)
        {
            if (childSystems.Length>0)
            {
                bool foundliveParticle = false;
                foreach(ParticleSystem part in childSystems)
                {
                    if (part.IsAlive())
                    {
                        foundliveParticle = true;
                    }
                }
                if (!foundliveParticle)
                {
                    transform.parent = null;
                    if (prefabRef != null)
                        Pool.Destroy(gameObject, prefabRef);
                    else
                        Pool.Destroy(gameObject);
                }
            }
 
        }
        if (killTime <= 0.0f)
        { 
            return;
        }
        timer = timer + Time.deltaTime;

	//fade
		if(timer >= startFadingTime && timer < killTime && fadeOutTime > 0.0f){
			
			// Example: startFadingTime 2, fadeOutTime 1, timer 2.5 gives progress 0.5 and alpha
			// 0.5.
			float progress = timer - startFadingTime;
			//turn down opacity in childrens
			foreach (Transform child in transform) {
				MeshRenderer meshRend = child.GetComponent<MeshRenderer>();
				if(meshRend && meshRend.material.HasProperty("_Color")){
							Color tempo = child.GetComponent<Renderer>().material.color;
							tempo.a= 1.0f-(progress/fadeOutTime);
							child.GetComponent<Renderer>().material.color = tempo;
						}
				}
			
			}

        // Adds one more frame so release never overshoots. For example, with killTime 2 and
        // deltaTime 0.02, release happens once timer reaches 1.98.
        if (killTime <= timer + Time.deltaTime)
        {
            if (imAChild)
            {
                Util.SetActive(gameObject,false);
            }
            else
            {
                // Unparenting first matters because Pool.Destroy only re-parents objects it
                // actually finds.
                transform.parent = null;
                if (prefabRef != null)
                    Pool.Destroy(gameObject, prefabRef);
                else
                    Pool.Destroy(gameObject);
            }
        }
        else
        {
            if (this.killChildrenParticlesAtMaxTime)
            {
				// Children other than this object are deactivated once the next frame would pass
				// their emitter maxEnergy or system duration.
				foreach (ParticleEmitter emi in childEmitters)
                {
                    if (emi.gameObject != gameObject)
                    {
                        if ((timer + Time.deltaTime) >= emi.maxEnergy)
                        {
                            emi.gameObject.SetActive(false);
                        }
                    }
                }
                if (childSystems != null)
                {
                    foreach (ParticleSystem syst in childSystems)
                    {
                        if (syst.gameObject != gameObject)
                        {
                            if ((timer + Time.deltaTime) >= syst.duration)
                            {
                                syst.gameObject.SetActive(false);
                            }
                        }
                    }
                }


            }
        }
	}


    public void OnDisable()
    {
        // After Pool.DestroyAllPools clears initialized, disabling does nothing here.
        if (!Pool.initialized)
        {
            return;
        }
        if (childSystems != null && gameObject != null && gameObject.activeSelf)
        {
            foreach (ParticleSystem syst in childSystems)
            {
                syst.Clear();
				syst.Stop ();
            }
        }
        if (imAChild)
        {
            Util.SetActive(gameObject,false);
        }
        else if (prefabRef != null)
        {
            // free itself, not goto the pool. prefab knows if it's in the pool or not
            Pool.Destroy(gameObject, prefabRef);
        }
        else
            Pool.Destroy(gameObject);

    }
}
