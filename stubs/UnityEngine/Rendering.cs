// Stand-in for Unity 4's renderers, meshes, materials, shaders, textures and projectors: state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_mats = new Material[0];
		List<Material> m_own = new List<Material>(); // the per-renderer copies .material/.materials made, as Unity's instancing
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public Material sharedMaterial { get { return m_mats.Length > 0 ? m_mats[0] : null; } set { if (m_mats.Length == 0) m_mats = new Material[1]; m_mats[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])m_mats.Clone(); } set { m_mats = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material material { get { Own(0); return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] materials { get { for (int i = 0; i < m_mats.Length; i++) Own(i); return sharedMaterials; } set { sharedMaterials = value; } }

		void Own(int i)
		{
			if (i >= m_mats.Length || m_mats[i] == null || m_own.Contains(m_mats[i])) return;
			m_mats[i] = new Material(m_mats[i]) { name = m_mats[i].name + " (Instance)" };
			m_own.Add(m_mats[i]);
		}

		internal override void OnCloned(System.Func<Object, Object> remap) { m_mats = (Material[])m_mats.Clone(); m_own = new List<Material>(); }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;
		bool m_own;
		// The first get gives this filter its own copy of the mesh, as Unity's MeshFilter.mesh does.
		public Mesh mesh { get { if (!m_own && m_mesh != null) { m_mesh = new Mesh(m_mesh); m_own = true; } return m_mesh; } set { m_mesh = value; m_own = false; } }
		internal override void OnCloned(System.Func<Object, Object> remap) { m_own = false; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Color[] m_colors = new Color[0];
		public Mesh() { }
		internal Mesh(Mesh m) { name = m.name; m_vertices = m.m_vertices; m_uv = m.m_uv; m_colors = m.m_colors; bounds = m.bounds; }
		// The arrays are copied in and out, as Unity's are; setting vertices recomputes the bounds.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set
			{
				m_vertices = (Vector3[])value.Clone();
				Vector3 lo = m_vertices.Length > 0 ? m_vertices[0] : Vector3.zero, hi = lo;
				foreach (Vector3 v in m_vertices)
				{
					lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
					hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
				}
				bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }
		public Bounds bounds { get; set; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color> { { "_Color", Color.white } };
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>(), m_scales = new Dictionary<string, Vector2>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader;
			m_colors = new Dictionary<string, Color>(source.m_colors); m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets); m_scales = new Dictionary<string, Vector2>(source.m_scales);
		}
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { Vector2 s; return m_scales.TryGetValue("_MainTex", out s) ? s : Vector2.one; } set { m_scales["_MainTex"] = value; } }
		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; m_colors.TryGetValue(propertyName, out c); return c; }
		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; m_textures.TryGetValue(propertyName, out t); return t; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 o; m_offsets.TryGetValue(propertyName, out o); return o; }
	}

	public sealed class Shader : Object
	{
		Shader() { }
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		// Every name is found: the same Shader object for the same name.
		public static Shader Find(string name)
		{
			Shader s;
			// Unity's Shader.Find gives null for a name it has no shader for, but this stub
			// creates a Shader for the missing name and caches it.
			if (!s_shaders.TryGetValue(name, out s) || s == null) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum RenderTextureFormat { ARGB32 = 0 }

	public enum RenderTextureReadWrite { Default = 0 }

	public sealed class RenderTexture : Texture
	{
		/// <summary>
		/// The depth argument is ignored here, unlike Unity, where it sets the render texture's
		/// depth buffer bits.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		/// <summary>
		/// The format and readWrite arguments are ignored too, unlike Unity, which stores the
		/// format and colour-space mode on the texture.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth) { }
		public bool isPowerOfTwo { get; set; }
		/// <summary>
		/// This method has an empty body: Unity's Release frees the texture's hardware resources,
		/// but this stub holds none to free.
		/// </summary>
		public void Release() { }
	}

	public sealed class Projector : Behaviour
	{
		public float nearClipPlane { get; set; } = 0.1f;
		public float farClipPlane { get; set; } = 100f;
		public float fieldOfView { get; set; } = 60f;
	}
}
