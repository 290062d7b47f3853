/// <summary>
/// Steps of scene_lobby._createGameZoneSelect (an int) after a zone is chosen for multiplayer:
/// 1 creates a game room with the zone, -1 (chosen from inside the room) changes the room's zone.
/// </summary>
public static class CREATEWIN_GAME
{
	public const int	GAME_PUBLIC_ZONEJONIN		= 1;
	public const int	GAME_PUBLIC_CHANGEEZONE		= -1;
}
