/*
 * Shows queued texts one at a time. Each text starts at x = width and moves left by speed units
 * per second until its x is below minus its preferred width; the next text then starts. With width
 * 600, speed 100 and a 200-wide text, that is 800 units, or 8 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.priravo.uicomp
{
    /// <summary>
    /// 横向滚动显示: queued texts shown one after another, each scrolled across once.
    /// </summary>
    public class HScrollShow : MonoBehaviour
    {
        [SerializeField]
        private Text text;
        //显示区宽度
        [SerializeField]
        private float width = 600;
        //每秒移动
        [SerializeField]
        private float speed = 100;

        private readonly Queue<string> texts = new Queue<string>();
        private bool showing;

        public void addText(string info)
        {
            texts.Enqueue(info);
        }

        void Update()
        {
            if (!showing)
            {
                if (texts.Count == 0)
                    return;
                text.text = texts.Dequeue();
                text.transform.localPosition = new Vector3(width, 0, 0);
                showing = true;
            }
            Vector3 pos = text.transform.localPosition;
            pos.x -= speed * Time.deltaTime;
            text.transform.localPosition = pos;
            if (pos.x < -text.preferredWidth)
            {
                text.text = string.Empty;
                showing = false;
            }
        }
    }
}
