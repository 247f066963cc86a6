/*
 * Numeric states plus a shared hub that forwards them. KSocketClient sends GameStat values through
 * dispatchNetStat on the main thread: CONNECTING when connect starts, CONN once connected, CLOSE
 * after a drop or close(), and TIMEOUT when connecting fails. Dispatch with no subscribers does
 * nothing, and handlers run on the calling thread.
 */
namespace com.priravo.net
{
    /// <summary>
    /// 网络状态: the game socket's stats, as NetEventCenter.onNetStatChange sends them.
    /// </summary>
    public class GameStat
    {
        public const int CONNECTING = 1;
        public const int CONN = 2;
        //连接断开或主动关闭
        public const int CLOSE = 3;
        //连接失败或超时
        public const int TIMEOUT = 4;
    }

    /// <summary>
    /// web请求状态, as NetEventCenter.onWebStatChange sends them.
    /// </summary>
    public class WebStat
    {
        public const int WEB_CONNECTING = 1;
        public const int WEB_CONNECTED = 2;
        public const int WEB_CONNECT_FAIL = 3;
        public const int WEB_CHEACK_VERSION_SUCC = 4;
        public const int WEB_CHEACK_VERSION_FAIL = 5;
        public const int WEB_TOKEN_ERROR = 6;
        public const int WEB_MD5_ERROR = 7;
        //用户不存在或用户名已被使用
        public const int WEB_LOGIN_FAIL = 9;
    }

    public delegate void NetStatHandler(ChannelHandleContext ctx, int stat);
    public delegate void WebStatHandler(int stat);

    public class NetEventCenter
    {
        public static readonly NetEventCenter instance = new NetEventCenter();

        public event NetStatHandler onNetStatChange;
        public event WebStatHandler onWebStatChange;

        /// <summary>
        /// ctx is the socket that changed state, so one handler can tell several clients apart.
        /// </summary>
        public void dispatchNetStat(ChannelHandleContext ctx, int stat)
        {
            if (onNetStatChange != null)
                onNetStatChange(ctx, stat);
        }

        public void dispatchWebStat(int stat)
        {
            if (onWebStatChange != null)
                onWebStatChange(stat);
        }
    }
}
