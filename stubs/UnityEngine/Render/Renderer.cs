// Stand-in for Unity's engine: UnityEngine.Renderer (a component's materials, its enabled flag and whether a
// camera sees it; it draws nothing). In Unity 4 a Renderer is a Component with its own enabled flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_enabled = true;
		bool m_castShadows = true;
		bool m_receiveShadows = true;
		// The materials as they are now: shared ones and, once read through material(s), this renderer's copies.
		internal Material[] m_materials = new Material[0];
		// The copies this renderer made of shared materials; a clone starts with them as shared ones.
		[NonSerialized] List<Material> m_instances = new List<Material>();
		// Did a camera see the renderer in the last frame drawn (OnBecameVisible / OnBecameInvisible)?
		[NonSerialized] internal bool m_visible;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool castShadows
		{
			get { return m_castShadows; }
			set { m_castShadows = value; }
		}

		public bool receiveShadows
		{
			get { return m_receiveShadows; }
			set { m_receiveShadows = value; }
		}

		// This renderer's own copy of the material in a slot, made from the shared one the first time.
		Material Instance(int index)
		{
			Material m = m_materials[index];
			if (m == null || m_instances.Contains(m))
				return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			m_instances.Add(copy);
			m_materials[index] = copy;
			return copy;
		}

		public Material material
		{
			get { return m_materials.Length == 0 ? null : Instance(0); }
			set { sharedMaterial = value; }
		}

		public Material sharedMaterial
		{
			get { return m_materials.Length == 0 ? null : m_materials[0]; }
			set
			{
				if (m_materials.Length == 0)
					m_materials = new Material[1];
				m_materials[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] res = new Material[m_materials.Length];
				for (int i = 0; i < res.Length; ++i)
					res[i] = Instance(i);
				return res;
			}
			set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// Draws one material of the renderer now: there is no drawing.
		public void Render(int material)
		{
		}

		// The world-space box the renderer covers, for the cameras' culling: its mesh's box when it has one,
		// else the point where it stands.
		internal virtual Bounds worldBounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		internal static Bounds TransformBounds(Bounds local, Matrix4x4 m)
		{
			Vector3 min = local.min;
			Vector3 max = local.max;
			Bounds b = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
			for (int i = 1; i < 8; ++i)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				b.Encapsulate(m.MultiplyPoint3x4(corner));
			}
			return b;
		}
	}
}
