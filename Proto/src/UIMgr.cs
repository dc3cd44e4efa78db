/*
 * UIMgr is a singleton component that turns UI keys into live screens. Awake registers each key's
 * layer node, screen type, prefab address and last flag. OpenUI loads the prefab asynchronously
 * through ResMgr, instantiates it under its layer node and inserts the instance at index 0 of that
 * key's Objs list, so the GetUI overloads return the newest one first. Panel-type opens push onto
 * PanelStack and move or hide the other Dynamic-layer panels; CloseUI pops the stack and shows the
 * panel now on top. Start waits for NetMgr, routes server notifications into popup windows and
 * runs a coroutine that turns queued text lines into PopTips, one every 0.3 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Proto;
using System.Linq;
using System.Collections;
using UnityEngine.UI;

// UI管理器：负责UI预制体的加载、显示、隐藏等操作
public class UIMgr : MgrSingleton<UIMgr>
{
    // UI画布根节点
    private Transform CanvasRoot;
    // 优先级弹窗根节点
    private Transform EventRoot;

    // UI数据字典（键：UI枚举，值：UI配置数据）
    private Dictionary<EUI, UIData> UIDic = new Dictionary<EUI, UIData>();
    // UI层级字典（键：层级枚举，值：层级节点）
    private Dictionary<EUILayer, Transform> UILayerDic = new Dictionary<EUILayer, Transform>();
    // 飘字队列
    private Queue<string> PopLineQueue = new Queue<string>();
    // 飘字的协程
    private Coroutine PopLineLive;
    // 加载UI队列
    private List<EUI> LoadindList = new List<EUI>();
    // 栈顶界面
    private Stack<EUI> PanelStack = new Stack<EUI>();

    #region UI管理初始化
    // 初始化UI管理器（绑定画布、明确UI层级等）
    private void Awake()
    {
        // 1. 查找并绑定UI画布根节点
        CanvasRoot = GameObject.Find("CanvasRoot").transform;
        if (CanvasRoot == null)
        {
            Log.Error("CanvasRoot丢失，UIMgr初始化失败！");
            // Returning here leaves UIDic and UILayerDic empty and skips the init-finished calls
            // at the end of Awake, so every later UIDic[ui] lookup in OpenUI, GetUI or CloseUI
            // would throw KeyNotFoundException.
            return;
        }
        // 跨场景保留画布（避免场景切换时画布被销毁）
        DontDestroyOnLoad(CanvasRoot.gameObject);

        EventRoot = GameObject.Find("EventRoot").transform;
        if (EventRoot == null)
        {
            Log.Error("EventRoot，UIMgr初始化失败！");
            return;
        }
        // 跨场景保留画布（避免场景切换时画布被销毁）
        DontDestroyOnLoad(EventRoot.gameObject);

        // 2. 初始化UI层级字典（绑定每个层级与对应节点）
        UILayerDic.Add(EUILayer.Background, CanvasRoot.Find(EUILayer.Background.ToString()).transform);
        // Each layer node is found as a direct child of CanvasRoot named exactly like the EUILayer
        // member, so renaming a child or an enum member breaks the lookup. ChangeSceneCloseUI
        // indexes this dictionary directly and does not fall back the way GetUILayer does.
        UILayerDic.Add(EUILayer.Stable, CanvasRoot.Find(EUILayer.Stable.ToString()).transform);
        UILayerDic.Add(EUILayer.Dynamic, CanvasRoot.Find(EUILayer.Dynamic.ToString()).transform);
        UILayerDic.Add(EUILayer.Popup, CanvasRoot.Find(EUILayer.Popup.ToString()).transform);
        UILayerDic.Add(EUILayer.Tips, CanvasRoot.Find(EUILayer.Tips.ToString()).transform);
        UILayerDic.Add(EUILayer.Top, CanvasRoot.Find(EUILayer.Top.ToString()).transform);

        #region 通用界面
        // Each key must be added exactly once: Dictionary.Add throws ArgumentException on a
        // duplicate, and any key left out makes every manager method that takes it throw
        // KeyNotFoundException. The string is the address passed to ResMgr as UIName, and the
        // layer decides which node the instance is parented under.
        UIDic.Add(EUI.DownloadStable, new UIData(EUILayer.Popup, EUIType.Stable, EUI.DownloadStable, "Assets/UI/Prefab/Common/DownloadStable.prefab", false));
        UIDic.Add(EUI.FeedbackPanel, new UIData(EUILayer.Popup, EUIType.Panel, EUI.FeedbackPanel, "Assets/UI/Prefab/Common/FeedbackPanel.prefab", false));
        UIDic.Add(EUI.NetWaitStable, new UIData(EUILayer.Top, EUIType.Stable, EUI.NetWaitStable, "Assets/UI/Prefab/Common/NetWaitStable.prefab", false));
        UIDic.Add(EUI.SettingWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.SettingWindow, "Assets/UI/Prefab/Common/SettingWindow.prefab", false));
        // PopTips, PopWindow and ToppingMessage are the only entries here whose last argument is
        // true. PopTips and PopWindow are the screens that PopLineRun and PopMessage open again
        // for every message.
        UIDic.Add(EUI.PopTips, new UIData(EUILayer.Popup, EUIType.Tips, EUI.PopTips, "Assets/UI/Prefab/Common/PopTips.prefab", true));
        UIDic.Add(EUI.SettingPanel, new UIData(EUILayer.Popup, EUIType.Panel, EUI.SettingPanel, "Assets/UI/Prefab/Common/SettingPanel.prefab", false));
        UIDic.Add(EUI.LoadStable, new UIData(EUILayer.Popup, EUIType.Stable, EUI.LoadStable, "Assets/UI/Prefab/Common/LoadStable.prefab", false));
        UIDic.Add(EUI.PopWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.PopWindow, "Assets/UI/Prefab/Common/PopWindow.prefab", true));
        UIDic.Add(EUI.DropDetailWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.DropDetailWindow, "Assets/UI/Prefab/Common/DropDetailWindow.prefab", false));
        UIDic.Add(EUI.ItemDetailWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.ItemDetailWindow, "Assets/UI/Prefab/Common/ItemDetailWindow.prefab", false));
        UIDic.Add(EUI.SimpleDetailWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.SimpleDetailWindow, "Assets/UI/Prefab/Common/SimpleDetailWindow.prefab", false));
        UIDic.Add(EUI.FastBuyWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.FastBuyWindow, "Assets/UI/Prefab/Common/FastBuyWindow.prefab", false));
        UIDic.Add(EUI.ToppingMessage, new UIData(EUILayer.Tips, EUIType.Tips, EUI.ToppingMessage, "Assets/UI/Prefab/Common/ToppingMessage.prefab", true));
        // FollowTips is the one key whose opens are not logged by OpenUI, since ShowFollowTips can
        // open it often.
        UIDic.Add(EUI.FollowTips, new UIData(EUILayer.Tips, EUIType.Tips, EUI.FollowTips, "Assets/UI/Prefab/Common/FollowTips.prefab", false));
        UIDic.Add(EUI.CheatCardDetailWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.CheatCardDetailWindow, "Assets/UI/Prefab/Common/CheatCardDetailWindow.prefab", false));
        #endregion
        #region 登录界面
        UIDic.Add(EUI.CreateRolePanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CreateRolePanel, "Assets/UI/Prefab/Login/CreateRolePanel.prefab", false));
        UIDic.Add(EUI.SetCountryPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.SetCountryPanel, "Assets/UI/Prefab/Login/SetCountryPanel.prefab", false));
        UIDic.Add(EUI.LoginStable, new UIData(EUILayer.Stable, EUIType.Stable, EUI.LoginStable, "Assets/UI/Prefab/Login/LoginStable.prefab", false));
        UIDic.Add(EUI.LoginPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.LoginPanel, "Assets/UI/Prefab/Login/LoginPanel.prefab", false));
        #endregion
        #region 大厅界面
        UIDic.Add(EUI.HallStable, new UIData(EUILayer.Stable, EUIType.Stable, EUI.HallStable, "Assets/UI/Prefab/Hall/HallStable.prefab", false));
        UIDic.Add(EUI.ModeSelectPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.ModeSelectPanel, "Assets/UI/Prefab/Hall/ModeSelectPanel.prefab", false));
        UIDic.Add(EUI.WarehousePanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.WarehousePanel, "Assets/UI/Prefab/Hall/WarehousePanel.prefab", false));
        UIDic.Add(EUI.PropsPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.PropsPanel, "Assets/UI/Prefab/Hall/PropsPanel.prefab", false));
        UIDic.Add(EUI.CheatCardPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CheatCardPanel, "Assets/UI/Prefab/Hall/CheatCardPanel.prefab", false));
        UIDic.Add(EUI.CheatCardBuildPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CheatCardBuildPanel, "Assets/UI/Prefab/Hall/CheatCardBuildPanel.prefab", false));
        UIDic.Add(EUI.CheatCardSkinPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CheatCardSkinPanel, "Assets/UI/Prefab/Hall/CheatCardSkinPanel.prefab", false));
        UIDic.Add(EUI.ShopPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.ShopPanel, "Assets/UI/Prefab/Hall/ShopPanel.prefab", false));
        UIDic.Add(EUI.ShopGoodsPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.ShopGoodsPanel, "Assets/UI/Prefab/Hall/ShopGoodsPanel.prefab", false));
        UIDic.Add(EUI.ShopCurioPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.ShopCurioPanel, "Assets/UI/Prefab/Hall/ShopCurioPanel.prefab", false));
        UIDic.Add(EUI.ShopLotteryResultPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.ShopLotteryResultPanel, "Assets/UI/Prefab/Hall/ShopLotteryResultPanel.prefab", false));
        UIDic.Add(EUI.TradePlacePanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.TradePlacePanel, "Assets/UI/Prefab/Hall/TradePlacePanel.prefab", false));
        UIDic.Add(EUI.TradeBuyWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.TradeBuyWindow, "Assets/UI/Prefab/Hall/TradeBuyWindow.prefab", false));
        UIDic.Add(EUI.TradeSaleWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.TradeSaleWindow, "Assets/UI/Prefab/Hall/TradeSaleWindow.prefab", false));
        UIDic.Add(EUI.SafeBoxSelectWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.SafeBoxSelectWindow, "Assets/UI/Prefab/Hall/SafeBoxSelectWindow.prefab", false));
        UIDic.Add(EUI.BagSelectWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.BagSelectWindow, "Assets/UI/Prefab/Hall/BagSelectWindow.prefab", false));
        UIDic.Add(EUI.CatalogPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CatalogPanel, "Assets/UI/Prefab/Hall/CatalogPanel.prefab", false));
        UIDic.Add(EUI.CatalogMSPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CatalogMSPanel, "Assets/UI/Prefab/Hall/CatalogMSPanel.prefab", false));
        UIDic.Add(EUI.CatalogMFPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CatalogMFPanel, "Assets/UI/Prefab/Hall/CatalogMFPanel.prefab", false));
        UIDic.Add(EUI.CatalogFZPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CatalogFZPanel, "Assets/UI/Prefab/Hall/CatalogFZPanel.prefab", false));
        UIDic.Add(EUI.CatalogZQPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CatalogZQPanel, "Assets/UI/Prefab/Hall/CatalogZQPanel.prefab", false));
        UIDic.Add(EUI.CatalogHeroPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CatalogHeroPanel, "Assets/UI/Prefab/Hall/CatalogHeroPanel.prefab", false));
        UIDic.Add(EUI.CatalogKBPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CatalogKBPanel, "Assets/UI/Prefab/Hall/CatalogKBPanel.prefab", false));
        UIDic.Add(EUI.CatalogCPPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.CatalogCPPanel, "Assets/UI/Prefab/Hall/CatalogCPPanel.prefab", false));
        #endregion
        #region 游戏界面
        // 背景
        UIDic.Add(EUI.GameTowerNormalBackground, new UIData(EUILayer.Background, EUIType.Background, EUI.GameTowerNormalBackground, "Assets/UI/Prefab/Game/Game_Tower/GameTowerNormalBackground.prefab", false));
        // Background entries use the Background layer and type, so the Panel stacking in OpenUI
        // and CloseUI leaves them alone.
        UIDic.Add(EUI.GameTowerBattleBackground, new UIData(EUILayer.Background, EUIType.Background, EUI.GameTowerBattleBackground, "Assets/UI/Prefab/Game/Game_Tower/GameTowerBattleBackground.prefab", false));
        UIDic.Add(EUI.GameTreasureNormalBackground, new UIData(EUILayer.Background, EUIType.Background, EUI.GameTreasureNormalBackground, "Assets/UI/Prefab/Game/Game_Treasure/GameTreasureNormalBackground.prefab", false));
        UIDic.Add(EUI.GameTreasureBattleBackground, new UIData(EUILayer.Background, EUIType.Background, EUI.GameTreasureBattleBackground, "Assets/UI/Prefab/Game/Game_Treasure/GameTreasureBattleBackground.prefab", false));
        //控制界面
        UIDic.Add(EUI.GameTowerControlStable, new UIData(EUILayer.Stable, EUIType.Stable, EUI.GameTowerControlStable, "Assets/UI/Prefab/Game/Game_Tower/GameTowerControlStable.prefab", false));
        UIDic.Add(EUI.GameTreasureControlStable, new UIData(EUILayer.Stable, EUIType.Stable, EUI.GameTreasureControlStable, "Assets/UI/Prefab/Game/Game_Treasure/GameTreasureControlStable.prefab", false));
        //结算界面
        UIDic.Add(EUI.GameTowerSelttlementPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.GameTowerSelttlementPanel, "Assets/UI/Prefab/Game/Game_Tower/GameTowerSelttlementPanel.prefab", false));
        UIDic.Add(EUI.GameTreasureSelttlementPanel, new UIData(EUILayer.Dynamic, EUIType.Panel, EUI.GameTreasureSelttlementPanel, "Assets/UI/Prefab/Game/Game_Treasure/GameTreasureSelttlementPanel.prefab", false));
        //通用部件
        UIDic.Add(EUI.GameHelpPanel, new UIData(EUILayer.Top, EUIType.Panel, EUI.GameHelpPanel, "Assets/UI/Prefab/Game/GameHelpPanel.prefab", false));
        UIDic.Add(EUI.GameMonsterWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameMonsterWindow, "Assets/UI/Prefab/Game/GameMonsterWindow.prefab", false));
        UIDic.Add(EUI.GameStoreWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameStoreWindow, "Assets/UI/Prefab/Game/GameStoreWindow.prefab", false));
        UIDic.Add(EUI.GameCardSelectWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameCardSelectWindow, "Assets/UI/Prefab/Game/GameCardSelectWindow.prefab", false));
        UIDic.Add(EUI.GameCardLevelWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameCardLevelWindow, "Assets/UI/Prefab/Game/GameCardLevelWindow.prefab", false));
        // These Window entries sit on the Dynamic layer. GetUIByLayer(Dynamic) returns their
        // instances, but OpenUI's Panel filter skips them, so they stay visible when a Panel
        // opens. CloseLayerUI still destroys them along with the rest of the Dynamic layer.
        UIDic.Add(EUI.GameBoxWindow, new UIData(EUILayer.Dynamic, EUIType.Window, EUI.GameBoxWindow, "Assets/UI/Prefab/Game/GameBoxWindow.prefab", false));
        UIDic.Add(EUI.GameCardPoolWindow, new UIData(EUILayer.Dynamic, EUIType.Window, EUI.GameCardPoolWindow, "Assets/UI/Prefab/Game/GameCardPoolWindow.prefab", false));
        UIDic.Add(EUI.GameBuffSelectWindow, new UIData(EUILayer.Dynamic, EUIType.Window, EUI.GameBuffSelectWindow, "Assets/UI/Prefab/Game/GameBuffSelectWindow.prefab", false));
        UIDic.Add(EUI.GameBuffDetailWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameBuffDetailWindow, "Assets/UI/Prefab/Game/GameBuffDetailWindow.prefab", false));
        UIDic.Add(EUI.GameHeroWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameHeroWindow, "Assets/UI/Prefab/Game/GameHeroWindow.prefab", false));
        UIDic.Add(EUI.GamePacketSelectWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GamePacketSelectWindow, "Assets/UI/Prefab/Game/GamePacketSelectWindow.prefab", false));
        UIDic.Add(EUI.GameBagWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameBagWindow, "Assets/UI/Prefab/Game/GameBagWindow.prefab", false));
        UIDic.Add(EUI.GameLevelRouteWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameLevelRouteWindow, "Assets/UI/Prefab/Game/GameLevelRouteWindow.prefab", false));
        UIDic.Add(EUI.GameLevelRouteBuffResultWindow, new UIData(EUILayer.Popup, EUIType.Window, EUI.GameLevelRouteBuffResultWindow, "Assets/UI/Prefab/Game/GameLevelRouteBuffResultWindow.prefab", false));
        #endregion

        // 4. UI管理模块初始化完成
        MgrSingleton<GameFrame>.Instance.MgrInitFinished();
        // These two calls run only after both dictionaries are filled; either early return above
        // skips them.
        FinishInit();
    }

    /// <summary>
    /// Start runs as a coroutine so it can wait for NetMgr. The WaitUntil predicate is checked once
    /// per frame until NetMgr.Instance exists.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitUntil(() =>
        {
            return NetMgr.Instance != null;
        });
        // Gate and fight notifications share one handler, so both servers' messages show up as the
        // same popup window.
        NetMgr.Instance.SYS_GateMessageNotify_Callback += OnMessageNotify;
        NetMgr.Instance.SYS_FightMessageNotify_Callback += OnMessageNotify;

        // PopLine calls made before this point only fill the queue; their tips appear once the
        // coroutine begins draining it.
        PopLineLive = StartCoroutine(PopLineRun());
    }

    /// <summary>
    /// OnDestroy undoes what Start and Awake set up: it removes both subscriptions, destroys the
    /// preserved roots at once with DestroyImmediate (which also destroys every UI instance under
    /// them) and stops the tip coroutine.
    /// </summary>
    private void OnDestroy()
    {
        NetMgr.Instance.SYS_GateMessageNotify_Callback -= OnMessageNotify;
        NetMgr.Instance.SYS_FightMessageNotify_Callback -= OnMessageNotify;

        if (CanvasRoot != null)
        {
            DestroyImmediate(CanvasRoot.gameObject);
        }
        if (EventRoot != null)
        {
            DestroyImmediate(EventRoot.gameObject);
        }
        if (PopLineLive != null)
        {
            StopCoroutine(PopLineLive);
        }
    }

    //根据层级获取对应层级的根节点
    public Transform GetUILayer(EUILayer layer)
    {
        // A layer missing from UILayerDic is looked up under a GameObject named Canvas, not
        // CanvasRoot, and the result is cached even when it is null. A missing layer therefore
        // logs an error on every call and is never searched again.
        if (!UILayerDic.ContainsKey(layer))
        {
            UILayerDic.Add(layer, GameObject.Find("Canvas").transform.Find(layer.ToString()));
        }
        if (UILayerDic[layer] == null)
        {
            Log.Error("找不到UI层：" + layer.ToString());
            return null;
        }
        return UILayerDic[layer];
    }

    /// <summary>
    /// Builds the list from the Objs bookkeeping of every key registered on the layer, not from the
    /// scene hierarchy. Each key's instances come newest first, and keys follow the dictionary's
    /// enumeration order.
    /// </summary>
    public List<GameObject> GetUIByLayer(EUILayer layer)
    {
        List<GameObject> list = new List<GameObject>();

        foreach (var v in UIDic)
        {
            if (v.Value.UILayer == layer)
            {
                for (int i = 0; i < v.Value.Objs.Count; i++)
                {
                    list.Add(v.Value.Objs[i]);
                }
            }
        }

        return list;
    }
    #endregion

    #region UI管理
    // 打开指定UI界面
    public void OpenUI(EUI ui, Action<GameObject> callback = null)
    {
        // Flagged keys skip the LoadindList guard and the Panel stacking. Every call loads and
        // instantiates a fresh copy, so two quick calls give two instances.
        if (UIDic[ui].AllowMulti)
        {
            // The load finishes later, so OpenUI returns before the instance exists and the
            // callback runs only on a successful load. On failure the error is logged and the
            // callback is never called.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("ui.prefab", UIDic[ui].UIName, (GameObject o) =>
            {
                if (o == null)
                {
                    Log.Error("加载UI失败：" + UIDic[ui].UIName);
                    return;
                }
                //实例化UI到对应ui层
                GameObject go = Instantiate(o, GetUILayer(UIDic[ui].UILayer));
                //初始化并打开
                if (go.GetComponent<BaseUI>() != null)
                {
                    // Init receives the key's UIData before Show, so the component has its config
                    // when it first shows.
                    go.GetComponent<BaseUI>().Init(UIDic[ui]);
                }
                if (go.GetComponent<BaseUI>())
                {
                    go.GetComponent<BaseUI>().Show();
                }
                else
                {
                    // Prefabs without a BaseUI component are only activated; nothing else sets
                    // them up.
                    go.SetActive(true);
                }
                callback?.Invoke(go);
                // The insert comes after the callback, so inside the callback GetUI(ui) still
                // returns the previous newest instance, or null for the first one.
                UIDic[ui].Objs.Insert(0, go);
            });
        }
        else
        {
            // A key already in LoadindList is rejected with an error, so a second request during
            // an unfinished load is dropped, not queued. The key is removed after a failed load,
            // after a successful one, or within this same call on the reuse path.
            if (IsLoading(ui))
            {
                Log.Error("UI重复加载：" + ui.ToString());
                return;
            }
            LoadindList.Add(ui);
            // An empty Objs list means no instance exists yet, so the prefab is loaded. Otherwise
            // the existing instance at index 0 is shown again and not re-created.
            if (UIDic[ui].Objs.Count == 0)
            {
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("ui.prefab", UIDic[ui].UIName, (GameObject o) =>
                {
                    if (o == null)
                    {
                        Log.Error("加载UI失败：" + UIDic[ui].UIName);
                        // Removing the key on failure lets a later OpenUI for the same screen try
                        // again.
                        LoadindList.Remove(ui);
                        return;
                    }
                    //隐藏底层Panel界面
                    if (UIDic[ui].UIType == EUIType.Panel)
                    {
                        // The Dynamic-layer panels are hidden before the new instance is created
                        // and recorded, so the new panel is never in this list. Example: with
                        // ShopPanel open, opening ShopGoodsPanel hides ShopPanel and leaves the
                        // stack as ShopGoodsPanel over ShopPanel.
                        List<GameObject> panels = GetUIByLayer(EUILayer.Dynamic).Where(x => x.GetComponent<BaseUI>().GetData().UIType == EUIType.Panel).ToList();
                        for (int i = 0; i < panels.Count; i++)
                        {
                            panels[i].GetComponent<BaseUI>().Hide();
                        }
                        // The key is pushed before the instance exists, so CloseUI sees it on the
                        // stack as soon as the load has finished.
                        PanelStack.Push(ui);
                    }
                    //实例化UI到对应ui层
                    GameObject go = Instantiate(o, GetUILayer(UIDic[ui].UILayer));
                    //初始化并打开
                    if (go.GetComponent<BaseUI>() != null)
                    {
                        go.GetComponent<BaseUI>().Init(UIDic[ui]);
                    }
                    if (go.GetComponent<BaseUI>())
                    {
                        go.GetComponent<BaseUI>().Show();
                    }
                    else
                    {
                        go.SetActive(true);
                    }
                    callback?.Invoke(go);
                    UIDic[ui].Objs.Insert(0, go);
                    LoadindList.Remove(ui);
                });
            }
            else
            {
                // The reuse path does not call Init again; the instance keeps its earlier setup
                // and is only shown.
                GameObject go = GetUI(ui);
                if (UIDic[ui].UIType == EUIType.Panel)
                {
                    // Here the other panels are moved to local position (-10000, 0) instead of
                    // being hidden. The list also holds the reopened instance itself, because it
                    // is already recorded in Objs. Reopening a Panel pushes its key again, so the
                    // stack can hold the same key more than once.
                    List<GameObject> panels = GetUIByLayer(EUILayer.Dynamic).Where(x => x.GetComponent<BaseUI>().GetData().UIType == EUIType.Panel).ToList();
                    for (int i = 0; i < panels.Count; i++)
                    {
                        panels[i].transform.localPosition = Vector2.left * 10000;
                    }
                    PanelStack.Push(ui);
                }

                if (go.GetComponent<BaseUI>())
                {
                    go.GetComponent<BaseUI>().Show();
                }
                else
                {
                    go.SetActive(true);
                }
                callback?.Invoke(go);
                // Nothing on this path waits, so the key added a few lines above is removed within
                // the same call.
                LoadindList.Remove(ui);
            }
        }
        // The log records the request, not the finished load, so it also appears for loads that
        // later fail.
        if (ui != EUI.FollowTips)
        {
            Log.Info("打开UI：[{0}]", ui.ToString());
        }

    }

    /// <summary>
    /// True only while a non-flagged key is between its request and the end of its load.
    /// </summary>
    private bool IsLoading(EUI ui)
    {
        if (LoadindList.Contains(ui))
        {
            return true;
        }
        return false;
    }

    // 获取已打开的指定UI（非泛型）
    public GameObject GetUI(EUI ui)
    {
        // Returns the newest instance at index 0, or null when none is recorded. A key never
        // registered in Awake throws KeyNotFoundException here.
        if (UIDic[ui].Objs.Count == 0)
        {
            return null;
        }
        return UIDic[ui].Objs[0];
    }

    // 获取已打开的指定UI（泛型，直接获取UI组件）
    public T GetUI<T>(EUI ui) where T : BaseUI
    {
        if (UIDic[ui].Objs.Count == 0)
        {
            return null;
        }
        // GetComponent returns null when the instance has no component of type T.
        return UIDic[ui].Objs[0].GetComponent<T>();
    }

    /// <summary>
    /// Index 0 is the newest instance and counts up toward the oldest. Only the empty case is
    /// checked, so index must be below Objs.Count.
    /// </summary>
    public GameObject GetUI(EUI ui, int index)
    {
        if (UIDic[ui].Objs.Count == 0)
        {
            return null;
        }
        return UIDic[ui].Objs[index];
    }


    /// <summary>
    /// Same indexing as the non-generic overload, plus a GetComponent&lt;T&gt; that can return
    /// null.
    /// </summary>
    public T GetUI<T>(EUI ui, int index) where T : BaseUI
    {
        if (UIDic[ui].Objs.Count == 0)
        {
            return null;
        }
        return UIDic[ui].Objs[index].GetComponent<T>();
    }

    // 关闭指定UI界面
    public void CloseUI(EUI ui, GameObject go, bool now = false)
    {
        // The instance is found by reference; an object not recorded for this key makes the call
        // return silently. Note that the other overload takes now before index.
        int index = UIDic[ui].Objs.IndexOf(go);
        if (index < 0)
        {
            return;
        }
        CloseUI(ui, now, index);
    }

    public void CloseUI(EUI ui, bool now = false, int index = 0)
    {
        // An index past the end, or a null entry, returns without closing anything or touching
        // PanelStack.
        if (UIDic[ui].Objs.Count <= index || UIDic[ui].Objs[index] == null)
            return;
        // The close callback receives the GameObject before it is destroyed, so it can still read
        // its state.
        if (UIDic[ui].Objs[index].GetComponent<BaseUI>() != null && UIDic[ui].Objs[index].GetComponent<BaseUI>().OnCloseAct != null)
        {
            UIDic[ui].Objs[index].GetComponent<BaseUI>().OnCloseAct(UIDic[ui].Objs[index]);
        }

        // The top of the stack is popped whatever key it holds, as long as the screen being closed
        // is a Panel. OpenUI pushes only Panel keys, so the check on the top's type holds for
        // every key pushed by this class.
        if (UIDic[ui].UIType == EUIType.Panel && PanelStack.Count > 0 && UIDic[PanelStack.Peek()].UIType == EUIType.Panel)
        {
            PanelStack.Pop();
        }

        // With now set, DestroyImmediate removes the object in this frame; otherwise Destroy
        // defers removal to the end of the frame and the object stays in the scene until then.
        if (now)
        {
            DestroyImmediate(UIDic[ui].Objs[index]);
        }
        else
        {
            Destroy(UIDic[ui].Objs[index]);
        }

        // This runs on every close, not only Panel closes, so closing a Window also calls Show on
        // the top panel's newest instance. If that key has no instance, GetUI returns null and the
        // call is skipped.
        if (PanelStack.Count > 0)
        {
            GetUI(PanelStack.Peek())?.GetComponent<BaseUI>().Show();
        }
        // The entry is removed right away even with the deferred Destroy, so GetUI stops returning
        // it in this same frame.
        UIDic[ui].Objs.RemoveAt(index);
        Log.Info("关闭UI：[{0}]({1})", ui.ToString(), index);
    }

    // 关闭某层级的所有UI界面
    public void CloseLayerUI(EUILayer layer)
    {
        // 遍历UI数据，找到该层级的UI并关闭
        foreach (var v in UIDic)
        {
            // Walking backward keeps the indices that are still unvisited valid, because CloseUI
            // removes each entry with RemoveAt as it goes.
            if (v.Value.UILayer == layer)
            {
                for (int i = v.Value.Objs.Count - 1; i >= 0; i--)
                {
                    CloseUI(v.Value.UI, v.Value.Objs[i]);
                }
            }
        }

        // 再删除动态层记录的所有UI（确保彻底清理）
        foreach (var v in GetUIByLayer(EUILayer.Dynamic))
        {
            // Whatever layer was passed in, every instance still recorded on the Dynamic layer is
            // destroyed here without its OnCloseAct. The Dynamic Objs lists and PanelStack are
            // then emptied, so closing the Popup layer also clears the Dynamic panels.
            Destroy(v);
        }
        foreach (var v in UIDic)
        {
            if (v.Value.UILayer == EUILayer.Dynamic)
            {
                v.Value.Objs.Clear();
            }
        }

        PanelStack.Clear();
    }

    // 切换场景时调用：关闭当前场景的所有UI
    public void ChangeSceneCloseUI()
    {
        // Enum.GetValues returns the members in ascending value order, so the break at the first
        // layer not below Tips ends the loop, and every later layer is at least Tips as well. Each
        // lower layer must have been added to UILayerDic in Awake.
        foreach (EUILayer myBit in Enum.GetValues(typeof(EUILayer)))
        {
            List<GameObject> uis = new List<GameObject>();

            if (myBit < EUILayer.Tips)
            {
                // The children are read from the scene hierarchy, not from Objs, and copied into a
                // list first, so the loop is not affected if Close detaches or destroys children.
                for (int i = 0; i < UILayerDic[myBit].childCount; ++i)
                {
                    uis.Add(UILayerDic[myBit].GetChild(i).gameObject);
                }

                foreach (var v in uis)
                {
                    if (v == null)
                    {
                        Log.Error($"存在UI为空：{myBit}");
                        continue;
                    }
                    if (v.GetComponent<BaseUI>() == null)
                    {
                        Log.Warn($"UI没有继承BaseUI：{v.name}");
                        continue;
                    }
                    // Closing goes through the component's own Close. Children without BaseUI stay
                    // in place and only produce a warning.
                    v.GetComponent<BaseUI>().Close();
                }
            }
            else
            {
                Log.Info("场景切换的UI清理完毕");
                break;
            }
        }
    }
    #endregion

    #region 重复代码提炼
    /// <summary>
    /// Each PopMessage overload opens PopWindow through OpenUI and calls PopWindow.Init in the open
    /// callback, so the text is applied after the window has been shown. This one gives a small OK
    /// window with the default title.
    /// </summary>
    public void PopMessage(string str, Action callback = null)
    {
        OpenUI(EUI.PopWindow, (GameObject obj) =>
        {
            obj.GetComponent<PopWindow>().Init(PopWindow.EWindowSize.Small, PopWindow.EBtnType.OK, str, callback, null, null, null, "提示");
        });
    }

    /// <summary>
    /// Placeholders in str are filled from paras by TextUtility.CombineText; paras defaults to
    /// null.
    /// </summary>
    public void PopMessage(string str, PopWindow.EWindowSize size, PopWindow.EBtnType btnType = PopWindow.EBtnType.OK, List<string> paras = null, Action okAct = null, string okDesc = "", Action cancelAct = null, string cancelDesc = "", string title = "提示")
    {
        OpenUI(EUI.PopWindow, (GameObject obj) =>
        {
            obj.GetComponent<PopWindow>().Init(size, btnType, TextUtility.CombineText(str, paras), okAct, okDesc, cancelAct, cancelDesc, title);
        });
    }

    /// <summary>
    /// The text comes from ConfigMgr by id; this is the path OnMessageNotify takes for messages
    /// without parameters.
    /// </summary>
    public void PopMessage(int id, Action callback = null)
    {
        OpenUI(EUI.PopWindow, (GameObject obj) =>
        {
            obj.GetComponent<PopWindow>().Init(PopWindow.EWindowSize.Small, PopWindow.EBtnType.OK, MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(id), callback, null, null, null, "提示");
        });
    }

    /// <summary>
    /// The id and paras go to ConfigMgr together, so the config text's placeholders are filled
    /// there instead of by CombineText.
    /// </summary>
    public void PopMessage(int id, PopWindow.EWindowSize size, PopWindow.EBtnType btnType, List<string> paras, Action okAct = null, string okDesc = "", Action cancelAct = null, string cancelDesc = "", string title = "提示")
    {
        OpenUI(EUI.PopWindow, (GameObject obj) =>
        {
            obj.GetComponent<PopWindow>().Init(size, btnType, MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(id, paras), okAct, okDesc, cancelAct, cancelDesc, title);
        });
    }

    /// <summary>
    /// Null messages and Id 0 are logged and dropped. Example: Id 1001 with Params ["5"] resolves
    /// GetStringByConfig(1001, ["5"]) and shows the result in a small OK window; with no params it
    /// shows the plain text for 1001.
    /// </summary>
    private void OnMessageNotify(SYS_MessageNotify data)
    {
        if (data == null)
        {
            Log.Error("服务器通知消息为空");
            return;
        }
        if (data.Id == 0)
        {
            Log.Error("服务器通知消息ID为[0]");
            return;
        }

        if (data.Params == null || data.Params.Count < 1)
        {
            PopMessage(data.Id);
            return;
        }
        PopMessage(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(data.Id, data.Params));
    }

    /// <summary>
    /// Every PopLine overload only enqueues the final text. PopLineRun shows it later, so calling
    /// these several times in one frame does not open several tips at once.
    /// </summary>
    public void PopLine(string str)
    {
        PopLineQueue.Enqueue(str);
    }

    public void PopLine(string str, List<string> para)
    {
        PopLineQueue.Enqueue(TextUtility.CombineText(str, para));
    }

    public void PopLine(int id)
    {
        PopLineQueue.Enqueue(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(id));
    }

    public void PopLine(int id, List<string> para)
    {
        PopLineQueue.Enqueue(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(id, para));
    }

    /// <summary>
    /// At most one line is dequeued per 0.3-second wait, so five queued lines appear at about 0,
    /// 0.3, 0.6, 0.9 and 1.2 seconds. WaitForSeconds runs on scaled time, so a timeScale of 0
    /// stalls the queue. The loop runs until OnDestroy stops it.
    /// </summary>
    private IEnumerator PopLineRun()
    {
        WaitForSeconds wait = new WaitForSeconds(0.3f);
        while (true)
        {
            if (PopLineQueue.Count > 0)
            {
                string str = PopLineQueue.Dequeue();
                OpenUI(EUI.PopTips, (GameObject obj) =>
                {
                    obj.GetComponent<PopTips>().Init(str);
                });
            }
            yield return wait;
        }
    }

    /// <summary>
    /// The position is read when the open callback runs, which comes after the load on a first
    /// open. A call made while the first load is still running is rejected by OpenUI's LoadindList
    /// check.
    /// </summary>
    public void ShowFollowTips(string content)
    {
        OpenUI(EUI.FollowTips, (GameObject obj) =>
        {
            obj.GetComponent<FollowTips>().SetInfo(content, GetPosOnCanvas());
        });
    }

    /// <summary>
    /// GetUI returns null when no FollowTips is recorded, so this must only be called while one is
    /// open.
    /// </summary>
    public void CloseFollowTips()
    {
        GetUI<FollowTips>(EUI.FollowTips).Close();
    }

    /// <summary>
    /// Converts the mouse's screen position into CanvasRoot's local space through the UI camera. A
    /// missing canvas or camera gives (-100000, 0), far off-screen; a failed conversion gives (0,
    /// 0).
    /// </summary>
    public Vector2 GetPosOnCanvas()
    {
        RectTransform canvas = CanvasRoot?.GetComponent<RectTransform>();
        if (canvas == null)
        {
            return Vector2.left * 100000;
        }
        if (CameraMgr.Instance == null || CameraMgr.Instance.GetCamera(ECamType.UI) == null)
        {
            return Vector2.left * 100000;
        }

        Vector2 localPosition;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, Input.mousePosition, CameraMgr.Instance.GetCamera(ECamType.UI), out localPosition))
        {
            return localPosition;
        }
        return Vector2.zero;
    }
    #endregion
}
