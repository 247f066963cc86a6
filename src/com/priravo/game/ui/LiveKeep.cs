/*
 * Keeps the game socket alive across scenes and reacts to socket and web status events. After
 * Start initialises the controller and subscribes, a close leads to an account-switch alert, an
 * automatic reconnect or a retry prompt. Timeouts retry up to retryTotalOnTimeOutConnect times,
 * and a connect sends the token login and starts a periodic remote time request. Web login
 * failures return to the login menu.
 */
using com.priravo.game;
using com.priravo.game.common;
using com.priravo.game.message;
using com.priravo.game.ui;
using com.priravo.game.user;
using com.priravo.gate;
using com.priravo.gate.message;
using com.priravo.net;
using com.priravo.utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
namespace com.priravo.game.ui
{
    public class LiveKeep : MonoBehaviour
    {
        /// <summary>
        /// When true, a close not caused by an account switch reconnects at once instead of asking
        /// the player.
        /// </summary>
        [SerializeField]
        private bool autoReconnect = true;

        [SerializeField]
        private int retryTotalOnTimeOutConnect = 3;

        [SerializeField]
        private bool enableHomeBack = true;

        /// <summary>
        /// Seconds between remote time requests; zero or less turns the sync off.
        /// </summary>
        [SerializeField]
        private float synTimeDis = 10f;

        [SerializeField]
        private GameObject netStatShowPref;
        /// <summary>
        /// Reset to 0 on connect and when the retry limit is reached.
        /// </summary>
        int timeOutReconnectTryNum;//超时重连次数

        private Coroutine synCor;



        void Start()
        {
            if (netStatShowPref != null)
            {

                GameObject netStat = GameObject.Instantiate(netStatShowPref);
                if (netStat != null)
                {

                    DontDestroyOnLoad(netStat);
                }
            }

            DontDestroyOnLoad(gameObject);
            GameControler.instance.init();
            LeanLoader.init();
            NetEventCenter.instance.onNetStatChange += onNetStat;

            NetEventCenter.instance.onWebStatChange += webHandler;
        }

        void OnDestroy()
        {
            
            // The pending onLogin handler is removed too, and the socket is closed along with this
            // object.
            NetEventCenter.instance.onNetStatChange -= onNetStat;

            NetEventCenter.instance.onWebStatChange -= webHandler;
            GateEventCenter.instance.onLogin-=onLogin;
            GameSocket.instance.close();

        }

        private void webHandler(int stat)
        {
            // Statuses other than these three groups are ignored; every handled one ends at the
            // LOGIN state of the menu.
            if (stat == WebStat.WEB_LOGIN_FAIL)
            {
                GameControler.instance.toLoginMenu(GLoginMenuStat.LOGIN);
            }else   if (stat == WebStat.WEB_CONNECT_FAIL)
            {
                 Alert.alert(GlobalLgConfig.ALERT_LOGIN_FAIL);
                GameControler.instance.toLoginMenu(GLoginMenuStat.LOGIN);
            }else if (stat == WebStat.WEB_TOKEN_ERROR || stat == WebStat.WEB_MD5_ERROR)
            {
                LocalGameData.instance.token=null;
                GameControler.instance.toLoginMenu(GLoginMenuStat.LOGIN);
            }
            
        }


        private void onNetStat(ChannelHandleContext ctx, int stat)
        {
            // A close requested by the game itself is not a network failure, so nothing follows.
            if (GameSocket.instance.isManualClose())
            {
                return;
            }
            if (stat == GameStat.CLOSE)
            {
                // The flag is cleared first so only this close shows the switch alert.
                if (GameModel.onlineSwitched)
                {
                    GameModel.onlineSwitched = false;
                    Alert.alert(GlobalLgConfig.ALERT_ONLINE_SWITCH, onReconnectAlert);
                }//挤号
                else if (autoReconnect)
                {
                    checkToReconnect();
                }
                else
                {
                    Alert.alert(GlobalLgConfig.ALERT_SOKET_CLOSED_RETRY, onReconnectAlert);
                }
            }
            else if (stat == GameStat.TIMEOUT)
            {
                timeOutTryReconnect();
            }
            else if (stat == GameStat.CONN)
            {
                // onLogin is one-shot: it unsubscribes itself on the first login reply.
                timeOutReconnectTryNum = 0;
                GateEventCenter.instance.onLogin+=onLogin;
                GameEventCenter.instance.setLoginMenuStat(GLoginMenuStat.HIDE_ALL);
                // Queued to the main thread, where synRemoteTime can start its coroutine.
                LoomRun.QueueOnMainThread(delegate()
                {
                    GameSocket.instance.send(new MsgTokenLogin(LocalGameData.instance.token, LocalGameData.loginMode));

                    if (synTimeDis > 0)
                    {
                        synRemoteTime();
                    }
                });
            }
        }

        private void onLogin(MsgLogin  msg){

            GateEventCenter.instance.onLogin-=onLogin;
        }

        private void onReconnectAlert(int ynCode)
        {

            // YES reconnects only if still disconnected; NO returns to the menu only if still
            // disconnected.
            if (ynCode == Alert.YES)
            {
                if (!GameSocket.instance.isConnected)
                {
                    checkToReconnect();
                }
                else
                {
                    Alert.alert("重连出错！当前正在连接中！");
                }
            }
            else
            {
                //退回管理界面

                if (!GameSocket.instance.isConnected)
                {
                    GameControler.instance.toLoginMenu(GLoginMenuStat.MENU);
                }
            }
        }


        private void onTimeOutAlert(int ynCode)
        {

            GameControler.instance.toLoginMenu(GLoginMenuStat.MENU);
        }



        void Update()
        {
            if (enableHomeBack && Input.GetKeyDown(KeyCode.Escape))
            {
                Alert.alert("确定要退出吗？", onAlert);
            }
        }

        private void onAlert(int ynCode)
        {
            if (ynCode == Alert.YES)
            {
                Application.Quit();
            }
        }


        //---------------------------------------------------------------------重连
        /// <summary>
        /// 重连
        /// </summary>
        public void checkToReconnect()
        {
            
 
                if (!reconnect())
                {
                    GameControler.instance.toLoginMenu(GLoginMenuStat.FAST_START);
                }
           

        }


        //web连接
        public  bool reconnect()
        {

            // Null and empty tokens both count as absent and return false with no request.
            string token = LocalGameData.instance.token;
            if (token == string.Empty || token == null)
            {
               
            }
            else
            {
                return UserWebUtils.getInstance().tokenLoginSocket();

            }
            return false;
        }




        /// <summary>
        /// 超时重连尝试
        /// </summary>
        private void timeOutTryReconnect()
        {

            // With a limit of 3, timeouts one to three raise the counter to 1, 2 and 3 and
            // reconnect; the fourth sees 3 >= 3, resets it and shows the alert.
            if (timeOutReconnectTryNum >= retryTotalOnTimeOutConnect)
            {
                timeOutReconnectTryNum = 0;
                Alert.alert(GlobalLgConfig.ALERT_SOCKET_TIME_OUT, onTimeOutAlert);

            }
            else
            {
                timeOutReconnectTryNum++;

                GLog.error("连接超时重连次数:" + timeOutReconnectTryNum);
                checkToReconnect();

            }
        }


        private void synRemoteTime()
        {
            // Stopping the old coroutine first keeps reconnects from stacking sync loops.
            if (synCor != null)
            {
                StopCoroutine(synCor);
            }
            synCor = StartCoroutine(_synRemoteTime());

        }

        IEnumerator _synRemoteTime()
        {
            // Requests the time and reschedules only while connected, so the first tick after a
            // disconnect ends the loop; with synTimeDis 10 that is one request every 10 seconds.
            yield return new WaitForSeconds(synTimeDis);
            // Cleared first so the rescheduling call does not stop this running coroutine.
            synCor = null;
            if (GameSocket.instance.isConnected)
            {
                RemoteTimer.requestRemoteTime();
                synRemoteTime();
            }
        }
    }
}
