/*
 * Damage-ignore modes numbered 0 to 8, with None as 0.
 */
using UnityEngine;

public enum ignDmgAction
{
	None					= 0,

	All						= 1,
	Attack					= 2,

	AllRed					= 3,
	AttackRed				= 4,

	ForcedDmgAction			= 5,
	BelowLevelAttackRed		= 6,
	BelowLevelAllRed		= 7,
	AbsoluteRed				= 8
};
