/*
 * Seven lobby slot kinds numbered 0 to 6, with CharChoose first.
 */
using UnityEngine;

public enum lobbySlotType
{
	CharChoose	= 0,
	Chat		= 1,
	GameList	= 2,
	InGameRoom	= 3,
	DailyNotice	= 4,
	GameDS		= 5,
	GameIW		= 6,
};
