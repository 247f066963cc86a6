/*
 * A byte buffer for message bodies. Writes reserve space at the write index through take, which
 * grows the array as needed. Reads consume from the read index through read and never go past what
 * was written. All numbers are big-endian through BinaryPrimitives, matching the socket's frame
 * format.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace com.priravo.net
{
    /// <summary>
    /// 字节缓冲: a growable buffer with a read index and a write index, big-endian throughout.
    /// </summary>
    public class ByteBufferV0
    {
        private byte[] buf;
        private int readIndex;
        private int writeIndex;

        private ByteBufferV0(int capacity)
        {
            // Capacity is at least 16 bytes, so Allocate(0) still gets a usable array.
            buf = new byte[Math.Max(capacity, 16)];
        }

        public static ByteBufferV0 Allocate(int capacity)
        {
            return new ByteBufferV0(capacity);
        }

        private Span<byte> take(int n)
        {
            if (writeIndex + n > buf.Length)
            {
                // Grows to double the size or to the exact need, whichever is larger: a 16-byte
                // array holding 14 bytes that takes 4 more becomes max(32, 18) = 32.
                Array.Resize(ref buf, Math.Max(buf.Length * 2, writeIndex + n));
            }
            writeIndex += n;
            return new Span<byte>(buf, writeIndex - n, n);
        }

        private ReadOnlySpan<byte> read(int n)
        {
            // Throws before moving the read index, so a short read leaves the buffer unchanged.
            if (readIndex + n > writeIndex)
            {
                throw new IndexOutOfRangeException("ByteBufferV0: " + n + " bytes wanted, " + ReadableBytes() + " readable");
            }
            readIndex += n;
            return new ReadOnlySpan<byte>(buf, readIndex - n, n);
        }

        public void WriteInt(int v) { BinaryPrimitives.WriteInt32BigEndian(take(4), v); }
        public void WriteShort(short v) { BinaryPrimitives.WriteInt16BigEndian(take(2), v); }
        public void WriteDouble(double v) { BinaryPrimitives.WriteDoubleBigEndian(take(8), v); }
        public void WriteByte(byte v) { take(1)[0] = v; }
        public void WriteBytes(byte[] bytes) { bytes.CopyTo(take(bytes.Length)); }

        /// <summary>Int16 byte count, then the UTF-8 bytes.</summary>
        public void writeUTFString(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s ?? string.Empty);
            WriteShort((short)bytes.Length);
            WriteBytes(bytes);
        }

        public int ReadInt() { return BinaryPrimitives.ReadInt32BigEndian(read(4)); }
        public short ReadShort() { return BinaryPrimitives.ReadInt16BigEndian(read(2)); }
        public double ReadDouble() { return BinaryPrimitives.ReadDoubleBigEndian(read(8)); }
        public byte ReadByte() { return read(1)[0]; }

        public string readUTFString()
        {
            // The count is read as unsigned, so lengths run from 0 to 65535.
            int n = (ushort)ReadShort();
            return Encoding.UTF8.GetString(read(n));
        }

        public int ReadableBytes()
        {
            return writeIndex - readIndex;
        }

        /// <summary>
        /// Only the indices are reset; old bytes stay in the array until later writes overwrite
        /// them.
        /// </summary>
        public void Clear()
        {
            readIndex = 0;
            writeIndex = 0;
        }

        /// <summary>The readable bytes; the read index stays where it is.</summary>
        public byte[] ToArray()
        {
            return new ReadOnlySpan<byte>(buf, readIndex, ReadableBytes()).ToArray();
        }
    }
}
