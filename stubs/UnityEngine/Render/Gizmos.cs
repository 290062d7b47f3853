// Stand-in for Unity's engine: UnityEngine.Gizmos (editor drawing aids; the colour is held, nothing is drawn).
namespace UnityEngine
{
	public static class Gizmos
	{
		static Color s_color = new Color(1f, 1f, 1f, 1f);

		public static Color color
		{
			get { return s_color; }
			set { s_color = value; }
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
