// Stand-in for Unity's engine: UnityEngine.Light, LightType, LightShadows and LightRenderMode (a light's
// settings; it lights nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// GetLights walks the scene's active objects and keeps each enabled light of the given type
	/// whose culling mask has bit 1 &lt;&lt; layer set; for example, layer 8 needs mask bit 256.
	/// </summary>
	public class Light : Behaviour
	{
		LightType m_type = LightType.Point;
		Color m_color = new Color(1f, 1f, 1f, 1f);
		float m_intensity = 1f;
		float m_range = 10f;
		LightShadows m_shadows = LightShadows.None;
		LightRenderMode m_renderMode = LightRenderMode.Auto;
		int m_cullingMask = -1;

		public LightType type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public Color color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public float intensity
		{
			get { return m_intensity; }
			set { m_intensity = value; }
		}

		public float range
		{
			get { return m_range; }
			set { m_range = value; }
		}

		public LightShadows shadows
		{
			get { return m_shadows; }
			set { m_shadows = value; }
		}

		public LightRenderMode renderMode
		{
			get { return m_renderMode; }
			set { m_renderMode = value; }
		}

		public int cullingMask
		{
			get { return m_cullingMask; }
			set { m_cullingMask = value; }
		}

		// The enabled lights of a type, on active objects, that light the given layer.
		public static Light[] GetLights(LightType type, int layer)
		{
			List<Light> list = new List<Light>();
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
				{
					Light l = c as Light;
					if (l != null && !l.m_destroyed && l.enabled && l.m_type == type && (l.m_cullingMask & (1 << layer)) != 0)
						list.Add(l);
				}
			}
			return list.ToArray();
		}
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2
	}

	public enum LightShadows
	{
		None = 0,
		Soft = 2
	}

	public enum LightRenderMode
	{
		Auto = 0,
		ForcePixel = 1
	}
}
