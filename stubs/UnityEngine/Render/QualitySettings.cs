// Stand-in for Unity's engine: UnityEngine.QualitySettings (the quality level, among Unity's six default levels;
// the device starts at the default level of Unity's Android player, "Simple").
namespace UnityEngine
{
	public static class QualitySettings
	{
		static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		const int DefaultLevel = 2;
		static int s_level = DefaultLevel;

		public static int GetQualityLevel()
		{
			return s_level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index < 0)
				index = 0;
			if (index >= s_names.Length)
				index = s_names.Length - 1;
			s_level = index;
		}

		internal static void Reset()
		{
			s_level = DefaultLevel;
		}
	}
}
