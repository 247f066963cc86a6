/*
 * Plays the game's login scenes against a server fixture by clicking script methods, typing into
 * fields and running host frames, then checks the alert text, which objects show, lines printed by
 * the game and the server, and the account data kept in LocalGameData. Each test calls start with
 * a scene name and then alternates Player actions with until, which is given the condition that
 * the next step depends on. Some tests check a second or third case by building a new
 * AccountTests, which runs the GameTest set-up again with the same fixture, before calling start
 * once more. Server-side effects such as web logins, buys and exchanges are checked by counting
 * printed lines.
 */
using System;
using System.Net.Sockets;
using com.priravo.game;
using com.priravo.game.message;
using com.priravo.game.user;
using com.priravo.net;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Start-up, accounts, the kept connection, server messages, buy and exchange.</summary>
    public class AccountTests : GameTest
    {
        public AccountTests(ServerFixture fx) : base(fx) { }

        /// <summary>
        /// Home counts as reached only once its BuyPanel shows, so waiting on this also waits for
        /// the home scene's objects.
        /// </summary>
        private static bool atHome() { return scene == "home" && showing("BuyPanel"); }

        [Fact]
        public void StartUpChecksTheVersionFirst()
        {
            // With a newer version on the server, start-up stops at the update alert, and
            // answering yes must both open the server's download link and quit, as the printed
            // lines show.
            fx.server.newestVersion = 2;
            start("login");
            until(() => alert == GlobalLgConfig.ALERT_NEW_VERSION_NEED_UPDATE);
            Player.click("Alert", "onYes");
            Assert.True(logged("[Application.OpenURL] " + fx.server.downloadUrl) && logged("[Application.Quit]"));
        }

        [Fact]
        public void StartUpShowsTheMenuOrTheSavedLoginOrGoesOnWithoutAWebServer()
        {
            // The login2 scene shows the menu and the login form together, and quick start from
            // there must still reach home.
            start("login2");
            until(() => showing("LoginMenu/Menu"));
            Assert.True(showing("LoginMenu/Login"));
            Player.click("LoginMenu", "fastStart");
            until(atHome);

            // In this case a saved username and hashed password fill in the username field, and
            // the test runs one more frame before it reads the field.
            new AccountTests(fx);
            LocalGameData.instance.username = "demo";
            LocalGameData.instance.password = "e14fcd72fc01736928c70c08a0328de5";
            start("login");
            until(() => showing("LoginMenu/Login"));
            EngineHost.Frame(0.02f);
            Assert.Equal("demo", Player.find("Login/username").GetComponent<UnityEngine.UI.InputField>().text);

            new AccountTests(fx);
            // In this case the web root points at a port taken from freePort, and start-up must
            // end on the login-fail alert with the login form still shown.
            GameConfig.WEB_ROOT = "http://127.0.0.1:" + ServerFixture.freePort() + "/";
            start("login");
            until(() => alert == GlobalLgConfig.ALERT_LOGIN_FAIL && showing("LoginMenu/Login"));
        }

        [Fact]
        public void LoginChecksItsFieldsHashesThePasswordAndShowsTheServersReason()
        {
            start("login");
            until(() => showing("LoginMenu/Menu"));
            Player.click("LoginMenu", "toLogin");
            // Empty fields are checked in order: with nothing typed the username alert comes
            // first, and after a username is typed the password alert follows.
            Player.click("Login", "login");
            Assert.Equal(GlobalLgConfig.ALERT_NEED_INPUT_USERNAME, alert);
            Player.type("Login/username", "demo");
            Player.click("Login", "login");
            Assert.Equal(GlobalLgConfig.ALERT_NEED_INPUT_PASSWORD, alert);
            Player.type("Login/password", "wrong");
            Player.click("Login", "login");
            // A real attempt shows NetStatShow, and a second click while it still shows gets the
            // data-sending alert.
            Assert.True(showing("NetStatShow"));
            Player.click("Login", "login");
            Assert.Equal(GlobalLgConfig.ALERT_DATA_SENDING, alert);
            // The server's own reason text becomes the alert, and the network indicator is hidden
            // again.
            until(() => alert == "密码错误！" && showing("LoginMenu/Login") && !showing("NetStatShow"));

            Player.type("Login/username", "nobody");
            Player.click("Login", "login");
            until(() => alert == "用户不存在！");
            // clearInput empties the username saved in LocalGameData as well as the field.
            Player.click("Login", "clearInput");
            Assert.Equal("", LocalGameData.instance.username);

            login("demo", "123456");
            // After a successful login the saved password is the hash, the same value that the
            // start-up test saves by hand, not the text that was typed.
            Assert.Equal("e14fcd72fc01736928c70c08a0328de5", LocalGameData.instance.password);
            Assert.Equal("演示玩家", GameDataCenter.userDataCenter.getData(GameDataCenter.getUserID()).nickname);

            // Without remembering, a second try with the field unchanged sends the same hash.
            Player.click("BackBtn", "logout");
            until(() => showing("LoginMenu/Menu"));
            Player.click("LoginMenu", "toLogin");
            EngineHost.Frame(0.02f);
            // The remember toggle is switched off and the alert is confirmed before the fields are
            // cleared and filled again.
            Player.type("Login/remember", "false");
            Player.click("Login", "setRemember");
            Player.click("Alert", "onYes");
            Player.click("Login", "clearInput");
            Player.type("Login/username", "nobody");
            Player.type("Login/password", "123456");
            Player.click("Login", "login");
            until(() => alert == "用户不存在！");
            // Only the username changes for the retry, and home must be reached rather than a
            // wrong-password alert.
            Player.type("Login/username", "demo");
            Player.click("Login", "login");
            until(() => atHome() || alert == "密码错误！");
            Assert.True(atHome());
        }

        [Fact]
        public void RegisterChecksItsFieldsRefusesATakenNameAndItsPasswordLogsIn()
        {
            start("login");
            until(() => showing("LoginMenu/Menu"));
            Player.click("LoginMenu", "toRegUser");
            string name = newName();
            // Each row types one more field, clicks register and expects the alert for the first
            // check still failing. For example, the third row sets the password to pw with the
            // repeat still empty and expects the mismatch alert. The last row only fills the
            // repeat and stops the loop before clicking.
            foreach (var (field, value, said) in new[] { ("", "", GlobalLgConfig.ALERT_NEED_INPUT_USERNAME), ("username", "demo", GlobalLgConfig.ALERT_NEED_INPUT_PASSWORD),
                ("password", "pw", GlobalLgConfig.ALERT_INPUT_PASSWORD_NO_SAME), ("password2", "pw", null) })
            {
                if (field != "") Player.type("Reg/" + field, value);
                if (said == null) break;
                Player.click("Reg", "regUser");
                Assert.Equal(said, alert);
            }
            // With every field filled, the name demo is refused as taken, and a name from newName
            // then registers and reaches home.
            Player.click("Reg", "regUser");
            until(() => alert == "用户名已被使用！");
            Player.type("Reg/username", name);
            Player.click("Reg", "regUser");
            until(atHome);
            Player.click("BackBtn", "logout");
            // Logging in with the new name and pw shows that the registered password works.
            login(name, "pw");
        }

        [Fact]
        public void QuickStartMakesAnAccountThenUsesTheSavedOneOrTheToken()
        {
            start("login");
            until(() => showing("LoginMenu/Menu"));
            Player.click("LoginMenu", "fastStart");
            until(atHome);
            string name = LocalGameData.instance.username;
            // The first quick start makes a guest account and saves its name in LocalGameData.
            Assert.StartsWith("guest", name);
            Player.click("BackBtn", "logout");
            run(0.3f);
            Player.click("LoginMenu", "fastStart");
            until(atHome);
            // The second quick start logs in through the web with the saved name and password
            // exactly once.
            Assert.Equal(1, printed("web: /login?name=" + name + "&pwd=" + LocalGameData.instance.password));
            Player.click("BackBtn", "back");
            // After back rather than logout, a third quick start must add exactly one more mode 1
            // login line for the same name.
            int logins = printed(name + " logged in (mode 1)");
            Player.click("LoginMenu", "fastStart");
            until(atHome);
            Assert.Equal(logins + 1, printed(name + " logged in (mode 1)"));
        }

        [Fact]
        public void WeiXinLogsInTheFixedAccount()
        {
            start("login");
            Player.click("Login/weixin", "login");
            until(atHome);
            // The weixin button logs in a fixed account, which is told apart by its money of
            // 100000.
            Assert.Equal(100000, GameDataCenter.userDataCenter.getData(GameDataCenter.getUserID()).money);
        }

        [Fact]
        public void IpLoginShowsLoadingUntilTheSocketAnswers()
        {
            start("test");
            Player.click("Login", "login");
            // The loading object shows right after the click and must be gone once the socket
            // answers.
            Assert.True(showing("Login/loading"));
            until(() => !showing("Login/loading"));
        }

        [Fact]
        public void LiveKeepSyncsTimeAndReportsALoginElsewhere()
        {
            login("demo", "123456");
            // The clock offset is set far off and time is run past the ten-second mark, and the
            // live-keep cycle must bring the offset back under 60000.
            RemoteTimer.offset = 1e9;
            run(10.1f);
            until(() => Math.Abs(RemoteTimer.offset) < 60000);

            // A second client sends a token login with the same token as a raw frame: an int
            // holding the body length plus two, the short code, then the body, so a body of 30
            // bytes is sent with 32. The game must then show the online-switch alert.
            using var other = new TcpClient("127.0.0.1", fx.game);
            ByteBufferV0 frame = ByteBufferV0.Allocate(64);
            byte[] body = new MsgTokenLogin(LocalGameData.instance.token, 1).write(ByteBufferV0.Allocate(64));
            frame.WriteInt(body.Length + 2);
            frame.WriteShort(com.priravo.gate.GateProtecalCode.TOKEN_LOGIN);
            frame.WriteBytes(body);
            other.GetStream().Write(frame.ToArray());
            until(() => alert == GlobalLgConfig.ALERT_ONLINE_SWITCH);

            // Escape is held in this frame but was not held at the end of the last one, so it
            // counts as key-down and brings up the exit question.
            EngineHost.keysHeld.Add(KeyCode.Escape);
            EngineHost.Frame(0.02f);
            Assert.Equal("确定要退出吗？", alert);
        }

        [Fact]
        public void LiveKeepReconnectsADroppedSocketRetriesTimeOutsAndDropsARefusedToken()
        {
            // This listener accepts each connection and closes it at once, so the game's socket
            // keeps dropping. Once three connections have been accepted it stops, so the next
            // reconnects fail and must end in the time-out alert. Stop also ends the accept thread
            // through its SocketException.
            var dropper = new TcpListener(System.Net.IPAddress.Loopback, 0);
            dropper.Start();
            int accepted = 0;
            new System.Threading.Thread(() =>
            {
                try { while (true) { dropper.AcceptTcpClient().Close(); accepted++; } }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
            start("login");
            LocalGameData.instance.token = "stale";
            GameConfig.GAME_PORT = ((System.Net.IPEndPoint)dropper.LocalEndpoint).Port;
            UserWebUtils.getInstance().tokenLoginSocket();
            until(() => accepted >= 3);
            dropper.Stop();
            until(() => alert == GlobalLgConfig.ALERT_SOCKET_TIME_OUT);

            // In this case a stale token at start-up must be cleared, leaving the login form
            // shown.
            new AccountTests(fx);
            LocalGameData.instance.token = "stale";
            start("login");
            until(() => LocalGameData.instance.token == "" && showing("LoginMenu/Login"));
        }

        [Fact]
        public void ServerAlertsReachTheirChannels()
        {
            login("demo", "123456");
            // One alert carrying three flags must reach the alert popup and the info pop item, and
            // after one more frame the server info channel, where the title is put in brackets.
            fx.server.pushAlert("维护", ServerAlertFlags, "公告");
            until(() => alert == "维护");
            Assert.Equal("维护", text("InfoPopItem/text"));
            EngineHost.Frame(0.02f);
            Assert.Equal("【公告】维护", text("DontDie/ServerInfoChannel/Scroll/text"));
        }

        private const int ServerAlertFlags = com.priravo.gate.ServerAlert.ALERT | com.priravo.gate.ServerAlert.INFO | com.priravo.gate.ServerAlert.INFO_POP;

        [Fact]
        public void BuyAndPayAndExchangeWithinTheProtectedMoney()
        {
            login("demo", "123456");
            Player.click("BuyPanel", "buy");
            // Buying with no amount typed is refused. The amount 12.5 goes into the pay link as
            // typed, while the printed buy line checked at the end shows it reaching the server as
            // 1250.
            Assert.Equal(GlobalLgConfig.ALERT_INPUT_NEED_MONEY, alert);
            Player.type("BuyPanel/money", "12.5");
            Player.type("BuyPanel/accounts", "a1");
            Player.click("BuyPanel", "buy");
            Player.click("BuyPanel", "pay");
            Assert.True(logged("[Application.OpenURL] " + GameConfig.WEB_ROOT + "pay?uid=" + GameDataCenter.getUserID() + "&money=12.5"));

            Player.type("ExchangePanel/money", "495");
            // An exchange of 495 is refused for lack of money, while 490 goes through and reaches
            // the server as 49000. The click that passes 500 needs a confirmation and is printed
            // as money 500, so the test waits for that line before checking the rest.
            Player.click("ExchangePanel", "exchange");
            Assert.Equal(GlobalLgConfig.ALERT_CANT_EXCHANGE_NO_HAVE_MONEY, alert);
            Player.type("ExchangePanel/money", "490");
            Player.click("ExchangePanel", "exchange");
            Player.click("ExchangePanel", "exchange", "500");
            Player.click("Alert", "onYes");
            until(() => printed("exchange: money 500, accounts 金币兑换") > 0);
            Assert.True(printed("buy: goods 0, money 1250, accounts a1, pay type 1") > 0 && printed("exchange: money 49000, accounts ") > 0);
        }
    }
}
