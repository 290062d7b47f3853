// Stand-in for Unity's engine: UnityEngine.ParticleSystem (emits and draws nothing; holds its settings, and while playing its time runs
// with Time.time, worked out when it is read).
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		// Seconds one cycle lasts (read only in Unity: a loader of effect files sets it).
		internal float m_duration = 5f;
		bool m_loop = true;
		bool m_playOnAwake = true;
		bool m_enableEmission = true;
		float m_startDelay;
		float m_startLifetime = 5f;
		float m_startSize = 1f;

		enum State
		{
			Stopped,
			Playing,
			Paused
		}

		[NonSerialized] State m_state = State.Stopped;
		// Seconds since the start of the cycles (below 0 while the start delay runs) at the moment m_clock of Time.time.
		[NonSerialized] float m_pos;
		[NonSerialized] float m_clock;

		public ParticleSystem()
		{
		}

		public float duration
		{
			get { return m_duration; }
		}

		public bool loop
		{
			get { return m_loop; }
			set { m_loop = value; }
		}

		public bool enableEmission
		{
			get { return m_enableEmission; }
			set { m_enableEmission = value; }
		}

		public float startDelay
		{
			get { return m_startDelay; }
			set { m_startDelay = value; }
		}

		public float startLifetime
		{
			get { return m_startLifetime; }
			set { m_startLifetime = value; }
		}

		public float startSize
		{
			get { return m_startSize; }
			set { m_startSize = value; }
		}

		// Playback position within the cycle, in seconds.
		public float time
		{
			get
			{
				Sync();
				if (m_pos <= 0f)
					return 0f;
				if (m_loop)
					return m_duration > 0f ? m_pos % m_duration : 0f;
				return m_pos < m_duration ? m_pos : m_duration;
			}
			set
			{
				Sync();
				m_pos = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				Sync();
				return m_state == State.Playing;
			}
		}

		// A stopped system starts over (after its start delay); a paused one goes on from where it was.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.PlayOne();
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Sync();
				ps.m_state = State.Stopped;
			}
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Sync();
				if (ps.m_state == State.Playing)
					ps.m_state = State.Paused;
			}
		}

		// Removes the particles: there are none to remove.
		public void Clear(bool withChildren = true)
		{
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			if (!withChildren || m_gameObject == null)
				return new ParticleSystem[] { this };
			return m_gameObject.GetComponentsInChildren<ParticleSystem>(true);
		}

		void PlayOne()
		{
			Sync();
			if (m_gameObject != null && !m_gameObject.activeInHierarchy)
				return;
			if (m_state == State.Stopped)
				m_pos = -m_startDelay;
			m_state = State.Playing;
			m_clock = Time.time;
		}

		// Brings the system up to Time.time: its time runs on while playing; a system on an inactive object has
		// stopped, and one that does not loop stops when its last particles have died.
		void Sync()
		{
			float now = Time.time;
			if (m_state == State.Playing && m_gameObject != null && !m_gameObject.activeInHierarchy)
				m_state = State.Stopped;
			if (m_state == State.Playing && now > m_clock)
			{
				m_pos += now - m_clock;
				if (!m_loop && m_pos >= m_duration + m_startLifetime)
					m_state = State.Stopped;
			}
			m_clock = now;
		}

		// The loop calls nothing on the component: what Unity does when it wakes (play if playOnAwake) is done
		// here for whoever activates it.
		internal void AutoPlay()
		{
			if (m_playOnAwake)
				PlayOne();
		}
	}
}
