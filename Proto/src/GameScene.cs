/*
 * Runs the loading sequence for the game scene. Start registers a progress callback with GameFrame
 * and waits for DataMgr to report a game model. It then shows the LoadStable panel and maps system
 * progress onto the bar's first 60%. Next it opens three UIs chosen by that model, which fill the
 * bar from 0.7 to 0.95. Each UI reports back through one of the three LoadFinish methods, and once
 * all have, the server is told with C2F_LoadSceneFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameScene : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by the list from GetLoadUIList, so entries set in the inspector are not
    /// used.
    /// </summary>
    public List<EUI> LoadUIList = new List<EUI>();

    LoadStable LoadingPanel;

    float SysProgress;
    /// <summary>
    /// Incremented by the three LoadFinish methods; Start waits until it reaches LoadUIList.Count.
    /// </summary>
    int UILoadedCount;

    // 当前背景音乐ID
    uint BGM_ID = 0;

    IEnumerator Start()
    {
        var second = new WaitForSeconds(0.1f);
        MgrSingleton<GameFrame>.Instance.PushGameFrame(EScene.Game, OnGameSceneCallback);
        // A GameModel below 1 means no model has been chosen yet, and GetLoadUIList depends on it.
        while (MgrSingleton<DataMgr>.Instance.GameModel < 1)
        {
            yield return null;
        }
        LoadUIList = GetLoadUIList();
        MgrSingleton<UIMgr>.Instance.ChangeSceneCloseUI();
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.LoadStable);
        // The panel opened just above may not exist on the same frame, so it is polled once per
        // frame.
        while (LoadingPanel == null)
        {
            LoadingPanel = MgrSingleton<UIMgr>.Instance.GetUI<LoadStable>(EUI.LoadStable);
            yield return null;
        }
        // The three UI materials are requested on every 0.1 s poll while system progress is below
        // 0.99.
        while(SysProgress < 0.99f)
        {
            LoadingPanel.SetProgress(SysProgress * 0.6f, "正在初始化...");
            MgrSingleton<ShaderMgr>.Instance.CreateByUIMaterial("Assets/UI/Material/UIMat/UIGlassBlur.mat");
            MgrSingleton<ShaderMgr>.Instance.CreateByUIMaterial("Assets/UI/Material/UIMat/UIGray.mat");
            MgrSingleton<ShaderMgr>.Instance.CreateByUIMaterial("Assets/UI/Material/UIMat/CardGray.mat");
            yield return second;
        }
        yield return second;
        LoadingPanel.SetProgress(0.7f, "正在加载场景...");
        for (int i = 0; i < LoadUIList.Count; ++i)
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(LoadUIList[i]);
            // Each opened UI adds an equal share of 0.25; with three UIs the bar reads about
            // 0.783, 0.867 and 0.95.
            LoadingPanel.SetProgress(0.7f + ((i + 1f) / LoadUIList.Count) * 0.25f, "正在加载场景...");
            yield return second;
        }
        Log.Info("成功进入游戏场景");
        // Opening a UI does not mean it has finished loading, so this waits for all the
        // load-finish reports before telling the server.
        while(UILoadedCount < LoadUIList.Count)
        {
            yield return null;
        }
        Proto.C2F_LoadSceneFinish data = new Proto.C2F_LoadSceneFinish();
        MgrSingleton<NetMgr>.Instance.FightSend(Proto.OuterMessage.C2F_LoadSceneFinish, data);
        LoadingPanel.SetProgress(1f, "正在进入...");
    }

    private void OnDestroy()
    {
        BGM_ID = 0;

    }

    void OnGameSceneCallback(float progress)
    {
        SysProgress = progress;
    }

    public void GameNormalBackgroundLoadFinish()
    {
        ++UILoadedCount;
    }
    public void GameBattleBackgroundLoadFinish()
    {
        ++UILoadedCount;
    }
    public void GameControlStableLoadFinish()
    {
        ++UILoadedCount;
    }

    List<EUI> GetLoadUIList()
    {
        // Integer division groups models by thousands: a model in 2000–2999 (e.g. 2105 / 1000 = 2)
        // gets the Treasure UIs, and any other gets the Tower UIs.
        if(MgrSingleton<DataMgr>.Instance.GameModel / 1000 == 2)
        {
            List<EUI> loadUIList = new List<EUI>();
            loadUIList.Add(EUI.GameTreasureNormalBackground);
            loadUIList.Add(EUI.GameTreasureBattleBackground);
            loadUIList.Add(EUI.GameTreasureControlStable);
            return loadUIList;
        }
        else
        {
            List<EUI> loadUIList = new List<EUI>();
            loadUIList.Add(EUI.GameTowerNormalBackground);
            loadUIList.Add(EUI.GameTowerBattleBackground);
            loadUIList.Add(EUI.GameTowerControlStable);
            return loadUIList;
        }
    }
}
