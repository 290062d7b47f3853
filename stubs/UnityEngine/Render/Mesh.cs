// Stand-in for Unity's engine: UnityEngine.Mesh (holds its vertex data; draws nothing) and UnityEngine.MeshFilter.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		int[] m_triangles = new int[0];
		Vector2[] m_uv = new Vector2[0];
		Vector2[] m_uv2 = new Vector2[0];

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			m_vertices = Copy(source.m_vertices);
			m_triangles = Copy(source.m_triangles);
			m_uv = Copy(source.m_uv);
			m_uv2 = Copy(source.m_uv2);
			name = source.name;
		}

		static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		// As in Unity, the arrays are copied in and out: changing a returned array changes nothing until it is set.
		public Vector3[] vertices
		{
			get { return Copy(m_vertices); }
			set { m_vertices = Copy(value); }
		}

		public int[] triangles
		{
			get { return Copy(m_triangles); }
			set { m_triangles = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return Copy(m_uv); }
			set { m_uv = Copy(value); }
		}

		// Unity 4's uv1 is the old name of the second coordinate set, uv2.
		public Vector2[] uv1
		{
			get { return uv2; }
			set { uv2 = value; }
		}

		public Vector2[] uv2
		{
			get { return Copy(m_uv2); }
			set { m_uv2 = Copy(value); }
		}

		// The box around the vertices, in the mesh's own space.
		internal Bounds localBounds
		{
			get
			{
				if (m_vertices.Length == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(m_vertices[0], Vector3.zero);
				for (int i = 1; i < m_vertices.Length; ++i)
					b.Encapsulate(m_vertices[i]);
				return b;
			}
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_triangles = new int[0];
			m_uv = new Vector2[0];
			m_uv2 = new Vector2[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;
		// Is m_mesh this filter's own (made by reading mesh, or given to mesh)? A clone starts with its original's
		// mesh as a shared one.
		[NonSerialized] bool m_meshIsOwn;

		// The filter's own mesh: made empty when there is none, copied once from a shared one, as in Unity.
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null)
					m_mesh = new Mesh();
				else if (!m_meshIsOwn)
				{
					Mesh copy = new Mesh(m_mesh);
					copy.name = m_mesh.name + " Instance";
					m_mesh = copy;
				}
				m_meshIsOwn = true;
				return m_mesh;
			}
			set
			{
				m_mesh = value;
				m_meshIsOwn = true;
			}
		}

		public Mesh sharedMesh
		{
			get { return m_mesh; }
			set
			{
				m_mesh = value;
				m_meshIsOwn = false;
			}
		}
	}
}
