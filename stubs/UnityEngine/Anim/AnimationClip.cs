// Stand-in for Unity's engine: UnityEngine.Motion and UnityEngine.AnimationClip (a clip's length, frame rate and wrap mode; it holds no curves).
using System;

namespace UnityEngine
{
	public class Motion : Object
	{
	}

	public sealed class AnimationClip : Motion
	{
		// Seconds the clip lasts: a blank clip lasts 0; a loader of clip files sets it.
		internal float m_length;
		internal float m_frameRate = 60f;
		internal WrapMode m_wrapMode = WrapMode.Default;

		public AnimationClip()
		{
		}

		public float length
		{
			get { return m_length; }
		}

		public float frameRate
		{
			get { return m_frameRate; }
			set { m_frameRate = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}
	}
}
