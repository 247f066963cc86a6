/*
 * Pauses the scene by zeroing the time scale and disabling every MonoBehaviour found, except
 * ServiceLocatorRoot components, recording them so play can re-enable them after unloading unused
 * assets and forcing garbage collection. It also keeps a message list and a flag for a draggable
 * debug window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServiceLocatorRoot : MonoBehaviour
{
    /// <summary>
    /// Invalid is -1 and AudioDeubg is 0, so the flag is the first element of enableMenus_.
    /// </summary>
    enum SubMenu { Invalid = -1, AudioDeubg };

    private HashSet<MonoBehaviour> pauseObjectsList_; //暂停
    private bool[] enableMenus_ = new bool[] { true, true, false, false, false, false, false };
    private Vector2 scrollPosition1_;
    Rect windowRect = new Rect(320, 100, 300, 300);
    ArrayList messlist = new ArrayList();

    public void pause()
    {
        Debug.LogWarning("pause ALL components");
        pauseObjectsList_ = new HashSet<MonoBehaviour>();
        Time.timeScale = 0f;
        //暂停当前场景
        MonoBehaviour[] comps = FindObjectsOfType(typeof(MonoBehaviour)) as MonoBehaviour[];
        foreach (MonoBehaviour c in comps)
        {
            c.enabled = false;
            pauseObjectsList_.Add(c);
        }
        //取消暂停自己
        ServiceLocatorRoot[] services = FindObjectsOfType(typeof(ServiceLocatorRoot)) as ServiceLocatorRoot[];
        foreach (ServiceLocatorRoot service in services)
        {
            service.enabled = true;
            if (pauseObjectsList_.Contains(service))
            {
                pauseObjectsList_.Remove(service);
            }
        }
    }

    void OnGUI()
    {
    }

    public void addmessage(string mes)
    {
        messlist.Add(mes);
        // Each message pushes the scroll 40 down so the view follows new lines.
        scrollPosition1_.y = scrollPosition1_.y + 40;
    }

    public void showdebug()
    {
        if (enableMenus_[(int)SubMenu.AudioDeubg])
        {
            enableMenus_[(int)SubMenu.AudioDeubg] = false;
        }
        else
        {
            enableMenus_[(int)SubMenu.AudioDeubg] = true;
        }

    }

    void DoAudioDeubg(int windowID)
    {
        scrollPosition1_ = GUILayout.BeginScrollView(scrollPosition1_, GUILayout.Width(300), GUILayout.Height(300));
        for (int i = 0; i < messlist.Count; i++)
        {
            GUILayout.Label(messlist[i] as string);
        }
        GUILayout.EndArea();

        GUI.DragWindow(new Rect(0, 0, 500, 500));
    }

    public void play()
    {
        if (pauseObjectsList_ == null)
        {
            return;
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // Collecting again after finalizers run also frees objects they released.
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        foreach (MonoBehaviour c in pauseObjectsList_)
        {
            // Components destroyed while paused compare equal to null and are skipped.
            if (c != null)
            {
                c.enabled = true;
            }
        }
        pauseObjectsList_.Clear();
        pauseObjectsList_ = null;
        // Time scale goes back to 1, not to its value before pause.
        Time.timeScale = 1f;
    }

    public void stop()
    {
    }
}
