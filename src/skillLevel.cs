using UnityEngine;

/// <summary>
/// One step of a skill's level table (protoItem._skillLevel, serialized on the _gProto prefab).
/// A step belongs to a track by the value it sets: the damage track (_damage_passive1), the mp
/// track (_mp, with _coolTime_passive2) or the level track (_level). For an active skill
/// _damage_passive1 is the attack multiplier added, _coolTime_passive2 and _mp multiply the cool
/// time and the MP cost; for a passive skill _damage_passive1 and _coolTime_passive2 are the
/// values added to the item's first and second stat. Learning a step costs the track's
/// points, gold and cash.
/// </summary>
[System.Serializable]
public class skillLevel
{
	public int			_needLevel;			// character level needed
	public int			_level;				// skill level reached on the level track

	public float		_damage_passive1;
	public int			_dPoint;
	public long			_dGold;
	public int			_dCash;

	public float		_coolTime_passive2;
	public float		_mp;
	public int			_mPoint;
	public long			_mGold;
	public int			_mCash;

	public int			_lPoint;
	public long			_lGold;
	public int			_lCash;
}
