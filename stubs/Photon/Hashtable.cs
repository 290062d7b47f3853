// Replacement for the Photon client library: Hashtable, the key/value table of event payloads, whose indexer reads a missing key as null.
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		// Reading a missing key gives null (the scripts test payload entries that way); setting adds or replaces.
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set
			{
				base[key] = value;
			}
		}

		// "{(byte)1=(string)text, ...}": each key and value with its type, for logs.
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			bool first = true;
			foreach (KeyValuePair<object, object> pair in this)
			{
				if (!first)
					sb.Append(", ");
				first = false;
				sb.Append(Describe(pair.Key)).Append('=').Append(Describe(pair.Value));
			}
			return sb.Append('}').ToString();
		}

		static string Describe(object value)
		{
			if (value == null)
				return "null";
			return "(" + value.GetType().Name + ")" + value;
		}
	}
}
