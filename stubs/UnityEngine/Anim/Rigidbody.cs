// Stand-in for Unity's engine: UnityEngine.Rigidbody (no simulation runs: it holds its velocities and settings as they are set).
using System;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		float m_mass = 1f;
		float m_drag;
		bool m_isKinematic;
		[NonSerialized] Vector3 m_velocity;
		[NonSerialized] Vector3 m_angularVelocity;

		public Rigidbody()
		{
		}

		public Vector3 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; }
		}

		public Vector3 angularVelocity
		{
			get { return m_angularVelocity; }
			set { m_angularVelocity = value; }
		}

		public float mass
		{
			get { return m_mass; }
			set { m_mass = value; }
		}

		public float drag
		{
			get { return m_drag; }
			set { m_drag = value; }
		}

		public bool isKinematic
		{
			get { return m_isKinematic; }
			set { m_isKinematic = value; }
		}

		// A sleeping body is at rest: its velocities are zeroed, as PhysX does.
		public void Sleep()
		{
			m_velocity = Vector3.zero;
			m_angularVelocity = Vector3.zero;
		}
	}
}
