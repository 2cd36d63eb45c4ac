/*
 * Hands out shared Unity materials for sprites and distance-field text, one per distinct
 * description, with reference counting. GetMaterial builds five template materials from shaders on
 * first use, then looks the description up in a dictionary keyed by value equality. On a miss it
 * clones the matching template, applies the description's textures and text settings, and stores
 * the clone with a count of one; on a hit it raises the count. Each GetMaterial must be paired
 * with a ReleaseMaterial for an equal description, which lowers the count and destroys the
 * material when it reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MUIMaterialManager
{
    /// <summary>
    /// Template materials built once by Initialize; GetMaterial only ever returns clones of them,
    /// so per-description textures and settings never touch the templates.
    /// </summary>
    static Material spriteMaterial;
    static Material opaqueSpriteMaterial;
    static Material graySpriteMaterial;
    static Material opaqueGraySpriteMaterial;
    static Material textMaterial;

    /// <summary>
    /// Live shared materials. Because the key type overrides Equals and GetHashCode, two separate
    /// description objects with the same fields find the same entry.
    /// </summary>
    private static Dictionary<MUISpriteMaterialDesc, MUIMaterialPtr> materials = new Dictionary<MUISpriteMaterialDesc, MUIMaterialPtr>();

    static bool initialized = false;

    public static void Initialize()
    {
        if (initialized)
        {
            return;
        }

        spriteMaterial = new Material(Shader.Find("Particles/Alpha Blended Z-enabled"));
        opaqueSpriteMaterial = new Material(Shader.Find("Particles/UI Opaque"));
        graySpriteMaterial = new Material(Shader.Find("Particles/UI Desat"));
        opaqueGraySpriteMaterial = new Material(Shader.Find("Particles/UI Opaque Desat"));
        textMaterial = new Material(Shader.Find("GUI/DALVERO DistanceField"));

        initialized = true;
    }

    public static Material GetMaterial(MUISpriteMaterialDesc matDesc)
    {
        // Re-initialize if necessary
        if (spriteMaterial == null || textMaterial == null || opaqueSpriteMaterial == null)
        {
            // Unity reports a destroyed material as equal to null, so clearing the flag makes the
            // next step rebuild the templates.
            initialized = false;
        }
        if (!initialized)
        {
            MUIMaterialManager.Initialize();
        }

        MUIMaterialPtr matPtr;
        // TryGetValue leaves matPtr null on a miss, so the single test below covers both a missing
        // entry and an entry whose material was destroyed.
        materials.TryGetValue(matDesc, out matPtr);

        Material mat;
        // A destroyed material is rebuilt, and its entry is replaced with a fresh count of one;
        // any earlier count on that entry is dropped.
        if (matPtr == null || matPtr.material == null)
        {
            // Text takes priority: a text description ignores isOpaque and isGray and always uses
            // the distance-field template.
            if (matDesc.isText)
            {
                // The distance-field settings are written into the clone, so each distinct set of
                // thresholds and outline colour gets its own material.
                mat = new Material(textMaterial);
                mat.SetTexture("_ControlTex", matDesc.ctrlTexture);
                mat.SetFloat("_AlphaMin", matDesc.distFieldAlphaMin);
                mat.SetFloat("_AlphaMax", matDesc.distFieldAlphaMax);
                mat.SetFloat("_OutlineAlphaMin", matDesc.distFieldOutlineMin);
                mat.SetFloat("_OutlineAlphaMax", matDesc.distFieldOutlineMax);
                mat.SetColor("_OutlineColor", matDesc.outlineColor);
            }
            else if (matDesc.isOpaque == true)
            {
                if (matDesc.isGray)
                {
                    mat = new Material(opaqueGraySpriteMaterial);
                }
                else
                {
                    mat = new Material(opaqueSpriteMaterial);
                }
            }
            else
            {
                if (matDesc.isGray)
                {
                    mat = new Material(graySpriteMaterial);
                }
                else
                {
                    mat = new Material(spriteMaterial);
                }
            }
            // This runs for every new material, text included. The MUIMaterialPtr constructor
            // starts refCount at one, which accounts for this first caller.
            mat.mainTexture = matDesc.mainTexture;
            materials[matDesc] = new MUIMaterialPtr(mat);
            mat.hideFlags = HideFlags.HideInInspector;
        }
        else
        {
            // A hit shares the stored material and counts one more holder.
            matPtr.refCount++;
            mat = matPtr.material;
        }

        return mat;
    }

    public static void ReleaseMaterial(MUISpriteMaterialDesc matDesc)
    {
        // Releasing a description that was never requested, or that is already fully released,
        // does nothing.
        if (materials.ContainsKey(matDesc))
        {
            MUIMaterialPtr matPtr = materials[matDesc];
            matPtr.refCount--;
            if (matPtr.refCount == 0)
            {
                // Object.Destroy is not allowed outside play mode, so releases in edit mode
                // destroy the material immediately.
                if (!Application.isPlaying)
                {
                    Object.DestroyImmediate(matPtr.material);
                }
                else
                {
                    Object.Destroy(matPtr.material);
                }
                // Once the entry is removed, the next GetMaterial with an equal description builds
                // a new material.
                materials.Remove(matDesc);
            }
        }
    }
}

/// <summary>
/// Dictionary value that pairs a shared material with the number of GetMaterial calls not yet
/// released.
/// </summary>
public class MUIMaterialPtr
{
    public Material material;
    public int refCount = 1;

    public MUIMaterialPtr(Material mat)
    {
        material = mat;
    }
}

/// <summary>
/// Key that describes a wanted material. The sprite constructors set isText to false; the text
/// constructor sets isText to true and fills the distance-field fields.
/// </summary>
public class MUISpriteMaterialDesc
{
    public Texture2D mainTexture;
    public Texture2D ctrlTexture;
    public bool isText;
    public bool isOpaque;
    public bool isGray;

    public float distFieldAlphaMin;
    public float distFieldAlphaMax;
    public float distFieldOutlineMin;
    public float distFieldOutlineMax;
    public Color color;
    public Color outlineColor;

    public MUISpriteMaterialDesc() {}

    public MUISpriteMaterialDesc(Texture2D mainTex, bool isOpaque)
    {
        this.mainTexture = mainTex;
        this.isText = false;
        this.isOpaque = isOpaque;
        this.isGray = false;
    }

    public MUISpriteMaterialDesc(Texture2D mainTex, bool isOpaque, bool isGray)
    {
        this.mainTexture = mainTex;
        this.isText = false;
        this.isOpaque = isOpaque;
        this.isGray = isGray;
    }

    public MUISpriteMaterialDesc(Texture2D mainTexture, Texture2D ctrlTexture, float alphaMin, float alphaMax,
       float outlineMin, float outlineMax, Color color, Color outlineColor)
   {
       this.mainTexture = mainTexture;
       this.ctrlTexture = ctrlTexture;
       this.distFieldAlphaMin = alphaMin;
       this.distFieldAlphaMax = alphaMax;
       this.distFieldOutlineMin = outlineMin;
       this.distFieldOutlineMax = outlineMax;
       this.color = color;
       this.outlineColor = outlineColor;
       this.isText = true;
   }

    /// <summary>
    /// Value equality over the fields, with textures compared as Unity object references. This is
    /// what lets the dictionary treat separately built descriptions as one.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        MUISpriteMaterialDesc desc = obj as MUISpriteMaterialDesc;
        if(desc == null)
        {
            return false;
        }

        if(mainTexture == desc.mainTexture && ctrlTexture == desc.ctrlTexture
          && distFieldAlphaMin == desc.distFieldAlphaMin
          && distFieldAlphaMax == desc.distFieldAlphaMax
          && distFieldOutlineMin == desc.distFieldOutlineMin
          && distFieldOutlineMax == desc.distFieldOutlineMax
          && isText == desc.isText && isOpaque == desc.isOpaque
          && isGray == desc.isGray
          && color == desc.color && outlineColor == desc.outlineColor)
        {
            return true;
        }
        return false;
    }

    public bool Equals(MUISpriteMaterialDesc desc)
       {
           if(desc == null)
           {
               return false;
           }

           if(mainTexture == desc.mainTexture && ctrlTexture == desc.ctrlTexture
           && distFieldAlphaMin == desc.distFieldAlphaMin
           && distFieldAlphaMax == desc.distFieldAlphaMax
           && distFieldOutlineMin == desc.distFieldOutlineMin
           && distFieldOutlineMax == desc.distFieldOutlineMax
           && isText == desc.isText && isOpaque == desc.isOpaque
           && isGray == desc.isGray
           && color == desc.color && outlineColor == desc.outlineColor)
           {
              return true;
           }
           return false;
       }

       public override int GetHashCode()
       {

           // Hash of all the major items
           // Do a shallow hash on texture - enough to differentiate between textures
           int texHash = mainTexture != null ? mainTexture.GetHashCode() : 0;

           int ctrlHash = ctrlTexture != null ? ctrlTexture.GetHashCode() : 0;

           // XOR of the component hashes. Fields that compare equal hash equally, so equal
           // descriptions always land in the same bucket.
           return texHash ^ ctrlHash
               ^ distFieldAlphaMin.GetHashCode()
               ^ distFieldAlphaMax.GetHashCode()
               ^ distFieldOutlineMin.GetHashCode()
               ^ distFieldOutlineMax.GetHashCode()
               ^ isText.GetHashCode()
               ^ isOpaque.GetHashCode()
               ^ color.GetHashCode()
               ^ outlineColor.GetHashCode() ;
       }
}
