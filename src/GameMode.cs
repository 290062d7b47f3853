/// <summary>
/// Values of netPeer._soloGamePlayMode (an int) set from the room's actor count (netPeer.Events.cs).
/// The scripts test that int against 0 and -1 as well, so the values must agree with them:
/// 0 is network play, where characters are synchronised through room events (moveRigidEle,
/// mobAI and netCharInfo send only while it is 0); any other value runs the stage on this client
/// alone (charBase.IsManaged owns every character, RecvAction.IsObjNoResponse never reports).
/// Solo is the room with this client alone in it: the stage runs locally, and charBase still
/// sends deaths to the room while the mode is exactly 1 (charBase.ManagedCharDeath). -1 is the offline
/// play of the tutorial and of a scene started without a server (introChar, SceneGame.Awake).
/// </summary>
public static class GameMode
{
	public const int	Multi	= 0;
	public const int	Solo	= 1;
}
