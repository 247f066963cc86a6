/*
 * Stores login data in PlayerPrefs: the token, the username and the password hash as strings
 * through get and put, plus a remember-password flag. loginMode is a plain static that defaults to
 * MEMBER and is not stored.
 */
using UnityEngine;
using com.priravo.game.common;

namespace com.priravo.game.user
{
    /// <summary>
    /// 本地保存的登录数据, kept in PlayerPrefs; "" when unset, and null clears.
    /// </summary>
    public class LocalGameData
    {
        public static readonly LocalGameData instance = new LocalGameData();

        public static int loginMode = GlobalConst.UserGroup.MEMBER;

        public string token
        {
            get { return get("token"); }
            set { put("token", value); }
        }

        public string username
        {
            get { return get("username"); }
            set { put("username", value); }
        }

        //密码的PHP MD5
        public string password
        {
            get { return get("password"); }
            set { put("password", value); }
        }

        public bool remenberPassword
        {
            // A missing key defaults to 1, so the flag reads true until it is set to false.
            get { return PlayerPrefs.GetInt("remenberPassword", 1) == 1; }
            set { PlayerPrefs.SetInt("remenberPassword", value ? 1 : 0); }
        }

        private static string get(string key)
        {
            // A missing key reads as string.Empty, so callers test for "" rather than null, as
            // tokenLoginSocket does.
            return PlayerPrefs.GetString(key, string.Empty);
        }

        private static void put(string key, string value)
        {
            // null deletes the key, so the next read gives "". Storing "" leads to the same read
            // result.
            if (value == null)
                PlayerPrefs.DeleteKey(key);
            else
                PlayerPrefs.SetString(key, value);
        }
    }
}
