using UnityEngine;

/// <summary>
/// One damage clip that dmgAction started: its animation state name, whether it plays as a
/// blend (layer 130, die and throw poses) or as an additive hit (layer 110), its playback speed
/// and the clip time it has left. dmgAction.Update counts _time down and drops the entry when it
/// runs out or the clip stops.
/// </summary>
public class dmgPlaying
{
	public string	_name;
	public bool		_blend;
	public float	_speed;
	public float	_time;

	public dmgPlaying( string name, bool blend, float speed, float time )
	{
		_name	= name;
		_blend	= blend;
		_speed	= speed;
		_time	= time;
	}
}
