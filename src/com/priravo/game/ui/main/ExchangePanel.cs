/*
 * Exchanges coins over the game socket, either for an amount typed by the player or for a given
 * amount after a confirmation dialog. Both paths keep GameConfig.protectMoney in the player's
 * balance.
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
    //兑换面板
    public class ExchangePanel : MonoBehaviour
    {

        [SerializeField]
        private InputField money;
        [SerializeField]
        private InputField accounts;
        // Use this for initialization
        void Start()
        {

        }



        //兑换入账账号
        public void exchange()
        {


			// Input is converted with GameUnitConversion.getMoney; a result of zero or less
			// alerts.
			int m=GameUnitConversion.getMoney(money.text.Trim());
			if(m>0){

                //金币兑换条件保持
                int userId = GameDataCenter.getUserID();
               int myMoney = GameDataCenter.userDataCenter.getData(userId).money;
               // With 1000 coins and protectMoney 200, m up to 800 is allowed and 801 alerts.
               if (myMoney - GameConfig.protectMoney >= m)
               {


                   // A missing accounts field sends an empty account string.
                   MsgExchange msg = new MsgExchange(m, accounts == null ? string.Empty : accounts.text.Trim());

                   GameSocket.instance.send(msg);

               }
               else
               {

                   Alert.alert(GlobalLgConfig.ALERT_CANT_EXCHANGE_NO_HAVE_MONEY);
               }


			}else{

				Alert.alert(GlobalLgConfig.ALERT_INPUT_NEED_MONEY);
			}




        }




		//用数量面额兑换
		public void exchange(int m){
           // This overload sends a fixed label instead of an account typed by the player.
           string accountsStr = "金币兑换" ;

			if(m>0){

                //金币兑换条件保持
                int userId = GameDataCenter.getUserID();
                int myMoney = GameDataCenter.userDataCenter.getData(userId).money;
                if (myMoney - GameConfig.protectMoney >= m)
                {
                    // The message is sent only if the player confirms; the closure keeps m and the
                    // label.
                    Alert.alert("将花费"+GameUnitConversion.getMoneyString(m)+"金币兑换房卡？", delegate(int ynCode)
                    {
                        if (ynCode == Alert.YES)
                        {
                            MsgExchange msg = new MsgExchange(m, accountsStr);
                            GameSocket.instance.send(msg);
                        }
                    });

                  

                }
                else
                {

                    // The alert also names the amount that must stay in the balance.
                    Alert.alert(GlobalLgConfig.ALERT_CANT_EXCHANGE_NO_HAVE_MONEY + GlobalLgConfig.ALERT_NEED_KEEP_MONEY + GameUnitConversion.getMoneyNameString(GameConfig.protectMoney));
                }

			}else{

				Alert.alert(GlobalLgConfig.ALERT_INPUT_NEED_MONEY);
			}
		}

    }
}
