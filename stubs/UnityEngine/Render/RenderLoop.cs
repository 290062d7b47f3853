// Stand-in for Unity's engine: the rendering step of Unity's frame, which draws nothing but does what the
// scripts see of it: each enabled camera's scripts get OnPreCull, OnPreRender and OnPostRender, and each
// renderer's scripts get OnBecameVisible / OnBecameInvisible when a camera starts or stops seeing it.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class RenderLoop
	{
		// One frame's rendering; the frame loop runs it after LateUpdate and before OnGUI, as Unity does.
		internal static void RenderFrame()
		{
			List<Camera> cameras = Camera.Active();
			foreach (Camera cam in cameras)
				SendToCamera(cam, "OnPreCull");
			UpdateVisibility(cameras);
			foreach (Camera cam in cameras)
			{
				SendToCamera(cam, "OnPreRender");
				SendToCamera(cam, "OnPostRender");
			}
		}

		// Camera.Render(): one camera, now.
		internal static void RenderCamera(Camera cam)
		{
			SendToCamera(cam, "OnPreCull");
			SendToCamera(cam, "OnPreRender");
			SendToCamera(cam, "OnPostRender");
		}

		// A fresh rendering state for a new run of the engine (tests).
		internal static void Reset()
		{
			GUI.Reset();
			RenderSettings.Reset();
			RenderTexture.Reset();
			QualitySettings.Reset();
			LightmapSettings.Reset();
		}

		static void SendToCamera(Camera cam, string message)
		{
			if (cam == null || !cam.gameObject.activeInHierarchy)
				return;
			foreach (Component c in cam.gameObject.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_awoken && mb.enabled && !mb.m_destroyed)
					EngineLoop.Call(mb, message);
			}
		}

		static void SendToObject(GameObject go, string message)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_awoken && !mb.m_destroyed)
					EngineLoop.Call(mb, message);
			}
		}

		// A renderer is visible while it is enabled on an active object and inside the view of a camera whose
		// culling mask has its layer. A renderer whose object was made inactive stops being visible without a
		// message (its scripts get none while inactive).
		static void UpdateVisibility(List<Camera> cameras)
		{
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				bool active = go.activeInHierarchy;
				foreach (Component c in go.m_components.ToArray())
				{
					Renderer r = c as Renderer;
					if (r == null || r.m_destroyed)
						continue;
					bool seen = active && r.enabled && SeenByAny(r, cameras);
					if (seen == r.m_visible)
						continue;
					r.m_visible = seen;
					if (active && !go.m_destroyed)
						SendToObject(go, seen ? "OnBecameVisible" : "OnBecameInvisible");
				}
			}
		}

		static bool SeenByAny(Renderer r, List<Camera> cameras)
		{
			Bounds b = r.worldBounds;
			int layerBit = 1 << r.gameObject.layer;
			foreach (Camera cam in cameras)
				if (cam && (cam.cullingMask & layerBit) != 0 && InView(cam, b))
					return true;
			return false;
		}

		// Is any of the box inside the camera's view volume? The box is culled when all its corners lie outside
		// one of the volume's six planes.
		static bool InView(Camera cam, Bounds b)
		{
			float h = cam.HalfHeight();
			float w = h * cam.Aspect();
			Vector3 min = b.min, max = b.max;
			int[] outside = new int[6];
			for (int i = 0; i < 8; ++i)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				Vector3 p = cam.ToCameraSpace(corner);
				float sx = cam.orthographic ? w : p.z * w;
				float sy = cam.orthographic ? h : p.z * h;
				if (!(p.z >= cam.nearClipPlane))
					++outside[0];
				if (!(p.z <= cam.farClipPlane))
					++outside[1];
				if (!(p.x >= -sx))
					++outside[2];
				if (!(p.x <= sx))
					++outside[3];
				if (!(p.y >= -sy))
					++outside[4];
				if (!(p.y <= sy))
					++outside[5];
			}
			foreach (int n in outside)
				if (n == 8)
					return false;
			return true;
		}
	}
}
