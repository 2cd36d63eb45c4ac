// Stand-in for the Unity engine's rendering types: they hold their values and draw nothing
// (the renderer is not rebuilt).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum CubemapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum LightType { Spot, Directional, Point, Area }
	public enum LightShadows { None, Hard, Soft }
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
	public enum LightmapsMode { Single, Dual, Directional }

	public class Shader : Object
	{
		public int maximumLOD;
		public static int globalMaximumLOD;
		public bool isSupported { get { return true; } }
		/// <summary>
		/// Every name yields a new Shader whose isSupported is true. Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		/// <summary>
		/// This uses string.GetHashCode, so two names can share an id. Unity hands out a distinct
		/// id for each name.
		/// </summary>
		public static int PropertyToID(string name) { return name.GetHashCode(); }
		public static void SetGlobalColor(string name, Color color) { }
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalTexture(string name, Texture tex) { }
		public static void SetGlobalVector(string name, Vector4 vec) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;
		public string[] shaderKeywords = new string[0];
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); renderQueue = source.renderQueue; }
		/// <summary>
		/// The contents string is ignored, and the material has no shader.
		/// </summary>
		public Material(string contents) { }
		public Material() { }

		T Get<T>(string n, T fallback) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : fallback; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public int passCount { get { return 1; } }
		public void SetColor(string n, Color c) { props[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetInt(string n, int i) { props[n] = (float)i; }
		public int GetInt(string n) { return (int)Get(n, 0f); }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTextureOffset(string n, Vector2 o) { props[n + "_ST_offset"] = o; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_offset", Vector2.zero); }
		public void SetTextureScale(string n, Vector2 s) { props[n + "_ST_scale"] = s; }
		public Vector2 GetTextureScale(string n) { return Get(n + "_ST_scale", Vector2.one); }
		public void SetMatrix(string n, Matrix4x4 m) { props[n] = m; }
		/// <summary>
		/// This returns true for every name. Unity returns false when the material's shader lacks
		/// the property.
		/// </summary>
		public bool HasProperty(string n) { return true; }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var p in m.props) props[p.Key] = p.Value; }
		/// <summary>
		/// EnableKeyword and DisableKeyword leave shaderKeywords unchanged, unlike Unity.
		/// </summary>
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
		public float mipMapBias;
		public static int masterTextureLimit;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format;
		public bool mipmap;
		/// <summary>
		/// This is 1 even when the texture was created with mipmaps.
		/// </summary>
		public int mipmapCount { get { return 1; } }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; this.mipmap = mipmap; pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
		public Texture2D() : this(2, 2) { }
		Color[] Pixels { get { if (pixels == null || pixels.Length != width * height) pixels = new Color[width * height]; return pixels; } }
		/// <summary>
		/// Coordinates outside the texture are always clamped. Unity repeats them when wrapMode is
		/// Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
		/// <summary>
		/// This samples the nearest pixel without any blending.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public Color[] GetPixels(int mip) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int w, int h) { var r = new Color[w * h]; for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j); return r; }
		public void SetPixels(Color[] c) { Array.Copy(c, Pixels, Math.Min(c.Length, Pixels.Length)); }
		public void SetPixels(Color[] c, int mip) { SetPixels(c); }
		public void SetPixels(int x, int y, int w, int h, Color[] c) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, c[j * w + i]); }
		public Color32[] GetPixels32() { return Pixels.Select(c => (Color32)c).ToArray(); }
		public void SetPixels32(Color32[] c) { SetPixels(c.Select(p => (Color)p).ToArray()); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		public bool Resize(int w, int h, TextureFormat f, bool mip) { format = f; return Resize(w, h); }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		/// <summary>
		/// The result is always an empty array, not PNG data.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		/// <summary>
		/// The bytes are not decoded, so size and pixels stay as they were. The result is true for
		/// any non-null array.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null; }
		public void Compress(bool highQuality) { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;
		public bool isPowerOfTwo, useMipMap, isCubemap;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) { return new RenderTexture(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Cubemap : Texture
	{
		public TextureFormat format;
		public int mipmapCount;
		public Cubemap(int size, TextureFormat format, bool mipmap) { width = height = size; this.format = format; mipmapCount = mipmap ? (int)Math.Log2(Math.Max(1, size)) + 1 : 1; }
		public void SetPixel(CubemapFace face, int x, int y, Color color) { }
		public Color GetPixel(CubemapFace face, int x, int y) { return Color.black; }
		public void SetPixels(Color[] colors, CubemapFace face) { }
		public void SetPixels(Color[] colors, CubemapFace face, int miplevel) { }
		public Color[] GetPixels(CubemapFace face) { return new Color[width * height]; }
		public Color[] GetPixels(CubemapFace face, int miplevel) { int s = Math.Max(1, width >> miplevel); return new Color[s * s]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int subMeshCount = 1;
		public int vertexCount { get { return vertices.Length; } }
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		readonly Dictionary<int, int[]> subMeshes = new Dictionary<int, int[]>();
		public void Clear() { Clear(true); }
		/// <summary>
		/// tangents, colors32, boneWeights and bindposes survive Clear here. Unity's Clear removes
		/// all vertex data.
		/// </summary>
		public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; subMeshes.Clear(); }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		/// <summary>
		/// Every normal becomes Vector3.up, whatever the triangles are.
		/// </summary>
		public void RecalculateNormals() { normals = vertices.Select(v => Vector3.up).ToArray(); }
		public void Optimize() { }
		public void MarkDynamic() { }
		public void SetTriangles(int[] tris, int submesh) { subMeshes[submesh] = tris; if (submesh == 0) triangles = tris; }
		public int[] GetTriangles(int submesh) { int[] t; return subMeshes.TryGetValue(submesh, out t) ? t : triangles; }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetTriangles(indices, submesh); }
		public int[] GetIndices(int submesh) { return GetTriangles(submesh); }
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		/// <summary>
		/// mergeSubMeshes and subMeshIndex are ignored, and only vertices, uv and triangles are
		/// combined. Normals, colours and sub-meshes are dropped.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices = true)
		{
			var verts = new List<Vector3>(); var tris = new List<int>(); var uvs = new List<Vector2>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int offset = verts.Count;
				verts.AddRange(c.mesh.vertices.Select(v => useMatrices ? c.transform.MultiplyPoint3x4(v) : v));
				uvs.AddRange(c.mesh.uv);
				tris.AddRange(c.mesh.triangles.Select(t => t + offset));
			}
			vertices = verts.ToArray(); triangles = tris.ToArray(); uv = uvs.ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// This hands back the shared mesh itself. Unity gives each filter its own copy of the mesh
		/// on first access.
		/// </summary>
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		internal bool enabledField = true;
		Material[] shared = new Material[0];
		public bool enabled { get { return enabledField; } set { enabledField = value; } }
		public bool castShadows = true, receiveShadows = true, useLightProbes;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
		public Vector4 lightmapTilingOffset { get { return lightmapScaleOffset; } set { lightmapScaleOffset = value; } }
		public int sortingOrder, sortingLayerID;
		public string sortingLayerName = "Default";
		/// <summary>
		/// This is only the enabled flag and the object's active state. Unity reports whether any
		/// camera renders the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Transform probeAnchor;
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
		// An instance of its own, as the engine makes on first access.
		public Material material
		{
			get { if (sharedMaterial != null && !sharedMaterial.name.EndsWith(" (Instance)")) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { for (int i = 0; i < shared.Length; i++) if (shared[i] != null && !shared[i].name.EndsWith(" (Instance)")) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" }; return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
		/// <summary>
		/// The local bounds are moved and scaled but not rotated, so a rotated object gets a box
		/// that differs from Unity's world-space bounds.
		/// </summary>
		public virtual Bounds bounds { get { MeshFilter f = GetComponent<MeshFilter>(); Bounds b = f != null ? f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds() : new Bounds(); return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale)); } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public bool updateWhenOffscreen;
		public Bounds localBounds;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public bool useWorldSpace = true;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f, startWidth = 1f, endWidth = 1f;
		public bool autodestruct;
	}

	public class Projector : Behaviour
	{
		public Material material;
		public float nearClipPlane = 0.1f, farClipPlane = 100f, fieldOfView = 60f, aspectRatio = 1f, orthographicSize = 10f;
		public bool orthographic;
		public int ignoreLayers;
	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f;
		public LightShadows shadows;
		public int cullingMask = -1;
		public Texture cookie;
	}

	public class Flare : Object { }

	public class LensFlare : Behaviour
	{
		public Flare flare;
		public float brightness = 1f;
		public Color color = Color.white;
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public class LightmapData
	{
		public Texture2D lightmapFar, lightmapNear;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f;
		public static Color ambientLight = Color.black;
		public static Material skybox;
		public static float haloStrength = 0.5f, flareStrength = 1f;
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int pixelLightCount = 1, vSyncCount, antiAliasing, masterTextureLimit, maxQueuedFrames = 2;
		public static float shadowDistance = 40f, lodBias = 1f;
		public static AnisotropicFiltering anisotropicFiltering;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
		public static void IncreaseLevel() { SetQualityLevel(level + 1); }
		public static void DecreaseLevel() { SetQualityLevel(level - 1); }
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
	}

	public static class GL
	{
		public const int TRIANGLES = 4, QUADS = 7, LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void LoadIdentity() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Vertex(Vector3 v) { }
		public static void TexCoord2(float x, float y) { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}

	public class Font : Object
	{
		public Material material;
		public bool dynamic;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float characterSize = 1f, lineSpacing = 1f, offsetZ, tabSize = 4f;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Color color = Color.white;
		public bool richText = true;
	}

	public class TerrainData : Object
	{
		public Vector3 size = new Vector3(1000, 600, 1000);
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
		public int lightmapIndex = -1;
		public static Terrain activeTerrain { get { return FindObjectOfType<Terrain>(); } }
	}
}
