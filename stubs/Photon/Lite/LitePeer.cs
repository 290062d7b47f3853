// Replacement for the Photon client library: LitePeer, the peer with the Lite room operations (join, leave, get properties, raise event).
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Lite
{
	public class LitePeer : PhotonPeer
	{
		public LitePeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
			: base(listener, protocolType)
		{
		}

		public virtual bool OpJoin(string gameName)
		{
			Dictionary<byte, object> parameters = new Dictionary<byte, object>();
			parameters[LiteCodes.KeyGameId] = gameName;
			return OpCustom(LiteCodes.OpJoin, parameters, true);
		}

		public virtual bool OpLeave()
		{
			return OpCustom(LiteCodes.OpLeave, new Dictionary<byte, object>(), true);
		}

		public virtual bool OpGetProperties(byte channelId)
		{
			Dictionary<byte, object> parameters = new Dictionary<byte, object>();
			parameters[LiteCodes.KeyProperties] = LiteCodes.PropertiesGameAndActors;
			return SendOperation(LiteCodes.OpGetProperties, parameters, true, channelId);
		}

		public virtual bool OpRaiseEvent(byte eventCode, Hashtable evData, bool sendReliable, byte channelId)
		{
			return SendOperation(LiteCodes.OpRaiseEvent, RaiseEventParameters(eventCode, evData), sendReliable, channelId);
		}

		public virtual bool OpRaiseEvent(byte eventCode, Hashtable evData, bool sendReliable, byte channelId, int[] targetActors)
		{
			Dictionary<byte, object> parameters = RaiseEventParameters(eventCode, evData);
			if (targetActors != null)
				parameters[LiteCodes.KeyTargetActors] = targetActors;
			return SendOperation(LiteCodes.OpRaiseEvent, parameters, sendReliable, channelId);
		}

		public virtual bool OpRaiseEvent(byte eventCode, Hashtable evData, bool sendReliable, byte channelId, EventCaching cache, ReceiverGroup receivers)
		{
			Dictionary<byte, object> parameters = RaiseEventParameters(eventCode, evData);
			if (receivers != ReceiverGroup.Others)
				parameters[LiteCodes.KeyReceivers] = (byte)receivers;
			if (cache != EventCaching.DoNotCache)
				parameters[LiteCodes.KeyCache] = (byte)cache;
			return SendOperation(LiteCodes.OpRaiseEvent, parameters, sendReliable, channelId);
		}

		static Dictionary<byte, object> RaiseEventParameters(byte eventCode, Hashtable evData)
		{
			Dictionary<byte, object> parameters = new Dictionary<byte, object>();
			parameters[LiteCodes.KeyCode] = eventCode;
			parameters[LiteCodes.KeyData] = evData;
			return parameters;
		}
	}
}
