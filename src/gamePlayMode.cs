/// <summary>
/// Play mode as netPeer._soloGamePlayMode (an int) holds it: none is no solo mode, the network
/// play in which SceneControl.SetEventFlag sends the flag to the room. It is GameMode.Multi,
/// the 0 that the scripts also test for.
/// </summary>
public static class gamePlayMode
{
	public const int	none	= GameMode.Multi;
}
