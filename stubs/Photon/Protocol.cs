// Replacement for the Photon client library: Protocol, this replacement's own wire format (frames, messages and type-tagged values), shared by the client peer and the stand-in game server.
//
// WIRE FORMAT (our own; it is not Photon's protocol). Everything is big-endian.
//
// Frame:   int32 length N (bytes that follow, 1..MaxFrameLength), byte message type, N-1 bytes of body.
//
// Messages (body fields in order):
//   1 Hello              client -> server  byte protocol version (1), str application name
//   2 Welcome            server -> client  int32 peer id, int32 server time (ms)
//   3 OperationRequest   client -> server  byte op code, byte flags (bit 0 = sent reliable), byte channel, dict params
//   4 OperationResponse  server -> client  byte op code, int16 return code, str debug message, dict params
//   5 Event              server -> client  byte event code, dict params
//   6 Ping               client -> server  int32 client time (ms, the client's own clock)
//   7 Pong               server -> client  int32 client time (echoed), int32 server time (ms)
//   8 Disconnect         either way        byte reason (0 client, 1 server, 2 server logic, 3 server user limit)
//
//   str  = int32 byte count of UTF-8 (-1 = null), then the bytes
//   dict = int32 count, then count x (byte key, value); a null dictionary is sent as an empty one
//
// Value = byte tag, then the payload of that tag. A value reads back as the exact .NET type it was written from:
//    0 null                  (nothing)
//    1 byte                  1 byte
//    2 bool                  1 byte (0/1)
//    3 short                 int16
//    4 int                   int32
//    5 long                  int64
//    6 float                 IEEE 754 single, 4 bytes
//    7 double                IEEE 754 double, 8 bytes
//    8 string                str (never -1 here: a null string is tag 0)
//    9 byte[]   10 short[]   11 int[]   12 long[]   13 float[]   14 double[]   15 bool[]
//                            int32 count, then the elements' payloads (no tags)
//   16 string[]              int32 count, then count x str (-1 = null element)
//   17 object[]              int32 count, then count x value
//   18 Hashtable             int32 count, then count x (value key, value value); keys are never null
//   19 Dictionary<byte,object>    int32 count, then count x (byte key, value)
//   20 Dictionary<object,object>  int32 count, then count x (value key, value value)
//   21 other array           element type, int32 count, then count x value (each null or of exactly that type);
//                            for arrays whose elements are Hashtable, a dictionary above or an array
//                            (Hashtable[], int[][], object[][], Hashtable[][] ...)
//      element type = the tag of the type (9..20), or 21 followed by its own element type
// Any other type (enums, char, uint, List<T>, multi-dimensional arrays ...) is refused with a
// NotSupportedException naming the type. Nesting deeper than MaxDepth is refused (a container holding itself).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
	/// <summary>
	/// Turns values and peer messages into byte arrays and back, and carries them over a stream as
	/// length-prefixed frames. Most Encode methods fill a growable Writer. Every Decode method, and
	/// Deserialize, walks a Reader that throws InvalidDataException when a read would pass the end
	/// and, through End, when bytes are left over, so a body must be read field by field in the
	/// order it was written. Parameters and values go through WriteValue and ReadValue, which
	/// recurse into containers with a depth counter. The general array tag first writes its element
	/// type through WriteElementType, so ReadValue can rebuild an array of exactly that type.
	/// Reader.Count checks a claimed count times the smallest element size against the bytes left
	/// before anything is allocated, so a count of 1,000,000 ints in a 100-byte body fails at once
	/// instead of allocating 4,000,000 bytes.
	/// </summary>
	public static class Protocol
	{
		public const byte ProtocolVersion = 1;

		public const byte MsgHello = 1;
		public const byte MsgWelcome = 2;
		public const byte MsgOperationRequest = 3;
		public const byte MsgOperationResponse = 4;
		public const byte MsgEvent = 5;
		public const byte MsgPing = 6;
		public const byte MsgPong = 7;
		public const byte MsgDisconnect = 8;

		public const byte ReasonClient = 0;
		public const byte ReasonServer = 1;
		public const byte ReasonServerLogic = 2;
		public const byte ReasonServerUserLimit = 3;

		public const int MaxFrameLength = 16 * 1024 * 1024;
		public const int MaxDepth = 64;

		const byte TagNull = 0;
		const byte TagByte = 1;
		const byte TagBool = 2;
		const byte TagShort = 3;
		const byte TagInt = 4;
		const byte TagLong = 5;
		const byte TagFloat = 6;
		const byte TagDouble = 7;
		const byte TagString = 8;
		const byte TagByteArray = 9;
		const byte TagShortArray = 10;
		const byte TagIntArray = 11;
		const byte TagLongArray = 12;
		const byte TagFloatArray = 13;
		const byte TagDoubleArray = 14;
		const byte TagBoolArray = 15;
		const byte TagStringArray = 16;
		const byte TagObjectArray = 17;
		const byte TagHashtable = 18;
		const byte TagByteDictionary = 19;
		const byte TagObjectDictionary = 20;
		const byte TagArray = 21;

		// ---- values ----

		public static byte[] Serialize(object value)
		{
			Writer w = new Writer();
			WriteValue(w, value, 0);
			return w.ToArray();
		}

		public static object Deserialize(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			Reader r = new Reader(data);
			object value = ReadValue(r, 0);
			r.End();
			return value;
		}

		// ---- frames ----

		public static void WriteFrame(Stream stream, byte type, byte[] body)
		{
			int bodyLength = body == null ? 0 : body.Length;
			if (bodyLength + 1 > MaxFrameLength)
				throw new InvalidOperationException("Photon replacement: message of " + bodyLength + " bytes is larger than a frame may be (" + MaxFrameLength + ")");
			byte[] frame = new byte[5 + bodyLength];
			BinaryPrimitives.WriteInt32BigEndian(frame, bodyLength + 1);
			frame[4] = type;
			if (bodyLength > 0)
				Buffer.BlockCopy(body, 0, frame, 5, bodyLength);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		// Returns false when the stream ends cleanly before a frame; a frame cut short throws EndOfStreamException,
		// a bad length InvalidDataException.
		public static bool ReadFrame(Stream stream, out byte type, out byte[] body)
		{
			type = 0;
			body = null;
			byte[] head = new byte[5];
			int got = 0;
			while (got < 4)
			{
				int n = stream.Read(head, got, 4 - got);
				if (n <= 0)
				{
					if (got == 0)
						return false;
					throw new EndOfStreamException("Photon replacement: connection closed inside a frame header");
				}
				got += n;
			}
			int length = BinaryPrimitives.ReadInt32BigEndian(head);
			if (length < 1 || length > MaxFrameLength)
				throw new InvalidDataException("Photon replacement: bad frame length " + length);
			stream.ReadExactly(head, 4, 1);
			type = head[4];
			body = new byte[length - 1];
			if (body.Length > 0)
				stream.ReadExactly(body, 0, body.Length);
			return true;
		}

		// ---- message bodies ----

		public static byte[] EncodeHello(string applicationName)
		{
			Writer w = new Writer();
			w.Byte(ProtocolVersion);
			w.Str(applicationName);
			return w.ToArray();
		}

		public static string DecodeHello(byte[] body)
		{
			Reader r = new Reader(body);
			byte version = r.Byte();
			if (version != ProtocolVersion)
				throw new InvalidDataException("Photon replacement: hello of protocol version " + version + ", expected " + ProtocolVersion);
			string app = r.Str();
			r.End();
			return app;
		}

		public static byte[] EncodeWelcome(int peerId, int serverTime)
		{
			Writer w = new Writer();
			w.Int(peerId);
			w.Int(serverTime);
			return w.ToArray();
		}

		public static void DecodeWelcome(byte[] body, out int peerId, out int serverTime)
		{
			Reader r = new Reader(body);
			peerId = r.Int();
			serverTime = r.Int();
			r.End();
		}

		public static byte[] EncodeOperationRequest(byte operationCode, Dictionary<byte, object> parameters, bool sendReliable, byte channelId)
		{
			Writer w = new Writer();
			w.Byte(operationCode);
			w.Byte(sendReliable ? (byte)1 : (byte)0);
			w.Byte(channelId);
			WriteParameters(w, parameters);
			return w.ToArray();
		}

		// The parameters come back as a dictionary, empty when none were sent.
		public static void DecodeOperationRequest(byte[] body, out byte operationCode, out Dictionary<byte, object> parameters, out bool sendReliable, out byte channelId)
		{
			Reader r = new Reader(body);
			operationCode = r.Byte();
			sendReliable = (r.Byte() & 1) != 0;
			channelId = r.Byte();
			parameters = ReadParameters(r);
			r.End();
		}

		public static byte[] EncodeOperationResponse(OperationResponse response)
		{
			if (response == null)
				throw new ArgumentNullException("response");
			Writer w = new Writer();
			w.Byte(response.OperationCode);
			w.Short(response.ReturnCode);
			w.Str(response.DebugMessage);
			WriteParameters(w, response.Parameters);
			return w.ToArray();
		}

		public static OperationResponse DecodeOperationResponse(byte[] body)
		{
			Reader r = new Reader(body);
			OperationResponse response = new OperationResponse();
			response.OperationCode = r.Byte();
			response.ReturnCode = r.Short();
			response.DebugMessage = r.Str();
			response.Parameters = ReadParameters(r);
			r.End();
			return response;
		}

		public static byte[] EncodeEvent(EventData eventData)
		{
			if (eventData == null)
				throw new ArgumentNullException("eventData");
			Writer w = new Writer();
			w.Byte(eventData.Code);
			WriteParameters(w, eventData.Parameters);
			return w.ToArray();
		}

		public static EventData DecodeEvent(byte[] body)
		{
			Reader r = new Reader(body);
			EventData eventData = new EventData();
			eventData.Code = r.Byte();
			eventData.Parameters = ReadParameters(r);
			r.End();
			return eventData;
		}

		public static byte[] EncodePing(int clientTime)
		{
			Writer w = new Writer();
			w.Int(clientTime);
			return w.ToArray();
		}

		public static int DecodePing(byte[] body)
		{
			Reader r = new Reader(body);
			int clientTime = r.Int();
			r.End();
			return clientTime;
		}

		public static byte[] EncodePong(int clientTime, int serverTime)
		{
			Writer w = new Writer();
			w.Int(clientTime);
			w.Int(serverTime);
			return w.ToArray();
		}

		public static void DecodePong(byte[] body, out int clientTime, out int serverTime)
		{
			Reader r = new Reader(body);
			clientTime = r.Int();
			serverTime = r.Int();
			r.End();
		}

		public static byte[] EncodeDisconnect(byte reason)
		{
			return new byte[] { reason };
		}

		public static byte DecodeDisconnect(byte[] body)
		{
			Reader r = new Reader(body);
			byte reason = r.Byte();
			r.End();
			return reason;
		}

		// ---- value writing ----

		static void WriteParameters(Writer w, Dictionary<byte, object> parameters)
		{
			if (parameters == null)
			{
				w.Int(0);
				return;
			}
			w.Int(parameters.Count);
			foreach (KeyValuePair<byte, object> pair in parameters)
			{
				w.Byte(pair.Key);
				WriteValue(w, pair.Value, 1);
			}
		}

		static Dictionary<byte, object> ReadParameters(Reader r)
		{
			int count = r.Count(2);
			Dictionary<byte, object> parameters = new Dictionary<byte, object>(count);
			for (int i = 0; i < count; i++)
			{
				byte key = r.Byte();
				parameters[key] = ReadValue(r, 1);
			}
			return parameters;
		}

		static void WriteValue(Writer w, object value, int depth)
		{
			if (depth > MaxDepth)
				throw new InvalidOperationException("Photon replacement: values nested deeper than " + MaxDepth + " levels (does a container hold itself?)");
			if (value == null)
			{
				w.Byte(TagNull);
				return;
			}
			Type type = value.GetType();
			if (type == typeof(byte))
			{
				w.Byte(TagByte);
				w.Byte((byte)value);
			}
			else if (type == typeof(bool))
			{
				w.Byte(TagBool);
				w.Byte((bool)value ? (byte)1 : (byte)0);
			}
			else if (type == typeof(short))
			{
				w.Byte(TagShort);
				w.Short((short)value);
			}
			else if (type == typeof(int))
			{
				w.Byte(TagInt);
				w.Int((int)value);
			}
			else if (type == typeof(long))
			{
				w.Byte(TagLong);
				w.Long((long)value);
			}
			else if (type == typeof(float))
			{
				w.Byte(TagFloat);
				w.Float((float)value);
			}
			else if (type == typeof(double))
			{
				w.Byte(TagDouble);
				w.Double((double)value);
			}
			else if (type == typeof(string))
			{
				w.Byte(TagString);
				w.Str((string)value);
			}
			else if (type == typeof(byte[]))
			{
				byte[] a = (byte[])value;
				w.Byte(TagByteArray);
				w.Int(a.Length);
				w.Bytes(a);
			}
			else if (type == typeof(short[]))
			{
				short[] a = (short[])value;
				w.Byte(TagShortArray);
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					w.Short(a[i]);
			}
			else if (type == typeof(int[]))
			{
				int[] a = (int[])value;
				w.Byte(TagIntArray);
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					w.Int(a[i]);
			}
			else if (type == typeof(long[]))
			{
				long[] a = (long[])value;
				w.Byte(TagLongArray);
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					w.Long(a[i]);
			}
			else if (type == typeof(float[]))
			{
				float[] a = (float[])value;
				w.Byte(TagFloatArray);
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					w.Float(a[i]);
			}
			else if (type == typeof(double[]))
			{
				double[] a = (double[])value;
				w.Byte(TagDoubleArray);
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					w.Double(a[i]);
			}
			else if (type == typeof(bool[]))
			{
				bool[] a = (bool[])value;
				w.Byte(TagBoolArray);
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					w.Byte(a[i] ? (byte)1 : (byte)0);
			}
			else if (type == typeof(string[]))
			{
				string[] a = (string[])value;
				w.Byte(TagStringArray);
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					w.Str(a[i]);
			}
			else if (type == typeof(object[]))
			{
				object[] a = (object[])value;
				w.Byte(TagObjectArray);
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					WriteValue(w, a[i], depth + 1);
			}
			else if (type == typeof(Hashtable))
			{
				Hashtable h = (Hashtable)value;
				w.Byte(TagHashtable);
				w.Int(h.Count);
				foreach (KeyValuePair<object, object> pair in h)
				{
					WriteValue(w, pair.Key, depth + 1);
					WriteValue(w, pair.Value, depth + 1);
				}
			}
			else if (type == typeof(Dictionary<byte, object>))
			{
				Dictionary<byte, object> d = (Dictionary<byte, object>)value;
				w.Byte(TagByteDictionary);
				w.Int(d.Count);
				foreach (KeyValuePair<byte, object> pair in d)
				{
					w.Byte(pair.Key);
					WriteValue(w, pair.Value, depth + 1);
				}
			}
			else if (type == typeof(Dictionary<object, object>))
			{
				Dictionary<object, object> d = (Dictionary<object, object>)value;
				w.Byte(TagObjectDictionary);
				w.Int(d.Count);
				foreach (KeyValuePair<object, object> pair in d)
				{
					WriteValue(w, pair.Key, depth + 1);
					WriteValue(w, pair.Value, depth + 1);
				}
			}
			else if (type.IsSZArray && IsArrayElementType(type.GetElementType()))
			{
				Array a = (Array)value;
				w.Byte(TagArray);
				WriteElementType(w, type.GetElementType());
				w.Int(a.Length);
				for (int i = 0; i < a.Length; i++)
					WriteValue(w, a.GetValue(i), depth + 1);
			}
			else
			{
				// The real library lets callers register their own types for serialisation
				// (PhotonPeer.RegisterType), but this replacement has no such registration, so any
				// such type also ends here with NotSupportedException.
				throw new NotSupportedException("Photon replacement: cannot serialise a value of type " + type.FullName);
			}
		}

		// Element types that the general array tag carries: containers and arrays (reference types whose values
		// are tagged one by one).
		static bool IsArrayElementType(Type type)
		{
			if (TagOfContainer(type) != TagNull)
				return true;
			return type.IsSZArray && IsArrayElementType(type.GetElementType());
		}

		static byte TagOfContainer(Type type)
		{
			if (type == typeof(byte[])) return TagByteArray;
			if (type == typeof(short[])) return TagShortArray;
			if (type == typeof(int[])) return TagIntArray;
			if (type == typeof(long[])) return TagLongArray;
			if (type == typeof(float[])) return TagFloatArray;
			if (type == typeof(double[])) return TagDoubleArray;
			if (type == typeof(bool[])) return TagBoolArray;
			if (type == typeof(string[])) return TagStringArray;
			if (type == typeof(object[])) return TagObjectArray;
			if (type == typeof(Hashtable)) return TagHashtable;
			if (type == typeof(Dictionary<byte, object>)) return TagByteDictionary;
			if (type == typeof(Dictionary<object, object>)) return TagObjectDictionary;
			return TagNull;
		}

		static void WriteElementType(Writer w, Type type)
		{
			byte tag = TagOfContainer(type);
			if (tag != TagNull)
			{
				w.Byte(tag);
				return;
			}
			w.Byte(TagArray);
			WriteElementType(w, type.GetElementType());
		}

		static Type ReadElementType(Reader r, int depth)
		{
			if (depth > MaxDepth)
				throw new InvalidDataException("Photon replacement: array element type nested deeper than " + MaxDepth);
			byte tag = r.Byte();
			switch (tag)
			{
				case TagByteArray: return typeof(byte[]);
				case TagShortArray: return typeof(short[]);
				case TagIntArray: return typeof(int[]);
				case TagLongArray: return typeof(long[]);
				case TagFloatArray: return typeof(float[]);
				case TagDoubleArray: return typeof(double[]);
				case TagBoolArray: return typeof(bool[]);
				case TagStringArray: return typeof(string[]);
				case TagObjectArray: return typeof(object[]);
				case TagHashtable: return typeof(Hashtable);
				case TagByteDictionary: return typeof(Dictionary<byte, object>);
				case TagObjectDictionary: return typeof(Dictionary<object, object>);
				case TagArray: return ReadElementType(r, depth + 1).MakeArrayType();
				default: throw new InvalidDataException("Photon replacement: bad array element type tag " + tag);
			}
		}

		// ---- value reading ----

		static object ReadValue(Reader r, int depth)
		{
			if (depth > MaxDepth)
				throw new InvalidDataException("Photon replacement: values nested deeper than " + MaxDepth + " levels");
			byte tag = r.Byte();
			int count;
			switch (tag)
			{
				case TagNull:
					return null;
				case TagByte:
					return r.Byte();
				case TagBool:
					return r.Bool();
				case TagShort:
					return r.Short();
				case TagInt:
					return r.Int();
				case TagLong:
					return r.Long();
				case TagFloat:
					return r.Float();
				case TagDouble:
					return r.Double();
				case TagString:
				{
					string s = r.Str();
					if (s == null)
						throw new InvalidDataException("Photon replacement: string value with a null length");
					return s;
				}
				case TagByteArray:
					count = r.Count(1);
					return r.Bytes(count);
				case TagShortArray:
				{
					count = r.Count(2);
					short[] a = new short[count];
					for (int i = 0; i < count; i++)
						a[i] = r.Short();
					return a;
				}
				case TagIntArray:
				{
					count = r.Count(4);
					int[] a = new int[count];
					for (int i = 0; i < count; i++)
						a[i] = r.Int();
					return a;
				}
				case TagLongArray:
				{
					count = r.Count(8);
					long[] a = new long[count];
					for (int i = 0; i < count; i++)
						a[i] = r.Long();
					return a;
				}
				case TagFloatArray:
				{
					count = r.Count(4);
					float[] a = new float[count];
					for (int i = 0; i < count; i++)
						a[i] = r.Float();
					return a;
				}
				case TagDoubleArray:
				{
					count = r.Count(8);
					double[] a = new double[count];
					for (int i = 0; i < count; i++)
						a[i] = r.Double();
					return a;
				}
				case TagBoolArray:
				{
					count = r.Count(1);
					bool[] a = new bool[count];
					for (int i = 0; i < count; i++)
						a[i] = r.Bool();
					return a;
				}
				case TagStringArray:
				{
					count = r.Count(4);
					string[] a = new string[count];
					for (int i = 0; i < count; i++)
						a[i] = r.Str();
					return a;
				}
				case TagObjectArray:
				{
					count = r.Count(1);
					object[] a = new object[count];
					for (int i = 0; i < count; i++)
						a[i] = ReadValue(r, depth + 1);
					return a;
				}
				case TagHashtable:
				{
					count = r.Count(2);
					Hashtable h = new Hashtable();
					for (int i = 0; i < count; i++)
					{
						object key = ReadKey(r, depth);
						h[key] = ReadValue(r, depth + 1);
					}
					return h;
				}
				case TagByteDictionary:
				{
					count = r.Count(2);
					Dictionary<byte, object> d = new Dictionary<byte, object>(count);
					for (int i = 0; i < count; i++)
					{
						byte key = r.Byte();
						d[key] = ReadValue(r, depth + 1);
					}
					return d;
				}
				case TagObjectDictionary:
				{
					count = r.Count(2);
					Dictionary<object, object> d = new Dictionary<object, object>(count);
					for (int i = 0; i < count; i++)
					{
						object key = ReadKey(r, depth);
						d[key] = ReadValue(r, depth + 1);
					}
					return d;
				}
				case TagArray:
				{
					Type elementType = ReadElementType(r, 0);
					count = r.Count(1);
					Array a = Array.CreateInstance(elementType, count);
					for (int i = 0; i < count; i++)
					{
						object element = ReadValue(r, depth + 1);
						if (element != null && element.GetType() != elementType)
							throw new InvalidDataException("Photon replacement: a " + element.GetType().FullName + " inside an array of " + elementType.FullName);
						a.SetValue(element, i);
					}
					return a;
				}
				default:
					throw new InvalidDataException("Photon replacement: unknown value tag " + tag);
			}
		}

		static object ReadKey(Reader r, int depth)
		{
			object key = ReadValue(r, depth + 1);
			if (key == null)
				throw new InvalidDataException("Photon replacement: null key in a table");
			return key;
		}

		// ---- byte buffers ----

		sealed class Writer
		{
			byte[] m_buffer = new byte[64];
			int m_length;

			void Room(int n)
			{
				if (m_length + n <= m_buffer.Length)
					return;
				int size = m_buffer.Length * 2;
				while (size < m_length + n)
					size *= 2;
				Array.Resize(ref m_buffer, size);
			}

			public void Byte(byte v)
			{
				Room(1);
				m_buffer[m_length++] = v;
			}

			public void Short(short v)
			{
				Room(2);
				BinaryPrimitives.WriteInt16BigEndian(new Span<byte>(m_buffer, m_length, 2), v);
				m_length += 2;
			}

			public void Int(int v)
			{
				Room(4);
				BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(m_buffer, m_length, 4), v);
				m_length += 4;
			}

			public void Long(long v)
			{
				Room(8);
				BinaryPrimitives.WriteInt64BigEndian(new Span<byte>(m_buffer, m_length, 8), v);
				m_length += 8;
			}

			public void Float(float v)
			{
				Room(4);
				BinaryPrimitives.WriteSingleBigEndian(new Span<byte>(m_buffer, m_length, 4), v);
				m_length += 4;
			}

			public void Double(double v)
			{
				Room(8);
				BinaryPrimitives.WriteDoubleBigEndian(new Span<byte>(m_buffer, m_length, 8), v);
				m_length += 8;
			}

			public void Bytes(byte[] v)
			{
				Room(v.Length);
				Buffer.BlockCopy(v, 0, m_buffer, m_length, v.Length);
				m_length += v.Length;
			}

			public void Str(string v)
			{
				if (v == null)
				{
					Int(-1);
					return;
				}
				byte[] utf8 = Encoding.UTF8.GetBytes(v);
				Int(utf8.Length);
				Bytes(utf8);
			}

			public byte[] ToArray()
			{
				byte[] result = new byte[m_length];
				Buffer.BlockCopy(m_buffer, 0, result, 0, m_length);
				return result;
			}
		}

		sealed class Reader
		{
			readonly byte[] m_buffer;
			int m_position;

			public Reader(byte[] buffer)
			{
				m_buffer = buffer ?? new byte[0];
			}

			int Remaining { get { return m_buffer.Length - m_position; } }

			int Take(int n)
			{
				if (n > Remaining)
					throw new InvalidDataException("Photon replacement: message ends early (wanted " + n + " more bytes, " + Remaining + " left)");
				int at = m_position;
				m_position += n;
				return at;
			}

			public void End()
			{
				if (Remaining != 0)
					throw new InvalidDataException("Photon replacement: " + Remaining + " stray bytes after the message");
			}

			public byte Byte()
			{
				return m_buffer[Take(1)];
			}

			public bool Bool()
			{
				byte b = Byte();
				if (b > 1)
					throw new InvalidDataException("Photon replacement: bad bool byte " + b);
				return b == 1;
			}

			public short Short()
			{
				return BinaryPrimitives.ReadInt16BigEndian(new ReadOnlySpan<byte>(m_buffer, Take(2), 2));
			}

			public int Int()
			{
				return BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(m_buffer, Take(4), 4));
			}

			public long Long()
			{
				return BinaryPrimitives.ReadInt64BigEndian(new ReadOnlySpan<byte>(m_buffer, Take(8), 8));
			}

			public float Float()
			{
				return BinaryPrimitives.ReadSingleBigEndian(new ReadOnlySpan<byte>(m_buffer, Take(4), 4));
			}

			public double Double()
			{
				return BinaryPrimitives.ReadDoubleBigEndian(new ReadOnlySpan<byte>(m_buffer, Take(8), 8));
			}

			public byte[] Bytes(int n)
			{
				byte[] result = new byte[n];
				Buffer.BlockCopy(m_buffer, Take(n), result, 0, n);
				return result;
			}

			public string Str()
			{
				int n = Int();
				if (n == -1)
					return null;
				if (n < 0)
					throw new InvalidDataException("Photon replacement: bad string length " + n);
				return Encoding.UTF8.GetString(m_buffer, Take(n), n);
			}

			// An element count, checked against the bytes left (each element takes at least minSize bytes).
			public int Count(int minSize)
			{
				int n = Int();
				if (n < 0 || (long)n * minSize > Remaining)
					throw new InvalidDataException("Photon replacement: bad element count " + n);
				return n;
			}
		}
	}
}
