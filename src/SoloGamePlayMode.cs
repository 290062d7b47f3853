/// <summary>
/// Solo play mode, kept in the int netPeer._soloGamePlayMode: netPeer.SendAppPause compares that
/// int with default(SoloGamePlayMode), so the type converts to int, and its default is 0, the
/// network play of GameMode.Multi (pause events go to the room only then). None is the mode a
/// solo stage started with op 51 runs in (netPeer.SendGameStartSolo): no room and no other
/// actor, so it must not be 0 (the stage would wait for room events, and the game master that
/// owns its monsters is not set) nor -1 (the offline value, which saves equipment locally and
/// keeps the rebirth count running while disconnected). It is the solo value 1 of GameMode.Solo.
/// </summary>
public struct SoloGamePlayMode
{
	public const int	None	= GameMode.Solo;

	public int			_mode;

	public static implicit operator int(SoloGamePlayMode mode)
	{
		return mode._mode;
	}
}
