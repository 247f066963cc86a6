/*
 * Holds per-user data and the server clock offset. A login reply sets the current user id and
 * writes the nickname and money into a UserData created on demand. A time reply sets
 * RemoteTimer.offset.
 */
using System;
using System.Collections.Generic;
using com.priravo.gate.message;
using com.priravo.net;

namespace com.priravo.game
{
    public class UserData
    {
        public int userID;
        public string nickname;
        public int money;
    }

    public class UserDataCenter
    {
        private readonly Dictionary<int, UserData> datas = new Dictionary<int, UserData>();

        /// <summary>
        /// Creates and stores the record on first access, so callers always get a non-null record.
        /// Later calls return the same instance: getData(7) twice gives one object.
        /// </summary>
        public UserData getData(int userID)
        {
            UserData data;
            if (!datas.TryGetValue(userID, out data))
            {
                data = new UserData { userID = userID };
                datas[userID] = data;
            }
            return data;
        }
    }

    /// <summary>
    /// 游戏数据, filled by the login reply.
    /// </summary>
    public class GameDataCenter
    {
        public static UserDataCenter userDataCenter = new UserDataCenter();

        private static int userID;

        public static int getUserID()
        {
            return userID;
        }

        public static void onLogin(MsgLogin msg)
        {
            userID = msg.userID;
            // A repeat login for the same id updates the existing record rather than replacing it.
            UserData data = userDataCenter.getData(userID);
            data.nickname = msg.nickname;
            data.money = msg.money;
        }
    }

    /// <summary>
    /// 服务器时间
    /// </summary>
    public class RemoteTimer
    {
        //服务器时间减本地时间(毫秒)
        public static double offset;

        public static void requestRemoteTime()
        {
            // The reply comes back through GateHandler's REMOTE_TIME case.
            GameSocket.instance.send(new MsgRemoteTime());
        }

        public static void onRemoteTime(double serverTime)
        {
            // The offset is server milliseconds minus local Unix milliseconds. For example, server
            // 1000500 and local 1000000 give 500, meaning the server is half a second ahead.
            offset = serverTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
