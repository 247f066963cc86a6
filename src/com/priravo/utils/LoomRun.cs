using System;
using System.Collections.Generic;

namespace com.priravo.utils
{
    /// <summary>
    /// 主线程执行: work queued from any thread runs in this object's Update on the main thread.
    /// </summary>
    public class LoomRun : ManagerComponent<LoomRun>
    {
        private static readonly List<Action> queue = new List<Action>();

        public static void QueueOnMainThread(Action action)
        {
            lock (queue)
            {
                queue.Add(action);
            }
        }

        void Update()
        {
            Action[] actions;
            lock (queue)
            {
                actions = queue.ToArray();
                queue.Clear();
            }
            foreach (Action action in actions)
            {
                action();
            }
        }
    }
}
