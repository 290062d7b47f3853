// Stand-in for Unity's engine: UnityEngine.GUISkin (the styles of the GUI controls; the scripts use its label).
namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject
	{
		GUIStyle m_label = new GUIStyle();

		public GUIStyle label
		{
			get { return m_label; }
			set { m_label = value ?? new GUIStyle(); }
		}
	}
}
