/*
 * TypeDie is 0, Type1 to Type5 are 1 to 5, and TypeV1 to TypeV5 are 6 to 10.
 */
using UnityEngine;

public enum dmgSndType
{
	TypeDie	= 0,
	Type1	= 1,
	Type2	= 2,
	Type3	= 3,
	Type4	= 4,
	Type5	= 5,

	TypeV1	= 6,
	TypeV2	= 7,
	TypeV3	= 8,
	TypeV4	= 9,
	TypeV5	= 10
};
