/*
 * Shows server messages flagged for the ALERT channel as dialog boxes.
 */
using UnityEngine;
using com.priravo.utils;
using com.priravo.gate;
namespace com.priravo.game.ui
{
    //系统提示
    public class ServerAlertChannel : MonoBehaviour
    {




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
            if ( (ServerAlert.ALERT & channel) >0)
            {
                // Reached only when channel has an ALERT bit; as channel is a bit mask, one
                // message can also reach the info and pop channels.
                Alert.alert(info, title);

            }

        }
    }
}
