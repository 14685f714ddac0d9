// Stands in for the Unity engine: assets (TextAsset, Texture, Texture2D, Font, Material, Shader, Mesh, AudioClip, ...),
// blank placeholders that keep what is set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public partial class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];
		string m_text = "";
		public TextAsset() { }
		public TextAsset(string text) { m_text = text ?? ""; m_bytes = Encoding.UTF8.GetBytes(m_text); }
		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
			m_text = WWW.DecodeText(bytes);
		}
		public string text { get { return m_text; } }
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return m_text; }
	}

	public partial class Texture : Object
	{
		internal int m_width = 2, m_height = 2;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(1f / Math.Max(1, m_width), 1f / Math.Max(1, m_height)); } }
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	public sealed partial class Texture2D : Texture
	{
		Color[] m_pixels;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public int mipmapCount { get { return 1; } }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			m_width = width; m_height = height; this.format = format;
		}
		internal Texture2D() { }

		Color[] Pixels { get { if (m_pixels == null || m_pixels.Length != m_width * m_height) m_pixels = new Color[Math.Max(0, m_width * m_height)]; return m_pixels; } }
		public void SetPixels(Color[] colors) { SetPixels(colors, 0); }
		public void SetPixels(Color[] colors, int miplevel)
		{
			Color[] p = Pixels;
			Array.Copy(colors, p, Math.Min(colors.Length, p.Length));
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			Color[] p = Pixels;
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
				{
					int px = x + i, py = y + j, k = j * blockWidth + i;
					if (px >= 0 && py >= 0 && px < m_width && py < m_height && k < colors.Length) p[py * m_width + px] = colors[k];
				}
		}
		public void SetPixels32(Color32[] colors)
		{
			Color[] p = Pixels;
			for (int i = 0; i < Math.Min(colors.Length, p.Length); i++) p[i] = colors[i];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) Pixels[y * m_width + x] = color; }
		public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < m_width && y < m_height ? Pixels[y * m_width + x] : Color.clear; }
		/// <summary>
		/// Takes the nearest pixel with no blending or wrapping, where Unity blends four texels; u
		/// or v at 1 or beyond gives clear.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_width), (int)(v * m_height)); }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32()
		{
			Color[] p = Pixels; Color32[] r = new Color32[p.Length];
			for (int i = 0; i < p.Length; i++) r[i] = p[i];
			return r;
		}
		/// <summary>
		/// Does nothing, where Unity uploads the pixels to the GPU; here the pixel array is all
		/// there is.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { m_width = width; m_height = height; m_pixels = null; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		public void Compress(bool highQuality) { }
		/// <summary>
		/// Copies nothing, unlike Unity, which reads the active render target into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		// Reads the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			// When the size can't be read, the texture becomes 8 by 8 and blank; Unity also goes
			// to 8 by 8 but fills it with an error image.
			if (!ImageSize(data, out w, out h)) { m_width = 8; m_height = 8; m_pixels = null; return false; }
			m_width = w; m_height = h; m_pixels = null;
			return true;
		}
		/// <summary>
		/// The same fixed bytes for every texture, also from the JPG calls, where Unity encodes the
		/// texture's own pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return s_blankPng; }
		public byte[] EncodeToJPG() { return s_blankPng; }
		public byte[] EncodeToJPG(int quality) { return s_blankPng; }
		/// <summary>
		/// A new blank 4 by 4 texture on every read, with clear pixels rather than Unity's one
		/// shared white or black texture.
		/// </summary>
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
		public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }

		static readonly byte[] s_blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					int len = (d[i + 2] << 8) | d[i + 3];
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool isPowerOfTwo { get; set; }
		public bool useMipMap { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public void DiscardContents() { }
		/// <summary>
		/// Each call makes a new texture, where Unity reuses released temporaries from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depth) { return new RenderTexture(width, height, depth); }
		public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format) { return new RenderTexture(width, height, depth, format); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public partial struct CharacterInfo
	{
		public int index;
		public Rect uv;
		public Rect vert;
		public float width;
		public int size;
		public FontStyle style;
		public bool flipped;
		public int advance { get { return (int)width; } set { width = value; } }
	}

	public sealed partial class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		Material m_material;
		// a dynamic font has its own material with the glyph texture
		public Material material
		{
			get { if (m_material == null) { m_material = new Material(new Shader("Font")); m_material.mainTexture = new Texture2D(256, 256); } return m_material; }
			set { m_material = value; }
		}
		public string[] fontNames { get; set; }
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
		public bool dynamic { get { return true; } }
		public int ascent { get { return 16; } }
		public int lineHeight { get { return 20; } }
		public int fontSize { get { return 16; } }
		public static event Action<Font> textureRebuilt;
		/// <summary>
		/// Always true, where Unity checks the font's characters.
		/// </summary>
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 16, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
		/// <summary>
		/// Always succeeds with made-up metrics: size 0 becomes 16, so 'A' is 8 wide and other
		/// glyphs 16, with an empty uv; Unity gives false for a character not yet in the texture.
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			int s = size <= 0 ? 16 : size;
			info = new CharacterInfo { index = ch, size = s, style = style, width = ch < 128 ? s / 2 : s, vert = new Rect(0, 0, ch < 128 ? s / 2 : s, -s), uv = new Rect(0, 0, 0, 0) };
			return true;
		}
		internal static void Rebuilt(Font f) { Action<Font> h = textureRebuilt; if (h != null) h(f); }
	}

	public sealed partial class Shader : Object
	{
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		public Shader() { }
		internal Shader(string name) { this.name = name; }
		public bool isSupported { get { return true; } }
		public int maximumLOD { get; set; } = -1;
		public int renderQueue { get { return 2000; } }
		public static int globalMaximumLOD { get; set; } = -1;
		/// <summary>
		/// Gives a new shader for any name, where Unity gives null for a name it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader(name); }
		public static int PropertyToID(string name) { lock (s_ids) { int id; if (!s_ids.TryGetValue(name, out id)) { id = s_ids.Count + 1; s_ids[name] = id; } return id; } }
		public static void WarmupAllShaders() { }
		public static void SetGlobalColor(string propertyName, Color color) { }
		public static void SetGlobalFloat(string propertyName, float value) { }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { }
		public static void SetGlobalTexture(string propertyName, Texture tex) { }
		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { }
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
	}

	public partial class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { if (source != null) { shader = source.shader; name = source.name; foreach (KeyValuePair<string, object> kv in source.m_props) m_props[kv.Key] = kv.Value; renderQueue = source.renderQueue; } }
		public Material(string contents) { shader = new Shader("Custom"); }
		internal Material() { shader = new Shader("Diffuse"); }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get; set; } = new string[0];
		public int passCount { get { return 1; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		/// <summary>
		/// Ids map to keys such as "#3" that never meet the name keys, so
		/// SetColor(Shader.PropertyToID("_Color"), c) is not seen by color, unlike Unity.
		/// </summary>
		static string N(int id) { return "#" + id; }
		T Get<T>(string n, T def) { object v; return m_props.TryGetValue(n, out v) && v is T ? (T)v : def; }
		/// <summary>
		/// Always true, where Unity asks the shader.
		/// </summary>
		public bool HasProperty(string n) { return true; }
		public bool HasProperty(int id) { return true; }
		public void SetColor(string n, Color c) { m_props[n] = c; }
		public void SetColor(int id, Color c) { m_props[N(id)] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public Color GetColor(int id) { return Get(N(id), Color.white); }
		public void SetFloat(string n, float v) { m_props[n] = v; }
		public void SetFloat(int id, float v) { m_props[N(id)] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public float GetFloat(int id) { return Get(N(id), 0f); }
		public void SetInt(string n, int v) { m_props[n] = (float)v; }
		public int GetInt(string n) { return (int)Get(n, 0f); }
		public void SetVector(string n, Vector4 v) { m_props[n] = v; }
		public void SetVector(int id, Vector4 v) { m_props[N(id)] = v; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public void SetTexture(string n, Texture t) { m_props[n] = t; }
		public void SetTexture(int id, Texture t) { m_props[N(id)] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public Texture GetTexture(int id) { return Get<Texture>(N(id), null); }
		public void SetTextureOffset(string n, Vector2 o) { m_props[n + "_ST_o"] = o; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_o", Vector2.zero); }
		public void SetTextureScale(string n, Vector2 s) { m_props[n + "_ST_s"] = s; }
		public Vector2 GetTextureScale(string n) { return Get(n + "_ST_s", Vector2.one); }
		public void SetMatrix(string n, Matrix4x4 m) { m_props[n] = m; }
		public Matrix4x4 GetMatrix(string n) { return Get(n, Matrix4x4.identity); }
		public void SetPass(int pass) { }
		public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) foreach (KeyValuePair<string, object> kv in mat.m_props) m_props[kv.Key] = kv.Value; }
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
		/// <summary>
		/// Always false even after EnableKeyword, which keeps nothing here.
		/// </summary>
		public bool IsKeywordEnabled(string keyword) { return false; }
		public string GetTag(string tag, bool searchFallbacks) { return ""; }
		public string GetTag(string tag, bool searchFallbacks, string defaultValue) { return defaultValue; }
	}

	public sealed partial class Mesh : Object
	{
		public Mesh() { }
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
		public int vertexCount { get { return vertices == null ? 0 : vertices.Length; } }
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }
		public void Clear() { Clear(true); }
		/// <summary>
		/// Leaves tangents, boneWeights and bindposes in place and ignores keepVertexLayout; Unity
		/// clears all vertex data.
		/// </summary>
		public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; }
		public void RecalculateBounds()
		{
			if (vertices == null || vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() { }
		public void Optimize() { }
		public void MarkDynamic() { }
		/// <summary>
		/// The submesh index is ignored: every submesh shares one triangles array.
		/// </summary>
		public int[] GetTriangles(int submesh) { return triangles; }
		public void SetTriangles(int[] tris, int submesh) { triangles = tris; }
		public int[] GetIndices(int submesh) { return triangles; }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
		public void CombineMeshes(CombineInstance[] combine) { }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { }
	}
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
	public partial struct BoneWeight
	{
		public float weight0, weight1, weight2, weight3;
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
	}
	public partial struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed partial class AudioClip : Object
	{
		public AudioClip() { }
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 8000;
		public bool isReadyToPlay { get { return true; } }
		float[] m_data = new float[0];
		public bool GetData(float[] data, int offsetSamples) { Array.Copy(m_data, Math.Min(offsetSamples, m_data.Length), data, 0, Math.Min(data.Length, Math.Max(0, m_data.Length - offsetSamples))); return true; }
		public bool SetData(float[] data, int offsetSamples)
		{
			if (m_data.Length < offsetSamples + data.Length) Array.Resize(ref m_data, offsetSamples + data.Length);
			Array.Copy(data, 0, m_data, offsetSamples, data.Length);
			return true;
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
			c.name = name;
			c.m_data = new float[Math.Max(0, lengthSamples * channels)];
			return c;
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return Create(name, lengthSamples, channels, frequency, false, stream); }
	}

	public sealed partial class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		/// <summary>
		/// pivot is dropped, unlike Unity, which keeps it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public partial class MovieTexture : Texture
	{
		public bool isPlaying { get { return false; } }
		public bool isReadyToPlay { get { return true; } }
		public bool loop { get; set; }
		public AudioClip audioClip { get { return null; } }
		public float duration { get { return 0f; } }
		public void Play() { }
		public void Stop() { }
		public void Pause() { }
	}

	public partial class AnimationClip : Object
	{
		public AnimationClip() { }
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		public Bounds localBounds { get; set; }
		/// <summary>
		/// Keeps no curves, and AddEvent leaves events unchanged, unlike Unity, which adds the
		/// event to the clip.
		/// </summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
		public void ClearCurves() { }
		public void AddEvent(AnimationEvent evt) { }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public partial class PhysicMaterial : Object { }
	public partial class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
