/*
 * Saved writes four values of different types in sequence. One test reads them back with Load
 * calls in the same order, and the other flips one bit and expects Read to throw.
 */
using System.IO;
using Xunit;

public class SaveFormatTests : EngineTest
{
	static byte[] Saved()
	{
		var bs = new ByteStorage();
		bs.Store(42);
		bs.Store("テスト");
		bs.Store(1234567890123L);
		bs.Store(new[] { true, false, true });
		var ms = new MemoryStream();
		bs.Write(ms);
		return ms.ToArray();
	}

	[Fact]
	public void WrittenValuesReadBackInOrder()
	{
		var bs = new ByteStorage();
		bs.Read(new MemoryStream(Saved()));
		Assert.Equal(42, bs.LoadInt());
		Assert.Equal("テスト", bs.LoadString());
		Assert.Equal(1234567890123L, bs.LoadLong());
		Assert.Equal(new[] { true, false, true }, bs.LoadBoolArray(3));
	}

	[Fact]
	public void AChangedByteFailsTheCrcCheck()
	{
		var data = Saved();
		// One bit at offset 10 is inverted, and the check run by Read has to catch it.
		data[10] ^= 0x01;
		Assert.ThrowsAny<System.Exception>(() => new ByteStorage().Read(new MemoryStream(data)));
	}
}
