/*
 * Constant Chinese alert texts, covering connection, version, login and registration input, and
 * money exchange, plus one payment-type code.
 */
namespace com.priravo.game
{
    /// <summary>
    /// 语言配置
    /// </summary>
    public class GlobalLgConfig
    {
        public const string ALERT_EXITGAME_ASK = "确定要退出吗？";
        public const string ALERT_LOGIN_FAIL = "登录失败，请检查网络！";
        public const string ALERT_ONLINE_SWITCH = "您的账号已在别处登录！是否重新连接？";
        public const string ALERT_SOKET_CLOSED_RETRY = "与服务器的连接已断开，是否重新连接？";
        public const string ALERT_SOCKET_TIME_OUT = "连接服务器超时！";
        public const string ALERT_NEW_VERSION_NEED_UPDATE = "发现新版本，请下载更新！";
        public const string ALERT_DATA_SENDING = "数据发送中，请稍候！";
        public const string ALERT_NEED_INPUT_USERNAME = "请输入用户名！";
        public const string ALERT_NEED_INPUT_PASSWORD = "请输入密码！";
        public const string ALERT_INPUT_PASSWORD_NO_SAME = "两次输入的密码不一致！";
        public const string ALERT_NEED_INPUT_FRIEND = "请输入推广人！";
        public const string ALERT_INPUT_NEED_MONEY = "请输入正确的金额！";
        public const string ALERT_CANT_EXCHANGE_NO_HAVE_MONEY = "金币不足，无法兑换！";
        /// <summary>
        /// A short phrase rather than a full sentence like the others.
        /// </summary>
        public const string ALERT_NEED_KEEP_MONEY = "需保留";

        //支付类型: 线下支付
        public const int I_OUTLINE_PAY = 1;
    }
}
