/*
 * Shows a status indicator while the socket or web service is connecting and hides it again on
 * other states.
 */
using UnityEngine;
using UnityEngine.UI;
using com.priravo.net;
using com.priravo.game;
namespace com.priravo.game.ui
{
    public class NetStatShow : MonoBehaviour
    {


        void Start()
        {
            // Hidden at Start, while the subscriptions keep working on the inactive object.
            gameObject.SetActive(false);
            NetEventCenter.instance.onNetStatChange += socketHandler;

            NetEventCenter.instance.onWebStatChange += webHandler;
        }



        void OnDestroy()
        {
            //socket处理
            NetEventCenter.instance.onNetStatChange -= socketHandler;

            NetEventCenter.instance.onWebStatChange -= webHandler;
        }


        private void socketHandler(ChannelHandleContext ctx, int stat)
        {
            // Every socket status other than CONNECTING hides it, failures included.
            if (stat == GameStat.CONNECTING)
            {
                gameObject.SetActive(true);

            }
            else
            {
                gameObject.SetActive(false);
            }
        }



        private void webHandler(int stat)
        {
            // Only WEB_CONNECTED hides it; other web statuses, such as failures, leave it as it
            // is.
            if (stat == WebStat.WEB_CONNECTING)
            {
                gameObject.SetActive(true);
            }
            else
            {
                if (stat == WebStat.WEB_CONNECTED)
                    gameObject.SetActive(false);
            }
        }
    }
}
