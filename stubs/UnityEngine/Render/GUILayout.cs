// Stand-in for Unity's engine: UnityEngine.GUILayout (areas; the controls inside are placed relative to them).
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
			GUI.BeginArea(screenRect);
		}

		public static void EndArea()
		{
			GUI.EndArea();
		}
	}
}
