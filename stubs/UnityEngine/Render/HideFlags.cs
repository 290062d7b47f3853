// Stand-in for Unity's engine: UnityEngine.HideFlags (editor and saving flags of an object; only held here).
using System;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		DontSave = 4
	}
}
