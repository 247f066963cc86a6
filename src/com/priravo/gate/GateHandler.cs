/*
 * Gate protocol codes and the handling of incoming gate messages. GateHandler.decode reads the
 * body for the given code and passes it on: a login goes to GameDataCenter and then to
 * GateEventCenter listeners, and a token error becomes a WebStat. An account switch becomes a flag
 * on GameModel, server alerts go to ServerAlert listeners, and server time goes to RemoteTimer.
 * Codes without a case in decode are ignored.
 */
using com.priravo.game;
using com.priravo.gate.message;
using com.priravo.net;

namespace com.priravo.gate
{
    /// <summary>
    /// 网关协议号
    /// </summary>
    public class GateProtecalCode
    {
        //token登录 / 登录结果 / token无效
        public const short TOKEN_LOGIN = 100;
        public const short LOGIN = 101;
        public const short TOKEN_ERROR = 102;
        //账号在别处登录
        public const short ONLINE_SWITCH = 103;
        //系统提示
        public const short SERVER_ALERT = 110;
        //服务器时间
        public const short REMOTE_TIME = 120;
        public const short BUY_GOODS = 130;
        public const short EXCHANGE = 131;
    }

    public delegate void LoginHandler(MsgLogin msg);

    public class GateEventCenter
    {
        public static readonly GateEventCenter instance = new GateEventCenter();

        public event LoginHandler onLogin;

        public void dispatchLogin(MsgLogin msg)
        {
            if (onLogin != null)
                onLogin(msg);
        }
    }

    public delegate void ServerAlertHandler(string info, int channel, string title);

    /// <summary>
    /// 系统提示: channel flags say where it shows.
    /// </summary>
    public class ServerAlert
    {
        /// <summary>
        /// These are bit flags that combine: 5 means ALERT and INFO_POP together.
        /// </summary>
        public const int ALERT = 1;
        public const int INFO = 2;
        public const int INFO_POP = 4;

        public static readonly ServerAlert instance = new ServerAlert();

        public event ServerAlertHandler onAlert;

        public void dispatchAlert(string info, int channel, string title)
        {
            if (onAlert != null)
                onAlert(info, channel, title);
        }
    }

    /// <summary>
    /// 网关消息处理
    /// </summary>
    public class GateHandler : ChannelHandleContext
    {
        public override void decode(ChannelHandleContext ctx, ByteBufferV0 inBuff, short code)
        {
            switch (code)
            {
                case GateProtecalCode.LOGIN:
                    MsgLogin login = new MsgLogin();
                    login.read(inBuff);
                    // GameDataCenter is updated before listeners run, so handlers such as
                    // GameControler.onLogin already see the new user id.
                    GameDataCenter.onLogin(login);
                    GateEventCenter.instance.dispatchLogin(login);
                    break;
                case GateProtecalCode.TOKEN_ERROR:
                    NetEventCenter.instance.dispatchWebStat(WebStat.WEB_TOKEN_ERROR);
                    break;
                case GateProtecalCode.ONLINE_SWITCH:
                    // Only sets the flag; this handler does nothing else for this code.
                    GameModel.onlineSwitched = true;
                    break;
                case GateProtecalCode.SERVER_ALERT:
                    // The body order is the info string, then the channel int, then the title
                    // string. The title is read inside the call, after the channel.
                    string info = inBuff.readUTFString();
                    int channel = inBuff.ReadInt();
                    ServerAlert.instance.dispatchAlert(info, channel, inBuff.readUTFString());
                    break;
                case GateProtecalCode.REMOTE_TIME:
                    MsgRemoteTime time = new MsgRemoteTime();
                    time.read(inBuff);
                    // The server time read from the message is passed on, and RemoteTimer derives
                    // the offset from it.
                    RemoteTimer.onRemoteTime(time.time);
                    break;
            }
        }
    }
}
