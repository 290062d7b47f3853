// Stand-in for Unity's engine: UnityEngine.AnimationCurve (real curve evaluation).
using System;

namespace UnityEngine
{
	// Keys kept sorted by time. Between two keys the value follows Unity's cubic Hermite spline
	// with the keys' tangents; before the first key and after the last the end value holds.
	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve()
		{
			m_Keys = new Keyframe[0];
		}

		// A copy of the keys; setting stores a sorted copy.
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				// Stable sort by time (an insertion sort keeps keys of equal time in order).
				for (int i = 1; i < copy.Length; i++)
				{
					Keyframe k = copy[i];
					int j = i - 1;
					while (j >= 0 && copy[j].time > k.time)
					{
						copy[j + 1] = copy[j];
						j--;
					}
					copy[j + 1] = k;
				}
				m_Keys = copy;
			}
		}

		public int length
		{
			get { return m_Keys.Length; }
		}

		public float Evaluate(float time)
		{
			Keyframe[] k = m_Keys;
			int count = k.Length;
			if (count == 0)
			{
				return 0f;
			}
			if (count == 1 || time <= k[0].time)
			{
				return k[0].value;
			}
			if (time >= k[count - 1].time)
			{
				return k[count - 1].value;
			}
			int i = 0;
			while (i < count - 2 && time >= k[i + 1].time)
			{
				i++;
			}
			return HermiteInterpolate(time, k[i], k[i + 1]);
		}

		static float HermiteInterpolate(float curveT, Keyframe lhs, Keyframe rhs)
		{
			float dx = rhs.time - lhs.time;
			float m1;
			float m2;
			float t;
			if (dx != 0f)
			{
				t = (curveT - lhs.time) / dx;
				m1 = lhs.outTangent * dx;
				m2 = rhs.inTangent * dx;
			}
			else
			{
				t = 0f;
				m1 = 0f;
				m2 = 0f;
			}
			// An infinite tangent makes a step: the left key's value holds until the next key.
			if (float.IsInfinity(m1) || float.IsNaN(m1) || float.IsInfinity(m2) || float.IsNaN(m2))
			{
				return lhs.value;
			}
			float t2 = t * t;
			float t3 = t2 * t;
			float a = 2f * t3 - 3f * t2 + 1f;
			float b = t3 - 2f * t2 + t;
			float c = t3 - t2;
			float d = -2f * t3 + 3f * t2;
			return a * lhs.value + b * m1 + c * m2 + d * rhs.value;
		}

		// A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
