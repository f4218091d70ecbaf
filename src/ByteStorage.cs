/*
 * Packs bools, ints, longs, floats, Vector2s, strings and raw bytes into a growable byte buffer,
 * then writes it to a stream as a 4-byte length, a 4-byte CRC32 of the plain data and the data
 * XOR-masked; Read reverses this. Each Store overload appends at pos and calls doubler until the
 * value fits, and each Load method reads from pos and advances it. Values carry no type tags, so
 * loads must repeat the stores' sequence and types exactly. After Read, pos is reset to 0 so
 * loading starts at the first stored value.
 */
using System.IO;
using UnityEngine;
using System;

public class ByteStorage
{
    private byte[] buffer;
    /// <summary>
    /// Capacity of buffer, 65536 bytes at start. doubler and Read keep it equal to buffer.Length,
    /// and every Store compares against it to decide when to grow.
    /// </summary>
    private int size = 0x10000;
    /// <summary>
    /// Shared cursor for writing and reading. Store advances it by the bytes written, each Load by
    /// the bytes consumed, and Write uses it as the data length.
    /// </summary>
    private int pos = 0;

    public ByteStorage()
    {
        buffer = new byte[size];
    }

    /// <summary>
    /// Masks every byte of buffer in place with a key that starts at 0 and rises by 7 per byte,
    /// wrapping as a byte: index 0 uses 0, index 1 uses 7, index 37 uses 259 mod 256 = 3. The key
    /// depends only on the index, so masking the full buffer in Write and unmasking only the first
    /// pos bytes in Read give matching results.
    /// </summary>
    public void Encrypt()
    {
        byte key = 0;
        // This loop counter hides the pos field, so the write and read cursor is left untouched.
        for (int pos = 0; pos < buffer.Length; pos++)
        {
            buffer[pos] ^= key;
            key += 7;
        }
    }

    public void Decrypt()
    {
        // XOR with the same key sequence twice restores the original bytes, so unmasking is the
        // same pass.
        Encrypt();
    }

    public void Write(Stream output)
    {
        byte[] bytes = BitConverter.GetBytes(pos);
        output.Write(bytes, 0, bytes.Length);
        // The CRC is taken before masking and covers only the first pos bytes. Encrypt then masks
        // buffer itself, so after Write the in-memory data stays masked.
        uint crc = CRC32.Compute(buffer, 0, pos);
        byte[] crcData = BitConverter.GetBytes(crc);
        output.Write(crcData, 0, crcData.Length);
        Encrypt();
        output.Write(buffer, 0, pos);
    }

    public void Read(Stream input)
    {
        byte[] lengthBytes = new byte[4];
        int len = input.Read(lengthBytes, 0, 4);
        if (len != 4)
        {
            throw new Exception("invalid file format: read size:" + len);
        }
        int dataLength = BitConverter.ToInt32(lengthBytes, 0);
        // Position already counts the 4 length bytes. The rest of the stream must still hold 4 CRC
        // bytes plus the data: a 108-byte stream at position 4 allows at most 100 data bytes. A
        // non-seekable stream only gets the negative check.
        if (dataLength < 0 || (input.CanSeek && dataLength > input.Length - input.Position - 4))
        {
            throw new Exception("invalid file format: data size:" + dataLength);
        }
        buffer = new byte[dataLength];

        byte[] crcBytes = new byte[4];
        len = input.Read(crcBytes, 0, 4);
        if (len != 4)
        {
            throw new Exception("invalid CRC position: read size:" + len);
        }

        uint storedCrc = BitConverter.ToUInt32(crcBytes, 0);
        input.Read(buffer, 0, dataLength);
        Decrypt();
        // Recomputed over the unmasked data, which is the same data Write hashed before masking.
        uint computedCrc = CRC32.Compute(buffer);

        if (storedCrc != computedCrc)
        {
            throw new Exception("invalid CRC" + string.Format(" {0} vs {1}", storedCrc, computedCrc));
        }
        // Rewinds the cursor for the Load calls and makes size match the exactly sized buffer.
        pos = 0;
        size = dataLength;
    }

    public void Store(bool value)
    {
        // BitConverter gives one byte for a bool, which is why LoadBool advances by 1.
        byte[] bytes = BitConverter.GetBytes(value);
        while (size < bytes.Length + pos)
        {
            doubler();
        }
        Array.Copy(bytes, 0, buffer, pos, bytes.Length);
        pos += bytes.Length;
    }

    public bool LoadBool()
    {
        bool value = BitConverter.ToBoolean(buffer, pos);
        pos += 1;
        return value;
    }

    /// <summary>
    /// No element count is written, so the reader must pass the same length to LoadBoolArray.
    /// </summary>
    public void Store(bool[] bs)
    {
        foreach (bool b in bs)
        {
            Store(b);
        }
    }

    public bool[] LoadBoolArray(int size)
    {
        bool[] values = new bool[size];
        for (int i = 0; i < size; i++)
        {
            values[i] = LoadBool();
        }
        return values;
    }

    public void Store(long value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        while (size < bytes.Length + pos)
        {
            doubler();
        }
        Array.Copy(bytes, 0, buffer, pos, bytes.Length);
        pos += bytes.Length;
    }

    public long LoadLong()
    {
        long value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        return value;
    }

    public void Store(long[] ls)
    {
        Store(ls, ls.Length);
    }

    /// <summary>
    /// Writes only the first size elements and no count, so the reader must already know size.
    /// </summary>
    public void Store(long[] ls, int size)
    {
        for (int p = 0; p < size; p++)
        {
            Store(ls[p]);
        }
    }

    public long[] LoadLongArray(int size)
    {
        long[] values = new long[size];
        for (int i = 0; i < size; i++)
        {
            values[i] = LoadLong();
        }
        return values;
    }

    public void Store(int value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        while (size < bytes.Length + pos)
        {
            doubler();
        }
        Array.Copy(bytes, 0, buffer, pos, bytes.Length);
        pos += bytes.Length;
    }

    /// <summary>
    /// Writes the UTF-16 byte count as an int, then the bytes. "AB" becomes the count 4 followed by
    /// 4 bytes; the count is in bytes, not characters.
    /// </summary>
    public void Store(string str)
    {
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(str);
        Store(bytes.Length);
        while (size < bytes.Length + pos)
        {
            doubler();
        }
        Array.Copy(bytes, 0, buffer, pos, bytes.Length);
        pos += bytes.Length;
    }

    public string LoadString()
    {
        int strlen = LoadInt();
        // Rejects a negative length or one that runs past the end of the buffer before copying, so
        // a damaged count throws instead of reading beyond the data.
        if (strlen < 0 || strlen > buffer.Length - pos)
        {
            throw new Exception("invalid string length:" + strlen);
        }
        byte[] bytes = new byte[strlen];
        Array.Copy(buffer, pos, bytes, 0, strlen);
        string value = System.Text.Encoding.Unicode.GetString(bytes);
        pos += strlen;
        return value;
    }

    public int LoadInt()
    {
        int value = BitConverter.ToInt32(buffer, pos);
        pos += 4;
        return value;
    }

    public void Store(int[] ints)
    {
        Store(ints, ints.Length);
    }

    public void Store(int[] ints, int size)
    {
        for (int p = 0; p < size; p++)
        {
            Store(ints[p]);
        }
    }

    public int[] LoadIntArray(int size)
    {
        int[] values = new int[size];
        for (int i = 0; i < size; i++)
        {
            values[i] = LoadInt();
        }
        return values;
    }

    /// <summary>
    /// Each inner array is preceded by its own length. The outer count is not written and must be
    /// passed to LoadIntArrayOfArray.
    /// </summary>
    public void Store(int[][] intss, int size)
    {
        for (int p = 0; p < size; p++)
        {
            Store(intss[p].Length);
            Store(intss[p], intss[p].Length);
        }
    }

    public int[][] LoadIntArrayOfArray(int size)
    {
        int[][] values = new int[size][];
        for (int i = 0; i < size; i++)
        {
            int subsize = LoadInt();
            // Limits the inner count to the whole ints left in the buffer: with 40 bytes
            // remaining, at most 10.
            if (subsize < 0 || subsize > (buffer.Length - pos) / 4)
            {
                throw new Exception("invalid array length:" + subsize);
            }
            values[i] = LoadIntArray(subsize);
        }
        return values;
    }

    public void Store(float f)
    {
        byte[] bytes = BitConverter.GetBytes(f);
        while (size < bytes.Length + pos)
        {
            doubler();
        }
        Array.Copy(bytes, 0, buffer, pos, bytes.Length);
        pos += bytes.Length;
    }

    public void Store(Vector2 vec)
    {
        Store(vec.x);
        Store(vec.y);
    }

    public float LoadFloat()
    {
        float value = BitConverter.ToSingle(buffer, pos);
        pos += 4;
        return value;
    }

    public Vector2 LoadVector2()
    {
        Vector2 v = new Vector2();
        v.x = LoadFloat();
        v.y = LoadFloat();
        return v;
    }

    public void Store(byte[] bytes)
    {
        while (size < bytes.Length + pos)
        {
            doubler();
        }
        Array.Copy(bytes, 0, buffer, pos, bytes.Length);
        pos += bytes.Length;
    }

    /// <summary>
    /// Copies size bytes, which is the capacity and not pos. After Stores the result includes the
    /// unused zero tail; after Read it is exactly the loaded data.
    /// </summary>
    public byte[] ReadWholeBuffer()
    {
        byte[] b = new byte[size];
        System.Array.Copy(buffer, 0, b, 0, size);
        return b;
    }


    /// <summary>
    /// Doubles the capacity while keeping the first size bytes, for example 65536 to 131072. The
    /// Store methods loop on this until pos plus the value's length fits.
    /// </summary>
    private void doubler()
    {
        byte[] newBuffer = new byte[buffer.Length * 2];
        Array.Copy(buffer, newBuffer, size);
        buffer = newBuffer;
        size = buffer.Length;
    }
}
