/*
 * Buys goods over the game socket or opens the web payment page for the amount typed by the
 * player.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using com.priravo.utils;
using com.priravo.gate.message;
using com.priravo.net;
using com.priravo.game;
namespace com.priravo.game.ui.main
{
    //购买面板
    //也提供充值
    public class BuyPanel : MonoBehaviour
    {

        [SerializeField]
        private InputField money;
        [SerializeField]
        private InputField accounts;
        // Use this for initialization
        void Start()
        {

        }



        public void buy()
        {

            int m = GameUnitConversion.getMoney(money.text.Trim());
            // Amounts that getMoney converts to zero or less alert instead of sending.
            if (m > 0)
            {
                string accountsStr=string.Empty;
                if(accounts!=null){
                    accountsStr=accounts.text.Trim();
                }
                // The converted amount and the account text, empty when the field is missing, are
                // sent with GlobalLgConfig.I_OUTLINE_PAY.
                MsgBuyGoods msg = new MsgBuyGoods(0, m, accountsStr,GlobalLgConfig.I_OUTLINE_PAY);
                GameSocket.instance.send(msg);
            }
            else
            {
                Alert.alert(GlobalLgConfig.ALERT_INPUT_NEED_MONEY);
            }
        }


        public void pay()
        {
            string m = money.text.Trim();
            if (m != string.Empty)
            {

                // Unlike buy, the raw trimmed text is used without conversion; for user 12 and
                // text 50 the query ends in ?uid=12&money=50.
                Application.OpenURL(GameConfig.WEB_ROOT + GameConfig.PAY + "?uid="+GameDataCenter.getUserID()+"&money="+m);
            }
            else
            {
                Alert.alert(GlobalLgConfig.ALERT_INPUT_NEED_MONEY);
            }
        }
    }
}
