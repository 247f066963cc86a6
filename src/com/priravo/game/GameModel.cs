/*
 * Holds two pieces of global state: an online-switched flag that GateHandler sets, and the sound
 * setting. The sound setting is stored in PlayerPrefs under "soundOn" and applied to
 * AudioListener.volume.
 */
using UnityEngine;

namespace com.priravo.game
{
    public class GameModel
    {
        //账号在别处登录(挤号), 服务器随后断开
        public static bool onlineSwitched = false;
    }

    /// <summary>
    /// 游戏设置, kept in PlayerPrefs.
    /// </summary>
    public class GameSetting
    {
        public static readonly GameSetting instance = new GameSetting();

        private GameSetting()
        {
            // Applies the stored setting when the singleton is first created; a missing key counts
            // as 1, meaning sound on.
            AudioListener.volume = soundOn ? 1f : 0f;
        }

        public bool soundOn
        {
            get { return PlayerPrefs.GetInt("soundOn", 1) == 1; }
            set
            {
                PlayerPrefs.SetInt("soundOn", value ? 1 : 0);
                // The volume is only ever 1 or 0.
                AudioListener.volume = value ? 1f : 0f;
                GlobalEventCenter.instance.soundSettingChange();
            }
        }
    }
}
