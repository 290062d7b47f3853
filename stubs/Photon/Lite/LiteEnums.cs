// Replacement for the Photon client library: the Lite enums of OpRaiseEvent (EventCaching, ReceiverGroup).
namespace ExitGames.Client.Photon.Lite
{
	// Sent as key 247 of the raise-event operation when not DoNotCache.
	public enum EventCaching : byte
	{
		DoNotCache = 0
	}

	// Sent as key 246 of the raise-event operation when not Others.
	public enum ReceiverGroup : byte
	{
		Others = 0,
		All = 1,
		MasterClient = 2
	}
}
