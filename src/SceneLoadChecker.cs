/*
 * Persists across scenes and, each time GameControler raises onLoadScene, waits 10 seconds and
 * then asks it to check for a load error.
 */
using UnityEngine;
using com.priravo.game;
using System.Collections;
using UnityEngine.UI;
using com.priravo.gate;
using com.priravo.net;
using com.priravo.game.message;
using com.priravo.utils;
using com.priravo.game.ui;
using System.Collections.Generic;
public class SceneLoadChecker : MonoBehaviour
{


    void Start()
    {
        DontDestroyOnLoad(gameObject);
        GameControler.instance.onLoadScene += onLoadScene;
    }

    private void onLoadScene()
    {
        // Stopping older timers first means only the latest load is checked.
        StopAllCoroutines();
        StartCoroutine(checkLoadScene());
    }

    System.Collections.IEnumerator checkLoadScene()
    {
        yield return new WaitForSeconds(10);

        GameControler.instance.checkLoadError();
    }
}
