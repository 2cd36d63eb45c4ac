/*
 * Lets an object on terrain share the terrain's lightmap, by one of two paths. Start points a
 * material matrix, _TextureTfrm, at terrain-normalised coordinates and copies the terrain's
 * lightmap index with an identity scale and offset. GetTerrainLightmappedMesh instead returns a
 * copy of the mesh whose uv2 is derived from three downward raycasts onto a terrain collider. The
 * raycasts measure how lightmap coordinates change per world unit in x and z. The originalMesh
 * field lets repeated calls keep starting from the same source mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class UseTerrainLightmap : MonoBehaviour {

	public LayerMask terrainLayer;

	[SerializeField]
	private Mesh originalMesh;

	private bool useRuntimeLightmapping = true;

	public void Start()
	{
		// do work for non-dynamic introduction of object
		if (!useRuntimeLightmapping)
		{
			return;
		}

		// Start uses only Terrain.activeTerrain, while the mesh path uses whatever Terrain the
		// raycasts hit on terrainLayer.
		Terrain activeTerrain = Terrain.activeTerrain;
		if (activeTerrain == null)
		{
			GeneratedPlugin.DebugLogError("Cannot find active terrain.");
			return;
		}

		// calculate scalemap into UV space
		float invScaleX = 1f / activeTerrain.terrainData.size.x;
		float invScaleZ = 1f / activeTerrain.terrainData.size.z;
		// Dividing x and z by the terrain size maps terrain-local positions to the 0 to 1 range.
		// For example, (size.x / 2, y, size.z / 2) becomes (0.5, y, 0.5), and y passes through
		// unscaled.
		Matrix4x4 scaleTerrainToUV = Matrix4x4.Scale(new Vector3(invScaleX, 1.0f, invScaleZ));

		// calculate object matrix into UV space
		Matrix4x4 textureTransform = scaleTerrainToUV * activeTerrain.transform.worldToLocalMatrix * transform.localToWorldMatrix;

		// set up new texture matrix
		MeshRenderer r = gameObject.GetComponent<MeshRenderer>();
		// Renderer.material gives this renderer its own material instance, so the matrix set below
		// doesn't change other objects that use the same material.
		Material m = r.material;
		if (m == null)
		{
			GeneratedPlugin.DebugLogError("Cannot find material in MeshRenderer");
			return;
		}
		m.SetMatrix("_TextureTfrm", textureTransform);

		// set lightmap
		r.lightmapIndex = activeTerrain.lightmapIndex;
		// Scale 1 with offset 0 leaves the lightmap coordinates unchanged, so the mapping comes
		// from the material matrix set above.
		r.lightmapScaleOffset = new Vector4(1, 1, 0, 0);
	}


    /// <summary>
    /// Returns null with lightmapIndex -1 when there is no mesh or when any raycast fails to land
    /// on a Terrain. Otherwise it returns a new mesh that the caller owns, along with the hit
    /// terrain's lightmap index.
    /// </summary>
    public Mesh GetTerrainLightmappedMesh(out int lightmapIndex) {

        // get mesh
        MeshFilter filter = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = null;

        // use shared mesh so object isn't altered
        // save to original mesh if not set
        if (filter.sharedMesh != null)
        {
            mesh = filter.sharedMesh;
        }

        // The first mesh seen is stored and used on later calls, even if the filter's shared mesh
        // has since been replaced or cleared.
        if (originalMesh == null)
        {
            originalMesh = mesh;
        }
        else
        {
            mesh = originalMesh;
        }


        if (mesh != null)
        {
            // Instantiate makes a copy, so writing uv2 below leaves the shared source mesh
            // untouched.
            mesh = Instantiate(mesh);

            // get 3 key points to derive decals vector space: top-left, top-right, bottom-left
            // z-height of 1000 is arbitrary
            Vector3 raycastTopLeft = transform.TransformPoint(mesh.bounds.min) + Vector3.up * 1000;
            // Each raycast starts 1000 units above the world position of the mesh bounds' minimum
            // corner and casts down up to 10000 units against terrainLayer only.
            Vector2 topLeftLightmapUV = Vector2.zero;
            bool notLightmapped = false;
            Terrain terrain = null;

            // raycast 1 from the top left of the mesh
            RaycastHit rayHit;
            // A miss and a hit on a non-Terrain collider are treated alike, since neither yields
            // usable terrain lightmap coordinates.
            if (Physics.Raycast(raycastTopLeft, -Vector3.up, out rayHit, 10000, terrainLayer))
            {
                terrain = rayHit.transform.GetComponent<Terrain>();
                if (terrain != null)
                {
                    topLeftLightmapUV = rayHit.lightmapCoord;
                }
                else
                {
                    notLightmapped = true;
                }
            }
            else
            {
                notLightmapped = true;
            }

            // raycast 2 from the top right of the mesh
            Vector3 raycastTopRight = raycastTopLeft + new Vector3(1.0f, 0, 0);
            // The second and third probes are offset one world unit in +x and +z, along the world
            // axes and not the object's axes. This gives lightmap coordinate changes per world
            // unit.
            Vector2 topRightLightmapUV = Vector2.zero;
            if (Physics.Raycast(raycastTopRight, -Vector3.up, out rayHit, 10000, terrainLayer))
            {
                terrain = rayHit.transform.GetComponent<Terrain>();
                if (terrain != null)
                {
                    topRightLightmapUV = rayHit.lightmapCoord;
                }
                else
                {
                    notLightmapped = true;
                }
            }
            else
            {
                notLightmapped = true;
            }

            // raycast 3 from the bottom left of the mesh
            Vector3 raycastBottomLeft = raycastTopLeft + new Vector3(0, 0, 1f);
            Vector2 bottomLeftLightmapUV = Vector2.zero;
            if (Physics.Raycast(raycastBottomLeft, -Vector3.up, out rayHit, 10000, terrainLayer))
            {
                terrain = rayHit.transform.GetComponent<Terrain>();
                if (terrain != null)
                {
                    bottomLeftLightmapUV = rayHit.lightmapCoord;
                }
                else
                {
                    notLightmapped = true;
                }
            }
            else
            {
                notLightmapped = true;
            }

            // The copy is destroyed before returning so a failed call leaves no orphaned mesh
            // behind.
            if (notLightmapped)
            {
                GeneratedPlugin.DebugLogWarning("Wasn't able to generate UVs using underlying terrain for object " + name + ". Check if object is on terrain and if layer flags are set properly.");

                DestroyImmediate(mesh);
                lightmapIndex = -1;
                return null;
            }

            // calculate vector space for decals
            float dx = topRightLightmapUV.x - topLeftLightmapUV.x;
            float dy = bottomLeftLightmapUV.y - topLeftLightmapUV.y;


            // build uvs for decal
            Vector3[] vertices = mesh.vertices;
            Vector2[] uvs = new Vector2[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                // Only the world x and z offsets from the first probe are used, so a vertex's
                // height does not affect its lightmap coordinate. For example, with dx = 0.001 and
                // a top-left u of 0.2, a vertex 5 units along +x gets u = 0.205.
                Vector3 vertexRay = transform.TransformPoint(vertices[i]) - raycastTopLeft;
                uvs[i] = topLeftLightmapUV + new Vector2(vertexRay.x * dx, vertexRay.z * dy);
            }

            // set & return
            mesh.uv2 = uvs;
            // terrain holds the Terrain from the last successful raycast, which is non-null on
            // this path because any failure returned above.
            lightmapIndex = terrain.lightmapIndex;
            return mesh;
        }

        // Reached when neither the MeshFilter nor originalMesh supplied a mesh.
        lightmapIndex = -1;
        return null;
    }

}
