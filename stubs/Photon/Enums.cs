// Replacement for the Photon client library: the enums of the peer (StatusCode, PeerStateValue, DebugLevel, ConnectionProtocol).
namespace ExitGames.Client.Photon
{
	// Status changes reported through IPhotonPeerListener.OnStatusChanged. A lost connection (timeout, closed or
	// dropped by the server, send failure, bad data) is reported by its cause and then by Disconnect; a connect
	// that fails (refused, unresolvable, bad address) by ExceptionOnConnect alone; Disconnect() by Disconnect.
	// SecurityExceptionOnConnect is never raised here (there is no security policy to fail).
	public enum StatusCode
	{
		Connect = 1,
		Disconnect = 2,
		Exception = 3,
		ExceptionOnConnect = 4,
		SecurityExceptionOnConnect = 5,
		SendError = 6,
		TimeoutDisconnect = 7,
		DisconnectByServer = 8,
		DisconnectByServerUserLimit = 9,
		DisconnectByServerLogic = 10
	}

	public enum PeerStateValue
	{
		Disconnected = 0,
		Connecting = 1,
		InitializingApplication = 2,
		Connected = 3,
		Disconnecting = 4
	}

	// Which DebugReturn messages reach the listener: those at or below the peer's DebugOut level.
	public enum DebugLevel
	{
		OFF = 0,
		ERROR = 1,
		WARNING = 2,
		INFO = 3,
		ALL = 4
	}

	// Kept for the callers' settings; this replacement offers one transport, TCP, and both values connect over it.
	public enum ConnectionProtocol
	{
		Udp = 0,
		Tcp = 1
	}
}
