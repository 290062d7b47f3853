/*
 * Shop slots are numbered 0 to 6. farm to type06 share names with objTypeSNG but count 1 to 6
 * instead of using bits.
 */
using UnityEngine;

public enum shopSlotType
{
	stat		= 0,
	farm		= 1,
	building	= 2,
	decorate	= 3,
	zoneIcon    = 4,
	type05      = 5,
	type06		= 6,
};
