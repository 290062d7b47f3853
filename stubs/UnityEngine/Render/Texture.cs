// Stand-in for Unity's engine: UnityEngine.Texture (a texture's size and name; it holds no image).
namespace UnityEngine
{
	public class Texture : Object
	{
		// A blank placeholder texture is 1x1 unless it is made with a size.
		internal int m_width = 1;
		internal int m_height = 1;
		// The texts drawn into it (GUI.cs), in place of its pixels.
		[System.NonSerialized] internal System.Collections.Generic.List<string> m_texts;

		internal Texture()
		{
		}

		public virtual int width
		{
			get { return m_width; }
		}

		public virtual int height
		{
			get { return m_height; }
		}
	}
}
