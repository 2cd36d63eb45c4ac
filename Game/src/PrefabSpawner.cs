/*
 * Instantiates each referenced Transform prefab at the origin and parents it under this object
 * when Spawn is called.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour {
    internal static PrefabSpawner instance
    {
        get
        {
            return Singleton<PrefabSpawner>.instance;
        }
    }

    [RequireType(typeof(Transform))]
    public AssetManagerRef[] prefabs;

    public void Spawn()
    {
        // Each AssetManagerRef is converted to a string name for lookup. A missing asset is logged
        // and skipped, so the others still spawn.
        foreach(string prefab in prefabs)
        {
            Transform asset = AssetManager.GetAsset<Transform>(prefab);
            if(asset == null)
            {
                GeneratedPlugin.DebugLogError("Unable to spawn " + prefab);
                continue;
            }
            Transform obj = (Transform) Instantiate(asset, Vector3.zero, Quaternion.identity);
            obj.parent = transform;
        }
    }
}
