/*
 * Builds a tube mesh around a polyline and draws it through a MeshFilter and MeshRenderer that
 * Awake adds. The setters only store values and raise the needsRebuild or materialsNeedUpdate
 * flag. LateUpdate then rebuilds or reassigns at most once per frame, whatever number of setters
 * ran. BuildMesh places a ring of radialSegments + 1 vertices at each point and stitches each pair
 * of neighbouring rings with two triangles per segment. Radius, colour and the along-tube UV
 * coordinate are interpolated by distance travelled along the line.
 */
using System;
using UnityEngine;

// Generate a tube along a set of points.

[AddComponentMenu("FX/TubeRenderer")]
public class TubeRenderer : MonoBehaviour {


    /// <summary>
    /// When set, u runs along the tube and v around it. When clear, the two are swapped.
    /// </summary>
    public bool flipUV;

    private MeshRenderer mr;
    private MeshFilter mf;
    [SerializeField]
    private Material[] materials = new Material[1];

    [SerializeField]
    private Vector3[] positions = new Vector3[2];
    [SerializeField]
    private int radialSegments = 3;
    [SerializeField]
    private float startRadius = 1f;
    [SerializeField]
    private float endRadius = 1f;
    [SerializeField]
    private Color startColor = Color.white;
    [SerializeField]
    private Color endColor = Color.white;

    public bool useWorldSpace = true;
    /// <summary>
    /// Starts equal to useWorldSpace's default, so only a later change to useWorldSpace triggers a
    /// rebuild from this comparison.
    /// </summary>
    private bool lastUseWorldSpace = true;

    /// <summary>
    /// Starts true so the first LateUpdate builds a mesh from the serialized values.
    /// </summary>
    private bool needsRebuild = true;
    private bool materialsNeedUpdate = true;

    // Intermediate buffers, to save us the garbage collector calls. These get resized when necessary.
    private Vector3[] radialPoints = new Vector3[0];
    private Vector3[] meshVertices = new Vector3[0];
    private Vector2[] uvs = new Vector2[0];
    private Color[] colors = new Color[0];
    private int[] tris = new int[0];

    /// <summary>
    /// The getter also sets materialsNeedUpdate, because the caller may change the returned
    /// material. The renderer gets the array again on the next LateUpdate.
    /// </summary>
    public Material material {
        get {
            if (materials == null || materials.Length == 0) {
                materials = new Material[1];
            }
            // An empty first slot is filled with a new material using the "Diffuse" shader, so the
            // getter never returns null from that slot.
            materials[0] = materials[0] ?? new Material(Shader.Find("Diffuse"));
            materialsNeedUpdate = true;
            return materials[0];
        }
        set {
            if (materials == null || materials.Length == 0) {
                materials = new Material[1];
            }

            materialsNeedUpdate = true;
            materials[0] = value;
        }
    }

    /// <summary>
    /// Handing out the array flags an update, since the caller can edit its elements in place.
    /// </summary>
    public Material[] Materials {
        get { materialsNeedUpdate = true; return materials; }
        set { materialsNeedUpdate = true; materials = value; }
    }

    public void SetRadius(float start, float end) {
        startRadius = start;
        endRadius = end;
        needsRebuild = true;
    }

    public void SetColors(Color start, Color end) {
        startColor = start;
        endColor = end;
        needsRebuild = true;
    }

    /// <summary>
    /// Scales the alpha stored at the last build, not the mesh's current alpha, so repeated calls
    /// don't compound. For example, a stored alpha of 0.8 with a = 0.5 gives 0.4 every time. The
    /// change goes straight into the mesh and is overwritten by the next rebuild.
    /// </summary>
    public void ScaleAlpha(float a)
    {
        if (mf != null && colors != null)
        {
            // This local copy hides the field; inside the loop, this.colors is the stored base and
            // colors is the copy being written back.
            Color[] colors = mf.mesh.colors;
            for (int i = 0; i < this.colors.Length && i < colors.Length; i ++)
            {
                colors[i].a = this.colors[i].a * a;
                GeneratedPlugin.DebugLog("setting color " + i + " alpha to " + colors[i].a);
            }
            mf.mesh.colors = colors;
        }
    }

    /// <summary>
    /// Keeps the first min(old, count) points and leaves any new ones at Vector3.zero. A negative
    /// count makes the array allocation throw.
    /// </summary>
    public void SetVertexCount(int count) {
        Vector3[] newPositions = new Vector3[count];
        int assign = Mathf.Min(this.positions.Length, count);
        Array.Copy(this.positions, newPositions, assign);
        this.positions = newPositions;
        needsRebuild = true;
    }

    public void SetRadialSegmentCount(int count) {
        this.radialSegments = count;
        needsRebuild = true;
    }

    public void SetPosition(int index, Vector3 position) {
        this.positions[index] = position;
        needsRebuild = true;
    }

    /// <summary>
    /// Both components are added here rather than looked up, so the script's GameObject should not
    /// already carry a MeshFilter or MeshRenderer.
    /// </summary>
    void Awake() {
        mf = gameObject.AddComponent<MeshFilter>();
        mr = gameObject.AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// Runs in LateUpdate, so positions set during the frame's Update calls are already in place
    /// when the mesh is built.
    /// </summary>
    void LateUpdate() {

        if (useWorldSpace != lastUseWorldSpace) {
            lastUseWorldSpace = useWorldSpace;
            needsRebuild = true;
        }

        if (needsRebuild) {
            BuildMesh();
            needsRebuild = false;
        }

        if (materialsNeedUpdate) {
            mr.materials = this.materials;
            materialsNeedUpdate = false;
        }
    }

    // Resize the intermediate buffers if they don't fit our data.
    void ResizeBuffers() {
        // radialPoints only ever grows, because BuildMesh reads just its first radialSegments + 1
        // entries.
        if (radialSegments + 1 > radialPoints.Length) {
            radialPoints = new Vector3[radialSegments + 1];
        }

        // For example, 3 points with 3 radial segments give 3 × 4 = 12 vertices and 2 × 3 = 6
        // quads, which is 36 triangle indices.
        int vertexCount = positions.Length * (radialSegments + 1);
        int triangleCount = (positions.Length - 1) * (radialSegments);
        if (meshVertices.Length != vertexCount) {
            meshVertices = new Vector3[vertexCount];
            uvs = new Vector2[vertexCount];
            colors = new Color[vertexCount];
        }
        // The vertex and index arrays are reallocated whenever their length differs, not only when
        // they grow. This is because the whole array is handed to the mesh and must match the mesh
        // exactly.
        if (tris.Length != triangleCount * 6) {
            tris = new int[triangleCount * 6];
        }
    }

    void BuildMesh() {
        // With fewer than two points there is no segment to build, so the previous mesh is kept
        // unchanged.
        if (positions == null || positions.Length < 2) {
            return;
        }
        ResizeBuffers();

        // The ring repeats its first point at index radialSegments. With 3 segments the angles are
        // 0, 120, 240 and 360 degrees, so the seam can carry both u = 0 and u = 1.
        float radialStep = 2 * Mathf.PI / radialSegments;
        int radialSize = radialSegments + 1;
        for (int i = 0; i < radialSize; i++) {
            radialPoints[i] = new Vector3(Mathf.Cos(radialStep * i), Mathf.Sin(radialStep * i), 0);
        }

        Quaternion q = Quaternion.identity;

        float totalLength = 0f;
        // The total length is measured first so each ring's fraction along the tube can be
        // computed in a single pass.
        for (int i = 0; i < positions.Length - 1; i++) {
            totalLength += (positions[i + 1] - positions[i]).magnitude;
        }

        float currentLength = 0f;
        for (int i = 0; i < positions.Length; i++) {

            // Each ring faces the segment toward the next point. The last point has no next point,
            // so it keeps the previous segment's rotation.
            if (i < positions.Length - 1) {
                q = Quaternion.FromToRotation(Vector3.forward, positions[i + 1] - positions[i]);
            }

            float lerp = 0f;
            if (i > 0) {
                currentLength += (positions[i] - positions[i - 1]).magnitude;
                // If every point coincides, the total length is 0, so the fraction stays at 0
                // instead of dividing by zero.
                lerp = totalLength > 0f ? currentLength / totalLength : 0f;
            }

            float radius = Mathf.Lerp(startRadius, endRadius, lerp);
            Color col = Color.Lerp(startColor, endColor, lerp);

            for (int j = 0; j < radialSize; ++j) {
                int index = i * radialSize + j;
                // The unit circle in the XY plane is rotated so its normal follows the segment
                // direction, then scaled by the interpolated radius.
                meshVertices[index] = positions[i] + q * radialPoints[j] * radius;
                // (float)j / radialSegments runs from 0 to 1 around the ring, and lerp runs from 0
                // to 1 along the tube.
                uvs[index] = flipUV ? new Vector2(lerp, (float)j / radialSegments) : new Vector2((float)j / radialSegments, lerp);
                colors[index] = col;
            }

            if (i > 0) {
                // Quads join ring i - 1 to ring i. For example, with radialSize 4, ring 1 at j = 0
                // gives triangles (0, 1, 4) and (1, 5, 4).
                int baseIndex = (i - 1) * radialSize;
                int nextIndex = baseIndex + radialSize;

                for (int j = 0; j < radialSegments; ++j) {
                    int index = j + 1;
                    int triIndex = ((i - 1) * radialSegments + j) * 6;
                    tris[triIndex] = baseIndex + j;
                    tris[triIndex + 1] = baseIndex + index;
                    tris[triIndex + 2] = nextIndex + j;
                    tris[triIndex + 3] = baseIndex + index;
                    tris[triIndex + 4] = nextIndex + index;
                    tris[triIndex + 5] = nextIndex + j;
                }
            }
        }

        // In world-space mode the vertices were built at world positions, so they are converted to
        // local space here for the MeshFilter.
        if (useWorldSpace) {
            for (int i = 0; i < meshVertices.Length; ++i) {
                meshVertices[i] = transform.InverseTransformPoint(meshVertices[i]);
            }
        }

        // The existing mesh is reused to avoid allocating a new one on every rebuild. Clear
        // removes the old triangles first, so new vertex data is never checked against indices
        // from the previous shape.
        Mesh m = mf.sharedMesh;
        if (m == null) {
            m = new Mesh();
        } else {
            m.Clear();
        }
        m.vertices = meshVertices;
        m.triangles = tris;
        // Normals are calculated after the triangles are assigned, because they are derived from
        // them.
        m.RecalculateNormals();
        m.uv = uvs;
        m.colors = colors;
        mf.mesh = m;
    }
}
