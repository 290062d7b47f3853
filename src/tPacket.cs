/*
 * Provides byte-level packet helpers: measuring and copying zero-terminated byte strings, and
 * reading and writing primitive values. The to_ readers take a buffer and a cursor, which advances
 * by the value's width so calls can be chained in field order. The from_ writers append
 * BitConverter bytes to a MemoryStream in the platform's byte order, so reads and writes must
 * match in both order and type.
 */
using System;
using System.IO;
using System.Text;

public static class tPacket
{
    //--------------------------------------------------------------------------
    /**	\brief	몇바이트 문자열 크기계산.
    @param		src	바이트코드
    */
	public static int byteLength(byte[] src)
	{
		// Counts bytes up to the first zero, or the whole array if there is none.
		int cnt = 0;
		for (int i = 0, cnt_i = src.Length; i < cnt_i; ++i)
		{
			if (src[i] == 0)			break;
			cnt++;
		}

		return cnt;
	}
	
	//--------------------------------------------------------------------------
	/**	\brief	문자열 갯수 체크.
	@param		src	바이트코드
	*/
	public static int byte2wordCount(byte[] src)
	{
		int cnt = 0;
		int st = 0;
		for (int i = 0, cnt_i = src.Length; i < cnt_i; ++i)
		{
			if (src[i] == 0)			break;
			// st counts consecutive bytes of 128 or more. Each byte below 128 counts once, and
			// every second byte of a high run counts once: one low byte followed by two high bytes
			// gives 2, and an unpaired trailing high byte is not counted.
			if (src[i] < 128)
			{
				st = 0;
			}
			else
			{
				++st;
			}
			if (st == 0)
			{
				cnt++; 
			}
			else if ((st & 1) == 0) 
			{
				cnt++;
			}
		}

		return cnt;
	}
	
	//--------------------------------------------------------------------------
	/**	\brief	문자열 길이 체크.
	@param		src	문자열
	*/
	public static int string2byteLength(string src)
	{
		int cnt = 0;
		for (int i = 0, e = src.Length; i < e; ++i)
		{
			if (src[i] == 0)			break;

			// Characters below 128 count as one byte and all others as two. Counting stops at a
			// '\0' character.
			if (src[i] < 128)
				cnt++;
			else
				cnt += 2;
		}

		return cnt;
	}

	public static byte[] byteCopy(byte[] src)
	{
		int len = byteLength(src);

		// The copy holds the bytes before the first zero plus one terminating zero.
		byte[] dst = new byte[len + 1];

		int i = 0;
		for (; i < len; ++i)
			dst[i] = src[i];

		dst[len] = 0;

		return dst;
	}

	public static bool string2byte(ref byte[] dst, string src)
	{
		// Rejects input by UTF-8 byte count. It always
		// leaves room for the terminating zero.
		if (dst.Length <= System.Text.Encoding.UTF8.GetByteCount(src))
			return false;

		// dst keeps its earlier contents beyond the terminator, and is left unchanged when false
		// is returned.
		byte[] source = System.Text.Encoding.UTF8.GetBytes(src);
		int len = source.Length;
		if (len >= dst.Length)
			len = dst.Length - 1;

		for (int i = 0; i < len; ++i)
			dst[i] = source[i];

		dst[len] = 0;
		return true;
	}

	public static void to_byte(ref byte dst, byte[] src, ref int cur)
	{
		dst = src[cur];
		++cur;
	}

	public static void to_bool(ref bool dst, byte[] src, ref int cur)
	{
		dst = src[cur] != 0 ? true : false;
		++cur;
	}

	public static void to_short(ref short dst, byte[] src, ref int cur)
	{
		dst = BitConverter.ToInt16(src, cur);
		cur += 2;
	}

	public static void to_ushort(ref ushort dst, byte[] src, ref int cur)
	{
		dst = BitConverter.ToUInt16(src, cur);
		cur += 2;
	}

	public static void to_int(ref int dst, byte[] src, ref int cur)
	{
		dst = BitConverter.ToInt32(src, cur);
		cur += 4;
	}

	public static void to_uint(ref uint dst, byte[] src, ref int cur)
	{
		dst = BitConverter.ToUInt32(src, cur);
		cur += 4;
	}

	public static void to_long(ref long dst, byte[] src, ref int cur)
	{
		dst = BitConverter.ToInt64(src, cur);
		cur += 8;
	}

	public static void to_ulong(ref ulong dst, byte[] src, ref int cur)
	{
		dst = BitConverter.ToUInt64(src, cur);
		cur += 8;
	}

	public static void to_float(ref float dst, byte[] src, ref int cur)
	{
		dst = BitConverter.ToSingle(src, cur);
		cur += 4;
	}

	public static void to_byteArray(ref byte[] dst, byte[] src, ref int cur, int size)
	{
		// dst must already hold at least size bytes.
		System.Buffer.BlockCopy(src, cur, dst, 0, size);
		cur += size;
	}

	public static void from_byte(MemoryStream stream, byte src)
	{
		stream.WriteByte(src);
	}
	
	public static void from_bool(MemoryStream stream, bool src)
	{
		// BitConverter encodes a bool as a single byte, matching to_bool.
		byte[] bytes = BitConverter.GetBytes(src);
		stream.Write(bytes, 0, bytes.Length);
	}
	
	public static void from_short(MemoryStream stream, short src)
	{
		byte[] bytes = BitConverter.GetBytes(src);
		stream.Write(bytes, 0, bytes.Length);
	}

	public static void from_ushort(MemoryStream stream, ushort src)
	{
		byte[] bytes = BitConverter.GetBytes(src);
		stream.Write(bytes, 0, bytes.Length);
	}
	
	public static void from_int(MemoryStream stream, int src)
	{
		byte[] bytes = BitConverter.GetBytes(src);
		stream.Write(bytes, 0, bytes.Length);
	}
	
	public static void from_uint(MemoryStream stream, uint src)
	{
		byte[] bytes = BitConverter.GetBytes(src);
		stream.Write(bytes, 0, bytes.Length);
	}

	public static void from_long(MemoryStream stream, long src)
	{
		byte[] bytes = BitConverter.GetBytes(src);
		stream.Write(bytes, 0, bytes.Length);
	}

	public static void from_ulong(MemoryStream stream, ulong src)
	{
		byte[] bytes = BitConverter.GetBytes(src);
		stream.Write(bytes, 0, bytes.Length);
	}

	public static void from_float(MemoryStream stream, float src)
	{
		byte[] bytes = BitConverter.GetBytes(src);
		stream.Write(bytes, 0, bytes.Length);
	}
	
	public static void from_byteArray(MemoryStream stream, byte[] src)
	{
		stream.Write(src, 0, src.Length);
	}
}
