/*
 * Offers no input: login sends a fixed username and password to the web login.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.priravo.utils;
using com.priravo.game.user;
using com.priravo.game;
namespace com.priravo.game.ui
{
    public class WeiXinLoginToken : MonoBehaviour
    {



        //登陆web服务
        public void login()
        {

            UserWebUtils.getInstance().login("we2", "PASSWORD_PLACEHOLDER");


        }
    }
}
