// Stand-in for Unity's engine: UnityEngine.MeshCollider (the triangles of its sharedMesh, or when it has none of the mesh its
// MeshFilter draws; rays hit the front faces only, as in Unity).
using System;

namespace UnityEngine
{
	public sealed class MeshCollider : Collider
	{
		Mesh m_sharedMesh;

		public MeshCollider()
		{
		}

		public Mesh sharedMesh
		{
			get { return m_sharedMesh; }
			set { m_sharedMesh = value; }
		}

		// The mesh whose triangles make the shape.
		Mesh ShapeMesh()
		{
			if (m_sharedMesh != null)
				return m_sharedMesh;
			MeshFilter filter = GetComponent<MeshFilter>();
			return filter == null ? null : filter.sharedMesh;
		}

		// The box around the mesh's vertices in its own space; false when it has none.
		static bool LocalBox(Mesh mesh, out Vector3 min, out Vector3 max)
		{
			Bounds b = mesh.localBounds;
			min = b.min;
			max = b.max;
			// A box of no size at the origin is also what a mesh without vertices gives.
			return b.extents != Vector3.zero || b.center != Vector3.zero || mesh.vertices.Length > 0;
		}

		internal override bool WorldBounds(out Bounds b)
		{
			b = new Bounds(Vector3.zero, Vector3.zero);
			Mesh mesh = ShapeMesh();
			Vector3 min, max;
			if (mesh == null || !LocalBox(mesh, out min, out max))
				return false;
			b = TransformBounds(transform.localToWorldMatrix, min, max);
			return true;
		}

		// The triangles are tested in the mesh's local space, where the ray parameter is the world distance (the
		// local direction is the world unit direction carried over). A triangle (v0, v1, v2) faces where
		// Cross(v1 - v0, v2 - v0) points, Unity's clockwise front face.
		internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Mesh mesh = ShapeMesh();
			if (mesh == null)
				return false;
			Vector3 min, max;
			if (!LocalBox(mesh, out min, out max))
				return false;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(origin), d = toLocal.MultiplyVector(direction);
			if (!IsFinite(o) || !IsFinite(d))
				return false;
			float tEnter, tExit;
			int axis;
			if (!RayBox(o, d, min, max, out tEnter, out tExit, out axis) || tExit < 0f || tEnter > maxDistance)
				return false;

			// Only a ray that meets the box reads the mesh's arrays (copies, as Unity gives them).
			Vector3[] v = mesh.vertices;
			int[] tri = mesh.triangles;
			if (tri == null || tri.Length < 3)
				return false;
			float best = maxDistance, bestU = 0f, bestV = 0f;
			int bestTri = -1;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				int i0 = tri[i], i1 = tri[i + 1], i2 = tri[i + 2];
				if ((uint)i0 >= (uint)v.Length || (uint)i1 >= (uint)v.Length || (uint)i2 >= (uint)v.Length)
					continue;
				Vector3 v0 = v[i0];
				Vector3 e1 = v[i1] - v0, e2 = v[i2] - v0;
				// Möller-Trumbore; det > 0 exactly when the ray meets the front face.
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (det <= 1e-12f)
					continue;
				Vector3 s = o - v0;
				float u = Vector3.Dot(s, p);
				if (u < 0f || u > det)
					continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(d, q);
				if (w < 0f || u + w > det)
					continue;
				float t = Vector3.Dot(e2, q) / det;
				if (t < 0f || t > best)
					continue;
				best = t;
				bestU = u / det;
				bestV = w / det;
				bestTri = i;
			}
			if (bestTri < 0)
				return false;

			int a = tri[bestTri], b = tri[bestTri + 1], c = tri[bestTri + 2];
			Vector3 n = Vector3.Cross(v[b] - v[a], v[c] - v[a]);
			hit = MakeHit(origin, direction, best, NormalToWorld(toLocal, n));
			Vector2[] uv = mesh.uv;
			if (uv != null && uv.Length == v.Length)
				hit.textureCoord = uv[a] * (1f - bestU - bestV) + uv[b] * bestU + uv[c] * bestV;
			return true;
		}
	}
}
