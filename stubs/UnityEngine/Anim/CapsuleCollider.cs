// Stand-in for Unity's engine: UnityEngine.CapsuleCollider (a capsule of center, radius, height and axis direction in the object's
// local space, scaled as Unity scales it: the radius by the larger of the two other axes).
using System;

namespace UnityEngine
{
	public sealed class CapsuleCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		float m_radius = 0.5f;
		float m_height = 2f;
		int m_direction = 1;

		public CapsuleCollider()
		{
		}

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public float radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		public float height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		// The axis of the capsule: 0 X, 1 Y, 2 Z.
		public int direction
		{
			get { return m_direction; }
			set { m_direction = value; }
		}

		// The capsule in the world: the segment between the centres of its end spheres, and its radius.
		void WorldShape(out Vector3 p0, out Vector3 p1, out float r)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			int axis = m_direction < 0 || m_direction > 2 ? 1 : m_direction;
			float radiusScale = Math.Max(s[(axis + 1) % 3], s[(axis + 2) % 3]);
			r = Math.Abs(m_radius) * radiusScale;
			float half = Math.Max(Math.Abs(m_height) * s[axis] * 0.5f, r) - r;
			Vector3 localAxis = Vector3.zero;
			localAxis[axis] = 1f;
			Vector3 c = t.TransformPoint(m_center);
			Vector3 a = t.rotation * localAxis;
			p0 = c - a * half;
			p1 = c + a * half;
		}

		internal override bool WorldBounds(out Bounds b)
		{
			Vector3 p0, p1;
			float r;
			WorldShape(out p0, out p1, out r);
			Vector3 e = new Vector3(r, r, r);
			b = new Bounds(p0, Vector3.zero);
			b.SetMinMax(Vector3.Min(p0, p1) - e, Vector3.Max(p0, p1) + e);
			return true;
		}

		internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 p0, p1;
			float r;
			WorldShape(out p0, out p1, out r);
			if (r <= 0f || !IsFinite(p0) || !IsFinite(p1))
				return false;
			Vector3 ba = p1 - p0;
			float baba = Vector3.Dot(ba, ba);
			// A ray that starts inside does not hit.
			if ((origin - ClosestOnSegment(p0, p1, baba, origin)).sqrMagnitude <= r * r)
				return false;
			float best = float.PositiveInfinity;
			Vector3 normal = Vector3.zero;
			// The side: the ray against the infinite cylinder, kept where it lies between the two ends.
			if (baba > 1e-12f)
			{
				Vector3 oa = origin - p0;
				float bard = Vector3.Dot(ba, direction), baoa = Vector3.Dot(ba, oa);
				float a = baba - bard * bard;
				float b = baba * Vector3.Dot(oa, direction) - baoa * bard;
				float c = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
				float h = b * b - a * c;
				if (a > 1e-12f && h >= 0f)
				{
					float t = (-b - (float)Math.Sqrt(h)) / a;
					float y = baoa + t * bard;
					if (t >= 0f && y > 0f && y < baba)
					{
						best = t;
						Vector3 p = origin + direction * t;
						normal = (p - (p0 + ba * (y / baba))).normalized;
					}
				}
			}
			// The two end spheres.
			SphereHit(origin, direction, p0, r, ref best, ref normal);
			SphereHit(origin, direction, p1, r, ref best, ref normal);
			if (float.IsPositiveInfinity(best) || best > maxDistance)
				return false;
			hit = MakeHit(origin, direction, best, normal);
			return true;
		}

		static Vector3 ClosestOnSegment(Vector3 p0, Vector3 p1, float baba, Vector3 p)
		{
			if (baba <= 1e-12f)
				return p0;
			float k = Vector3.Dot(p - p0, p1 - p0) / baba;
			k = k < 0f ? 0f : k > 1f ? 1f : k;
			return p0 + (p1 - p0) * k;
		}

		static void SphereHit(Vector3 origin, Vector3 direction, Vector3 centre, float r, ref float best, ref Vector3 normal)
		{
			Vector3 m = origin - centre;
			float b = Vector3.Dot(m, direction);
			float c = Vector3.Dot(m, m) - r * r;
			float h = b * b - c;
			if (h < 0f)
				return;
			float t = -b - (float)Math.Sqrt(h);
			if (t < 0f || t >= best)
				return;
			best = t;
			normal = (origin + direction * t - centre).normalized;
		}
	}
}
