// Stand-in for Unity's engine: UnityEngine.NavMesh, NavMeshPath, NavMeshPathStatus and NavMeshHit (no navigation mesh is known: a
// path is the straight line between its ends, and no edge is ever found).
using System;

namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_corners = new Vector3[0];
		internal NavMeshPathStatus m_status = NavMeshPathStatus.PathInvalid;

		public NavMeshPath()
		{
		}

		// The points the path turns at, from its start to its end (a copy, as in Unity).
		public Vector3[] corners
		{
			get { return (Vector3[])m_corners.Clone(); }
		}

		public NavMeshPathStatus status
		{
			get { return m_status; }
		}
	}

	public struct NavMeshHit
	{
		Vector3 m_position;
		Vector3 m_normal;
		float m_distance;
		bool m_hit;

		public Vector3 position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public Vector3 normal
		{
			get { return m_normal; }
			set { m_normal = value; }
		}

		public float distance
		{
			get { return m_distance; }
			set { m_distance = value; }
		}

		public bool hit
		{
			get { return m_hit; }
			set { m_hit = value; }
		}
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		// With no navigation mesh to go round, the path is the straight line from sourcePosition to
		// targetPosition, complete.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			path.m_corners = new Vector3[] { sourcePosition, targetPosition };
			path.m_status = NavMeshPathStatus.PathComplete;
			return true;
		}

		// No edges are known: nothing is found, and the hit is left at the queried point.
		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.normal = Vector3.zero;
			hit.hit = false;
			return false;
		}
	}
}
