// Stand-in for Unity's engine: UnityEngine.Camera, CameraClearFlags and RenderingPath. A camera holds its
// settings and projects points between the world and the screen for real (from its transform, field of view
// or orthographic size, viewport rect and the screen size); it draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_fieldOfView = 60f;
		float m_orthographicSize = 5f;
		bool m_orthographic;
		float m_nearClipPlane = 0.3f;
		float m_farClipPlane = 1000f;
		float m_depth;
		int m_cullingMask = -1;
		CameraClearFlags m_clearFlags = CameraClearFlags.Skybox;
		// Unity's default background colour of a new camera.
		Color m_backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
		Rect m_rect = new Rect(0f, 0f, 1f, 1f);
		RenderingPath m_renderingPath = RenderingPath.UsePlayerSettings;
		bool m_useOcclusionCulling = true;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.SceneObjects())
				{
					if (!go.CompareTag("MainCamera") || !go.activeInHierarchy)
						continue;
					foreach (Component c in go.m_components)
					{
						Camera cam = c as Camera;
						if (cam != null && !cam.m_destroyed && cam.enabled)
							return cam;
					}
				}
				return null;
			}
		}

		// The enabled cameras on active objects, in the order they draw (by depth).
		internal static List<Camera> Active()
		{
			List<Camera> list = new List<Camera>();
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
				{
					Camera cam = c as Camera;
					if (cam != null && !cam.m_destroyed && cam.enabled)
						list.Add(cam);
				}
			}
			// A stable sort: cameras of equal depth keep their scene order.
			List<Camera> sorted = new List<Camera>(list.Count);
			foreach (Camera cam in list)
			{
				int i = sorted.Count;
				while (i > 0 && sorted[i - 1].m_depth > cam.m_depth)
					--i;
				sorted.Insert(i, cam);
			}
			return sorted;
		}

		public float fieldOfView
		{
			get { return m_fieldOfView; }
			set { m_fieldOfView = value; }
		}

		public float orthographicSize
		{
			get { return m_orthographicSize; }
			set { m_orthographicSize = value; }
		}

		public bool orthographic
		{
			get { return m_orthographic; }
			set { m_orthographic = value; }
		}

		public float nearClipPlane
		{
			get { return m_nearClipPlane; }
			set { m_nearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_farClipPlane; }
			set { m_farClipPlane = value; }
		}

		public float depth
		{
			get { return m_depth; }
			set { m_depth = value; }
		}

		public int cullingMask
		{
			get { return m_cullingMask; }
			set { m_cullingMask = value; }
		}

		public CameraClearFlags clearFlags
		{
			get { return m_clearFlags; }
			set { m_clearFlags = value; }
		}

		public Color backgroundColor
		{
			get { return m_backgroundColor; }
			set { m_backgroundColor = value; }
		}

		// The viewport, as fractions of the screen.
		public Rect rect
		{
			get { return m_rect; }
			set { m_rect = value; }
		}

		public RenderingPath renderingPath
		{
			get { return m_renderingPath; }
			set { m_renderingPath = value; }
		}

		public bool useOcclusionCulling
		{
			get { return m_useOcclusionCulling; }
			set { m_useOcclusionCulling = value; }
		}

		// Takes the other camera's settings, and its transform and layer, as Unity does.
		public void CopyFrom(Camera other)
		{
			if (other == null)
				throw new NullReferenceException("Camera.CopyFrom: the other camera is null.");
			m_fieldOfView = other.m_fieldOfView;
			m_orthographicSize = other.m_orthographicSize;
			m_orthographic = other.m_orthographic;
			m_nearClipPlane = other.m_nearClipPlane;
			m_farClipPlane = other.m_farClipPlane;
			m_depth = other.m_depth;
			m_cullingMask = other.m_cullingMask;
			m_clearFlags = other.m_clearFlags;
			m_backgroundColor = other.m_backgroundColor;
			m_rect = other.m_rect;
			m_renderingPath = other.m_renderingPath;
			m_useOcclusionCulling = other.m_useOcclusionCulling;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		// Renders the camera now: there is no drawing, but the camera's scripts get their render messages.
		public void Render()
		{
			RenderLoop.RenderCamera(this);
		}

		// Projection -----------------------------------------------------------------------------
		// The viewport in pixels: the rect clipped to the screen.
		internal Rect PixelRect()
		{
			float x0 = Mathf.Clamp01(m_rect.x), y0 = Mathf.Clamp01(m_rect.y);
			float x1 = Mathf.Clamp01(m_rect.x + m_rect.width), y1 = Mathf.Clamp01(m_rect.y + m_rect.height);
			return new Rect(x0 * Screen.width, y0 * Screen.height, (x1 - x0) * Screen.width, (y1 - y0) * Screen.height);
		}

		internal float Aspect()
		{
			Rect p = PixelRect();
			return p.height > 0f ? p.width / p.height : 1f;
		}

		// Half the view's height at one unit in front of the camera (perspective), or half its height (orthographic).
		internal float HalfHeight()
		{
			return m_orthographic ? m_orthographicSize : (float)Math.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		// A world point in the camera's own space: x right, y up, z forward (the transform's scale is left out,
		// as Unity's view matrix does).
		internal Vector3 ToCameraSpace(Vector3 world)
		{
			return Quaternion.Inverse(transform.rotation) * (world - transform.position);
		}

		// A point in camera space to normalised device coordinates (-1..1 across the view) and its depth.
		internal Vector3 ToViewport(Vector3 local)
		{
			float h = HalfHeight();
			float w = h * Aspect();
			if (m_orthographic)
				return new Vector3(local.x / w, local.y / h, local.z);
			return new Vector3(local.x / (local.z * w), local.y / (local.z * h), local.z);
		}

		// Screen pixels (origin at the bottom left); z is the distance in front of the camera in world units.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 ndc = ToViewport(ToCameraSpace(position));
			Rect p = PixelRect();
			return new Vector3(p.x + (ndc.x + 1f) * 0.5f * p.width, p.y + (ndc.y + 1f) * 0.5f * p.height, ndc.z);
		}

		// The ray from the near plane through a screen point (z is not used).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect p = PixelRect();
			float nx = p.width > 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
			float ny = p.height > 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
			float h = HalfHeight();
			float w = h * Aspect();
			Quaternion rot = transform.rotation;
			Vector3 pos = transform.position;
			if (m_orthographic)
			{
				Vector3 local = new Vector3(nx * w, ny * h, m_nearClipPlane);
				return new Ray(pos + rot * local, rot * Vector3.forward);
			}
			Vector3 dir = new Vector3(nx * w, ny * h, 1f);
			return new Ray(pos + rot * (dir * m_nearClipPlane), rot * dir);
		}
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Nothing = 4
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0
	}
}
