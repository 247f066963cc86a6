/*
 * Chooses the login panel in the same way as LoginMenu: after a 0.1 second delay at Start the
 * version is checked, and a current version leads to check, which maps the login menu state to a
 * panel or a fast start. Fast start uses the stored token if there is one, and otherwise logs in
 * with a stored username and password or registers a new account. It has no platform-only mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.priravo.utils;
using com.priravo.game.message;
using com.priravo.net;
using com.priravo.gate;
using com.priravo.game.user;
using com.priravo.game;
using com.priravo.game.common;
using System.Collections;
using DG.Tweening;
namespace com.priravo.game.ui
{
    public class LoginMenu2 : MonoBehaviour
    {
        // Use this for initialization
        //登陆界面
        [SerializeField]
        private GameObject login;
        //登陆菜单
        [SerializeField]
        private GameObject menu;
        //注册界面
        [SerializeField]
        private GameObject reg;

        /// <summary>
        /// Copied into GameConfig.GAME_TYPE at Start.
        /// </summary>
        [SerializeField]
        private string GAME_TYPE = "game";

        /// <summary>
        /// Selects the admin member group for LocalGameData.loginMode.
        /// </summary>
        [SerializeField]
		private bool adminLoginMode =false;
        /// <summary>
        /// When false, a stored token does not start a fast start in the NONE state.
        /// </summary>
        [SerializeField]
        private bool autoLogin = true;


        void Start()
        {


            GameConfig.GAME_TYPE = GAME_TYPE;
            LocalGameData.loginMode = adminLoginMode ? GlobalConst.UserGroup.ADMIN_MEMBER : GlobalConst.UserGroup.MEMBER;
            GameEventCenter.instance.onLoginMenuStatChange += onLoginMenuStatChange;
            // The web status handler stays subscribed until OnDestroy, so every later version
            // check reply re-runs checkVersion.
            NetEventCenter.instance.onWebStatChange += checkVersionHanlder;
            hideAll();

            StartCoroutine(lastCheck());

        }

        void OnDestroy()
        {

            GameEventCenter.instance.onLoginMenuStatChange -= onLoginMenuStatChange;
            NetEventCenter.instance.onWebStatChange -= checkVersionHanlder;
        }




        IEnumerator lastCheck()
        {
            yield return new WaitForSeconds(0.1f);

            checkVersion();
        }


        private void checkVersion()
        {

            // NEW_VERSION 0 is treated as not yet known; with VERSION 3 and NEW_VERSION 4, the
            // update alert appears when VERSION_FILE is set, otherwise the web check runs and its
            // reply re-enters here.
            if (GameConfig.NEW_VERSION != 0 && GameConfig.VERSION >= GameConfig.NEW_VERSION)
            {
                check();
            }
            else
            {
                if (GameConfig.VERSION_FILE != null)
                {
                    Alert.alert(GlobalLgConfig.ALERT_NEW_VERSION_NEED_UPDATE, onVersionCheckAlert);
                }
                else
                {
                    UserWebUtils.getInstance().checkVersion();
                }
            }

        }



        private void checkVersionHanlder(int stat)
        {
            // Both success and failure of the web version check re-run checkVersion.
            if (stat == WebStat.WEB_CHEACK_VERSION_SUCC)
            {
                checkVersion();
            }
            else
            {
                if (stat == WebStat.WEB_CHEACK_VERSION_FAIL)
                {
                    checkVersion();
                }
            }
        }




        private void onVersionCheckAlert(int ynCode)
        {
            // The application quits on either answer.
            if (ynCode == Alert.YES)
            {

                Application.OpenURL(GameConfig.VERSION_FILE);
                Application.Quit();
            }
            else
            {
                Application.Quit();
            }
        }



        private void onLoginMenuStatChange()
        {
            check();
        }




        private void check()
        {

            // Hiding first leaves only the panel chosen below visible.
            hideAll();

            GLoginMenuStat stat = GameEventCenter.instance.getCurrentLoginMenuStat();
            if (stat == GLoginMenuStat.NONE)
            {
                //默认情况下
                if (autoLogin && LocalGameData.instance.token != string.Empty)
                {
                    // Null also differs from string.Empty, so a null token passes the test above;
                    // fastStart then treats it as missing.
                    StartCoroutine(_fastStart());

                }
                else if (LocalGameData.instance.username != string.Empty && LocalGameData.instance.password != string.Empty)
                {

                    toLogin();


                }
                else
                {
                    toMenu();
                }
            }
            else if (stat == GLoginMenuStat.FAST_START)
            {
                //快速开始
                StartCoroutine(_fastStart());
            }
            else if (stat == GLoginMenuStat.LOGIN)
            {
                toLogin();
            }
            else if (stat == GLoginMenuStat.REG)
            {
                toRegUser();
            }
            else if (stat == GLoginMenuStat.HIDE_ALL)
            {
                hideAll();
            }
            else if (stat == GLoginMenuStat.MENU)
            {
                toMenu();
            }
        }


        public void fastStart()
        {



            string token = LocalGameData.instance.token;
            // Null and empty tokens both take the username path.
            if (token == string.Empty || token == null)
            {

                //用上次注册的账号
                if (LocalGameData.instance.username != string.Empty && LocalGameData.instance.password != string.Empty)
                {
                    // Sent only when both username and password are non-empty; otherwise a
                    // registration request goes out.
                    UserWebUtils.getInstance().login(LocalGameData.instance.username, LocalGameData.instance.password);
                }
                else
                {
                    UserWebUtils.getInstance().reg();
                }

            }
            else
            {

                bool rs = UserWebUtils.getInstance().tokenLoginSocket();

                if (rs)
                {
                    toLogin();
                }
            }

        }


        /// <summary>
        /// Because of the 0.1 second wait, both check paths start the login after the coroutine
        /// resumes, not within check itself.
        /// </summary>
        IEnumerator _fastStart()
        {
            yield return new WaitForSeconds(0.1f);

            fastStart();
        }


        public void hideAll()
        {
            login.SetActive(false);
            menu.SetActive(false);
            reg.SetActive(false);
        }




        public void toLogin()
        {
            login.SetActive(true);
            menu.SetActive(false);
            reg.SetActive(false);
        }

        public void toRegUser()
        {
            login.SetActive(false);
            menu.SetActive(false);
            reg.SetActive(true);
        }



        public void toMenu()
        {
            login.SetActive(true);
            menu.SetActive(true);
            reg.SetActive(false);
        }


        /// <summary>
        /// Only shows an alert; no request is sent.
        /// </summary>
        public void forgetPassword()
        {
            Alert.alert("请联系客服修改密码！");
        }
    }
}
