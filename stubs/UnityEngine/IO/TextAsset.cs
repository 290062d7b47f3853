// Stand-in for Unity's engine: UnityEngine.TextAsset (a text or binary file of Resources or of a bundle).
using System;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];

		internal TextAsset()
		{
		}

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes ?? new byte[0];
		}

		// The file decoded as UTF-8 (a byte-order mark is dropped).
		public string text
		{
			get { return DecodeText(m_bytes); }
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		public override string ToString()
		{
			return text;
		}

		internal static string DecodeText(byte[] b)
		{
			if (b == null)
				return "";
			if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
				return Encoding.UTF8.GetString(b, 3, b.Length - 3);
			if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE)
				return Encoding.Unicode.GetString(b, 2, b.Length - 2);
			if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF)
				return Encoding.BigEndianUnicode.GetString(b, 2, b.Length - 2);
			return Encoding.UTF8.GetString(b);
		}
	}
}
