/*
 * Drives the login scene's startup. A loading panel stays up until the game frame reports progress
 * through OnLoginSceneCallback; then the panels in LoadUIList open one per frame and the loading
 * panel is destroyed. Start, in parallel, waits for the game frame, UI manager and sound manager
 * in turn, registers the scene, closes leftover UI and starts the login music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LoginScene : MonoBehaviour
{
    private Transform InitPanel;
    private float SysProgress;

    public List<EUI> LoadUIList = new List<EUI>()
    {
        EUI.LoginPanel,
    };

    IEnumerator Start()
    {
        InitPanel = GameObject.Find("CanvasRoot").transform.Find("Popup/InitPanel");
        StartCoroutine(InitPanelRun());

        yield return new WaitUntil(() => MgrSingleton<GameFrame>.Instance != null && MgrSingleton<GameFrame>.Instance.IsInit());
        MgrSingleton<GameFrame>.Instance.PushGameFrame(EScene.Login, OnLoginSceneCallback);


        yield return new WaitUntil(() => MgrSingleton<UIMgr>.Instance != null && MgrSingleton<UIMgr>.Instance.IsInit());
        MgrSingleton<UIMgr>.Instance.ChangeSceneCloseUI();


        yield return new WaitUntil(() => MgrSingleton<SoundMgr>.Instance != null && MgrSingleton<SoundMgr>.Instance.IsInit());
        MgrSingleton<SoundMgr>.Instance.PlayBGM(ESound.BGM_Login, 0);
    }

    IEnumerator InitPanelRun()
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        while (InitPanel == null)
        {
            yield return null;
        }
        // SysProgress only changes through OnLoginSceneCallback, so this wait lasts until the game
        // frame reports at least 0.99, checked every 0.2 s.
        while (SysProgress < 0.99f)
        {
            yield return wait;
        }
        for (int i = 0; i < LoadUIList.Count; i++)
        {
            // Opening one panel per frame spreads the cost of creating them over several frames.
            MgrSingleton<UIMgr>.Instance.OpenUI(LoadUIList[i], null);
            yield return null;
        }
        yield return wait;
        Destroy(InitPanel.gameObject);
    }
    private void OnDestroy()
    {
        SysProgress = 0;
    }

    private void OnLoginSceneCallback(float progress)
    {
        SysProgress = progress;
    }
}
