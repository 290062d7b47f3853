// Stand-in for Unity's engine: UnityEngine.BoxCollider (a box of center and size in the object's local space).
using System;

namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		Vector3 m_size = Vector3.one;

		public BoxCollider()
		{
		}

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public Vector3 size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		void LocalBox(out Vector3 min, out Vector3 max)
		{
			Vector3 half = new Vector3(Math.Abs(m_size.x), Math.Abs(m_size.y), Math.Abs(m_size.z)) * 0.5f;
			min = m_center - half;
			max = m_center + half;
		}

		internal override bool WorldBounds(out Bounds b)
		{
			Vector3 min, max;
			LocalBox(out min, out max);
			b = TransformBounds(transform.localToWorldMatrix, min, max);
			return true;
		}

		// The box is tested in its local space, where it is axis-aligned; the ray parameter there is the world
		// distance, as the local direction is the world unit direction carried over.
		internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(origin), d = toLocal.MultiplyVector(direction);
			if (!IsFinite(o) || !IsFinite(d))
				return false;
			Vector3 min, max;
			LocalBox(out min, out max);
			float tEnter, tExit;
			int axis;
			if (!RayBox(o, d, min, max, out tEnter, out tExit, out axis) || tEnter < 0f || tEnter > maxDistance)
				return false;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			hit = MakeHit(origin, direction, tEnter, NormalToWorld(toLocal, n));
			return true;
		}
	}
}
