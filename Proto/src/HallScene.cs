/*
 * Runs the hall scene's entry sequence. Start registers network listeners and sends C2G_EnterGame.
 * It then waits until the L2C_PlayerIntoLogic reply sets EnterGameSuccess. After that it registers
 * hall progress with GameFrame, closes the previous scene's UI, starts the hall music and drives
 * the LoadStable bar. System progress fills the first 60%, and opening each UI in LoadUIList fills
 * 0.7 to 0.95. OnDestroy removes the listeners again.
 */
using Proto;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HallScene : MonoBehaviour
{
    public List<EUI> LoadUIList = new List<EUI> { EUI.HallStable };

    LoadStable LoadingPanel;

    float SysProgress;

    /// <summary>
    /// Set only by the L2C_PlayerIntoLogic reply; Start does not go further until it is true.
    /// </summary>
    bool EnterGameSuccess;

    // 当前背景音乐ID
    uint BGM_ID = 0;

    IEnumerator Start()
    {
        var wait = new WaitForSeconds(0.1f);
        // Listeners are registered before the request is sent, so the reply cannot arrive before
        // its handler is in place.
        AddListener();
        C2G_EnterGame data = new C2G_EnterGame();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2G_EnterGame, data);
        // An error in G2C_EnterGame only logs and pops a message, so Start keeps waiting here
        // until a player-into-logic reply comes.
        while (!EnterGameSuccess)
        {
            yield return null;
        }
        MgrSingleton<GameFrame>.Instance.PushGameFrame(EScene.Hall, OnHallSceneCallback);
        MgrSingleton<UIMgr>.Instance.ChangeSceneCloseUI();
        MgrSingleton<SoundMgr>.Instance.PlayBGM(ESound.BGM_Hall, 0);
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.LoadStable);
        while (LoadingPanel == null)
        {
            LoadingPanel = MgrSingleton<UIMgr>.Instance.GetUI<LoadStable>(EUI.LoadStable);
            yield return null;
        }
        while(SysProgress < 0.99f)
        {
            LoadingPanel.SetProgress(SysProgress * 0.6f, "正在初始化...");
            yield return wait;
        }
        yield return wait;
        LoadingPanel.SetProgress(0.7f, "正在加载场景...");
        for (int i = 0; i < LoadUIList.Count; ++i)
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(LoadUIList[i]);
            // With the single default entry the bar goes from 0.7 straight to 0.95.
            LoadingPanel.SetProgress(0.7f + (i + 1f) / LoadUIList.Count * 0.25f, "正在加载场景...");
            yield return wait;
        }
        LoadingPanel.SetProgress(1f, "正在进入...");
    }

    private void OnDestroy()
    {
        BGM_ID = 0;
        // Detaches both handlers from NetMgr, so a destroyed scene no longer receives the replies.
        ClearListener();
    }

    void AddListener()
    {
        MgrSingleton<NetMgr>.Instance.G2C_EnterGame_Callback += OnEnterGameCallback;
        MgrSingleton<NetMgr>.Instance.L2C_PlayerIntoLogic_Callback += OnPlayerIntoLogicCallback;
    }

    void ClearListener()
    {
        MgrSingleton<NetMgr>.Instance.G2C_EnterGame_Callback -= OnEnterGameCallback;
        MgrSingleton<NetMgr>.Instance.L2C_PlayerIntoLogic_Callback -= OnPlayerIntoLogicCallback;
    }

    void OnEnterGameCallback(G2C_EnterGame data)
    {
        // A non-zero Error is logged with its message and shown to the player; a success reply
        // does nothing here.
        if(data.Error != 0)
        {
            Log.Error($"进入游戏失败：[{data.Error}]{data.Message}");
            MgrSingleton<UIMgr>.Instance.PopMessage("进入游戏失败,请稍后重试");
            return;
        }
    }

    void OnPlayerIntoLogicCallback(L2C_PlayerIntoLogic logic)
    {
        EnterGameSuccess = true;
    }

    void OnHallSceneCallback(float progress)
    {
        SysProgress = progress;
    }
}
