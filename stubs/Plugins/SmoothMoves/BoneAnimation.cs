// Stand-in for the SmoothMoves 2D animation asset: SmoothMoves.BoneAnimation and SmoothMoves.AnimationStateSM.
// A BoneAnimation keeps its clips (one AnimationStateSM each, from the prefab), plays, cross-fades, blends and stops them
// by name (Play also by index), advances the time of the playing ones each frame by Time.deltaTime * speed (a Once or
// Default clip stops and rewinds at its end, a Loop clip wraps, PingPong runs on, ClampForever holds its end) and reports
// isPlaying and the current clip. It moves no bones and draws nothing: the bones are its child transforms
// (GetBoneTransform), hidden bones a set of names, and the material and colour arrays keep what the prefab and the
// scripts put in them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	// One clip of a BoneAnimation and its playing state.
	[Serializable]
	public class AnimationStateSM
	{
		public string name = "";
		public float length;
		public WrapMode wrapMode = WrapMode.Default;
		public float speed = 1f;
		public float time;
		public float weight;
		public bool enabled;

		// A fade of the weight (CrossFade, Blend) towards m_fadeTo at m_fadeRate per second; the clip stops at the end
		// of the fade when m_fadeStop.
		[NonSerialized] internal bool m_fading;
		[NonSerialized] internal float m_fadeTo;
		[NonSerialized] internal float m_fadeRate;
		[NonSerialized] internal bool m_fadeStop;

		internal void Start(float startWeight)
		{
			m_fading = false;
			if (!enabled)
			{
				enabled = true;
				time = 0f;
			}
			weight = startWeight;
		}

		internal void Stop()
		{
			m_fading = false;
			enabled = false;
			time = 0f;
		}

		internal void FadeTo(float target, float fadeLength, bool stopAtEnd)
		{
			if (fadeLength <= 0f)
			{
				m_fading = false;
				weight = target;
				if (stopAtEnd)
					Stop();
				return;
			}
			m_fading = true;
			m_fadeTo = target;
			m_fadeRate = Mathf.Abs(target - weight) / fadeLength;
			m_fadeStop = stopAtEnd;
		}

		internal void Advance(float dt)
		{
			if (!enabled)
				return;
			if (m_fading)
			{
				weight = Mathf.MoveTowards(weight, m_fadeTo, m_fadeRate * dt);
				if (weight == m_fadeTo)
				{
					m_fading = false;
					if (m_fadeStop)
					{
						Stop();
						return;
					}
				}
			}
			time += dt * speed;
			switch (wrapMode)
			{
				case WrapMode.Loop:
					if (length > 0f)
					{
						time %= length;
						if (time < 0f)
							time += length;
					}
					break;
				case WrapMode.PingPong:
					break;
				case WrapMode.ClampForever:
					time = Mathf.Clamp(time, 0f, length);
					break;
				default:
					if ((speed >= 0f && time >= length) || (speed < 0f && time <= 0f))
						Stop();
					break;
			}
		}
	}

	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	public class BoneAnimation : MonoBehaviour, IEnumerable<AnimationStateSM>
	{
		const float DefaultFadeLength = 0.3f;

		// The clips, in the order of the animation data: Play(int) takes an index in this list.
		public List<AnimationStateSM> mAnimationStates = new List<AnimationStateSM>();
		// Plays the first clip when the object is enabled and nothing plays.
		public bool playAutomatically = true;
		// The materials the animation draws with, the original ones they come from, and the last colour of each
		// coloured bone.
		public Material[] mMaterials = new Material[0];
		public Material[] mMaterialSource = new Material[0];
		public Color[] mLastFinalColor = new Color[0];

		AnimationStateSM m_current;
		HashSet<string> m_hiddenBones = new HashSet<string>();

		public AnimationStateSM this[string clipName]
		{
			get { return Find(clipName); }
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationStateSM s in mAnimationStates)
					if (s.enabled)
						return true;
				return false;
			}
		}

		// The clip last started by Play or CrossFade while it plays; null otherwise.
		public AnimationStateSM currentClip
		{
			get { return m_current != null && m_current.enabled ? m_current : null; }
		}

		public bool IsPlaying(string clipName)
		{
			AnimationStateSM s = Find(clipName);
			return s != null && s.enabled;
		}

		// Playing --------------------------------------------------------------------------
		public void Play(string clipName)
		{
			Play(Find(clipName), clipName);
		}

		public void Play(int clipIndex)
		{
			if (clipIndex < 0 || clipIndex >= mAnimationStates.Count)
			{
				Debug.LogWarning("BoneAnimation " + name + ": no clip " + clipIndex);
				return;
			}
			Play(mAnimationStates[clipIndex], null);
		}

		void Play(AnimationStateSM state, string clipName)
		{
			if (state == null)
			{
				Debug.LogWarning("BoneAnimation " + name + ": no clip " + clipName);
				return;
			}
			foreach (AnimationStateSM s in mAnimationStates)
				if (s != state)
					s.Stop();
			state.Start(1f);
			m_current = state;
		}

		public void CrossFade(string clipName)
		{
			CrossFade(clipName, DefaultFadeLength);
		}

		// Fades the clip in to full weight and the others out, stopping them when faded.
		public void CrossFade(string clipName, float fadeLength)
		{
			AnimationStateSM state = Find(clipName);
			if (state == null)
			{
				Debug.LogWarning("BoneAnimation " + name + ": no clip " + clipName);
				return;
			}
			foreach (AnimationStateSM s in mAnimationStates)
				if (s != state && s.enabled)
					s.FadeTo(0f, fadeLength, true);
			if (!state.enabled)
				state.Start(0f);
			state.FadeTo(1f, fadeLength, false);
			m_current = state;
		}

		public void Blend(string clipName)
		{
			Blend(clipName, 1f, DefaultFadeLength);
		}

		public void Blend(string clipName, float targetWeight)
		{
			Blend(clipName, targetWeight, DefaultFadeLength);
		}

		// Fades the weight of this clip alone, starting it if it is stopped; the others play on.
		public void Blend(string clipName, float targetWeight, float fadeLength)
		{
			AnimationStateSM state = Find(clipName);
			if (state == null)
			{
				Debug.LogWarning("BoneAnimation " + name + ": no clip " + clipName);
				return;
			}
			if (!state.enabled)
				state.Start(0f);
			state.FadeTo(targetWeight, fadeLength, false);
		}

		public void Stop()
		{
			foreach (AnimationStateSM s in mAnimationStates)
				s.Stop();
		}

		public void Stop(string clipName)
		{
			AnimationStateSM s = Find(clipName);
			if (s != null)
				s.Stop();
		}

		AnimationStateSM Find(string clipName)
		{
			foreach (AnimationStateSM s in mAnimationStates)
				if (s.name == clipName)
					return s;
			return null;
		}

		public IEnumerator<AnimationStateSM> GetEnumerator()
		{
			return mAnimationStates.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		void OnEnable()
		{
			if (playAutomatically && !isPlaying && mAnimationStates.Count > 0)
				Play(0);
		}

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (AnimationStateSM s in mAnimationStates)
				s.Advance(dt);
		}

		// Bones ----------------------------------------------------------------------------
		// The bone of that name: a child transform at any depth (null when there is none).
		public Transform GetBoneTransform(string boneName)
		{
			return FindBone(transform, boneName);
		}

		static Transform FindBone(Transform parent, string boneName)
		{
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform child = parent.GetChild(i);
				if (child.name == boneName)
					return child;
				Transform found = FindBone(child, boneName);
				if (found != null)
					return found;
			}
			return null;
		}

		public void HideBone(string boneName)
		{
			HideBone(boneName, true);
		}

		public void HideBone(string boneName, bool hide)
		{
			if (hide)
				m_hiddenBones.Add(boneName);
			else
				m_hiddenBones.Remove(boneName);
		}

		public bool IsBoneHidden(string boneName)
		{
			return m_hiddenBones.Contains(boneName);
		}

		// Materials ------------------------------------------------------------------------
		// Draws with swap wherever the animation drew with original.
		public void SwapMaterial(Material original, Material swap)
		{
			for (int i = 0; i < mMaterialSource.Length && i < mMaterials.Length; ++i)
				if (mMaterialSource[i] == original)
					mMaterials[i] = swap;
		}
	}
}
