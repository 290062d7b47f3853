// Stand-in for Unity's engine: UnityEngine.Material (holds its shader and property values; draws nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// One value of the material: a float, a vector (colours are vectors too, as in Unity), a texture, or the
		// scale and offset of a texture (Unity's "<name>_ST": x, y = scale, z, w = offset).
		[Serializable]
		internal struct Property
		{
			public string name;
			public int kind;
			public Vector4 value;
			public Texture texture;
		}

		const int KindFloat = 0;
		const int KindVector = 1;
		const int KindTexture = 2;
		const int KindScaleOffset = 3;

		Shader m_shader;
		int m_renderQueue = -1;
		// A list (not a dictionary) so that Instantiate(material) copies the values rather than sharing them.
		List<Property> m_properties = new List<Property>();

		// A material always has a shader in Unity: a blank one (the placeholder for a material that the Assets
		// name) has Unity 4's default, "Diffuse".
		internal Material()
		{
			m_shader = Shader.Find("Diffuse");
		}

		public Material(Shader shader)
		{
			m_shader = shader;
		}

		public Material(Material source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			m_shader = source.m_shader;
			m_renderQueue = source.m_renderQueue;
			m_properties.AddRange(source.m_properties);
			name = source.name;
		}

		public Shader shader
		{
			get { return m_shader; }
			set { m_shader = value; }
		}

		// A queue set on the material, else the shader's.
		public int renderQueue
		{
			get
			{
				if (m_renderQueue >= 0)
					return m_renderQueue;
				return m_shader != null ? m_shader.renderQueue : 2000;
			}
			set { m_renderQueue = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		// Values ------------------------------------------------------------------------------
		int Find(string propertyName, int kind)
		{
			for (int i = 0; i < m_properties.Count; ++i)
				if (m_properties[i].kind == kind && m_properties[i].name == propertyName)
					return i;
			return -1;
		}

		void Set(string propertyName, int kind, Vector4 value, Texture texture)
		{
			Property p = new Property();
			p.name = propertyName;
			p.kind = kind;
			p.value = value;
			p.texture = texture;
			int i = Find(propertyName, kind);
			if (i >= 0)
				m_properties[i] = p;
			else
				m_properties.Add(p);
		}

		bool TryGet(string propertyName, int kind, out Property p)
		{
			int i = Find(propertyName, kind);
			p = i >= 0 ? m_properties[i] : new Property();
			return i >= 0;
		}

		public void SetFloat(string propertyName, float value)
		{
			Set(propertyName, KindFloat, new Vector4(value, 0f, 0f, 0f), null);
		}

		public float GetFloat(string propertyName)
		{
			Property p;
			return TryGet(propertyName, KindFloat, out p) ? p.value.x : 0f;
		}

		public void SetColor(string propertyName, Color color)
		{
			Set(propertyName, KindVector, new Vector4(color.r, color.g, color.b, color.a), null);
		}

		// A colour never set reads as the default that Unity's built-in shaders declare for it: white for _Color,
		// half grey for the particle shaders' _TintColor, else clear.
		public Color GetColor(string propertyName)
		{
			Property p;
			if (TryGet(propertyName, KindVector, out p))
				return new Color(p.value.x, p.value.y, p.value.z, p.value.w);
			if (propertyName == "_Color")
				return new Color(1f, 1f, 1f, 1f);
			if (propertyName == "_TintColor")
				return new Color(0.5f, 0.5f, 0.5f, 0.5f);
			return new Color(0f, 0f, 0f, 0f);
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			Set(propertyName, KindVector, vector, null);
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			Set(propertyName, KindTexture, Vector4.zero, texture);
		}

		public Texture GetTexture(string propertyName)
		{
			Property p;
			return TryGet(propertyName, KindTexture, out p) ? p.texture : null;
		}

		Vector4 GetScaleOffset(string propertyName)
		{
			Property p;
			return TryGet(propertyName, KindScaleOffset, out p) ? p.value : new Vector4(1f, 1f, 0f, 0f);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			Vector4 st = GetScaleOffset(propertyName);
			Set(propertyName, KindScaleOffset, new Vector4(st.x, st.y, offset.x, offset.y), null);
		}

		internal Vector2 GetTextureOffset(string propertyName)
		{
			Vector4 st = GetScaleOffset(propertyName);
			return new Vector2(st.z, st.w);
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			Vector4 st = GetScaleOffset(propertyName);
			Set(propertyName, KindScaleOffset, new Vector4(scale.x, scale.y, st.z, st.w), null);
		}

		internal Vector2 GetTextureScale(string propertyName)
		{
			Vector4 st = GetScaleOffset(propertyName);
			return new Vector2(st.x, st.y);
		}

		// Activates a pass for drawing: there is no drawing, and every pass is there.
		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
