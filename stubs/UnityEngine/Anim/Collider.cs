// Stand-in for Unity's engine: UnityEngine.Collider (a shape in the world that Physics' ray and overlap tests look at; no collisions
// or trigger messages are simulated). The base class has no shape and is hit by nothing.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_enabled = true;
		bool m_isTrigger;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_isTrigger; }
			set { m_isTrigger = value; }
		}

		// The world axis-aligned box around the shape; empty when the collider is off, its object inactive or it
		// has no shape.
		public Bounds bounds
		{
			get
			{
				Bounds b;
				if (!m_enabled || m_gameObject == null || !m_gameObject.activeInHierarchy || !WorldBounds(out b))
					return new Bounds(Vector3.zero, Vector3.zero);
				return b;
			}
		}

		// The point of bounds nearest to position (position itself when it is inside).
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.min, max = b.max;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		// Shape ---------------------------------------------------------------------------

		// The world axis-aligned box around the shape; false when there is no shape.
		internal virtual bool WorldBounds(out Bounds b)
		{
			b = new Bounds(Vector3.zero, Vector3.zero);
			return false;
		}

		// Where a ray from origin along the unit direction enters the shape within maxDistance. As in Unity, a ray
		// that starts inside a solid shape does not hit it.
		internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}

		// Geometry helpers ----------------------------------------------------------------

		// The world box around a local box seen through a local-to-world matrix.
		internal static Bounds TransformBounds(Matrix4x4 localToWorld, Vector3 localMin, Vector3 localMax)
		{
			Bounds b = new Bounds(localToWorld.MultiplyPoint3x4(localMin), Vector3.zero);
			for (int i = 1; i < 8; ++i)
			{
				Vector3 p = new Vector3((i & 1) != 0 ? localMax.x : localMin.x, (i & 2) != 0 ? localMax.y : localMin.y, (i & 4) != 0 ? localMax.z : localMin.z);
				b.Encapsulate(localToWorld.MultiplyPoint3x4(p));
			}
			return b;
		}

		// A local surface normal in the world: through the inverse transpose of the local-to-world matrix,
		// whose inverse is worldToLocal.
		internal static Vector3 NormalToWorld(Matrix4x4 worldToLocal, Vector3 n)
		{
			Vector3 w = new Vector3(
				worldToLocal.m00 * n.x + worldToLocal.m10 * n.y + worldToLocal.m20 * n.z,
				worldToLocal.m01 * n.x + worldToLocal.m11 * n.y + worldToLocal.m21 * n.z,
				worldToLocal.m02 * n.x + worldToLocal.m12 * n.y + worldToLocal.m22 * n.z);
			return w.normalized;
		}

		// Ray against an axis-aligned box: the ray parameters where it enters and leaves the box, and the axis
		// (0, 1, 2) of the face it enters by. False when the line misses the box.
		internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter, out float tExit, out int axis)
		{
			tEnter = float.NegativeInfinity;
			tExit = float.PositiveInfinity;
			axis = -1;
			for (int i = 0; i < 3; ++i)
			{
				float oi = o[i], di = d[i], lo = min[i], hi = max[i];
				if (Math.Abs(di) < 1e-12f)
				{
					if (oi < lo || oi > hi)
						return false;
					continue;
				}
				float t0 = (lo - oi) / di, t1 = (hi - oi) / di;
				if (t0 > t1)
				{
					float t = t0;
					t0 = t1;
					t1 = t;
				}
				if (t0 > tEnter)
				{
					tEnter = t0;
					axis = i;
				}
				if (t1 < tExit)
					tExit = t1;
				if (tEnter > tExit)
					return false;
			}
			return true;
		}

		internal static bool IsFinite(Vector3 v)
		{
			return !float.IsNaN(v.x) && !float.IsNaN(v.y) && !float.IsNaN(v.z) && !float.IsInfinity(v.x) && !float.IsInfinity(v.y) && !float.IsInfinity(v.z);
		}

		internal RaycastHit MakeHit(Vector3 origin, Vector3 direction, float distance, Vector3 normal)
		{
			RaycastHit hit = new RaycastHit();
			hit.point = origin + direction * distance;
			hit.normal = normal;
			hit.distance = distance;
			hit.collider = this;
			return hit;
		}
	}
}
