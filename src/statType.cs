/*
 * Stat kinds run from 0 to 16: the Mul members take 12 to 15 after the base stats, and buy is 16.
 */
using UnityEngine;

public enum statType
{
	none		= 0,
	physical	= 1,
	mental		= 2,
	attPoint	= 3,
	moveSpeed	= 4,
	attSpeed	= 5,
	critical	= 6,
	attAccuracy	= 7,
	freeze		= 8,
	infection	= 9,
	luck		= 10,
	dex			= 11,
	attPointMul		= 12,
	physicalMul		= 13,
	mentalMul		= 14,
	dexMul			= 15,
	buy				= 16,
};
