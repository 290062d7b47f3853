// Replacement for the Photon client library: IPhotonPeerListener, the callbacks a peer makes inside Service() / DispatchIncomingCommands().
namespace ExitGames.Client.Photon
{
	public interface IPhotonPeerListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OnOperationResponse(OperationResponse operationResponse);
		void OnStatusChanged(StatusCode statusCode);
		void OnEvent(EventData eventData);
	}
}
