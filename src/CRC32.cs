/// <summary>
/// CRC-32 (IEEE 802.3: reflected polynomial 0xEDB88320, initial value and final XOR 0xFFFFFFFF),
/// the checksum ByteStorage stores beside the save data.
/// </summary>
public static class CRC32
{
	private static readonly uint[] table = createTable();

	private static uint[] createTable()
	{
		var t = new uint[256];
		for (uint i = 0; i < 256; i++)
		{
			uint c = i;
			for (int k = 0; k < 8; k++)
			{
				c = ((c & 1) != 0) ? (0xEDB88320u ^ (c >> 1)) : (c >> 1);
			}
			t[i] = c;
		}
		return t;
	}

	public static uint Compute(byte[] buffer)
	{
		return Compute(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// CRC of count bytes of buffer from offset.
	/// </summary>
	public static uint Compute(byte[] buffer, int offset, int count)
	{
		uint crc = 0xFFFFFFFFu;
		for (int i = offset; i < offset + count; i++)
		{
			crc = table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
		}
		return crc ^ 0xFFFFFFFFu;
	}
}
