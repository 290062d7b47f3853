using UnityEngine;

public enum fontShadow
{
	/// <summary>
	/// Values are explicit, so reordering the lines won't change them.
	/// </summary>
	Default = 0,
	Shadow = 1,
	Glow = 2,
	Outline = 3,
	ShadowOutline = 4,
	GlowOutline = 5,
	ShadowBottom = 6,
	ShadowTop = 7,
	/// <summary>
	/// None is -1: plain text with no effect pass, apart from Default (0), which is blurred.
	/// </summary>
	None = -1,
};
