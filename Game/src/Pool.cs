using UnityEngine;
using System.Collections.Generic;

public class Pool
{
	public class PrefabPool
	{
        public const string PrefabPoolName = "Prefab Pool";
		internal bool debugPooler = false;
		
		// the source object for the pool
		private Transform prefab;
		
		public List<GameObject> objects;
		
		internal int activecount;
				
		
		// create a prefab pool from the given source object
		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
            objects = new List<GameObject>();
		}

        public void AddPrebakedObject(Transform obj)
        {
            if (obj != null)
            {
                objects.Add(obj.gameObject);
                obj.parent = Pool.root;
            }
        }
		
		public Transform Instantiate (Transform prefab, Vector3 position, Quaternion rotation)
		{
			// if we don't have a free one, create it, increase active
			// if we do have a free one, increase active, return it
            if (activecount < objects.Count)
            {
                
				GameObject freeGameObject = objects[activecount];
				activecount++;
				if (freeGameObject==null)
				{
					GameObject newObject = SpawnNewObject(prefab, position, rotation, (activecount).ToString()).gameObject;
					objects[activecount-1]=newObject;
					freeGameObject=newObject;
					GeneratedPlugin.DebugLogError("object in pool is null "+prefab.name+" spawning a new one");
				}
 				Transform result=freeGameObject.transform;
                result.position = position;
                result.rotation = rotation;
					
                freeGameObject.SetActive(true);
                if (Pool.root != null)
                    result.parent = Pool.root;

                return result;

            }

            // we don't have a free unit, so we must instantiate a new one
            var newlyObject = SpawnNewObject(prefab, position, rotation, (objects.Count + 1).ToString());
            objects.Add(newlyObject.gameObject);
            activecount++;
            return newlyObject;

		}
		
		static private Transform SpawnNewObject(Transform prefab, Vector3 position, Quaternion rotation, string NameAppendix)
		{
			// create a new unit using the default values
			Transform transform = (Transform) GameObject.Instantiate(prefab, position, rotation);
			// remember the prefab reference, for later
            var particleEffect = transform.GetComponent<PoolEffect>();
            if (particleEffect != null)
            {
                particleEffect.prefabRef = prefab;
            }

            if (Pool.root != null)
                transform.parent = Pool.root;

            // set the name
            transform.gameObject.name += NameAppendix;
			return transform;
		}

		private void AddPoolMaintenance(Transform t , float timeout){
			PoolEffect poolEffectComponent=t.GetComponent<PoolEffect>();
			if (poolEffectComponent == null){
				ParticleAnimator particleAnimatorComponent= t.GetComponent<ParticleAnimator>();
				if (particleAnimatorComponent)	{
				poolEffectComponent= t.gameObject.AddComponent<PoolEffect>();
				}else if(timeout>0.0f){
				poolEffectComponent= t.gameObject.AddComponent<PoolEffect>();
				}
			}
			if (timeout > 0)
			{
				poolEffectComponent.OverRideTime = timeout;
			}
		}
		
		public bool Destroy(GameObject obj)
		{
			// return the object to the pool
			// if the pool's already returned this object, ignore it
			// otherwise, decrease active count, deactivate it and park it under the pool root
			if (obj == null)
				return false;
			
			bool found = false;
			for(int index = 0; index < activecount; index++)
			{
				if(objects[index] == obj)
				{
					activecount--;
					// this moves our object from some point in the array to just beyond the end of the "living" objects [idx... activecount], which is now free
					if(activecount > 0) // but only if there are objects
					{
						objects[index] = objects[activecount];
						objects[activecount] = obj;
					}
					found = true;
				}
			}
			
			if (found)
			{
				obj.SetActive(false);
				if (Pool.root != null)
					obj.transform.parent = Pool.root;
				else
					obj.transform.parent = null;
			}
			
			return found;
		}
		
		public void DestroyAll()
		{
			// detach all objects that are in the pool's collection from the pool root
			if (objects == null)
				return;

			for(var index = 0; index < objects.Count; index++)
			{
				GameObject obj = objects[index];
				if (obj != null)
				{
					obj.transform.parent = null;
					}
			}
		}
		
		public void ClearAll()
		{
			if (objects == null)
				return;

			for(var index = 0; index < objects.Count; index++)
			{
				GameObject obj = objects[index];
				if (obj == null)
				{
					GeneratedPlugin.DebugLogError("null object in pool "+prefab.name);
					continue;
				}
				obj.SetActive(false);
                if (Pool.root != null)
                    obj.transform.parent = Pool.root;
                else
                    obj.transform.parent = null;
            }
            activecount = 0;
		}
		
		public void DebugCheckConsistency()
		{
		}

        public static void DestroyMe()
        {
            // look for my gameobject instance
            var go = GameObject.Find(Pool.PrefabPool.PrefabPoolName);

            if (go != null)
            {
                GameObject.Destroy(go);
            }
      
        }
		
	}
	
    static Dictionary<Transform, PrefabPool> pools;
	
	public static bool initialized = false;
	
	private static string[] debugAlerts = new string[0];
	
	internal static Transform root = null;

    public static event System.Action<Transform> objectInstantiated;

    void Awake()
    {
        initialized = false;
		debugAlerts = new string[0];
        root = null;
    }

    // explicitly initialize the pool (similar to resetting); this is a mandatory prepcall
    public static void Initialize()
    {
        if (initialized)
            return;

        // reset the pools
        pools = new Dictionary<Transform, PrefabPool>();

        if (root == null)
        {
            // look for root
            var rootObject = GameObject.Find("Prefab Pool");
            if (rootObject == null)
            {
                // if not exist, create
                rootObject = new GameObject("Prefab Pool");
            }
            // get transform
            root = rootObject.transform;
            Object.DontDestroyOnLoad(rootObject);
        }

        initialized = true;
    }

    public static Transform InstantiateUI(Transform prefab, MUIDepth.Depths ui_depth)
    {
        var loc = new Vector3(0, MUIDepth.depths[(int)ui_depth], 0);
        return Instantiate(prefab, loc, Quaternion.identity);
    }

	// instantiate from a prefab, identical usage to UnityEngine.Instantiate
	public static Transform Instantiate(Transform prefab)
	{
        return Instantiate(prefab, Vector3.zero, Quaternion.identity);
	}
	
	// Instantiate from a prefab at the given position and rotation, identical usage to UnityEngine.Instantiate
	public static Transform Instantiate(Transform prefab, Vector3 position, Quaternion rotation)
	{
		return Instantiate(prefab, position, rotation, 0f);
	}
	
	public static Transform Instantiate(Transform prefab, Vector3 position, Quaternion rotation, float timeout)
	{
        if (!initialized)
        {
            Initialize();
        }

		if(prefab==null)
		{
			GeneratedPlugin.DebugLogError("Attempting to instantiate null prefab!");
			return null;
		}
		
		foreach(string a in debugAlerts){
			if(prefab.name.Contains(a)){
				GeneratedPlugin.DebugLog("Instantiate: " + prefab.name);
				break;
			}
		}
		
		PrefabPool pool;
		if(!pools.TryGetValue(prefab, out pool))
		{
			pool = new PrefabPool(prefab);
			pools[prefab] = pool;
		}
		
		Transform inst = pool.Instantiate(prefab, position, rotation);
        if (inst != null && Pool.root != null)
            inst.parent = Pool.root;

        if (inst != null && timeout > 0f)
        {
            PoolEffect poolEffect = inst.GetComponent<PoolEffect>();
            if (poolEffect == null)
                poolEffect = inst.gameObject.AddComponent<PoolEffect>();
            poolEffect.OverRideTime = timeout;
        }

        if (objectInstantiated != null)
        {
            objectInstantiated(inst);
        }
		return inst;
	}

    public static void AddPrebakedObject(Transform prefab, Transform obj)
    {
        if (obj == null || prefab == null)
        {
            return;
        }

        if (!initialized)
        {
            Initialize();
        }
        PrefabPool pool;

        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new PrefabPool(prefab);
            pools[prefab] = pool;
        }

        pool.AddPrebakedObject(obj);
    }

	public static int GetPoolCount(Transform prefabHint)
	{
		if(prefabHint == null)
		{
            GeneratedPlugin.DebugLog("Pool.Destroy called with null prefab key");
			return -1;
		}
		if(!pools.ContainsKey(prefabHint))
		{
			return -1;
		}
		return pools[prefabHint].activecount;
	}

	public static void Destroy(GameObject obj, Transform prefabHint)
	{
		foreach(string a in debugAlerts){
			if(obj.name.Contains(a)){
				GeneratedPlugin.DebugLog("Destroy (with hint): " + obj.name);
				break;
			}
		}
		if(prefabHint == null)
		{
            GeneratedPlugin.DebugLog("Pool.Destroy called with null prefab key");
			return;
		}
		if(!pools.ContainsKey(prefabHint))
		{
			GeneratedPlugin.DebugLog("Pool.Destroy called with unknown prefab key "+prefabHint.name);
			return;
		}
		pools[prefabHint].Destroy(obj);
	}
	
	// destroy an object by finding it in the pool
	public static bool Destroy(GameObject obj)
	{
		if(obj == null)
		{
			return false;
		}
		
		foreach(string a in debugAlerts){
			if(obj.name.Contains(a)){
				GeneratedPlugin.DebugLog("Destroy: " + obj.name);
				break;
			}
		}
		
		if(!initialized)
		{
            GeneratedPlugin.DebugLog("can't pool destroy because pool not initialized");
			return false;
		}
		
		// the object knows if it's a pool instance or not.  use that in the search method:
		PoolEffect pooledEffect = obj.GetComponent<PoolEffect>();
		if(pooledEffect != null)
		{
			Transform hint = pooledEffect.prefabRef;
			PrefabPool hintPool;
			if(hint != null && pools.TryGetValue(hint, out hintPool) && hintPool.Destroy(obj))
			{
				return true;
			}
		}
		
		// the less efficient way:  find out if ANY pools contain this object			
		foreach(PrefabPool pool in pools.Values)
		{
			if(pool.Destroy(obj))
			{
				return true;
			}
		}

        //dont return as error, since not every "destroyed" pooled object is poolable
		return false;
	}

    // Destroy an object from a Transform component
    // This method is a variant that accepts a transform instead of a game object
    // This method exists as a convenience to developers to prevent them from having to get the corresponding game object from the transform
	public static void Destroy(Transform obj, Transform prefabHint){
		foreach(string a in debugAlerts){
			if(obj.name.Contains(a)){
				GeneratedPlugin.DebugLog("Destroy (with hint): " + obj.name);
				break;
			}
		}
		if(prefabHint == null)
		{
            GeneratedPlugin.DebugLog("Pool.Destroy called with null prefab key");
			return;
		}
		if(!pools.ContainsKey(prefabHint))
		{
			GeneratedPlugin.DebugLog("Pool.Destroy called with unknown prefab key "+prefabHint.name);
			return;
		}
		pools[prefabHint].Destroy(obj.gameObject);
	}
	
	// destroy an object by finding it in the pool, Transform variant
	public static bool Destroy(Transform obj)
	{
		if(obj == null)
		{
			return false;
		}
		
		foreach(string a in debugAlerts){
			if(obj.name.Contains(a)){
				GeneratedPlugin.DebugLog("Destroy: " + obj.name);
				break;
			}
		}
		
		if(!initialized)
		{
            GeneratedPlugin.DebugLog("can't pool destroy because pool not initialized");
			return false;
		}
		
		// the object knows if it's a pool instance or not.  use that in the search method:
		PoolEffect pooledEffect = obj.GetComponent<PoolEffect>();
		if(pooledEffect != null)
		{
			Transform hint = pooledEffect.prefabRef;
			PrefabPool hintPool;
			if(hint != null && pools.TryGetValue(hint, out hintPool) && hintPool.Destroy(obj.gameObject))
			{
				return true;
			}
		}
		
		// the less efficient way:  find out if ANY pools contain this object			
		foreach(PrefabPool pool in pools.Values)
		{
			if(pool.Destroy(obj.gameObject))
			{
				return true;
			}
		}
        //dont return as error, since not every "destroyed" pooled object is poolable
		return false;
	}
	
	// Check if a gameobject is currently controlled by this pool
	public static bool Contains(GameObject obj)
	{
		if(obj == null)
		{
			return false;
		}
		
		if(!initialized)
		{
            GeneratedPlugin.DebugLog("can't test for contains because pool not initialized");
			return false;
		}
		
		PoolEffect pooledEffect = obj.GetComponent<PoolEffect>();
		if(pooledEffect != null)
		{
			Transform hint = pooledEffect.prefabRef;
			if(hint != null)
			{
                GeneratedPlugin.DebugLog("contains prefab ref: " + hint);
				return true;
			}
		}
		
		foreach(PrefabPool pool in pools.Values)
		{
			if(pool.objects.Contains(obj))
			{
				int activeIndex = -1;
				for(int i = 0; i < pool.activecount; i++)
				{
					if(pool.objects[i] == obj)
					{
						activeIndex = i;
						break;
					}
				}
				
				GeneratedPlugin.DebugLog("Prefab pool contains object " + obj.name + ", activeIndex = " + activeIndex);
				return true;
			}
		}
        GeneratedPlugin.DebugLog("could not find obj '" + obj + "' in any pools");
		return false;
	}

	// clear all of the pools of objects previously allocated [in this scene]
	private static void ClearOrDestroyAllPools(bool destroy)
	{
		if (pools == null)
			return;

		if (!initialized)
			return;

		var e = pools.GetEnumerator();
		while(e.MoveNext())
		{
			KeyValuePair<Transform, PrefabPool> pair = e.Current;
			PrefabPool pool = pair.Value;
			if(pool != null)
			{
				if (destroy)
				{
					pool.DestroyAll();
				}
				else
				{
					pool.ClearAll();
				}
			}
		}
	}

	public static void ClearAllPools()
	{
		ClearOrDestroyAllPools(false);
	}

	public static void DestroyAllPools()
	{
		ClearOrDestroyAllPools(true);
		initialized = false;
	}
	
	// debug function to check inactivecount against the objects list
	public static void DebugCheckConsistency()
	{
        foreach (PrefabPool pool in pools.Values)
        {
            pool.DebugCheckConsistency();
        }
	}
	
	public static Dictionary<Transform, PrefabPool> DebugGetPools()
	{
		return pools;
	}
	
	public static void SetDebugAlerts(string[] alerts)
	{
		debugAlerts = alerts;
	}
}
