// Replacement for the Photon client library: LiteCodes, the operation, parameter and event codes of the Lite operations (shared/protocol.md section 1.2, wire mapping), for the peer and the stand-in server.
namespace ExitGames.Client.Photon.Lite
{
	public static class LiteCodes
	{
		// operation codes
		public const byte OpJoin = 255;
		public const byte OpLeave = 254;
		public const byte OpRaiseEvent = 253;
		public const byte OpGetProperties = 251;

		// parameter keys
		public const byte KeyGameId = 255;			// join: the room name
		public const byte KeyActorNr = 254;			// events: the sender's actor number
		public const byte KeyTargetActors = 252;	// raise event: int[] receivers; join/leave events: int[] actors
		public const byte KeyProperties = 251;		// get properties: which properties
		public const byte KeyActorProperties = 249;	// Hashtable of actor properties
		public const byte KeyCache = 247;			// raise event: (byte)EventCaching, absent when DoNotCache
		public const byte KeyReceivers = 246;		// raise event: (byte)ReceiverGroup, absent when Others
		public const byte KeyData = 245;			// raise event / events: the Hashtable payload
		public const byte KeyCode = 244;			// raise event: the event code

		// value of KeyProperties sent by OpGetProperties: game and actor properties
		public const byte PropertiesGameAndActors = 3;

		// events the server generates
		public const byte EventJoin = 255;
		public const byte EventLeave = 254;
	}
}
