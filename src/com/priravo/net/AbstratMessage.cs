namespace com.priravo.net
{
    /// <summary>
    /// 消息基类: a protocol code and a body that is read from or written to a ByteBufferV0.
    /// </summary>
    public abstract class AbstratMessage
    {
        public short protocalCode;

        public abstract void read(ByteBufferV0 buf);

        public abstract byte[] write(ByteBufferV0 buf);

        /// <summary>Int32 count, then the ints.</summary>
        protected int[] readIntArray(ByteBufferV0 buf)
        {
            int[] arr = new int[buf.ReadInt()];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = buf.ReadInt();
            }
            return arr;
        }

        protected void writeArray(int[] arr, ByteBufferV0 buf)
        {
            arr = arr ?? new int[0];
            buf.WriteInt(arr.Length);
            foreach (int v in arr)
            {
                buf.WriteInt(v);
            }
        }
    }

    /// <summary>
    /// 只读消息: a message that only comes from the server.
    /// </summary>
    public abstract class OnlyReadMessage : AbstratMessage
    {
        public override byte[] write(ByteBufferV0 buf)
        {
            return buf.ToArray();
        }
    }

    /// <summary>
    /// 单字符串消息: GLog's remote lines (42 errors, 44 logs).
    /// </summary>
    public class MsgOneString : AbstratMessage
    {
        public string value;

        public MsgOneString(short code, string value)
        {
            protocalCode = code;
            this.value = value;
        }

        public override void read(ByteBufferV0 buf)
        {
            value = buf.readUTFString();
        }

        public override byte[] write(ByteBufferV0 buf)
        {
            buf.writeUTFString(value);
            return buf.ToArray();
        }
    }
}
