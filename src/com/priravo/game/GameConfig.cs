namespace com.priravo.game
{
    /// <summary>
    /// 游戏配置. Every address is a setting that the host may change; all point at this machine
    /// by default.
    /// </summary>
    public class GameConfig
    {
        public static string GAME_TYPE = "game";
        //本客户端版本
        public static int VERSION = 1;
        //服务器上的最新版本, 0为尚未检查
        public static int NEW_VERSION = 0;
        //新版本下载地址, 没有新版本时为null
        public static string VERSION_FILE = null;
        public static string WEB_ROOT = "http://127.0.0.1:18080/";
        public static string PAY = "pay";
        //兑换时需保留的金币
        public static int protectMoney = 0;
        public static string GAME_HOST = "127.0.0.1";
        public static int GAME_PORT = 19090;
    }
}
