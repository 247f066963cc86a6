/*
 * Gate-server messages: each constructor sets the protocol code, read fills the fields from a
 * received body, and write appends them to the buffer it is given and returns that buffer's
 * readable bytes as the body KSocketClient frames. Fields go on the wire big-endian and in
 * declaration order. Strings are an Int16 byte count followed by UTF-8 bytes. read and write must
 * keep the same field order the server uses.
 */
using com.priravo.net;

namespace com.priravo.gate.message
{
    /// <summary>
    /// 登录结果
    /// </summary>
    public class MsgLogin : OnlyReadMessage
    {
        public int userID;
        public string nickname;
        public int money;

        public MsgLogin()
        {
            protocalCode = GateProtecalCode.LOGIN;
        }

        /// <summary>
        /// Body is an int32 ID, a string and an int32 money, so a nickname of 2 UTF-8 bytes makes
        /// the body 4+2+2+4 = 12 bytes.
        /// </summary>
        public override void read(ByteBufferV0 buf)
        {
            userID = buf.ReadInt();
            nickname = buf.readUTFString();
            money = buf.ReadInt();
        }
    }

    /// <summary>
    /// 服务器时间: the request has no body; the reply carries the server's time in ms.
    /// </summary>
    public class MsgRemoteTime : AbstratMessage
    {
        public double time;

        public MsgRemoteTime()
        {
            protocalCode = GateProtecalCode.REMOTE_TIME;
        }

        public override void read(ByteBufferV0 buf)
        {
            time = buf.ReadDouble();
        }

        /// <summary>
        /// The request carries no body: given the fresh buffer that send passes, this returns an
        /// empty array, so the sent frame is 6 bytes, a length of 2 and then the code.
        /// </summary>
        public override byte[] write(ByteBufferV0 buf)
        {
            return buf.ToArray();
        }
    }

    /// <summary>
    /// 购买(充值)
    /// </summary>
    public class MsgBuyGoods : AbstratMessage
    {
        public int goods;
        public int money;
        public string accounts;
        public int payType;

        public MsgBuyGoods(int goods, int money, string accounts, int payType)
        {
            protocalCode = GateProtecalCode.BUY_GOODS;
            this.goods = goods;
            this.money = money;
            this.accounts = accounts;
            this.payType = payType;
        }

        public override void read(ByteBufferV0 buf)
        {
            goods = buf.ReadInt();
            money = buf.ReadInt();
            accounts = buf.readUTFString();
            payType = buf.ReadInt();
        }

        /// <summary>
        /// accounts goes out as an Int16 count plus UTF-8 bytes, and a null accounts is written as
        /// an empty string.
        /// </summary>
        public override byte[] write(ByteBufferV0 buf)
        {
            buf.WriteInt(goods);
            buf.WriteInt(money);
            buf.writeUTFString(accounts);
            buf.WriteInt(payType);
            return buf.ToArray();
        }
    }

    /// <summary>
    /// 兑换
    /// </summary>
    public class MsgExchange : AbstratMessage
    {
        public int money;
        public string accounts;

        public MsgExchange(int money, string accounts)
        {
            protocalCode = GateProtecalCode.EXCHANGE;
            this.money = money;
            this.accounts = accounts;
        }

        public override void read(ByteBufferV0 buf)
        {
            money = buf.ReadInt();
            accounts = buf.readUTFString();
        }

        public override byte[] write(ByteBufferV0 buf)
        {
            buf.WriteInt(money);
            buf.writeUTFString(accounts);
            return buf.ToArray();
        }
    }
}
