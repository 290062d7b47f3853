// Replacement for the Photon client library: EventData, an event pushed by the server (code and parameters).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class EventData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		// A missing key reads as null.
		public object this[byte key]
		{
			get
			{
				object value;
				if (Parameters == null || !Parameters.TryGetValue(key, out value))
					return null;
				return value;
			}
		}
	}
}
