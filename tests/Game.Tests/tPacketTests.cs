using Xunit;

// tPacket is the packing under the save data (SaveDataSNG reads it back field by field).
public class tPacketTests
{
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
