/*
 * Damage effect kinds run from 0 to 11, and numDmgEff, at 12, counts them.
 */
using UnityEngine;

public enum dmgEffType
{
	TypeDef	= 0,
	Type1	= 1,
	Type2	= 2,
	Type3	= 3,
	Type4	= 4,
	Type5	= 5,

	//-- Type for status
	InfectionHP	= 6,
	InfectionMP	= 7,
	Stun		= 8,
	SpeedDN		= 9,
	Die			= 10,
	ThrowDie	= 11,

	numDmgEff
};
