// Stand-in for Unity's engine: UnityEngine.AudioListener (hears nothing; its pause stops the clock that audio plays by).
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		static bool s_pause;
		static float s_pausedAt;
		static float s_pausedTotal;

		public AudioListener()
		{
		}

		public static bool pause
		{
			get { return s_pause; }
			set
			{
				if (value == s_pause)
					return;
				if (value)
					s_pausedAt = Time.realtimeSinceStartup;
				else
					s_pausedTotal += Time.realtimeSinceStartup - s_pausedAt;
				s_pause = value;
			}
		}

		// Seconds of audio played so far: real time (audio does not follow Time.timeScale) less the paused spans.
		internal static float clock
		{
			get { return (s_pause ? s_pausedAt : Time.realtimeSinceStartup) - s_pausedTotal; }
		}
	}
}
