/*
 * Three font kinds numbered 0 to 2, with Default as 0.
 */
using UnityEngine;

public enum fontType
{
	Default	= 0,
	type2	= 1,
	type3	= 2,
};
