/*
 * Backs a notice panel; close deactivates its GameObject, so the panel reappears only when
 * something reactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.priravo.utils;
using com.priravo.game.message;
using com.priravo.net;
using com.priravo.gate;
using com.priravo.game.ui;
using com.priravo.game;
using com.priravo.game.common;
namespace com.priravo.ui.main
{
    public class Notice : MonoBehaviour
    {

        public Notice()
        {

        }

        void Start()
        {
        }






        public void copyURL()
        {

        }

        public void close()
        {
            gameObject.SetActive(false);
        }
    }
}
