// Stand-in for Unity's engine: UnityEngine.GUIContent (the text a GUI control shows).
namespace UnityEngine
{
	public class GUIContent
	{
		string m_text = "";

		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}
	}
}
