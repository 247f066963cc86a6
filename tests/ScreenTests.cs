/*
 * Drives the UI through Player clicks and typing and checks what the screens show. The tests cover
 * alerts and input dialogs, InfoPop items, navigation among login, home and hall (including
 * logout, exit and a scene that never loads), the sound setting and its stored pref, the money
 * units from the client config, the ADLoopShow text feed, pausing, and which objects survive a
 * scene load. Two tests read private fields by reflection to see queued text that the screen does
 * not show yet.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.priravo.game;
using com.priravo.uicomp;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The screens and the navigation between them.</summary>
    public class ScreenTests : GameTest
    {
        public ScreenTests(ServerFixture fx) : base(fx) { }

        [Fact]
        public void AlertShowsAndAnswersAndAnAlertOpenedFromItsCallbackStays()
        {
            start("test");
            var answers = new List<int>();
            // The callback opens a second alert while the first is being answered.
            Alert.alert("一", k => { answers.Add(k); Alert.alert("二"); });
            Assert.Equal("一", alert);
            Player.click("Alert", "onYes");
            Assert.Equal(new[] { Alert.YES }, answers);
            // Closing the first alert after its callback leaves the alert opened from that
            // callback on screen.
            Assert.Equal("二", alert);
            Alert.alert("三", k => answers.Add(k));
            Player.click("Alert", "onNo");
            Assert.Equal(new[] { Alert.YES, Alert.NO }, answers);
            // After onNo with no alert opened from the callback, no panel stays.
            Assert.Null(alert);
        }

        [Fact]
        public void AlertInputShowsTitleAndDefaultAndPassesTheTypedText()
        {
            start("test");
            string typed = null;
            // Arguments are info, title, default text and a callback that gets the button key and
            // the typed text.
            AlertInput.alert("输入房号", "房间", "1", (k, s) => typed = k + ":" + s);
            Assert.Equal("1", Player.find("AlertInputPanel/input").GetComponent<UnityEngine.UI.InputField>().text);
            Player.type("AlertInputPanel/input", "8");
            Player.click("AlertInput", "onYes");
            Assert.Equal(AlertInput.YES + ":8", typed);
            Assert.False(showing("AlertInputPanel"));
            // The two-argument form shows only info and title.
            AlertInput.alert("信息", "标题");
            Assert.Equal("标题", text("AlertInputPanel/title"));
            Assert.Equal("信息", text("AlertInputPanel/info"));
        }

        [Fact]
        public void InfoPopShowsAnItemSizedToItsTextForItsSeconds()
        {
            start("test");
            InfoPop.show("短", 2);
            InfoPop.show(new string('长', 40), 4);
            EngineHost.Frame(0.1f);
            var items = EngineHost.liveObjects().Where(go => go.name == "InfoPopItem").Select(go => go.transform).ToArray();
            Assert.All(items, i => Assert.Equal(Player.find("InfoPop").transform, i.parent));
            Assert.Equal(new[] { "短", new string('长', 40) }, items.Select(i => i.FindChild("text").GetComponent<UnityEngine.UI.Text>().text));
            // The one-character text gets a 500-wide background and the forty-character text an
            // 840-wide one.
            Assert.Equal(new[] { 500f, 840f }, items.Select(i => ((RectTransform)i.FindChild("bg")).sizeDelta.x));
            run(2.5f);
            // After 2.5 s the 2-second item is gone and only the 4-second one remains.
            Assert.Single(EngineHost.liveObjects(), go => go.name == "InfoPopItem");
        }

        [Fact]
        public void NavigationGoesBetweenScenesAndBackToTheLoginMenu()
        {
            login("demo", "123456");
            Player.click("BackBtn", "backHall");
            Assert.Equal("大厅", text("Title/title"));
            Player.click("BackBtn", "back");
            Assert.Equal("主页", text("Title/title"));
            Player.click("BackBtn", "alertBack");
            // alertBack asks before leaving, and Yes returns to the login menu with the socket
            // still connected.
            Assert.Equal(GlobalLgConfig.ALERT_EXITGAME_ASK, alert);
            Player.click("Alert", "onYes");
            run(0.3f);
            Assert.Equal("login", scene);
            Assert.True(showing("LoginMenu/Menu"));
            Assert.True(com.priravo.net.GameSocket.instance.isConnected);

            Player.click("LoginMenu", "fastStart");
            until(() => scene == "home" && showing("BuyPanel"));
            Player.click("BackBtn", "logout");
            run(0.3f);
            // logout, unlike alertBack, closes the socket and clears the stored token.
            Assert.False(com.priravo.net.GameSocket.instance.isConnected);
            Assert.Equal("", com.priravo.game.user.LocalGameData.instance.token);
            Assert.True(showing("LoginMenu/Menu"));

            Player.click("LoginMenu", "fastStart");
            until(() => scene == "home" && showing("BuyPanel"));
            Player.click("BackBtn", "exit");
            Player.click("Alert", "onNo");
            // Answering No to the exit question must not quit; only Yes logs the quit.
            Assert.False(logged("[Application.Quit]"));
            Player.click("BackBtn", "exit");
            Player.click("Alert", "onYes");
            Assert.True(logged("[Application.Quit]"));
        }

        [Fact]
        public void SceneThatDoesNotArriveSendsThePlayerToTheLoginMenuAfterTenSeconds()
        {
            login("demo", "123456");
            var build = EngineHost.buildScene;
            // The wrapper keeps the real builder for every scene but "hall", which then never gets
            // built.
            EngineHost.buildScene = name => name != "hall" && build(name);
            Player.click("BackBtn", "backHall");
            run(9.5f);
            // At 9.5 s the active scene is still "hall"; 1 s later, past ten seconds, the player
            // is back at the login menu.
            Assert.Equal("hall", scene);
            run(1f);
            Assert.Equal("login", scene);
            Assert.True(showing("LoginMenu/Menu"));
        }

        [Fact]
        public void SoundButtonFlipsTheKeptSettingAndFollowsChangesMadeElsewhere()
        {
            start("home");
            Assert.True(showing("soundOpen"));
            Player.click("SoundSettingBTN", "onClick");
            Assert.False(GameSetting.instance.soundOn);
            Assert.Equal(0f, AudioListener.volume);
            // The click writes the setting to PlayerPrefs.txt in the working directory as key,
            // tab, value.
            Assert.Equal("soundOn\t0", System.IO.File.ReadAllLines("PlayerPrefs.txt").Single());
            Assert.True(showing("soundClose"));
            // Setting soundOn directly updates both icons and the volume, as the button follows
            // changes made elsewhere.
            GameSetting.instance.soundOn = true;
            Assert.True(showing("soundOpen") && !showing("soundClose"));
            Assert.Equal(1f, AudioListener.volume);

            Player.click("Notice", "close");
            Assert.False(showing("Notice"));
        }

        [Fact]
        public void ClientVersionConfigSetsTheUnitsThatAmountsAreReadWith()
        {
            // Both are set to other values first, so the asserts show that loading "login" sets
            // them.
            GameUnitConversion.moneyScale = 1;
            GameConfig.protectMoney = 0;
            start("login");
            Assert.Equal(100f, GameUnitConversion.moneyScale);
            Assert.Equal(1000, GameConfig.protectMoney);
            // With moneyScale 100, "12.5" becomes 1250; text that is not a number, empty text and
            // a value too large all give 0.
            Assert.Equal(1250, GameUnitConversion.getMoney("12.5"));
            Assert.Equal(0, GameUnitConversion.getMoney("十元"));
            Assert.Equal(0, GameUnitConversion.getMoney(""));
            Assert.Equal(0, GameUnitConversion.getMoney("99999999999"));
            Assert.Equal("12.5元", GameUnitConversion.getMoneyNameString(1250));
        }

        [Fact]
        public void ADLoopShowReplacesItsLinesFromTheWebAndRepeatsThemOnce()
        {
            // The time is taken before the scene starts, so the later run ends 5.05 s after that
            // point.
            float t0 = EngineHost.time;
            start("home");
            var scroll = Player.find("ServerInfoChannel/Scroll").GetComponent<HScrollShow>();
            var queued = (Queue<string>)typeof(HScrollShow).GetField("texts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scroll);
            Assert.Equal("欢迎光临！", text("ServerInfoChannel/Scroll/text"));
            var infos = typeof(com.priravo.game.ui.ADLoopShow).GetField("infos", BindingFlags.Instance | BindingFlags.NonPublic);
            // Zero-length frames wait for the two lines from the web without moving game time.
            until0(() => ((string[])infos.GetValue(Player.find("ADLoopShow").GetComponent<com.priravo.game.ui.ADLoopShow>())).Length == 2);
            // The lines are loaded, but nothing is queued for scrolling before 5 s have passed.
            Assert.Empty(queued);
            run(t0 + 5.05f - EngineHost.time);
            Assert.Equal(new[] { "欢迎来到捕鱼！", "充值请联系客服。" }, queued);
        }

        [Fact]
        public void PauseStopsEveryScriptButItselfAndPlayRestartsThemOnce()
        {
            start("login");
            var root = Player.find("ServiceLocatorRoot").GetComponent<ServiceLocatorRoot>();
            var liveKeep = Player.find("LiveKeep").GetComponent<com.priravo.game.ui.LiveKeep>();
            root.pause();
            // pause sets timeScale to 0 and disables other scripts such as LiveKeep, while the
            // root stays enabled.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(liveKeep.enabled);
            Assert.True(root.enabled);
            root.play();
            Assert.True(liveKeep.enabled);
            Assert.Equal(1f, Time.timeScale);
            Time.timeScale = 0.5f;
            root.play();
            // A play that follows a play leaves a timeScale set in between unchanged.
            Assert.Equal(0.5f, Time.timeScale);
        }

        [Fact]
        public void KeptObjectsSurviveASceneChangeAndTheRestAreDestroyed()
        {
            start("login");
            var dontDie = Player.find("DontDie");
            var menu = Player.find("LoginMenu");
            SceneManager.LoadScene("home");
            // UnityEngine.Object converts to false once destroyed, so the kept objects test true
            // after the load and the old menu reference tests false.
            Assert.True(dontDie && Player.find("LiveKeep") && Player.find("Alert") && Player.find("SceneLoadChecker"));
            Assert.False(menu);
        }
    }
}
