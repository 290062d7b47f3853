/*
 * Chat kinds numbered 0 to 6, with Default as 0.
 */
using UnityEngine;

public enum chatType
{
	Default	= 0,
	System1 = 1,
	System2 = 2,
	System3 = 3,
	SystemEquip = 4,
	All = 5,
	Intro = 6, //-- 인트로
};
