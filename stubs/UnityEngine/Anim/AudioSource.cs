// Stand-in for Unity's engine: UnityEngine.AudioSource (sounds nothing; a Play lasts the clip's length on the audio clock, or on while
// looping).
using System;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		AudioClip m_clip;
		float m_volume = 1f;
		bool m_loop;
		bool m_playOnAwake = true;

		[NonSerialized] bool m_playing;
		// AudioListener.clock when the clip was started.
		[NonSerialized] float m_startClock;
		// AudioListener.clock when the last one-shot sound ends.
		[NonSerialized] float m_oneShotEnd = float.NegativeInfinity;

		public AudioSource()
		{
		}

		public AudioClip clip
		{
			get { return m_clip; }
			set { m_clip = value; }
		}

		public float volume
		{
			get { return m_volume; }
			set { m_volume = value < 0f ? 0f : value > 1f ? 1f : value; }
		}

		public bool loop
		{
			get { return m_loop; }
			set { m_loop = value; }
		}

		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled)
				{
					// A disabled source or one on an inactive object has stopped.
					m_playing = false;
					m_oneShotEnd = float.NegativeInfinity;
					return false;
				}
				float now = AudioListener.clock;
				if (m_playing && !m_loop && m_clip != null && now > m_startClock && now - m_startClock >= m_clip.length)
					m_playing = false;
				return m_playing || now < m_oneShotEnd;
			}
		}

		public void Play()
		{
			if (m_clip == null || !isActiveAndEnabled)
				return;
			m_playing = true;
			m_startClock = AudioListener.clock;
		}

		public void Stop()
		{
			m_playing = false;
		}

		// Unity plays the clip at the point from a temporary object; here nothing is heard, so nothing is made.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
		}

		// The loop calls nothing on the component: what Unity does when it wakes (play if playOnAwake) is done
		// here for whoever activates it.
		internal void AutoPlay()
		{
			if (m_playOnAwake)
				Play();
		}
	}
}
