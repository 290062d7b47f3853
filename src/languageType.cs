/*
 * Unknown is -1, and num, at 3, equals the count of languages 0 to 2.
 */
using UnityEngine;

public enum languageType
{
	Unknown	= -1,

	Korean	= 0,
	Chinese	= 1,
	English	= 2,

	num		= 3,
};
