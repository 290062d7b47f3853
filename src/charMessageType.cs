/*
 * Event kinds count up from 0 to 7, while the appearAfterTalk members each take a separate
 * single-bit hex value.
 */
using UnityEngine;

public enum charMessageType
{
	none	= -1,

	appear = 0,
	attack,
	attackSucc,
	damage,
	death,
	talk,
	areaClear,
	deathType2,
	appearAfterTalk =	0x00800000,
	appearAfterTalkType2 = 0x08000000,
	appearAfterTalkType3 = 0x00080000,
};
