using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;

/// <summary>
/// Listener of the reconnect peer. netPeer.CreateReconPeer instantiates it from _prefabPeer, builds a
/// new LitePeer on it and swaps that peer into netPeer._peer, so what the new peer reports is handed
/// on to netPeer._this, which checks it against its current _peer as it does for its own callbacks.
/// With no netPeer left the callbacks are dropped.
/// </summary>
public class peerListener : MonoBehaviour, IPhotonPeerListener
{
	// The peer that calls this listener, set by netPeer.CreateReconPeer.
	[System.NonSerialized] public LitePeer _peer;

	public void DebugReturn(DebugLevel level, string message)
	{
		if (netPeer._this == null) return;

		netPeer._this.DebugReturn(level, message);
	}

	public void OnOperationResponse(OperationResponse operationResponse)
	{
		if (netPeer._this == null) return;

		netPeer._this.OnOperationResponse(operationResponse);
	}

	public void OnStatusChanged(StatusCode statusCode)
	{
		if (netPeer._this == null) return;

		netPeer._this.OnStatusChanged(statusCode);
	}

	public void OnEvent(EventData eventData)
	{
		if (netPeer._this == null) return;

		netPeer._this.OnEvent(eventData);
	}
}
