// Stand-in for Unity's engine: UnityEngine.Animation and UnityEngine.AnimationCullingType (the legacy animation component: holds its
// clips by name and plays them as AnimationStates whose time runs with Time.time; it moves no bones).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1,
		BasedOnClipBounds = 2,
		BasedOnUserBounds = 3
	}

	public sealed class Animation : Behaviour
	{
		// What Unity serialises of the component (and so what Instantiate copies): the default clip, the clips
		// with the names they are played by, and the settings.
		AnimationClip m_clip;
		List<AnimationClip> m_clips = new List<AnimationClip>();
		List<string> m_clipNames = new List<string>();
		WrapMode m_wrapMode = WrapMode.Default;
		bool m_playAutomatically = true;
		AnimationCullingType m_cullingType = AnimationCullingType.AlwaysAnimate;

		// The states, made from the clips when first needed.
		[NonSerialized] List<AnimationState> m_states;

		public Animation()
		{
		}

		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; }
		}

		public bool playAutomatically
		{
			get { return m_playAutomatically; }
			set { m_playAutomatically = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set
			{
				m_wrapMode = value;
				foreach (AnimationState s in States())
					s.wrapMode = value;
			}
		}

		public AnimationCullingType cullingType
		{
			get { return m_cullingType; }
			set { m_cullingType = value; }
		}

		// States --------------------------------------------------------------------------

		List<AnimationState> States()
		{
			if (m_states == null)
			{
				m_states = new List<AnimationState>();
				for (int i = 0; i < m_clips.Count; ++i)
				{
					if (m_clips[i] == null)
						continue;
					string name = i < m_clipNames.Count && m_clipNames[i] != null ? m_clipNames[i] : m_clips[i].name;
					if (Find(name) == null)
						m_states.Add(new AnimationState(this, m_clips[i], name));
				}
			}
			// The default clip can be played by its name even when it is not in the list.
			if (m_clip != null && Find(m_clip.name) == null)
				m_states.Add(new AnimationState(this, m_clip, m_clip.name));
			return m_states;
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in m_states)
				if (s.name == name)
					return s;
			return null;
		}

		public AnimationState this[string name]
		{
			get
			{
				States();
				return Find(name);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				Debug.LogError("Animation.AddClip: the clip is null.");
				return;
			}
			States();
			while (m_clipNames.Count < m_clips.Count)
				m_clipNames.Add(m_clips[m_clipNames.Count] == null ? null : m_clips[m_clipNames.Count].name);
			int i = m_clipNames.IndexOf(newName);
			if (i >= 0 && i < m_clips.Count)
			{
				m_clips[i] = clip;
			}
			else
			{
				m_clips.Add(clip);
				m_clipNames.Add(newName);
			}
			AnimationState old = Find(newName);
			if (old != null)
			{
				// The same clip under the same name keeps its state; another clip replaces it.
				if (ReferenceEquals(old.clip, clip))
					return;
				old.m_removed = true;
				m_states.Remove(old);
			}
			m_states.Add(new AnimationState(this, clip, newName));
		}

		// Playing -------------------------------------------------------------------------

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States())
					if (s.playing)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		// Plays the default clip.
		public bool Play()
		{
			if (m_clip == null)
				return false;
			return Play(m_clip.name);
		}

		// Plays the clip at once at full weight and stops the others of its layer; a clip already playing
		// is not rewound.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in m_states)
				if (!ReferenceEquals(s, state) && s.layer == state.layer)
					s.Stop();
			state.Play();
			return true;
		}

		// Fades the clip in over fadeLength seconds while the other clips of its layer fade out and stop.
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			foreach (AnimationState s in m_states)
				if (!ReferenceEquals(s, state) && s.layer == state.layer && s.playing)
					s.FadeTo(0f, fadeLength, true);
			state.StartFromZeroWeight();
			state.FadeTo(1f, fadeLength, false);
		}

		public void Stop()
		{
			foreach (AnimationState s in States())
				s.Stop();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.Stop();
		}

		// The loop calls nothing on the component: what Unity does when it wakes (play the default clip if
		// playAutomatically) is done here for whoever activates it.
		internal void AutoPlay()
		{
			if (m_playAutomatically && m_clip != null)
				Play();
		}
	}
}
