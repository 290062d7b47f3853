// Stand-in for Unity's engine: UnityEngine.Keyframe (one key of an AnimationCurve).
using System;

namespace UnityEngine
{
	// inTangent and outTangent are the slopes (value per time) arriving at and leaving the key.
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			this.inTangent = 0f;
			this.outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}
}
