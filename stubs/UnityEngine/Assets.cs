// Stand-in for Unity's asset types (textures, materials, meshes, clips, fonts, ...): they keep their values and render nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		internal Texture2D() { }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		Color[] Pixels { get { if (m_pixels == null || m_pixels.Length != width * height) { m_pixels = new Color[width * height]; for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Color.white; } return m_pixels; } }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
		public Color32[] GetPixels32() { return Array.ConvertAll(Pixels, c => (Color32)c); }
		public void SetPixels32(Color32[] colors) { Array.Copy(Array.ConvertAll(colors, c => (Color)c), Pixels, Math.Min(colors.Length, Pixels.Length)); }
		/// <summary>
		/// Apply does nothing in this stub; Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader, even for a name that exists nowhere, unlike Unity, which
		/// returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; name = source.name; }
		internal Material() { }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST", Vector2.one); } set { m_props["_MainTex_ST"] = value; } }
		public int renderQueue { get; set; } = 2000;
		T Get<T>(string key, T def) { return m_props.TryGetValue(key, out object v) && v is T t ? t : def; }
		/// <summary>
		/// Always true here; Unity answers whether the material's shader has that property.
		/// </summary>
		public bool HasProperty(string n) { return true; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetColor(string n, Color c) { m_props[n] = c; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetFloat(string n, float f) { m_props[n] = f; }
		public int GetInt(string n) { return Get(n, 0); }
		public void SetInt(string n, int i) { m_props[n] = i; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public void SetVector(string n, Vector4 v) { m_props[n] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTexture(string n, Texture t) { m_props[n] = t; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_Offset", Vector2.zero); }
		public void SetTextureOffset(string n, Vector2 v) { m_props[n + "_Offset"] = v; }
		public void SetTextureScale(string n, Vector2 v) { m_props[n + "_ST"] = v; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		/// <summary>
		/// RecalculateNormals and RecalculateBounds do nothing in this stub; Unity recomputes
		/// normals from the triangles and the bounding box from the vertices.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public int samples { get; set; } = 44100;
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public int fontSize { get; set; }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" }; }
	}

	public class TextAsset : Object
	{
		string m_text;
		byte[] m_bytes;
		public TextAsset() { m_text = ""; }
		public TextAsset(string text) { m_text = text ?? ""; }
		internal TextAsset(string text, byte[] bytes) { m_text = text; m_bytes = bytes; }
		public string text { get { return m_text ?? System.Text.Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes ?? System.Text.Encoding.UTF8.GetBytes(m_text); } }
		public override string ToString() { return text; }
	}
}
