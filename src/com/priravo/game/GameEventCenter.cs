/*
 * Event hubs. GameEventCenter stores the login menu state and notifies listeners after each set,
 * and GlobalEventCenter raises the sound-setting change.
 */
using System;

namespace com.priravo.game
{
    /// <summary>
    /// 登录菜单状态
    /// </summary>
    public enum GLoginMenuStat
    {
        NONE, FAST_START, LOGIN, REG, HIDE_ALL, MENU
    }

    public class GameEventCenter
    {
        public static readonly GameEventCenter instance = new GameEventCenter();

        public event Action onLoginMenuStatChange;

        /// <summary>
        /// Stays NONE until the first setLoginMenuStat call.
        /// </summary>
        private GLoginMenuStat loginMenuStat = GLoginMenuStat.NONE;

        public GLoginMenuStat getCurrentLoginMenuStat()
        {
            return loginMenuStat;
        }

        public void setLoginMenuStat(GLoginMenuStat stat)
        {
            // Listeners fire even when the state has not changed, and read the new value through
            // getCurrentLoginMenuStat.
            loginMenuStat = stat;
            if (onLoginMenuStatChange != null)
                onLoginMenuStatChange();
        }
    }

    public class GlobalEventCenter
    {
        public static readonly GlobalEventCenter instance = new GlobalEventCenter();

        public event Action SoundSettingChnageHandler;

        public void soundSettingChange()
        {
            // Raised by the GameSetting.soundOn setter after the volume has been applied.
            if (SoundSettingChnageHandler != null)
                SoundSettingChnageHandler();
        }
    }
}
