// Stand-in for Unity's engine: UnityEngine.Font (a font asset by name; it has no glyphs here).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font()
		{
		}
	}
}
