// Stand-in for the game engine (UnityEngine): renderers, meshes, materials, textures, cameras,
// text assets, audio and animation. They keep their state; nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum TransparencySortMode { Default = 0, Orthographic = 2 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic }
	public enum ScaleMode { StretchToFill }
	public enum TouchScreenKeyboardType { Default }

	public partial class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Only enabled and active in the hierarchy count here; Unity's isVisible is true only
		/// while some camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		// Reading material gives this renderer its own copy, as the engine does.
		public Material material
		{
			get
			{
				var m = sharedMaterial;
				if (m != null && m.m_Owner != this) { m = new Material(m) { m_Owner = this }; m.name = sharedMaterial.name + " (Instance)"; sharedMaterial = m; }
				return m;
			}
			set { sharedMaterial = value; }
		}
	}
	public partial class MeshRenderer : Renderer { }

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh
		{
			// Returns the shared mesh itself and creates an empty one only when none is set; Unity
			// gives the filter its own copy of a shared mesh, so edits here reach every filter
			// holding that mesh.
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public partial class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		List<int[]> m_Triangles = new List<int[]> { new int[0] };
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } } // Unity 3's name for uv2
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public int[] triangles { get { return (int[])m_Triangles[0].Clone(); } set { m_Triangles[0] = value == null ? new int[0] : (int[])value.Clone(); } }
		public Bounds bounds { get; set; }
		public int vertexCount { get { return m_Vertices.Length; } }
		public int subMeshCount
		{
			get { return m_Triangles.Count; }
			set { while (m_Triangles.Count < value) m_Triangles.Add(new int[0]); if (value >= 1 && m_Triangles.Count > value) m_Triangles.RemoveRange(value, m_Triangles.Count - value); }
		}
		public void SetTriangles(int[] tris, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); m_Triangles[submesh] = (int[])tris.Clone(); }
		public int[] GetTriangles(int submesh) { return (int[])m_Triangles[submesh].Clone(); }
		public void Clear() { m_Vertices = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; normals = new Vector3[0]; m_Triangles = new List<int[]> { new int[0] }; bounds = new Bounds(); }
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
		internal override Object CloneAsset()
		{
			var m = (Mesh)base.CloneAsset();
			m.m_Triangles = new List<int[]>(m_Triangles);
			return m;
		}
	}

	public partial class Shader : Object
	{
		/// <summary>
		/// Gives a new shader for any name. Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public partial class Material : Object
	{
		internal Renderer m_Owner;
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; renderQueue = source.renderQueue;
			m_Props = new Dictionary<string, object>(source.m_Props);
		}
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public Color GetColor(string n) { return m_Props.TryGetValue(n, out var v) ? (Color)v : Color.white; }
		public void SetTexture(string n, Texture t) { m_Props[n] = t; }
		public Texture GetTexture(string n) { return m_Props.TryGetValue(n, out var v) ? (Texture)v : null; }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.m_Props) m_Props[kv.Key] = kv.Value; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	// Keeps real pixels (RGBA floats); LoadImage reads a PNG/JPEG's size.
	public partial class Texture2D : Texture
	{
		Color[] m_Pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}
		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0) return Color.clear;
			x = Math.Clamp(x, 0, width - 1); y = Math.Clamp(y, 0, height - 1);
			return m_Pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors)
		{
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
		}
		/// <summary>
		/// Does nothing. In Unity, makeNoLongerReadable true drops the readable copy so later
		/// GetPixel calls fail; here every pixel stays readable.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int w, int h) { width = w; height = h; m_Pixels = new Color[w * h]; return true; }
		/// The image's bytes as read by LoadImage.
		public byte[] ImageBytes { get; private set; }

		/// <summary>
		/// Only the PNG or JPEG header is read. Resize leaves each pixel at the default Color,
		/// where Unity decodes the image into the pixels.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (!ImageSize(data, out int w, out int h)) return false;
			Resize(w, h);
			ImageBytes = data;
			return true;
		}

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3) { h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8]; return true; }
					i += 2 + len;
				}
			}
			return false;
		}

		internal override Object CloneAsset()
		{
			var t = (Texture2D)base.CloneAsset();
			t.m_Pixels = (Color[])m_Pixels.Clone();
			return t;
		}
	}

	public partial class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this(new byte[0]) { }
		/// An asset with these bytes (the engine imports them; the host and tests make them so).
		public TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
	}

	public partial class Font : Object
	{
	}

	public partial class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera")) { var c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public bool orthographic { get; set; }
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public TransparencySortMode transparencySortMode { get; set; }
		// The projection is always worked out from the camera's settings: no custom matrix to drop.
		public void ResetProjectionMatrix() { }
		public Matrix4x4 projectionMatrix
		{
			// Only the two scale terms m00 and m11 are set and the rest stays identity; Unity's
			// matrix also carries the clip-plane depth terms and, for perspective, the -1 term.
			get
			{
				var m = Matrix4x4.identity;
				m.m00 = orthographic ? 1f / (orthographicSize * aspect) : 1f / (aspect * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f));
				m.m11 = orthographic ? 1f / orthographicSize : (float)(1.0 / Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f));
				return m;
			}
		}
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float aspect { get { return Screen.height == 0 ? 1f : (float)pixelWidth / pixelHeight; } }
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

		// Orthographic projection: the camera's view is orthographicSize*2 world units high.
		float UnitsPerPixel { get { return pixelHeight == 0 ? 1f : orthographicSize * 2f / pixelHeight; } }
		/// <summary>
		/// Always maps orthographically, whether or not orthographic is set, where Unity uses the
		/// field of view for perspective. Example: orthographicSize 5 over 500 pixels gives 0.02
		/// units per pixel, so 1 unit right lands 50 pixels right of centre.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var local = transform.InverseTransformPoint(p);
			return new Vector3(local.x / UnitsPerPixel + pixelWidth * 0.5f + pixelRect.x, local.y / UnitsPerPixel + pixelHeight * 0.5f + pixelRect.y, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var local = new Vector3((p.x - pixelRect.x - pixelWidth * 0.5f) * UnitsPerPixel, (p.y - pixelRect.y - pixelHeight * 0.5f) * UnitsPerPixel, p.z);
			return transform.TransformPoint(local);
		}
	}

	// A sound clip: its name, length and sample count; no sound data.
	public partial class AudioClip : Object
	{
		public float length { get; set; }
		public int frequency { get; set; } = 44100;
		public int channels { get; set; } = 2;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
		}
	}

	// Keeps play state; time advances with the frame clock.
	public partial class AudioSource : Behaviour
	{
		float m_Time; float m_StartedAt; bool m_Playing; bool m_Paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }
		public float panLevel { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		/// One-shot clips played on this source, for the host to inspect.
		public List<AudioClip> OneShots { get; } = new List<AudioClip>();

		float Elapsed { get { return m_Time + (m_Playing && !m_Paused ? (Time.time - m_StartedAt) * pitch : 0f); } }
		public float time
		{
			get
			{
				float t = Elapsed, len = clip == null ? 0f : clip.length;
				if (len <= 0f) return 0f;
				return loop ? t % len : Math.Min(t, len);
			}
			set { m_Time = value; m_StartedAt = Time.time; }
		}
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null) return false;
				if (!loop && Elapsed >= clip.length) { m_Playing = false; m_Time = 0f; return false; }
				return !m_Paused;
			}
		}
		// Plays from the set or paused time; a source already playing starts again from 0.
		public void Play() { if (m_Playing && !m_Paused) m_Time = 0f; m_Playing = true; m_Paused = false; m_StartedAt = Time.time; }
		public void Stop() { m_Playing = false; m_Paused = false; m_Time = 0f; }
		public void Pause() { if (m_Playing && !m_Paused) { m_Time = Elapsed; m_Paused = true; } }
		public void PlayOneShot(AudioClip c) { OneShots.Add(c); }
	}
	public enum AudioSpeakerMode { Raw, Mono, Stereo }
	public static partial class AudioSettings
	{
		/// <summary>
		/// Fixed at Stereo; Unity reports the output device's capability.
		/// </summary>
		public static AudioSpeakerMode driverCaps { get { return AudioSpeakerMode.Stereo; } }
		public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;
	}

	public partial class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public partial class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float time { get; set; }
		public bool enabled { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public WrapMode wrapMode { get; set; }
	}

	// Keeps the clips by name and which one plays; a clip ends after its length.
	public partial class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		AnimationState m_Current; float m_StartedAt;
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }
		public bool Play() { return Play(clip != null ? clip.name : m_States.Count > 0 ? m_States[0].name : null); }
		public bool Play(string name)
		{
			var s = name == null ? null : this[name];
			if (s == null) return false;
			m_Current = s; s.enabled = true; s.time = 0f; m_StartedAt = Time.time;
			return true;
		}
		public void Stop() { if (m_Current != null) m_Current.enabled = false; m_Current = null; }
		public bool isPlaying
		{
			get
			{
				if (m_Current == null) return false;
				var wm = m_Current.wrapMode != WrapMode.Default ? m_Current.wrapMode : wrapMode;
				if (wm == WrapMode.Loop || wm == WrapMode.PingPong || wm == WrapMode.ClampForever) return true;
				if (Time.time - m_StartedAt >= m_Current.length) { m_Current.enabled = false; m_Current = null; return false; }
				return true;
			}
		}
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public partial struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}
}
