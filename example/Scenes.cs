/*
 * Builds scenes in code when the engine asks for them. start installs build as
 * EngineHost.buildScene and loads the first scene. build creates objects, adds components and sets
 * their fields by reflection through add. The first time a login, login2 or test scene is built,
 * buildKept also creates the objects meant to outlive scene changes; keptBuilt limits that to once
 * per start. Any other scene name than login, login2, test, home or hall builds nothing and
 * returns false.
 */
using System.Reflection;
using com.priravo.game;
using com.priravo.game.ui;
using com.priravo.game.ui.main;
using com.priravo.ui.main;
using com.priravo.uicomp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game's scenes as its scene files would: objects, components, their serialized
    /// fields and prefabs. The kept objects are built with the first scene and live on.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Cleared by start, and set when the first of the three start scenes is built.
        /// </summary>
        private static bool keptBuilt;

        public static void start(string firstScene)
        {
            keptBuilt = false;
            // The hook is set before LoadScene so that the very first scene load goes through
            // build.
            EngineHost.buildScene = build;
            SceneManager.LoadScene(firstScene);
        }

        private static GameObject obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // Parenting through the transform gives the "Parent/child" paths that Player matches.
            // An object created inactive is left out of show and is only a fallback in find.
            if (parent != null) go.transform.parent = parent.transform;
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// fields holds name/value pairs: ("text", "hi") sets the field named text to "hi". The
        /// lookup walks from T up through its base types, public and non-public alike, so inherited
        /// private fields can be set. A name found nowhere ends with the walk running past object,
        /// and GetField is then called on null.
        /// </summary>
        private static T add<T>(GameObject go, params object[] fields) where T : Component
        {
            T c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                FieldInfo f = null;
                for (System.Type t = typeof(T); f == null; t = t.BaseType)
                    f = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // The value must fit the field's type, such as a Text component for a Text field;
                // otherwise SetValue throws.
                f.SetValue(c, fields[i + 1]);
            }
            return c;
        }

        /// <summary>
        /// Returns the component, so callers can hand either it or its gameObject to another
        /// component's fields.
        /// </summary>
        private static Text text(string name, GameObject parent, string value = "", bool active = true)
        {
            return add<Text>(obj(name, parent, active), "text", value);
        }

        private static InputField input(string name, GameObject parent, string value = "")
        {
            return add<InputField>(obj(name, parent), "text", value);
        }

        private static bool build(string name)
        {
            // Kept objects are built once, with whichever of login, login2 or test loads first.
            // Starting directly in home or hall builds no kept objects.
            if (!keptBuilt && (name == "login" || name == "login2" || name == "test"))
            {
                keptBuilt = true;
                buildKept();
            }
            switch (name)
            {
                case "login":
                case "login2":
                    // login and login2 share this layout. They differ only in the menu component,
                    // and login also sets onlyPlantfromMode to false.
                    GameObject menu = obj("LoginMenu");
                    GameObject login = obj("Login", menu);
                    add<LoginToken>(login, "username", input("username", login), "password", input("password", login),
                        "rememberPwd", add<Toggle>(obj("remember", login), "isOn", true));
                    add<WeiXinLoginToken>(obj("weixin", login));
                    GameObject menuPanel = obj("Menu", menu);
                    text("title", menuPanel, "捕鱼: 快速开始 / 登录 / 注册");
                    GameObject reg = obj("Reg", menu);
                    add<RegUser>(reg, "username", input("username", reg), "password", input("password", reg),
                        "password2", input("password2", reg), "friend", input("friend", reg), "nickName", input("nickName", reg));
                    if (name == "login")
                        add<LoginMenu>(menu, "login", login, "menu", menuPanel, "reg", reg, "GAME_TYPE", "fisher", "onlyPlantfromMode", false);
                    else
                        add<LoginMenu2>(menu, "login", login, "menu", menuPanel, "reg", reg, "GAME_TYPE", "fisher");
                    return true;
                case "test":
                    GameObject ipLogin = obj("Login");
                    // The test scene has two separate panels, each with its own ip and port inputs
                    // filled from GameConfig. GAME_PORT + "" turns the port into text, so 19090
                    // becomes "19090". The loading text starts inactive.
                    add<Login>(ipLogin, "ipIF", input("ip", ipLogin, GameConfig.GAME_HOST), "portIF", input("port", ipLogin, GameConfig.GAME_PORT + ""),
                        "loading", text("loading", ipLogin, "加载中...", false).gameObject);
                    GameObject socketTest = obj("SocketTest");
                    add<SocketTest>(socketTest, "ipIF", input("ip", socketTest, GameConfig.GAME_HOST),
                        "portIF", input("port", socketTest, GameConfig.GAME_PORT + ""), "roomID", input("room", socketTest, "1"));
                    return true;
                case "home":
                case "hall":
                    // home and hall are built the same way apart from the title text.
                    text("title", obj("Title"), name == "home" ? "主页" : "大厅");
                    GameObject buy = obj("BuyPanel");
                    add<BuyPanel>(buy, "money", input("money", buy), "accounts", input("accounts", buy));
                    GameObject exchange = obj("ExchangePanel");
                    add<ExchangePanel>(exchange, "money", input("money", exchange), "accounts", input("accounts", exchange));
                    add<BackBtn>(obj("BackBtn"));
                    GameObject notice = obj("Notice");
                    text("text", notice, "公告: 欢迎来到捕鱼！");
                    add<Notice>(notice);
                    GameObject sound = obj("SoundSettingBTN");
                    add<SoundSettingBTN>(sound, "soundOpenIcon", text("soundOpen", sound, "声音: 开").gameObject,
                        "soundCloseIcon", text("soundClose", sound, "声音: 关").gameObject);
                    GameObject info = obj("ServerInfoChannel");
                    // A single HScrollShow is given to both ServerInfoChannel and ADLoopShow.
                    HScrollShow scroll = scrollText(info);
                    add<ServerInfoChannel>(info, "text", scroll);
                    // time is passed as 5f because SetValue needs a value that matches the field's
                    // type.
                    add<ADLoopShow>(obj("ADLoopShow"), "text", scroll, "infos", new[] { "欢迎光临！" }, "time", 5f, "url", "notice.txt");
                    return true;
            }
            // false tells the engine that the name is not a scene this builder knows.
            return false;
        }

        private static HScrollShow scrollText(GameObject parent)
        {
            GameObject scroll = obj("Scroll", parent);
            // Makes a "Scroll" child holding a "text" Text. It returns the HScrollShow so callers
            // can wire it into channel components.
            return add<HScrollShow>(scroll, "text", text("text", scroll));
        }

        private static void buildKept()
        {
            GameObject netStat = obj("NetStatShow");
            text("text", netStat, "网络连接中...");
            add<NetStatShow>(netStat);
            // LiveKeep receives what EngineHost.prefab returns for the NetStatShow object built
            // just above.
            add<LiveKeep>(obj("LiveKeep"), "netStatShowPref", EngineHost.prefab(netStat));

            GameObject alert = obj("Alert");
            // The alert panels are created inactive, so show lists them only once something
            // activates them.
            GameObject alertPanel = obj("AlertPanel", alert, false);
            text("info", alertPanel);
            add<Alert>(alert, "alertPanel", alertPanel);

            GameObject alertInput = obj("AlertInput");
            GameObject inputPanel = obj("AlertInputPanel", alertInput, false);
            add<AlertInput>(alertInput, "alertPanel", inputPanel, "titleTf", text("title", inputPanel),
                "infoTf", text("info", inputPanel), "inputText", input("input", inputPanel));

            GameObject popItem = obj("InfoPopItem");
            GameObject bg = obj("bg", popItem);
            // The cast needs bg's transform to be a RectTransform.
            add<InfoPopItem>(popItem, "text", text("text", popItem), "bgSize", (RectTransform)bg.transform);
            // InfoPop gets the InfoPopItem component of the prefab, not the prefab's GameObject.
            add<InfoPop>(obj("InfoPop"), "popItem", EngineHost.prefab(popItem).GetComponent<InfoPopItem>());

            // The channels, the service locator and the version init sit under "DontDie/...",
            // while SceneLoadChecker is its own root object.
            GameObject dontDie = obj("DontDie");
            add<DontDie>(dontDie);
            add<ServerAlertChannel>(obj("ServerAlertChannel", dontDie));
            add<ServerInfoPopChannel>(obj("ServerInfoPopChannel", dontDie));
            GameObject info = obj("ServerInfoChannel", dontDie);
            add<ServerInfoChannel>(info, "text", scrollText(info));
            add<ServiceLocatorRoot>(obj("ServiceLocatorRoot", dontDie));
            add<ClientVersionConfigInit>(obj("ClientVersionConfigInit", dontDie), "keepMoney", 1000);
            add<SceneLoadChecker>(obj("SceneLoadChecker"));
        }
    }
}
