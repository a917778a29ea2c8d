// Stand-in for the Unity engine's rendering types: Renderer family, Material, Shader, textures, Sprite, Mesh,
// MeshFilter, Camera, Light, TextMesh, Font, ParticleSystem and the UnityEngine.Rendering enums.
// Nothing is drawn: these keep the values the code gives them. Camera projects with a real perspective
// projection over the screen (or its target texture), and a ParticleSystem counts the particles
// that a nominal emitter (10 a second, each living 5 seconds) would have alive.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1 }
	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
}

namespace UnityEngine
{
	public enum LightType { Directional = 1, Point = 2 }
	public enum TextAnchor { MiddleCenter = 4 }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		internal Shader() { }
		// Every name gives a blank shader of that name (the same one each time).
		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (s_Shaders)
			{
				if (!s_Shaders.TryGetValue(name, out Shader s) || !s) s_Shaders[name] = s = new Shader { name = name };
				return s;
			}
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		internal Renderer m_Owner;   // the renderer that made this copy through Renderer.material
		Shader m_Shader;

		internal Material() { m_Shader = Shader.Find("Standard"); }
		public Material(Shader shader) { m_Shader = shader; }
		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			foreach (KeyValuePair<string, object> kv in source.m_Values) m_Values[kv.Key] = kv.Value;
			name = source.name;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string key, T fallback) { return key != null && m_Values.TryGetValue(key, out object v) && v is T t ? t : fallback; }
		void Set(string key, object value) { if (key != null) m_Values[key] = value; }

		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : default(Color)); }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public void SetTextureOffset(string name, Vector2 value) { Set(name + "_ST.offset", value); }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }   // no depth buffer to make
	}

	public class Sprite : Object
	{
		Texture2D m_Texture;
		internal Sprite() { }
		// A blank texture named after the sprite stands for the atlas it would come from.
		public Texture2D texture { get { return m_Texture ? m_Texture : (m_Texture = new Texture2D { name = name }); } }
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Mesh mesh { get { return m_Mesh ? m_Mesh : (m_Mesh = new Mesh { name = name }); } }
	}

	public class Renderer : Component
	{
		static Material s_Default;
		Material[] m_Materials;   // replaced, never changed in place, so a copied renderer does not share changes

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;

		Material[] Shared()
		{
			if (m_Materials == null)
			{
				if (!s_Default) s_Default = new Material { name = "Default-Material" };
				m_Materials = new[] { s_Default };
			}
			return m_Materials;
		}
		Material Own(Material m)
		{
			if (m == null || m.m_Owner == this) return m;
			return new Material(m) { m_Owner = this, name = m.name + " (Instance)" };
		}

		// Reading material(s) gives this renderer its own copy, as the engine does.
		public Material material
		{
			get
			{
				Material[] mats = Shared();
				if (mats.Length == 0) return null;
				Material m = Own(mats[0]);
				if (m != mats[0]) { mats = (Material[])mats.Clone(); mats[0] = m; m_Materials = mats; }
				return m;
			}
			set
			{
				Material[] mats = (Material[])Shared().Clone();
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
				m_Materials = mats;
			}
		}
		public Material[] materials { get { m_Materials = Array.ConvertAll(Shared(), Own); return (Material[])m_Materials.Clone(); } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public bool updateWhenOffscreen { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	// the game sets neither field of view nor projection: the engine's default perspective camera
	public class Camera : Behaviour
	{
		public float fieldOfView { get; } = 60f;
		public bool orthographic { get; }
		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }

		float PixelWidth { get { return targetTexture ? targetTexture.width : Screen.width; } }
		float PixelHeight { get { return targetTexture ? targetTexture.height : Screen.height; } }

		// Screen point in pixels (origin bottom left); z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 v = Quaternion.Inverse(t.rotation) * (position - t.position);
			float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			HalfView(z, out float hw, out float hh);
			return new Vector3((v.x / hw + 1f) * 0.5f * PixelWidth, (v.y / hh + 1f) * 0.5f * PixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float w = PixelWidth, h = PixelHeight;
			HalfView(position.z, out float hw, out float hh);
			float nx = w > 0 ? position.x / w * 2f - 1f : 0f, ny = h > 0 ? position.y / h * 2f - 1f : 0f;
			return t.position + t.rotation * new Vector3(nx * hw, ny * hh, position.z);
		}

		// Half the width and height of the view at the given distance.
		void HalfView(float distance, out float halfWidth, out float halfHeight)
		{
			float w = PixelWidth, h = PixelHeight;
			halfHeight = distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			halfWidth = halfHeight * (h > 0 ? w / h : 1f);
		}
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float bounceIntensity { get; set; } = 1f;
	}

	public class Font : Object
	{
		Material m_Material;
		public Material material { get { return m_Material ? m_Material : (m_Material = new Material { name = "Font Material" }); } }
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
	}

	public class ParticleSystem : Component, IEngineTick
	{
		const float Rate = 10f, Lifetime = 5f;
		const int MaxParticles = 1000;
		float m_Now, m_From, m_To;
		bool m_Playing, m_Awoken;

		public int particleCount
		{
			get
			{
				float alive = (m_Playing ? m_Now : m_To) - Math.Max(m_From, m_Now - Lifetime);
				return Math.Min(MaxParticles, Math.Max(0, (int)(alive * Rate)));
			}
		}

		public void Stop(bool withChildren = true) { Each(withChildren, p => { p.m_Awoken = true; if (p.m_Playing) { p.m_Playing = false; p.m_To = p.m_Now; } }); }
		public void Clear(bool withChildren = true) { Each(withChildren, p => { p.m_From = p.m_Now; if (!p.m_Playing) p.m_To = p.m_Now; }); }

		void Each(bool withChildren, Action<ParticleSystem> act)
		{
			if (!withChildren) { act(this); return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			if (!m_Awoken) { m_Awoken = true; m_Playing = true; m_From = m_Now; }   // plays on awake
			m_Now += deltaTime;
		}
	}
}
