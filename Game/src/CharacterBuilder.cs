/*
 * Builds a character's visible meshes from asset references. SetupFromInventory strips extra
 * skinned renderers and then instantiates the base model prefab. Each of the prefab's skinned
 * renderers is copied onto a new child of this object, with its bones rebound by name to
 * transforms already under this object, and the prefab instance is then destroyed.
 * LoadAdditionalItems then replaces the board and truck renderers for skins in one fixed slot,
 * choosing the default or the alternate board prefab. Board and truck assets are loaded lazily
 * once by InitAssets.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterBuilder : MonoBehaviour
{
    private Material default_trucksMaterial;
    private Transform default_boardPrefab;
    private Material penny_trucksMateral;
    private Transform penny_boardPrefab;
    private bool isInitialized;

    public void BuildModelFromInventory(AssetManagerRef baseModelRef, List<EquippableItem> additionalItems, bool isGhost)
    {
        List<Transform> bones = new List<Transform>();
        // Collected before AddModel runs, so objects created during the build are not bone
        // candidates.
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        List<Material> materials = new List<Material>();

        if (baseModelRef != null)
        {
            AddModel(baseModelRef, materials, transforms, bones);
        }
        else
        {
            GeneratedPlugin.DebugLogWarning("there is no inventory, spawning default");
            // Falls back to a fixed model name when no base reference is given.
            AddModel("snowboarder", materials, transforms, bones);
        }

        LoadAdditionalItems(additionalItems);
    }

    void InitAssets()
    {
        // Runs once per component. Both truck material fields load the same asset name.
        if (isInitialized)
            return;

        isInitialized = true;
        penny_trucksMateral = AssetManager.GetAsset<Material>("TrucksWheels");
        default_trucksMaterial = AssetManager.GetAsset<Material>("TrucksWheels");
        default_boardPrefab = AssetManager.GetAsset<Transform>("Skateboard_Default");
        penny_boardPrefab = AssetManager.GetAsset<Transform>("Skateboard_Penny");
    }

    public void LoadAdditionalItems(List<EquippableItem> additionalItems)
    {
        // A null or empty list returns before any asset is loaded.
        if (additionalItems == null || additionalItems.Count == 0) return;
        InitAssets();

        SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        if (renderers.Length <= 0) return;

        foreach(var item in additionalItems)
        {
            if (!(item is EquippableSkin))
            {
                continue;
            }

            // Only skins in this one slot are applied. Other EquippableSkin items are skipped.
            if (item.slot == 922063207)
            {
                var skin = item as EquippableSkin;

                Material mat = AssetManager.GetAsset<Material>(skin.material);
                Material truckMaterial = default_trucksMaterial;
                bool isPennyBoard = false;

                if (skin.material != null && !string.IsNullOrEmpty((string)skin.material))
                {
                    mat = AssetManager.GetAsset<Material>(skin.material);
                }
                // A non-empty material_alt overrides material and switches to the alternate board
                // prefab and its truck material.
                if (skin.material_alt != null && !string.IsNullOrEmpty((string)skin.material_alt))
                {
                    mat = AssetManager.GetAsset<Material>(skin.material_alt);
                    truckMaterial = penny_trucksMateral;
                    isPennyBoard = true;
                }
                if (mat == null)
                {
                    continue;
                }

                for (int parts = 0; parts < renderers.Length; ++parts)
                {
                    SkinnedMeshRenderer r = renderers[parts];
                    string keyName = "";
                    Material rendererMat = null;

                    // "Board" is tested before "Trucks", so a name containing both is treated as a
                    // board. Renderers matching neither are left alone.
                    if (r.name.Contains("Board"))
                    {
                        keyName = "Board";
                        rendererMat = mat;
                    }
                    else if(r.name.Contains("Trucks"))
                    {
                        keyName = "Trucks";
                        rendererMat = truckMaterial;
                    }

                    if (rendererMat != null)
                    {
                        List<Transform> skeletonBones = new List<Transform>();
                        // Collected again for each renderer, so it includes replacement objects
                        // added earlier in this call.
                        Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>();

                        // A whole board prefab is instantiated for each matching renderer, and
                        // only one of its children is kept.
                        Transform newPrefab = Instantiate<Transform>(isPennyBoard ? penny_boardPrefab : default_boardPrefab);

                        // Enumerating a Transform walks its direct children only.
                        foreach (var i in newPrefab)
                        {
                            Transform child = (Transform)i;
                            if (child.name.Contains(keyName))
                            {
                                // Taking the old renderer's name and parent means the replacement
                                // sits where the old one did, and it still matches "Board" or
                                // "Trucks" on a later call.
                                child.name = r.name;
                                child.parent = r.transform.parent;

                                SkinnedMeshRenderer smr = child.GetComponent<SkinnedMeshRenderer>();

                                smr.updateWhenOffscreen = true;
                                // Copies the old mesh's bind poses so the new mesh is skinned
                                // against the same skeleton.
                                smr.sharedMesh.bindposes = r.sharedMesh.bindposes;
                                smr.material = rendererMat;

                                // Bones are matched by name against this object's transforms. Null
                                // or unmatched bones are dropped, so the new array can be shorter
                                // than r.bones.
                                foreach (Transform bone in r.bones)
                                {
                                    if (bone == null)
                                        continue;

                                    foreach (Transform currBone in transforms)
                                    {
                                        if (currBone.name == bone.name)
                                        {
                                            skeletonBones.Add(currBone);
                                            break;
                                        }
                                    }
                                }
                                smr.bones = skeletonBones.ToArray();
                                // Only the first child whose name contains keyName is used.
                                break;
                            }
                        }

                        // Destroy is deferred to the end of the frame, so both objects still exist
                        // for the rest of this call.
                        Destroy(newPrefab.gameObject);
                        Destroy(r.gameObject);
                    }
                }                
            }
        }
    }

    public void SetMaterialsOutline()
    {
    }

    public void SetMaterialsNormal()
    {
    }

    public void StripExtraMeshRenderers()
    {
        // Keeps the first renderer in hierarchy order. Only the components are removed, not their
        // GameObjects, and DestroyImmediate makes that happen before the rebuild that follows.
        SkinnedMeshRenderer[] renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 1; i < renderers.Length; ++i)
        {
            DestroyImmediate(renderers[i]);
        }
    }

    public void SetupFromInventory(int level, AssetManagerRef baseModelRef, List<EquippableItem> inventory, bool shellScreen, bool isGhost)
    {
        // Stripping first removes merged renderers left by an earlier build, except the first one
        // found.
        StripExtraMeshRenderers();

        BuildModelFromInventory(baseModelRef, inventory, isGhost);
    }

    private void AddModel(AssetManagerRef skinRef, List<Material> materials, Transform[] transforms, List<Transform> bones)
    {
        // A missing asset logs an error and leaves the character unchanged.
        Object asset = AssetManager.GetAsset<GameObject>(skinRef);
        if (asset == null)
        {
            GeneratedPlugin.DebugLogError("MISSING PREFAB: " + skinRef.name);
            return;
        }
        AddModelFromPrefab(((GameObject)asset).transform, materials, transforms, bones);
    }

    public void AddModelFromPrefab(Transform prefab, List<Material> materials, Transform[] transforms, List<Transform> bones)
    {
        if (prefab == null)
        {
            GeneratedPlugin.DebugLogError("NULL PREFAB");
            return;
        }

        // The instance is placed at this object's pose but is used only as a source for meshes and
        // is destroyed afterwards in play mode.
        Transform newInstance = (Transform)Instantiate(prefab, transform.position, transform.rotation);

        if (newInstance == null)
        {
            GeneratedPlugin.DebugLogError("Failed to instantiate " + prefab.name);
            return;
        }
        GameObject skin = newInstance.gameObject;

        if ( skin == null )
        {
            return;
        }

        Component[] skins = skin.GetComponentsInChildren<SkinnedMeshRenderer>();
        if ( skins.Length == 0 )
        {
            GeneratedPlugin.DebugLogError( "Could not find skinned mesh renderer " + skin.name );
            return;
        }

        foreach ( Component comp in skins )
        {
            SkinnedMeshRenderer skinnedMesh = (SkinnedMeshRenderer)comp;

            // Materials from every renderer pile up in the caller's list.
            materials.AddRange( skinnedMesh.sharedMaterials );

            // Each renderer gets a fresh bone list, so the list passed in by the caller is not
            // filled.
            bones       = new List<Transform>();
            GameObject newObject = new GameObject("Merged Geometry: " + skinnedMesh.name);
            SkinnedMeshRenderer newRender = (SkinnedMeshRenderer)newObject.AddComponent(typeof(SkinnedMeshRenderer));
            newRender.updateWhenOffscreen = true;
            newRender.sharedMesh = skinnedMesh.sharedMesh;
            newRender.sharedMaterials = skinnedMesh.sharedMaterials;
            
            // Parented to this object, so the copy outlives the prefab instance that is destroyed
            // below.
            newObject.transform.parent = gameObject.transform;
            
            foreach (Transform bone in skinnedMesh.bones)
            {
                if (bone == null)
                    continue;
                foreach (Transform currBone in transforms)
                {                    
                    if (currBone.name == bone.name)
                    {
                        bones.Add(currBone);
                        break;
                    }
                }
            }

            newRender.bones = bones.ToArray();
        }
        
        // Outside play mode the instance is not destroyed here and stays in the scene.
        if ( Application.isPlaying )
        {
            Destroy( skin );
        }
    }
}
