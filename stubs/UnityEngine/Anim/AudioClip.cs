// Stand-in for Unity's engine: UnityEngine.AudioClip (a sound's name and length; it holds no samples).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Seconds the sound lasts: 0 unless a loader of sound files sets it.
		internal float m_length;

		public float length
		{
			get { return m_length; }
		}
	}
}
