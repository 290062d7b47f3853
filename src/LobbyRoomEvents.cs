/// <summary>
/// Operation codes sent along with a lobby or room join and leave (regSendReliable).
/// UpdateCharacter is taken from none of OpCode's values, so a server that does not know it can
/// ignore it.
/// </summary>
public enum LobbyRoomEvents : byte
{
	UpdateCharacter	= 77,
};
