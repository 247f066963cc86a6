/*
 * Routes scene navigation. GameControler remembers the scene active at init as the login scene,
 * and goes to home when a login reply arrives while that scene is showing. It keeps a stack of
 * scenes to go back to, and falls back to the login menu on logout, on an empty history, or when a
 * load did not finish. LeanLoader loads through SceneManager and records the last scene that
 * finished loading; checkLoadError compares that with the last request, so it depends on
 * LeanLoader.init having subscribed to sceneLoaded.
 */
using System;
using System.Collections.Generic;
using com.priravo.game.fisher.handler;
using com.priravo.game.user;
using com.priravo.gate;
using com.priravo.gate.message;
using com.priravo.net;
using UnityEngine.SceneManagement;

namespace com.priravo.game
{
    /// <summary>
    /// 游戏流程控制: scene changes, back, logout and the way back to the login menu.
    /// </summary>
    public class GameControler
    {
        public static readonly GameControler instance = new GameControler();

        public const string HOME_SCENE = "home";
        public const string HALL_SCENE = "hall";

        public event Action onLoadScene;

        private bool inited;
        //登录场景: the scene showing when init is called
        private string loginScene;
        //最后请求加载的场景
        private string loadingScene;
        private readonly Stack<string> history = new Stack<string>();

        public void init()
        {
            // loginScene is refreshed on every call. The socket handlers and the login
            // subscription are added only on the first call.
            loginScene = SceneManager.GetActiveScene().name;
            if (inited)
                return;
            inited = true;
            GameSocket.instance.addHandler(new GateHandler());
            GameSocket.instance.addHandler(new FisherHandler());
            GateEventCenter.instance.onLogin += onLogin;
        }

        private void onLogin(MsgLogin msg)
        {
            // Only a login reply that arrives on the login scene moves to home, and the login
            // scene is pushed onto history.
            if (SceneManager.GetActiveScene().name == loginScene)
                loadScene(HOME_SCENE, true);
        }

        public void back()
        {
            // Trace: login, then home, then hall pushes login and home. back from hall pops home.
            // back again sees login on top, so toLoginMenu clears the history and reloads the
            // login scene.
            if (history.Count == 0 || history.Peek() == loginScene)
            {
                toLoginMenu(GLoginMenuStat.MENU);
                return;
            }
            // The popped scene is loaded with remember false, so going back never grows the stack.
            loadScene(history.Pop(), false);
        }

        public void backHome()
        {
            loadScene(HOME_SCENE, true);
        }

        public void backHall()
        {
            loadScene(HALL_SCENE, true);
        }

        public void logout()
        {
            GameSocket.instance.close();
            // A null token deletes the stored key, so later reads give "".
            LocalGameData.instance.token = null;
            toLoginMenu(GLoginMenuStat.MENU);
        }

        public void toLoginMenu(GLoginMenuStat stat)
        {
            // The menu state is set first, so listeners get it whether or not a scene change
            // follows. When already on the login scene, only the state changes.
            GameEventCenter.instance.setLoginMenuStat(stat);
            if (SceneManager.GetActiveScene().name != loginScene)
            {
                history.Clear();
                loadScene(loginScene, false);
            }
        }

        /// <summary>
        /// 场景没有加载成功就回到登录菜单.
        /// </summary>
        public void checkLoadError()
        {
            // A mismatch between the last loaded scene and the last requested one counts as a
            // failed load.
            if (LeanLoader.loadedScene != loadingScene)
            {
                GLog.error("场景加载失败:" + loadingScene);
                toLoginMenu(GLoginMenuStat.MENU);
            }
        }

        private void loadScene(string scene, bool remember)
        {
            if (remember)
                history.Push(SceneManager.GetActiveScene().name);
            loadingScene = scene;
            LeanLoader.load(scene);
            // onLoadScene fires after LoadScene has been called.
            if (onLoadScene != null)
                onLoadScene();
        }
    }

    /// <summary>
    /// 场景加载: follows the scenes that SceneManager loads.
    /// </summary>
    public class LeanLoader
    {
        //最后加载完成的场景
        public static string loadedScene;

        private static bool inited;

        public static void init()
        {
            if (inited)
                return;
            inited = true;
            loadedScene = SceneManager.GetActiveScene().name;
            // The single subscription, guarded by inited, keeps loadedScene current for every
            // later load.
            SceneManager.sceneLoaded += onSceneLoaded;
        }

        private static void onSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            loadedScene = scene.name;
        }

        public static void load(string scene)
        {
            SceneManager.LoadScene(scene);
        }
    }
}
