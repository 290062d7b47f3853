using UnityEngine;

/// <summary>
/// The damage animations of a character (dmgAction._damageAnim): the hit clips by direction
/// (0 = +z, 1 = -z, 2 = -x, 3 = +x, or one clip for every direction), the throw and throw-die
/// clips by the same order, the die clip, and their playback speeds. Each clip is given either
/// inline (Animation) or by name in a bundle (bundleEleName), as charBase.SetAnimClips reads them.
/// _waitTime is how long a dead character waits before its die clip starts; after a further
/// _lieStTime it lies down (moves to the lie layer). _dieDmgWeight scales the hit reactions of a
/// character that has been dead for more than half of _lieStTime.
/// </summary>
[System.Serializable]
public class dmgEle
{
	public Animation[]		_animDmg			= new Animation[0];
	public bundleEleName[]	_animDmgName		= new bundleEleName[0];
	public float			_dmgSpeed			= 1f;

	public Animation		_animDie;
	public bundleEleName	_animDieName		= new bundleEleName();
	public float			_dieSpeed			= 1f;

	public Animation[]		_animThrow			= new Animation[0];
	public bundleEleName[]	_animThrowName		= new bundleEleName[0];
	public float			_throwSpeed			= 1f;

	public Animation[]		_animThrowDie		= new Animation[0];
	public bundleEleName[]	_animThrowDieName	= new bundleEleName[0];
	public float			_throwDieSpeed		= 1f;

	public float			_waitTime;
	public float			_lieStTime;
	public float			_dieDmgWeight;
}
