// Stand-in for Unity's engine: UnityEngine.AnimationState and UnityEngine.AnimationBlendMode (the playing state of one clip of an
// Animation; it samples nothing. Its time runs with Time.time while it is enabled and is worked out when it is read).
using System;

namespace UnityEngine
{
	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_animation;
		internal bool m_removed;
		AnimationClip m_clip;
		string m_name;

		bool m_enabled;
		// The time at the moment m_clock of Time.time; while enabled, time runs on from there at m_speed.
		float m_time;
		float m_clock;
		// Time.time when the state was last started or its time set: a clip ends no sooner than the frame after.
		float m_setClock;
		float m_speed = 1f;
		float m_weight;
		int m_layer;
		WrapMode m_wrapMode;
		AnimationBlendMode m_blendMode = AnimationBlendMode.Blend;

		// A fade of the weight (CrossFade): from m_fadeFrom at m_fadeClock to m_fadeTo over m_fadeLength seconds,
		// stopping the state at the end when m_fadeStop.
		bool m_fading;
		float m_fadeFrom;
		float m_fadeTo;
		float m_fadeClock;
		float m_fadeLength;
		bool m_fadeStop;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_animation = animation;
			m_clip = clip;
			m_name = name;
			m_wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : animation.wrapMode;
		}

		internal override bool IsAlive
		{
			get { return !m_removed && !m_animation.m_destroyed; }
		}

		public AnimationClip clip
		{
			get { return m_clip; }
		}

		public string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public float length
		{
			get { return m_clip == null ? 0f : m_clip.length; }
		}

		public bool enabled
		{
			get
			{
				Sync();
				return m_enabled;
			}
			set
			{
				Sync();
				if (value == m_enabled)
					return;
				m_enabled = value;
				m_clock = Time.time;
				m_setClock = m_clock;
			}
		}

		public float time
		{
			get
			{
				Sync();
				return m_time;
			}
			set
			{
				Sync();
				m_time = value;
				m_clock = Time.time;
				m_setClock = m_clock;
			}
		}

		public float speed
		{
			get { return m_speed; }
			set
			{
				Sync();
				m_speed = value;
			}
		}

		public float weight
		{
			get
			{
				Sync();
				return m_weight;
			}
			set
			{
				Sync();
				m_fading = false;
				m_weight = value;
			}
		}

		public int layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set
			{
				Sync();
				m_wrapMode = value;
			}
		}

		public AnimationBlendMode blendMode
		{
			get { return m_blendMode; }
			set { m_blendMode = value; }
		}

		// Playing control for Animation ----------------------------------------------------

		internal bool playing
		{
			get
			{
				Sync();
				return m_enabled;
			}
		}

		// Play: at full weight at once, from where the state is (a stopped state is at its start).
		internal void Play()
		{
			Sync();
			m_fading = false;
			m_weight = 1f;
			if (!m_enabled)
			{
				m_enabled = true;
				m_clock = Time.time;
				m_setClock = m_clock;
			}
		}

		internal void Stop()
		{
			Sync();
			m_fading = false;
			m_enabled = false;
			m_time = 0f;
			m_clock = Time.time;
		}

		// Fades the weight to target over fadeLength seconds (at once when 0); stopAtEnd stops the state when done.
		internal void FadeTo(float target, float fadeLength, bool stopAtEnd)
		{
			Sync();
			if (fadeLength <= 0f)
			{
				m_fading = false;
				m_weight = target;
				if (stopAtEnd)
					Stop();
				return;
			}
			m_fading = true;
			m_fadeFrom = m_weight;
			m_fadeTo = target;
			m_fadeClock = Time.time;
			m_fadeLength = fadeLength;
			m_fadeStop = stopAtEnd;
		}

		// Starts the state if it is stopped, at weight 0, for a fade in.
		internal void StartFromZeroWeight()
		{
			Sync();
			if (m_enabled)
				return;
			m_fading = false;
			m_weight = 0f;
			m_enabled = true;
			m_clock = Time.time;
			m_setClock = m_clock;
		}

		// Brings the state up to Time.time: time runs on, a Once clip that reached its end stops and rewinds,
		// a fade moves on and a fade out that is done stops the state.
		void Sync()
		{
			float now = Time.time;
			if (m_fading)
			{
				float f = m_fadeLength <= 0f ? 1f : (now - m_fadeClock) / m_fadeLength;
				if (f >= 1f)
				{
					m_fading = false;
					m_weight = m_fadeTo;
					if (m_fadeStop && m_enabled)
					{
						// The state stops at the moment the fade ended.
						AdvanceTo(m_fadeClock + m_fadeLength);
						if (m_enabled)
						{
							m_enabled = false;
							m_time = 0f;
							m_clock = now;
						}
					}
				}
				else
					m_weight = m_fadeFrom + (m_fadeTo - m_fadeFrom) * (f < 0f ? 0f : f);
			}
			AdvanceTo(now);
		}

		void AdvanceTo(float now)
		{
			if (!m_enabled)
			{
				m_clock = now;
				return;
			}
			if (now <= m_clock)
				return;
			float t = m_time + (now - m_clock) * m_speed;
			m_clock = now;
			m_time = t;
			if (!StopsAtEnd() || now <= m_setClock)
				return;
			if ((m_speed > 0f && t >= length) || (m_speed < 0f && t <= 0f))
			{
				m_enabled = false;
				m_time = 0f;
			}
		}

		// Once (= Clamp) and Default stop at the end of the clip; Loop, PingPong and ClampForever play on.
		bool StopsAtEnd()
		{
			WrapMode mode = m_wrapMode;
			if (mode == WrapMode.Default && m_clip != null)
				mode = m_clip.wrapMode;
			return mode == WrapMode.Default || mode == WrapMode.Once;
		}
	}
}
