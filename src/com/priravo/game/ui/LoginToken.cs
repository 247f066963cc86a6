/*
 * Fills the username and password fields from stored data and sends them to the web login. The
 * stored password is an MD5 hash, so login hashes only a password that differs from it. The
 * remember toggle decides whether the hash is saved and shown in the field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.priravo.utils;
using com.priravo.game.user;
using com.priravo.game;
namespace com.priravo.game.ui
{
    public class LoginToken : MonoBehaviour
    {

        [SerializeField]
        private InputField username;
        [SerializeField]
        private InputField password;


        [SerializeField]
        private Toggle rememberPwd;

        void Start()
        {
            if (rememberPwd != null)
            {
                // The toggle is set from the stored flag before setRemember copies it back, so
                // Start leaves the flag unchanged.
                rememberPwd.isOn = LocalGameData.instance.remenberPassword;
            }
            setRemember();
            username.text = LocalGameData.instance.username;
            password.text = LocalGameData.instance.password;


        }




        public void setRemember()
        {
            if (rememberPwd)
            {
                LocalGameData.instance.remenberPassword = rememberPwd.isOn;
            }
        }

        //登陆web服务
        public void login()
        {
            // More sends than results means a request is still awaiting its reply, so a second one
            // is refused.
            if (UserWebUtils.getInstance().getSendNum() > UserWebUtils.getInstance().getResultNum())
            {
                Alert.alert(GlobalLgConfig.ALERT_DATA_SENDING);
                GLog.log("GlobalLgConfig.ALERT_DATA_SENDING:"+GlobalLgConfig.ALERT_DATA_SENDING);
                return;
            }

            if (username.text.Trim() == string.Empty)
            {
                Alert.alert(GlobalLgConfig.ALERT_NEED_INPUT_USERNAME);
                return;
            }
            if (password.text.Trim() == string.Empty)
            {
                Alert.alert(GlobalLgConfig.ALERT_NEED_INPUT_PASSWORD);
                return;
            }

            // Example: with a stored hash prefilled and not edited, pwd equals it and is sent as
            // is; a typed plain password is hashed first.
            string pwd = password.text.Trim();

            //如果是保存下来的密码就不用加密了
            if (pwd != LocalGameData.instance.password)
            {
                //密码加密
                pwd = MD5Utils.PHP_MD5(pwd);
                //只有保存下来的密码才显示为加密后的
                if (LocalGameData.instance.remenberPassword)
                {
                    password.text = pwd;
                }
            }


            string username1 = username.text.Trim();

            LocalGameData.instance.username = username1;

            // The username is always stored; the password hash only when remember is on.
            if (LocalGameData.instance.remenberPassword)
            {
                LocalGameData.instance.password = pwd;
            }
            UserWebUtils.getInstance().login(username1, pwd);
        }


        public void clearInput()
        {
            username.text = string.Empty;
            password.text = string.Empty;
            LocalGameData.instance.password = null;
            LocalGameData.instance.username = null;
        }
    }
}
