/*
 * Mission kinds fall into bands: character at 10, score 100–220, item 300–350, gain 400–510, pvp
 * 600–630, daily 700–730 and Event at 1000. Within a band, members step by 10. The exceptions are
 * dsGet, iwGet and mpGet, which take 421–423 between coinGet (420) and skillPointGet (430).
 */
using UnityEngine;

public enum missionType
{
	none			= 0,

	//--------------- character
	levelUp			= 10,

	//--------------- score
	kill			= 100,
	zone			= 200,
	zoneMulti		= 210,
	zoneRaid		= 220,

	//--------------- item
	itemGet			= 300,
	itemUse			= 310,
	itemUpgrade		= 320,
	itemOption		= 330,
	itemMake		= 340,
	itemDisasm		= 350,

	//--------------- gain
	goldGet			= 400,
	cashGet			= 410,
	coinGet			= 420,
	dsGet			= 421,
	iwGet			= 422,
	mpGet			= 423,
	skillPointGet	= 430,
	honerGet		= 440,
	rank1			= 500,
	rank2			= 510,

	//--------------- pvp
	pvpWin			= 600,
	pvpLose			= 610,
	pvpKill			= 620,
	pvpDeath		= 630,

	//--------------- time
	dailyPlay		= 700,
	dailyDS			= 710,
	dailyIW			= 720,
	dailyMP			= 730,

	Event			= 1000,
};
