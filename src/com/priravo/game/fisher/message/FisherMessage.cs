/*
 * Protocol codes and message classes for the fish game. Each message class sets protocalCode in
 * its constructors; read parses the server's reply from a ByteBufferV0 and, where defined, write
 * appends the request fields and returns buf.ToArray(). Requests and replies use different
 * layouts, so fields filled by only one side keep their defaults on the other. Field order in read
 * and write is the wire order and must match the server.
 */
using System;
using System.Linq;
using com.priravo.net;

namespace com.priravo.game.fisher.message
{
    /// <summary>
    /// All codes are Int16 values from 20000 to 20101, within the 32767 limit of short.
    /// </summary>
    public class FisherProtecalCode
    {
        //游戏数据
        public const Int16 GAME_DATA = 20000;
        //设定游戏昵称等信息
        public const Int16 UPDATA_USERINFO = 20001;
        //子弹开火
        public const Int16 BULLET_FIRE = 20010;
        //子弹收回
        public const Int16 BULLET_RAISE = 20020;
        //子弹击中
        public const Int16 BULLET_HIT = 20030;
        //鱼数据
        public const Int16 FISH_DATA = 20050;
        //积分
        public const Int16 SCORE = 20100;
        public const Int16 FULL_FREE = 20101;
    }


    /// <summary>
    /// Fire request: start time and aim point; the reply adds instance, bullet and seat IDs.
    /// </summary>
    public class MsgFisherBulletFire : AbstratMessage
    {
        public int instanceID;
        public int bulletID;
        public Double startTimePoint;
        public int seatIndex;
        public Int16 x, y;
        public MsgFisherBulletFire() 
        {
            protocalCode = FisherProtecalCode.BULLET_FIRE;
        }
        
        /// <summary>
        /// Request constructor; instanceID, bulletID and seatIndex stay 0 since write never sends
        /// them.
        /// </summary>
        public MsgFisherBulletFire( Double startTimePoint ,Int16 x,Int16 y) 
        {
            protocalCode = FisherProtecalCode.BULLET_FIRE;
            this.startTimePoint = startTimePoint;
            this.x = x;
            this.y = y;
        }
        public override void read(ByteBufferV0 buf)
        {
            // Reply order: instance ID, bullet ID, start time as a double, seat index, then x and
            // y as shorts.
            instanceID = buf.ReadInt();
            bulletID = buf.ReadInt();
            startTimePoint = buf.ReadDouble();
            seatIndex = buf.ReadInt();
            x = buf.ReadShort();
            y = buf.ReadShort();
        }

        public override byte[] write(ByteBufferV0 buf)
        {
            // Request order: start time as a double, then x and y as shorts.
            buf.WriteDouble(startTimePoint);
            buf.WriteShort(x);
            buf.WriteShort(y);
            return buf.ToArray();
        }
    }

    /// <summary>
    /// Hit request names the bullet, the hit point and the fish IDs; the reply reports the owner,
    /// fish IDs, a score array and an effect value.
    /// </summary>
    public class MsgFisherBulletHit : AbstratMessage
    {
        public int bulletInstanceID;
        public int[] fishInstanceIDs;
        public int[] scores;
        public Int16 hitX, hitY;
        public int onwer;
        public int effect;
        public MsgFisherBulletHit() 
        {
            protocalCode = FisherProtecalCode.BULLET_HIT;
        }

        public MsgFisherBulletHit(int bulletInstanceID ,int[] fishInstanceIDs, Int16 hitX , Int16 hitY) 
        {
            protocalCode = FisherProtecalCode.BULLET_HIT;
            this.bulletInstanceID = bulletInstanceID;
            this.fishInstanceIDs = fishInstanceIDs;
            this.hitX = hitX;
            this.hitY = hitY;
        }

        public override void read(ByteBufferV0 buf)
        {
            // The reply omits bulletInstanceID, hitX and hitY, so decoded messages keep them at 0.
            onwer = buf.ReadInt();
            fishInstanceIDs = readIntArray(buf);
            scores = readIntArray(buf);
            effect = buf.ReadInt();
        }

        public override byte[] write(ByteBufferV0 buf)
        {
            buf.WriteInt(bulletInstanceID);
            buf.WriteShort(hitX);
            buf.WriteShort(hitY);
            // The fish ID array goes last, after the bullet ID and hit point.
            writeArray(fishInstanceIDs, buf);
            return buf.ToArray();
        }
    }
    /// <summary>
    /// 注：fishID为 mapLable ！注意不是数据库表ID的对应
    /// </summary>
    public class MsgFisherFishData : OnlyReadMessage
    {
        public int instanceID;
        public int fishID;
        public Double startTimePoint;
        public int timeLength;
        /// <summary>
        /// Start and end points, then two control points, each read as an x, y pair of shorts.
        /// </summary>
        public Int16 startX, startY, endX, endY, cp1X, cp1Y, cp2X, cp2Y;
        public int bonus;
        public int bonusAdd;
        public MsgFisherFishData()
        {
            protocalCode = FisherProtecalCode.FISH_DATA;
        }

        /// <summary>
        /// Reply order: instance ID, fishID, start time as a double, duration, the eight point
        /// shorts, then bonus and bonusAdd.
        /// </summary>
        public override void read(ByteBufferV0 buf)
        {
            this.instanceID = buf.ReadInt();
            this.fishID = buf.ReadInt();
            this.startTimePoint = buf.ReadDouble();
            this.timeLength = buf.ReadInt();
            this.startX = buf.ReadShort();
            this.startY = buf.ReadShort();
            this.endX = buf.ReadShort();
            this.endY = buf.ReadShort();
            this.cp1X = buf.ReadShort();
            this.cp1Y = buf.ReadShort();
            this.cp2X = buf.ReadShort();
            this.cp2Y = buf.ReadShort();

            bonus = buf.ReadInt();
            bonusAdd = buf.ReadInt();

        }
    }

    public class MsgFisherGameData : AbstratMessage
    {
        public Int16 currentLevelID;
        public Int16 levelState; //等待 等等。。
        public MsgFisherGameData() 
        {
            protocalCode = FisherProtecalCode.GAME_DATA;
        }

        public override void read(ByteBufferV0 buf)
        {
            this.currentLevelID = buf.ReadShort();
            this.levelState = buf.ReadShort();
        }

        /// <summary>
        /// The request adds no fields before returning buf.ToArray().
        /// </summary>
        public override byte[] write(ByteBufferV0 buf)
        {
            return buf.ToArray();
        }
    }

    /// <summary>
    /// FULL_FREE request carrying one int score; read consumes nothing, so a decoded instance keeps
    /// scores at 0.
    /// </summary>
    public class MsgFisherGetFree : AbstratMessage
    {
        public int scores;
        public MsgFisherGetFree() 
        {
            protocalCode = FisherProtecalCode.FULL_FREE;
        }
        public MsgFisherGetFree(int scores) 
        {
            protocalCode = FisherProtecalCode.FULL_FREE;
            this.scores = scores;
        }

        public override void read(ByteBufferV0 buf)
        {
        }

        public override byte[] write(ByteBufferV0 buf)
        {
            buf.WriteInt(scores);
            return buf.ToArray();
        }
    }

    public class MsgFisherScores : AbstratMessage
    {
        public int playerIndex;
        public int scores;
        public int[] allscores;
        public MsgFisherScores() 
        {
            protocalCode = FisherProtecalCode.SCORE;
        }
        public MsgFisherScores(int scores) 
        {
            protocalCode = FisherProtecalCode.SCORE;
            this.scores = scores;
        }

        public override void read(ByteBufferV0 buf)
        {
            // Only allscores comes from the reply; scores and playerIndex keep their constructor
            // values.
            allscores = readIntArray(buf);
        }

        public override byte[] write(ByteBufferV0 buf)
        {
            // The request sends just the one score.
            buf.WriteInt(scores);
            return buf.ToArray();
        }
    }

    /// <summary>
    /// Sends the user's head, sex and nickname; read consumes nothing.
    /// </summary>
    public class MsgFisherUpdataUserInfo : AbstratMessage
    {
        public String m_nickName;
        public byte m_sex;
        public int m_head;
        public MsgFisherUpdataUserInfo() {
            protocalCode = FisherProtecalCode.UPDATA_USERINFO;
        }
        public MsgFisherUpdataUserInfo(string nickName, Byte sex, int head) 
        {
            protocalCode = FisherProtecalCode.UPDATA_USERINFO;
            this.m_nickName = nickName;
            this.m_sex = sex;
            this.m_head = head;
        }

        public override void read(ByteBufferV0 buf)
        {

        }

        public override byte[] write(ByteBufferV0 buf)
        {
            // Order: head as an int, sex as a byte, then the nickname as a UTF string.
            buf.WriteInt(m_head);
            buf.WriteByte(m_sex);
            buf.writeUTFString(m_nickName);
            return buf.ToArray();
        }
    }
}
