using System.IO;
using Xunit;

// tPacket is the packing under the save data (SaveDataSNG reads it back field by field).
public class tPacketTests
{
	[Fact]
	public void PackedNumbersAndStringsReadBackInOrder()
	{
		MemoryStream stream = new MemoryStream();
		tPacket.from_ushort(stream, 7);
		tPacket.from_bool(stream, true);
		tPacket.from_int(stream, -123456);
		tPacket.from_float(stream, 2.5f);
		tPacket.from_long(stream, 1L << 40);
		byte[] name = new byte[8];
		Assert.True(tPacket.string2byte(ref name, "hero"));
		tPacket.from_byteArray(stream, name);

		byte[] data = stream.ToArray();
		int cur = 0;
		ushort ver = 0; bool flag = false; int gold = 0; float pos = 0f; long big = 0;
		byte[] text = new byte[8];
		tPacket.to_ushort(ref ver, data, ref cur);
		tPacket.to_bool(ref flag, data, ref cur);
		tPacket.to_int(ref gold, data, ref cur);
		tPacket.to_float(ref pos, data, ref cur);
		tPacket.to_long(ref big, data, ref cur);
		tPacket.to_byteArray(ref text, data, ref cur, 8);

		Assert.Equal((ushort)7, ver);
		Assert.True(flag);
		Assert.Equal(-123456, gold);
		Assert.Equal(2.5f, pos);
		Assert.Equal(1L << 40, big);
		Assert.Equal(data.Length, cur);
		Assert.Equal(4, tPacket.byteLength(text));
		Assert.Equal("hero", System.Text.Encoding.UTF8.GetString(tPacket.byteCopy(text), 0, 4));
	}

	[Fact]
	public void StringStopsAtItsFirstZeroByte()
	{
		byte[] src = { (byte)'a', (byte)'b', 0, (byte)'c', 0 };
		byte[] copy = tPacket.byteCopy(src);
		Assert.Equal(new byte[] { (byte)'a', (byte)'b', 0 }, copy);
		Assert.Equal(2, tPacket.byteLength(src));
		Assert.Equal(2, tPacket.string2byteLength("ab\0cd"));

		byte[] small = new byte[3];
		Assert.False(tPacket.string2byte(ref small, "abc"));
		byte[] fit = new byte[3];
		Assert.True(tPacket.string2byte(ref fit, "ab"));
		Assert.Equal(0, fit[2]);
	}
}
