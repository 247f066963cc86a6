/*
 * Web requests to GameConfig.WEB_ROOT for the version check, account login and registration, run
 * as coroutines on a singleton component. Each request increments sendNum and raises
 * WEB_CONNECTING, then increments resultNum when it ends. A transport error raises
 * WEB_CONNECT_FAIL and calls the failure callback. A first line other than "0" alerts the second
 * line and dispatches the first as a WebStat. A successful login or registration stores the token
 * and connects the game socket.
 */
using System;
using System.Collections;
using UnityEngine;
using com.priravo.net;

namespace com.priravo.game.user
{
    /// <summary>
    /// web服务: version check, login and registration. Each answer is lines of text: "0" and the
    /// data, or the WebStat of a refusal and the reason to show.
    /// </summary>
    public class UserWebUtils : ManagerComponent<UserWebUtils>
    {
        /// <summary>
        /// sendNum minus resultNum is the number of requests still waiting; 3 sent and 2 answered
        /// leaves 1 pending.
        /// </summary>
        private int sendNum;
        private int resultNum;

        public static UserWebUtils getInstance()
        {
            UserWebUtils utils = Instance;
            // Marks the component to survive scene loads each time it is fetched.
            DontDestroyOnLoad(utils);
            return utils;
        }

        public int getSendNum()
        {
            return sendNum;
        }

        public int getResultNum()
        {
            return resultNum;
        }

        public void checkVersion()
        {
            request("version?game=" + Uri.EscapeDataString(GameConfig.GAME_TYPE), answer =>
            {
                // answer[1] is the newest version, and answer[2] is read only when that version is
                // newer. For example, with VERSION 1, the answer "0\n2\nfile" sets NEW_VERSION to
                // 2 and VERSION_FILE to "file".
                GameConfig.NEW_VERSION = int.Parse(answer[1]);
                if (GameConfig.NEW_VERSION > GameConfig.VERSION)
                    GameConfig.VERSION_FILE = answer[2];
                NetEventCenter.instance.dispatchWebStat(WebStat.WEB_CHEACK_VERSION_SUCC);
            }, () =>
            {
                //连不上也让玩家继续
                GameConfig.NEW_VERSION = GameConfig.VERSION;
                // The fail stat comes after NEW_VERSION is set equal to VERSION, so listeners see
                // no newer version.
                NetEventCenter.instance.dispatchWebStat(WebStat.WEB_CHEACK_VERSION_FAIL);
            });
        }

        //md5: 密码的PHP MD5
        public void login(string name, string md5)
        {
            // There is no failure callback here, so a transport error only raises
            // WEB_CONNECT_FAIL.
            request("login?name=" + Uri.EscapeDataString(name) + "&pwd=" + Uri.EscapeDataString(md5), onToken, null);
        }

        //快速开始: 服务器创建账号
        public void reg()
        {
            request("reg", answer =>
            {
                LocalGameData.instance.username = answer[2];
                LocalGameData.instance.password = answer[3];
                onToken(answer);
            }, null);
        }

        //pwd: 输入的密码, 服务器保存它的PHP MD5
        public void reg(string name, string pwd, string friend, string nick)
        {
            request("reg?name=" + Uri.EscapeDataString(name) + "&pwd=" + Uri.EscapeDataString(pwd)
                + "&friend=" + Uri.EscapeDataString(friend) + "&nick=" + Uri.EscapeDataString(nick), onToken, null);
        }

        private void onToken(string[] answer)
        {
            LocalGameData.instance.token = answer[1];
            tokenLoginSocket();
        }

        public bool tokenLoginSocket()
        {
            // "" means no stored token, so no connection is attempted and false is returned.
            if (LocalGameData.instance.token == string.Empty)
                return false;
            GameSocket.instance.connect(GameConfig.GAME_HOST, GameConfig.GAME_PORT);
            return true;
        }

        private void request(string path, Action<string[]> onSucc, Action onFail)
        {
            sendNum++;
            NetEventCenter.instance.dispatchWebStat(WebStat.WEB_CONNECTING);
            StartCoroutine(_request(path, onSucc, onFail));
        }

        IEnumerator _request(string path, Action<string[]> onSucc, Action onFail)
        {
            // The paths carry no leading slash, so the separator comes from WEB_ROOT.
            WWW www = new WWW(GameConfig.WEB_ROOT + path);
            yield return www;
            resultNum++;
            if (!string.IsNullOrEmpty(www.error))
            {
                GLog.error("web: " + path + " " + www.error);
                NetEventCenter.instance.dispatchWebStat(WebStat.WEB_CONNECT_FAIL);
                if (onFail != null)
                    onFail();
                yield break;
            }
            NetEventCenter.instance.dispatchWebStat(WebStat.WEB_CONNECTED);
            string[] answer = www.text.Split('\n');
            // Only a first line of exactly "0" counts as success; any other first line is parsed
            // as an int WebStat code.
            if (answer[0] == "0")
            {
                onSucc(answer);
            }
            else
            {
                // The reason is alerted before the stat is dispatched.
                Alert.alert(answer[1]);
                NetEventCenter.instance.dispatchWebStat(int.Parse(answer[0]));
            }
        }
    }
}
