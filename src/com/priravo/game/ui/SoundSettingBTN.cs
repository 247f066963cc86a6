/*
 * Toggles the global sound setting on click and keeps the open and closed icons in step with it,
 * also refreshing when the setting changes elsewhere.
 */
using UnityEngine;
using com.priravo.utils;
using UnityEngine.UI;
using com.priravo.game;
namespace com.priravo.game.ui
{
    //声音开关按钮
    public class SoundSettingBTN : MonoBehaviour
    {

        [SerializeField]
        private GameObject soundCloseIcon;
        [SerializeField]
        private GameObject soundOpenIcon;

        void Start()
        {
            updateStat();
            GlobalEventCenter.instance.SoundSettingChnageHandler += onSettingChange;
        }



        void OnDestroy()
        {

            GlobalEventCenter.instance.SoundSettingChnageHandler -= onSettingChange;
        }

        private void onSettingChange()
        {
            updateStat();
        }

        public void onClick()
        {

            // The icons are refreshed directly after flipping the setting rather than waiting for
            // the change event.
            GameSetting.instance.soundOn = !GameSetting.instance.soundOn;
            updateStat();
        }

        private void updateStat()
        {
            // Either icon may be left unassigned; the two always show opposite states.
            if (soundCloseIcon != null)
            {

                soundCloseIcon.SetActive(!GameSetting.instance.soundOn);
            }

            if (soundOpenIcon != null)
            {

                soundOpenIcon.SetActive(GameSetting.instance.soundOn);
            }

        }
    }
}
