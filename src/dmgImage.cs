using UnityEngine;

/// <summary>
/// One step of a health bar drawn over a character (UIManagerGame._dmgMob, _dmgNpc, _dmgBoss,
/// _char1HP, _char2HP): the atlas sprite of the bar's background and of its fill. Bars with
/// several steps (a boss with more than one bar of health) hold one element per step.
/// UIManagerGame resolves the names into _dmgBG_atlas and _dmgBar_atlas once (AtlasName.Init)
/// and draws from those.
/// </summary>
[System.Serializable]
public class dmgImage
{
	public AtlasName		_dmgBG;
	public AtlasName		_dmgBar;

	[System.NonSerialized]
	public AtlasSpriteEle	_dmgBG_atlas;
	[System.NonSerialized]
	public AtlasSpriteEle	_dmgBar_atlas;
}
