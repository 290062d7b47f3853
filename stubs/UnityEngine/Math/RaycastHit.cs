// Stand-in for Unity's engine: UnityEngine.RaycastHit (plain data of one ray hit).
using System;

namespace UnityEngine
{
	// Filled in by the physics stand-in: where the ray hit, the surface normal there, the distance
	// from the ray's origin, the texture coordinate at the hit and the collider that was hit.
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Vector2 textureCoord;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
