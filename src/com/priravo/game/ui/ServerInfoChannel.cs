/*
 * Appends server messages flagged for the INFO channel to a scrolling text display.
 */
using UnityEngine;
using com.priravo.utils;
using com.priravo.gate;
using com.priravo.uicomp;
namespace com.priravo.game.ui
{
    //系统消息
    public class ServerInfoChannel : MonoBehaviour
    {
        //显示消息
        [SerializeField]
        private HScrollShow text;


        void Start()
        {
            ServerAlert.instance.onAlert += onInfo;
        }



        void OnDestroy()
        {
            ServerAlert.instance.onAlert -= onInfo;
        }




        private void onInfo(string info, int channel, string title)
        {
            //显示渠道
            if ( (ServerAlert.INFO  & channel) >0)
            {
                // A title that is neither null nor empty is prefixed in 【】 brackets, so title "A"
                // and info "B" give "【A】B".
                if(title!=null&&title!=string.Empty){
                    

                text.addText("【"+title+"】"+info);
                }else{
                    text.addText(info);
                }
            }

        }




    }
}
