/*
 * Values are not sorted by time: Infinity is 7, placed before _1200ms (8) through _2000ms (10).
 */
using UnityEngine;

public enum autoTargetType
{
	None		= 0,

	_100ms		= 1,
	_200ms		= 2,
	_300ms		= 3,
	_500ms		= 4,
	_800ms		= 5,
	_1000ms		= 6,
	Infinity	= 7,

	_1200ms		= 8,
	_1500ms		= 9,
	_2000ms		= 10,

	JumpAttack	= 11,
};
