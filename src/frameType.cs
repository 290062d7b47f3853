/*
 * None is -1, so Login starts at 0 and the rest count up to While_4_10 at 19.
 */
using UnityEngine;

public enum frameType
{
	None = -1,
	Login,
	Account,
	CharCreate,
	CharDelete,
	CharChoose,
	GameList,
	InGameRoom,
	GameCreate,
	Connect,
	GameTypeSelect,
	ZoneSelect,
	GameCreate2,
	DailyNotice,
	ZoneSelectRaid,
	ZoneSelectPvP,
	ZoneSelectCur,
	SingleGameType,
	GameDS,
	GameIW,
	While_4_10,
};
