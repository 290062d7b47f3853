using UnityEngine;

/// <summary>
/// The effects a character shows when it takes damage (dmgAction._effect), one list per
/// dmgEffType: the hit types 0 to 5 that an attack's collision names, the status types
/// (infection, stun, slow) and the death types. dmgAction.SetEffect spawns the list of a type
/// through effManager.
/// </summary>
[System.Serializable]
public class dmgEffEle
{
	public effect[]	_dmgEffDef			= new effect[0];
	public effect[]	_dmgEff1			= new effect[0];
	public effect[]	_dmgEff2			= new effect[0];
	public effect[]	_dmgEff3			= new effect[0];
	public effect[]	_dmgEff4			= new effect[0];
	public effect[]	_dmgEff5			= new effect[0];

	public effect[]	_dmgEffInfectionHP	= new effect[0];
	public effect[]	_dmgEffInfectionMP	= new effect[0];
	public effect[]	_dmgEffStun			= new effect[0];
	public effect[]	_dmgEffSpeedDN		= new effect[0];
	public effect[]	_dmgEffDie			= new effect[0];
	public effect[]	_dmgEffThrowDie		= new effect[0];

	/// <summary>
	/// The list for one type; null for a value outside the types (numDmgEff).
	/// </summary>
	public effect[] GetEffect( dmgEffType type )
	{
		if( type == dmgEffType.TypeDef )
			return _dmgEffDef;
		else if( type == dmgEffType.Type1 )
			return _dmgEff1;
		else if( type == dmgEffType.Type2 )
			return _dmgEff2;
		else if( type == dmgEffType.Type3 )
			return _dmgEff3;
		else if( type == dmgEffType.Type4 )
			return _dmgEff4;
		else if( type == dmgEffType.Type5 )
			return _dmgEff5;
		//
		else if( type == dmgEffType.InfectionHP )
			return _dmgEffInfectionHP;
		else if( type == dmgEffType.InfectionMP )
			return _dmgEffInfectionMP;
		else if( type == dmgEffType.Stun )
			return _dmgEffStun;
		else if( type == dmgEffType.SpeedDN )
			return _dmgEffSpeedDN;
		else if( type == dmgEffType.Die )
			return _dmgEffDie;
		else if( type == dmgEffType.ThrowDie )
			return _dmgEffThrowDie;
		return null;
	}
}
