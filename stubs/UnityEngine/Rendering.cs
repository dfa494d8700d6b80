// Stand-in for Unity's renderers, materials, shaders, textures, meshes, lights and render/quality/GUI settings: values are kept and reported back, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] slots;
		[NonSerialized] List<Material> instances;
		[NonSerialized] bool wasVisible;
		[NonSerialized] int lastFrame = int.MinValue;
		static readonly Dictionary<Type, bool> listens = new Dictionary<Type, bool>();
		public bool enabled { get; set; } = true;

		// A renderer added without materials gets a placeholder, as the editor gives new objects its default material.
		Material[] Slots() { return slots ?? (slots = new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } }); }
		bool Owns(Material m) { return instances != null && instances.Contains(m); }
		Material Own(int i)
		{
			Material m = Slots()[i];
			if (m == null || Owns(m)) return m;
			m = new Material(m) { name = m.name + " (Instance)" };
			(instances ?? (instances = new List<Material>())).Add(m);
			return slots[i] = m;
		}
		void SetFirst(Material m)
		{
			if (Slots().Length == 0) slots = new Material[1];
			slots[0] = m;
		}

		// Unity semantics: reading material (or materials) gives this renderer its own copies of the shared ones, once.
		public Material material { get { return Slots().Length == 0 ? null : Own(0); } set { SetFirst(value); } }
		public Material sharedMaterial { get { return Slots().Length == 0 ? null : slots[0]; } set { SetFirst(value); } }
		public Material[] materials
		{
			get { for (int i = 0; i < Slots().Length; i++) Own(i); return (Material[])slots.Clone(); }
			set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])Slots().Clone(); }
			set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		internal virtual Mesh boundsMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f == null ? null : f.sharedMesh; } }
		public virtual Bounds bounds
		{
			get
			{
				Mesh mesh = boundsMesh;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				return WorldBounds(mesh.bounds, transform);
			}
		}
		internal static Bounds WorldBounds(Bounds local, Transform t)
		{
			Vector3 c = local.center, e = local.extents;
			var b = new Bounds(t.TransformPoint(c), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}

		// Seen by an enabled camera whose culling mask has this layer (bounds tested against the view frustum).
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy && Camera.AnySees(bounds, gameObject.layer); } }

		// Sends OnBecameVisible/OnBecameInvisible to the scripts of this GameObject when the visibility changes.
		internal override void EngineUpdate()
		{
			int f = Time.frameCount;
			if (lastFrame != f - 1 && lastFrame != f) wasVisible = false;
			lastFrame = f;
			bool wanted = false;
			foreach (Component c in gameObject.components)
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				Type t = c.GetType();
				if (!listens.TryGetValue(t, out bool l))
					listens[t] = l = Messages.Find(t, "OnBecameVisible") != null || Messages.Find(t, "OnBecameInvisible") != null;
				if (l) { wanted = true; break; }
			}
			if (!wanted) return;
			bool now = isVisible;
			if (now == wasVisible) return;
			wasVisible = now;
			Messages.Send(gameObject, now ? "OnBecameVisible" : "OnBecameInvisible", null);
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		internal override Mesh boundsMesh { get { return sharedMesh; } }
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class LineRenderer : Renderer
	{
		Vector3[] points = { Vector3.zero, new Vector3(0f, 0f, 1f) };
		float widthStart = 1f, widthEnd = 1f;
		Color colorStart = Color.white, colorEnd = Color.white;
		public bool useWorldSpace { get; set; } = true;

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			points[index] = position;
		}
		public void SetVertexCount(int count) { Array.Resize(ref points, Math.Max(0, count)); }
		public void SetWidth(float start, float end) { widthStart = start; widthEnd = end; }
		public void SetColors(Color start, Color end) { colorStart = start; colorEnd = end; }

		// Read-back of what was set (names of later Unity versions; read-only here).
		public int positionCount { get { return points.Length; } }
		public Vector3 GetPosition(int index) { return points[index]; }
		public float startWidth { get { return widthStart; } }
		public float endWidth { get { return widthEnd; } }
		public Color startColor { get { return colorStart; } }
		public Color endColor { get { return colorEnd; } }

		public override Bounds bounds
		{
			get
			{
				if (points.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Func<Vector3, Vector3> world = p => useWorldSpace ? p : transform.TransformPoint(p);
				var b = new Bounds(world(points[0]), Vector3.zero);
				foreach (Vector3 p in points) b.Encapsulate(world(p));
				return b;
			}
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool autodestruct { get; set; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
		Shader(string name) { objectName = name; }
		// No shader list exists: every name is found, one Shader per name.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!byName.TryGetValue(name, out Shader s)) byName[name] = s = new Shader(name);
			return s;
		}
	}

	public class Material : Object
	{
		Shader shaderValue;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { shaderValue = shader; }
		public Material(Material source)
		{
			objectName = source.objectName;
			shaderValue = source.shaderValue;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Shader shader { get { return shaderValue; } set { shaderValue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		// Unset: white for _Color, half grey for _TintColor (Unity's default particle shaders), else clear.
		public Color GetColor(string propertyName)
		{
			if (colors.TryGetValue(propertyName, out Color c)) return c;
			if (propertyName == "_Color") return Color.white;
			if (propertyName == "_TintColor") return new Color(0.5f, 0.5f, 0.5f, 0.5f);
			return Color.clear;
		}
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float f) ? f : 0f; }
		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return vectors.TryGetValue(propertyName, out Vector4 v) ? v : Vector4.zero; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.one; }
	}

	public class Texture : Object
	{
		protected Texture() { }
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		/// <summary>
		/// Only the two sizes are stored here, and no pixel data is created. In Unity this
		/// constructor allocates a texture of that size that can then be filled with SetPixel and
		/// Apply.
		/// </summary>
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];

		public Mesh() { }
		internal Mesh(Mesh source)
		{
			objectName = source.objectName + " Instance";
			verts = (Vector3[])source.verts.Clone(); norms = (Vector3[])source.norms.Clone();
			uvs = (Vector2[])source.uvs.Clone(); tris = (int[])source.tris.Clone(); bounds = source.bounds;
		}

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = value == null ? new int[0] : (int[])value.Clone(); RecalculateBounds(); } }
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get; set; }

		public void Clear() { verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0]; bounds = new Bounds(); }
		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = tris[i], b = tris[i + 1], c = tris[i + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
				Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] Mesh instance;
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		// Unity semantics: the first read gives this filter its own copy of the shared mesh (a new mesh if none).
		public Mesh mesh
		{
			get
			{
				if (instance != null && shared == instance) return instance;
				instance = shared == null ? new Mesh() : new Mesh(shared);
				return shared = instance;
			}
			set { shared = value; }
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
	}

	public sealed class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public float fadeSpeed { get; set; } = 3f;
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static class QualitySettings
	{
		static int level = 3;
		/// <summary>
		/// The six names are fixed in this stub, so SetQualityLevel always clamps to 0 to 5. In
		/// Unity the list comes from the project's quality settings and can have any names and
		/// count.
		/// </summary>
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int masterTextureLimit { get; set; }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public static class Resources
	{
		/// <summary>
		/// Nothing is unloaded here. The returned operation is a new object that does not follow
		/// any work, while Unity frees assets that nothing references and reports that work through
		/// the operation.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		/// <summary>
		/// Nothing is drawn or clicked in this stub, so Button always gives false, whereas in Unity
		/// it gives true on the frame the user clicks the button.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	[Serializable]
	public sealed class GUIStyle
	{
		public GUIStyle() { }
		public string name { get; set; } = "";
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
	}
}
