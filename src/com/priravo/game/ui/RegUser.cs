/*
 * Validates the registration form and sends the new account to the web service. Checks run in
 * order: no request pending, username, password, matching confirmation, then a referrer when
 * needFriend is set and the field exists. The first failure alerts and stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.priravo.utils;
using com.priravo.game.user;
using System;
namespace com.priravo.game.ui
{
    public class RegUser : MonoBehaviour
    {
        [SerializeField]
        private InputField username;
        [SerializeField]
        private InputField password;
        [SerializeField]
        private InputField password2;
        [SerializeField]
        private InputField friend;
        [SerializeField]
        private InputField nickName;
        [SerializeField]
        private bool needFriend=false;
        // Use this for initialization
        void Start()
        {

        }




        public void regUser()
        {
            // More sends than results means a previous request has no reply yet.
            if (UserWebUtils.getInstance().getSendNum() > UserWebUtils.getInstance().getResultNum())
            {
                Alert.alert(GlobalLgConfig.ALERT_DATA_SENDING);
                return;
            }


            string username1 = username.text.Trim();

            if (username1 == string.Empty)
            {
                Alert.alert(GlobalLgConfig.ALERT_NEED_INPUT_USERNAME);
                return;
            }
            string ps = password.text.Trim();
            if (ps == string.Empty)
            {
                Alert.alert(GlobalLgConfig.ALERT_NEED_INPUT_PASSWORD);
                return;
            }

            if (ps != password2.text.Trim())
            {
                Alert.alert(GlobalLgConfig.ALERT_INPUT_PASSWORD_NO_SAME);
                return;
            }

            if (needFriend&&friend!=null && friend.text.Trim().Equals(string.Empty))
            {
                Alert.alert(GlobalLgConfig.ALERT_NEED_INPUT_FRIEND);
                return;
            }


            //密码加密
            LocalGameData.instance.password=MD5Utils.PHP_MD5(ps);
            

            // Local data keeps the username and the hashed password, while reg below is sent the
            // plain trimmed one.
            LocalGameData.instance.username = username1;
            //推广人

            string friendNumber = "game";
            // With no referrer field the default "game" is used; an empty field still sends an
            // empty string.
            if(friend!=null){
                friendNumber=friend.text.Trim();
            }

            string nickname1 = username1;
            // Without a nickname field the username is used as the nickname.
            if(nickName!=null){
                nickname1=nickName.text.Trim();
            }
            UserWebUtils.getInstance().reg(username1,ps,friendNumber,nickname1);
        }


    }
}
