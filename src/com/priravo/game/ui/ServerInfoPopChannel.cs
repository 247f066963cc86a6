/*
 * Pops up server messages flagged for the INFO_POP channel through InfoPop.
 */
using UnityEngine;
using com.priravo.utils;
using com.priravo.gate;
namespace com.priravo.game.ui
{
    //系统消息弹出
    public class ServerInfoPopChannel : MonoBehaviour
    {
        /// <summary>
        /// Passed to InfoPop.show with each message; 3 by default.
        /// </summary>
        [SerializeField]
        private float showTime = 3;
        // Use this for initialization
        void Start()
        {
            ServerAlert.instance.onAlert += onAlert;
        }



        void OnDestroy()
        {
            ServerAlert.instance.onAlert -= onAlert;
        }




        private void onAlert(string info, int channel, string title)
        {
            //显示渠道
            if ( (ServerAlert.INFO_POP & channel) >0)
            {
                // Messages without the INFO_POP bit are left to the other channels.
                InfoPop.show(info, showTime);
            }

        }


    }
}
