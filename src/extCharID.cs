/*
 * ID_01 to ID_20 take 1 to 20, while None through Boss1 reuse 0 to 8. Each named member therefore
 * aliases an ID_ value, so Boss1 equals ID_08.
 */
using UnityEngine;

public enum extCharID
{
	none	= 0,
	ID_01, ID_02, ID_03, ID_04, ID_05, ID_06, ID_07, ID_08, ID_09, ID_10,
	ID_11, ID_12, ID_13, ID_14, ID_15, ID_16, ID_17, ID_18, ID_19, ID_20,
	None	= 0,
	Neko	= 1,
	Box		= 2,
	Dog		= 3,
	Dous	= 4,
	Crci	= 5,
	Knght	= 6,
	Game	= 7,
	Boss1	= 8,
};
