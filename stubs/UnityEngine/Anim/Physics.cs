// Stand-in for Unity's engine: UnityEngine.Physics (ray and overlap tests against the shapes of the enabled colliders of the active
// scene objects; the fixed step moves each non-kinematic body by the velocity the scripts set, less its drag, and a body that moves down
// stops on the first collider without a body below it; nothing else collides and no trigger messages are sent).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);
		// Layer pairs whose collisions are ignored (symmetric). They filter collisions, which are not simulated
		// here; ray and overlap queries have no layer of their own and go by their layer mask, as in Unity.
		static readonly bool[,] s_ignoredLayers = new bool[32, 32];

		public static Vector3 gravity
		{
			get { return s_gravity; }
			set { s_gravity = value; }
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
			{
				Debug.LogError("Physics.IgnoreLayerCollision: layer numbers must be between 0 and 31.");
				return;
			}
			s_ignoredLayers[layer1, layer2] = ignore;
			s_ignoredLayers[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
				return false;
			return s_ignoredLayers[layer1, layer2];
		}

		// Rays -----------------------------------------------------------------------------

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Cast(origin, direction, distance, layerMask, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, distance, layerMask, out hitInfo);
		}

		// Every collider the ray enters within distance, once each, at its nearest hit.
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = ray.direction.normalized;
			if (dir == Vector3.zero)
				return hits.ToArray();
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit h;
				if (c.RaycastShape(ray.origin, dir, distance, out h))
					hits.Add(h);
			}
			return hits.ToArray();
		}

		static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero || distance < 0f || float.IsNaN(distance))
				return false;
			bool found = false;
			float best = distance;
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit h;
				if (c.RaycastShape(origin, dir, best, out h) && (!found || h.distance < best))
				{
					hitInfo = h;
					best = h.distance;
					found = true;
				}
			}
			return found;
		}

		// The fixed step (after FixedUpdate): each active non-kinematic body moves by its velocity; going down, it
		// stops on the top of a collider (one without a body, on a layer that collides with the body's own).
		internal static void Step(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody body = (Rigidbody)o;
				// Drag damps the velocity, as PhysX does, before the body moves.
				Vector3 v = body.velocity * Mathf.Clamp01(1f - body.drag * dt);
				body.velocity = v;
				if (body.isKinematic || v == Vector3.zero)
					continue;
				Transform t = body.transform;
				Vector3 pos = t.position + v * dt;
				if (v.y < 0f)
				{
					Vector3 from = new Vector3(pos.x, t.position.y + 0.01f, pos.z);
					float best = 0.01f - v.y * dt;
					foreach (Collider c in Colliders(-1))
					{
						RaycastHit h;
						if (c.GetComponent<Rigidbody>() == null && !GetIgnoreLayerCollision(c.gameObject.layer, body.gameObject.layer)
							&& c.RaycastShape(from, Vector3.down, best, out h))
						{
							best = h.distance;
							pos.y = h.point.y;
						}
					}
				}
				t.position = pos;
			}
		}

		// Overlaps -------------------------------------------------------------------------

		// As in Unity 4, the sphere is tested against the bounding boxes of the colliders, not their shapes.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> list = new List<Collider>();
			float r2 = radius * radius;
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b;
				if (!c.WorldBounds(out b))
					continue;
				Vector3 min = b.min, max = b.max;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if ((p - position).sqrMagnitude <= r2)
					list.Add(c);
			}
			return list.ToArray();
		}

		// The enabled colliders of the active scene objects whose layer is in the mask (triggers included, as
		// Unity 4's queries hit them).
		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0)
					list.Add(c);
			}
			return list;
		}
	}
}
