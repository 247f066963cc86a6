/*
 * Request to enter a room, with code 1000 and a body of one big-endian int32 room ID, so the whole
 * frame is 10 bytes with a length prefix of 6.
 */
using com.priravo.net;

namespace com.priravo.room.message
{
    /// <summary>
    /// 进入房间
    /// </summary>
    public class MsgRoomInto : AbstratMessage
    {
        public const short CODE = 1000;

        public int roomID;

        public MsgRoomInto(int roomID)
        {
            protocalCode = CODE;
            this.roomID = roomID;
        }

        public override void read(ByteBufferV0 buf)
        {
            roomID = buf.ReadInt();
        }

        public override byte[] write(ByteBufferV0 buf)
        {
            buf.WriteInt(roomID);
            return buf.ToArray();
        }
    }
}
