using UnityEngine;

/// <summary>
/// A trigger of an attack (attAction._trigger): the settings of a hit volume (coll), whether the
/// attack makes it (_use), and when it starts after the attack begins (_collStart, seconds at
/// speed 1). attAction starts one volume per used trigger through collManager.coll.
/// </summary>
[System.Serializable]
public class collType : coll
{
	public bool		_use = true;
	public float	_collStart;
}
