/*
 * Reward kinds run from 0 to 17. coupon is 14 even though it is declared after intoMP at 15.
 */
using UnityEngine;

public enum itemRewardType
{
	none		= 0,
	gold		= 1,
	cash		= 2,
	hp			= 3,
	mp			= 4,
	exp			= 5,
	item		= 6,
	skillPoint	= 7,
	def			= 8,
	coin		= 9,
	gacha		= 10,
	honor		= 11,
	intoDS		= 12,
	intoIW		= 13,
	intoMP		= 15,
	coupon		= 14,
	pack		= 16,
	skill		= 17
};
