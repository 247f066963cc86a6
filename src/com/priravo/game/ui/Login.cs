/*
 * Connects the socket to an IP and port typed by the player, showing the loading bar until the
 * first socket status event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.priravo.utils;
using com.priravo.game.message;
using com.priravo.net;
using com.priravo.gate;
using com.priravo.game;
using com.priravo.game.user;
using com.priravo.game.common;
namespace com.priravo.game.ui
{
    public class Login : MonoBehaviour
    {




        //登陆UI

        //IP端口登陆
        [SerializeField]
        private InputField ipIF;
        [SerializeField]
        private InputField portIF;

        //数据
        private string ip;


        private int port;

        //加载中状态条   
        [SerializeField]
        private GameObject loading;

        // Use this for initialization
        void Start()
        {
            GameControler.instance.init();
        }

        void OnDestroy()
        {
            // Also removes the handler if no status ever arrived.
            NetEventCenter.instance.onNetStatChange -= onNetStat;
        }


        //登陆
        public void login()
        {

            ip = ipIF.text;
            // A port that is not an integer stops here with an alert, before anything connects.
            if (!int.TryParse(portIF.text, out port))
            {
                Alert.alert("请输入正确的端口！");
                return;
            }
            _login();

        }


        private void _login()
        {
            loading.SetActive(true);
            NetEventCenter.instance.onNetStatChange += onNetStat;
            GameSocket.instance.connect(ip, port);
        }



        private void onNetStat(ChannelHandleContext ctx, int stat)
        {

            // Unsubscribes on the first status of any kind, success or failure, so only one
            // connect attempt is tracked.
            NetEventCenter.instance.onNetStatChange -= onNetStat;
            loading.SetActive(false);
        }






    }
}
