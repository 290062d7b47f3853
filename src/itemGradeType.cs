/*
 * Four item grades, from normal at 0 up to legendary at 3.
 */
using UnityEngine;

public enum itemGradeType
{
	normal		= 0,
	rare		= 1,
	unique		= 2,
	legendary	= 3,
};
