// Replacement for the Photon client library: OperationResponse, the server's reply to an operation (code, return code, parameters).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class OperationResponse
	{
		public byte OperationCode;
		public short ReturnCode;
		public string DebugMessage;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		// A missing key reads as null.
		public object this[byte parameterCode]
		{
			get
			{
				object value;
				if (Parameters == null || !Parameters.TryGetValue(parameterCode, out value))
					return null;
				return value;
			}
		}
	}
}
