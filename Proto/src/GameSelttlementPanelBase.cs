/*
 * Runs the end-of-run screen. The protected members let a subclass fade in the Round group with
 * RunRoundAlpha and fill its containers; that group's buttons send next-stage or exit requests to
 * the fight server. RunFinalAlpha, together with SetTowerFinalInfo or SetTreasureFinalInfo, then
 * builds the Final group. Button listeners and two NetMgr callbacks are added in OnEnable and
 * removed in OnDisable. The quality toggles, the set-auto-sale reply and the exit gate all share
 * AutoSaleList and IsAutoSaleSeted, and the exit reply ends the fight connection and reconnects to
 * the gate.
 */
using Newtonsoft.Json;
using Proto;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End-of-run panel with two stages. The Round group shows the running loot value and the
/// next, evacuate (out) and finish buttons. The Final group shows the win, loss or tower result, the auto-salvage
/// qualities and the exit button. State decides how exit and quality refresh behave.
/// </summary>
public class GameSelttlementPanelBase : BaseUI
{
    protected CanvasGroup RoundGroup;
    private Button NextBtn;
    private Button OutBtn;
    private Button FinishBtn;
    private ContainerHelper Bag;
    private ContainerHelper Safe;
    private ContainerHelper Award;
    private TextMeshProUGUI Value;

    private CanvasGroup FinalGroup;
    private GameObject FinalWin;
    private GameObject FinalLose;
    private GameObject FinalFinish;
    private Transform FinalModelRoot;
    private TextMeshProUGUI FinalValuable;
    private Transform FinalItemContent;
    private GameObject FinalItem;
    private Transform FinalBuffContent;
    private GameObject FinalBuffItem;
    private ContainerHelper FinalWinBag;
    private ContainerHelper FinalWinSafe;
    private ContainerHelper FinalLoseSafe;
    private Button ExitBtn;

    /// <summary>
    /// Set to 1 by SetTowerFinalInfo and to 2 or 3 by SetTreasureFinalInfo. It gates OnExitBtnClick
    /// and picks which quality group OnSetAutoSaleCallback redraws.
    /// </summary>
    private int State = 0; // 0:正常 1:塔成功 2:撤离成功 3:战斗失败
    /// <summary>
    /// True only after an F2C_SetAutoSale reply. Each quality click clears it again, so exit waits
    /// for the server to answer the latest list.
    /// </summary>
    private bool IsAutoSaleSeted = false;
    /// <summary>
    /// Toggle child i in a quality group stands for quality i+1 in this list.
    /// </summary>
    private List<int> AutoSaleList = new List<int>(); // 自动分解的品质列表

    void Awake()
    {
        // Round, Final, NextBtn, ExitBtn and the first child of each Final content list are
        // fetched without null checks, so the prefab must contain them. The other parts are
        // fetched with ?. and may be null.
        RoundGroup = transform.Find("Round").GetComponent<CanvasGroup>();
        NextBtn    = RoundGroup.transform.Find("NextBtn").GetComponent<Button>();
        OutBtn     = RoundGroup.transform.Find("OutBtn")?.GetComponent<Button>();
        FinishBtn  = RoundGroup.transform.Find("FinishBtn")?.GetComponent<Button>();
        Bag        = RoundGroup.transform.Find("Bag/Container")?.GetComponent<ContainerHelper>();
        Safe       = RoundGroup.transform.Find("SafeBox/Container")?.GetComponent<ContainerHelper>();
        Award      = RoundGroup.transform.Find("Award/Container")?.GetComponent<ContainerHelper>();
        Value      = RoundGroup.transform.Find("Value/Text")?.GetComponent<TextMeshProUGUI>();

        FinalGroup      = transform.Find("Final").GetComponent<CanvasGroup>();
        FinalWin        = FinalGroup.transform.Find("Win")?.gameObject;
        FinalLose       = FinalGroup.transform.Find("Lose")?.gameObject;
        FinalFinish     = FinalGroup.transform.Find("Finish")?.gameObject;
        FinalModelRoot  = FinalGroup.transform.Find("ModelRoot");
        FinalValuable   = FinalGroup.transform.Find("Valuable")?.GetComponent<TextMeshProUGUI>();
        FinalItemContent= FinalGroup.transform.Find("Scroll/View/Content");
        // Child 0 of each content list is the template that gets cloned for rows and buff icons.
        // Buff clones therefore sit at child index+1.
        FinalItem       = FinalItemContent.GetChild(0).gameObject;
        FinalBuffContent= FinalGroup.transform.Find("Buffs/View/Content");
        FinalBuffItem   = FinalBuffContent.GetChild(0).gameObject;
        if (FinalWin != null)
        {
            FinalWinBag  = FinalWin.transform.Find("Bag")?.Find("Container")?.GetComponent<ContainerHelper>();
            FinalWinSafe = FinalWin.transform.Find("SafeBox")?.Find("Container")?.GetComponent<ContainerHelper>();
        }
        if (FinalLose != null)
        {
            FinalLoseSafe = FinalLose.transform.Find("SafeBox")?.Find("Container")?.GetComponent<ContainerHelper>();
        }

        ExitBtn = FinalGroup.transform.Find("ExitBtn").GetComponent<Button>();
    }

    void OnEnable() 
    {
        // Both groups start hidden, transparent and non-interactive on every enable, so each fade
        // coroutine begins from alpha 0.
        RoundGroup.alpha = 0f;
        RoundGroup.interactable = false;
        RoundGroup.blocksRaycasts = false;
        RoundGroup.gameObject.SetActive(false);
        FinalGroup.alpha = 0f;
        FinalGroup.interactable = false;
        FinalGroup.blocksRaycasts = false;
        FinalGroup.gameObject.SetActive(false);

        // The containers stay hidden until SetPackDetail, SetSafeDetail or SetAwardDetail shows
        // and fills them.
        Bag?.gameObject.SetActive(false);
        Safe?.gameObject.SetActive(false);
        Award?.gameObject.SetActive(false);
        AddListener();
    }

    void OnDisable()
    {
        RemoveListener();
    }

    void Update()
    {
        // Recomputed every frame while the Round group is visible, so the total follows any change
        // in the bag and safe items. Each item adds RecyclingValue times Count; for example,
        // stacks of 3×50 and 1×20 give 170.
        if (RoundGroup != null && RoundGroup.alpha > 0)
        {
            int allValue = 0;
            List<ItemDetail> items = new List<ItemDetail>();
            if (Bag.GetInfo() != null && Bag.GetInfo().Items!=null) items.AddRange(Bag.GetInfo().Items);
            if (Safe.GetInfo() != null && Safe.GetInfo().Items != null) items.AddRange(Safe.GetInfo().Items);
            for (int i = 0; i < items.Count; i++)
            {
                allValue += MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(items[i].ItemId).RecyclingValue * items[i].Count;
            }
            Value.text = $"总价值: <sprite=1><color=#FDE8C2>{allValue}</color>";
        }
    }

    void AddListener()
    {
        NextBtn.onClick.AddListener(OnNextBtnClick);
        OutBtn?.onClick.AddListener(OnOutBtnClick);
        FinishBtn?.onClick.AddListener(OnFinishBtnClick);
        ExitBtn.onClick.AddListener(OnExitBtnClick);
        MgrSingleton<NetMgr>.Instance.F2C_SetAutoSale_Callback += OnSetAutoSaleCallback;
        MgrSingleton<NetMgr>.Instance.F2C_ReadyExitGame_Callback += OnReadyExitGameCallback;
    }

    void RemoveListener()
    {
        NextBtn.onClick.RemoveListener(OnNextBtnClick);
        OutBtn?.onClick.RemoveListener(OnOutBtnClick);
        FinishBtn?.onClick.RemoveListener(OnFinishBtnClick);
        ExitBtn.onClick.RemoveListener(OnExitBtnClick);
        MgrSingleton<NetMgr>.Instance.F2C_SetAutoSale_Callback -= OnSetAutoSaleCallback;
        MgrSingleton<NetMgr>.Instance.F2C_ReadyExitGame_Callback -= OnReadyExitGameCallback;
    }

    protected IEnumerator RunRoundAlpha()
    {
        FinalGroup.gameObject.SetActive(false);
        RoundGroup.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        // After a 0.1 s pause, alpha rises by 0.01 per frame, which takes about 99 frames from 0.
        // Only after that does the group accept input.
        while (RoundGroup.alpha < 0.99f)
        {
            RoundGroup.alpha += 0.01f;
            yield return null;
        }
        RoundGroup.alpha = 1f;
        RoundGroup.interactable = true;
        RoundGroup.blocksRaycasts = true;
    }

    protected void SetPackDetail(ContainerDetail data)
    {
        Bag.gameObject.SetActive(true);
        Bag.SetInfo(data);
    }

    protected void SetSafeDetail(ContainerDetail data)
    {
        Safe.gameObject.SetActive(true);
        Safe.SetInfo(data);
    }

    protected void SetAwardDetail(ContainerDetail data)
    {
        Award.gameObject.SetActive(true);
        Award.SetInfo(data);
    }

    protected void SetBtnState(bool showNextBtn, bool showOutBtn, bool showFinishBtn)
    {
        NextBtn.gameObject.SetActive(showNextBtn);
        FinishBtn?.gameObject.SetActive(showFinishBtn);
    }

    void OnNextBtnClick()
    {
        C2F_NextStage packet = new C2F_NextStage();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_NextStage, packet);
        // Input is switched off right after sending, which blocks a second request from this
        // group.
        RoundGroup.interactable = false;
        RoundGroup.blocksRaycasts = false;
    }

    void OnOutBtnClick()
    {
        // The exit request is sent only from the confirm callback of the popup. Flag 0 is sent
        // here, and the finish button sends Flag 1.
        MgrSingleton<UIMgr>.Instance.PopMessage("是否立即撤离?", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null,
            () =>
            {
                C2F_ExitGame packet = new C2F_ExitGame();
                packet.Flag = 0;
                MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_ExitGame, packet);
                RoundGroup.interactable = false;
                RoundGroup.blocksRaycasts = false;
            }, "撤离", null ,"取消", "撤离提示");
    }

    void OnFinishBtnClick()
    {
        C2F_ExitGame packet = new C2F_ExitGame();
        packet.Flag = 1;
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_ExitGame, packet);
        RoundGroup.interactable = false;
        RoundGroup.blocksRaycasts = false;
    }

    void OnExitBtnClick()
    {
        // Outside State 1, the click is ignored until IsAutoSaleSeted is true, meaning the server
        // has replied to the latest auto-salvage list.
        if (State != 1 && !IsAutoSaleSeted) return;
        FinalGroup.interactable = false;
        FinalGroup.blocksRaycasts = false;

        // 离开战局
        C2F_ReadyExitGame packet = new C2F_ReadyExitGame();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_ReadyExitGame, packet);
    }

    #region Async
    /// <summary>
    /// paras[0] is the quality number and paras[1] is the toggle GameObject, as bound in
    /// SetTreasureFinalInfo. A click flips that quality in AutoSaleList and flips its Select
    /// marker.
    /// </summary>
    void OnMultiQualityClick(params object[] paras)
    {
        IsAutoSaleSeted = false;
        int quality = (int)paras[0];
        GameObject select = ((GameObject)paras[1]).transform.Find("Select").gameObject;

        if (!AutoSaleList.Contains(quality))
        {
            AutoSaleList.Add(quality);
            select.SetActive(true);
        }
        else
        {
            AutoSaleList.Remove(quality);
            select.SetActive(false);
        }

        // The price counts items whose config quality is selected. Pack items count only while the
        // win view is shown; safe items always count. For example, with qualities {1,2} and one
        // quality-2 stack of 4×10, the price is 40.
        int allValue = 0;
        List<ItemDetail> items = new List<ItemDetail>();
        if (FinalWin.gameObject.activeInHierarchy) items.AddRange(MgrSingleton<DataMgr>.Instance.ContainerDic[MgrSingleton<DataMgr>.Instance.GamePackContainerGuid].Items);
        items.AddRange(MgrSingleton<DataMgr>.Instance.ContainerDic[MgrSingleton<DataMgr>.Instance.GameSafeContainerGuid].Items);
        items = items.Where(x => AutoSaleList.Contains(MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(x.ItemId).Quality)).ToList();
        for (int i = 0; i < items.Count; i++)
        {
            allValue += MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(items[i].ItemId).RecyclingValue * items[i].Count;
        }
        if (FinalWin.gameObject.activeInHierarchy) FinalWin.transform.Find("MultiGroup/Value/Price").GetComponent<TextMeshProUGUI>().text = $"<sprite=1><color=#FDE8C2>{allValue}</color>";
        if (FinalLose.gameObject.activeInHierarchy) FinalLose.transform.Find("MultiGroup/Value/Price").GetComponent<TextMeshProUGUI>().text = $"<sprite=1><color=#FDE8C2>{allValue}</color>";

        // Each toggle sends the whole current list. Exit stays blocked until the reply arrives.
        C2F_SetAutoSale packet = new C2F_SetAutoSale();
        packet.Quality = AutoSaleList;
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_SetAutoSale, packet);
    }

    /// <summary>
    /// 接收自动分解设置
    /// </summary>
    /// <param name="info"></param>
    void OnSetAutoSaleCallback(F2C_SetAutoSale info)
    {
        // The server's list replaces the local one on success as well, and a null list becomes
        // empty.
        IsAutoSaleSeted = true;
        AutoSaleList = info.Quality ?? new List<int>();
        // On an error, the toggles are redrawn from the server's list, with child i showing
        // quality i+1. State 1 skips the redraw.
        if (info.Error != 0)
        {
            Log.NetError("F2C_SetAutoSale 返回失败:" + info.Error);
            if (State == 1) return;
            Transform multiTranss = State==2?FinalWin.transform.Find("MultiGroup/Quality"): FinalLose.transform.Find("MultiGroup/Quality");
            for (int i = 0; i < multiTranss.childCount; i++)
            {
                int index = 1 + i;
                multiTranss.GetChild(i).Find("Select").gameObject.SetActive(AutoSaleList.Contains(index));
            }
        }
    }

    /// <summary>
    /// 接收退出战局回包
    /// </summary>
    /// <param name="info"></param>
    void OnReadyExitGameCallback(F2C_ReadyExitGame info)
    { 
        // On an error, the Final group becomes clickable again. In both cases the fight connection
        // is then dropped and the gate reconnected.
        if (info.Error != 0)
        {
            Log.NetError("F2C_ReadyExitGame 返回失败:" + info.Error);
            FinalGroup.interactable = true;
            FinalGroup.blocksRaycasts = true;
        }

        MgrSingleton<NetMgr>.Instance.DisconnectFight();
        MgrSingleton<NetMgr>.Instance.ReconnectGate();
    }
    #endregion

    protected IEnumerator RunFinalAlpha()
    {
        RoundGroup.gameObject.SetActive(false);
        FinalGroup.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        // This is the same fade as RunRoundAlpha, applied to the Final group.
        while (FinalGroup.alpha < 0.99f)
        {
            FinalGroup.alpha += 0.01f;
            yield return null;
        }
        FinalGroup.alpha = 1f;
        FinalGroup.interactable = true;
        FinalGroup.blocksRaycasts = true;
    }

    protected void SetTowerFinalInfo(F2C_SelttlementTower info)
    {
        // State 1 lets exit proceed without waiting for an auto-salvage reply.
        State = 1;
        // The hero model loads asynchronously for the player's skin id and is placed first among
        // FinalModelRoot's children. A failed load only logs an error.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.hero", $"Assets/Spine/Hero/hero_{MgrSingleton<DataMgr>.Instance.GamePlayerInfo.SkinId}.prefab", (go) =>
        {
            if (go == null)
            {
                Log.Error("无法加载[{0}]", MgrSingleton<DataMgr>.Instance.GamePlayerInfo.SkinId);
                return;
            }
            GameObject instGo = Instantiate<GameObject>(go, FinalModelRoot);
            instGo.SetActive(true);
            instGo.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            instGo.transform.localScale = Vector3.one;
            instGo.transform.SetAsFirstSibling();

            instGo.GetComponent<GameHeroBase>().SetInfo(MgrSingleton<DataMgr>.Instance.GamePlayerInfo, true);
        });

        {
            // Adds one row cloned from the template, showing a config label and the beaten level;
            // for example, BeatLevel 7 gives "7层".
            GameObject go = GameObject.Instantiate<GameObject>(FinalItem, FinalItemContent);
            go.SetActive(true);
            go.GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000135);
            go.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = info.BeatLevel+"层";
        }
        for (int i = 0; i < MgrSingleton<DataMgr>.Instance.GameBuffList.Count; i++)
        {
            int idx = i;
            // Each buff gets a clone that is activated only when its icon sprite loads; the icon
            // is then tinted white.
            GameObject go = GameObject.Instantiate<GameObject>(FinalBuffItem, FinalBuffContent);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Icon/BuffIcon/buff_icon_{MgrSingleton<DataMgr>.Instance.GameBuffList[idx].BuffId}.png", (sp) =>
            {
                if (sp == null) return;
                go.transform.Find("Icon").GetComponent<Image>().color = Color.white;
                go.transform.Find("Icon").GetComponent<Image>().sprite = sp;
                go.SetActive(true);
            });
        }
    }

    protected void SetTreasureFinalInfo(F2C_Selttlement info)
    {
        // ExitPointId 0 gives State 3, the lose view and the hero's Fail call. Any other id gives
        // State 2, the win view and the Win call.
        State = info.ExitPointId == 0 ? 3 : 2;
        // All three containers are required here and are made non-draggable.
        FinalWinBag.CanDrag = false;
        FinalWinSafe.CanDrag = false;
        FinalLoseSafe.CanDrag = false;
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.hero", $"Assets/Spine/Hero/hero_{MgrSingleton<DataMgr>.Instance.GamePlayerInfo.SkinId}.prefab", (go) =>
        {
            if (go == null)
            {
                Log.Error("无法加载[{0}]", MgrSingleton<DataMgr>.Instance.GamePlayerInfo.SkinId);
                return;
            }
            GameObject instGo = Instantiate<GameObject>(go, FinalModelRoot);
            instGo.SetActive(true);
            instGo.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            instGo.transform.localScale = Vector3.one;
            instGo.GetComponent<GameHeroBase>().SetInfo(MgrSingleton<DataMgr>.Instance.GamePlayerInfo, true);
            if (info.ExitPointId != 0)
                instGo.GetComponent<GameHeroBase>().Win();
            else
                instGo.GetComponent<GameHeroBase>().Fail();
        });
        // Saved qualities are a comma-separated string, and parts that are not integers are
        // skipped. For example, "1,3,x" gives [1,3], and an empty string leaves the list empty.
        string directs = LocalSetting.GetUserString("GAME_AUTO_SALE");
        AutoSaleList.Clear();
        if (!string.IsNullOrEmpty(directs))
        {
            string[] param = directs.Split(",");
            for (int i = 0; i < param.Length; i++) 
            {
                if (int.TryParse(param[i], out int quality))
                {
                    AutoSaleList.Add(quality);
                }
            }
        }

        if (info.ExitPointId != 0) //赢了
        {
            FinalWin.SetActive(true);
            FinalLose.SetActive(false);
            FinalWinBag.SetInfo(MgrSingleton<DataMgr>.Instance.ContainerDic[MgrSingleton<DataMgr>.Instance.GamePackContainerGuid]);
            FinalWinSafe.SetInfo(MgrSingleton<DataMgr>.Instance.ContainerDic[MgrSingleton<DataMgr>.Instance.GameSafeContainerGuid]);

            Transform multiTranss = FinalWin.transform.Find("MultiGroup/Quality");
            // Each toggle's Select marker reflects the saved list. Its click passes quality i+1
            // and the child itself to OnMultiQualityClick.
            for (int i = 0; i < multiTranss.childCount; i++)
            {
                int index = 1+i;
                multiTranss.GetChild(i).Find("Select").gameObject.SetActive(AutoSaleList.Contains(index));
                multiTranss.GetChild(i).GetComponent<ButtonHelper>().SetNormalClickCallback(OnMultiQualityClick, index, multiTranss.GetChild(index - 1).gameObject); // index = i+1
            }
        }
        else //输了
        {
            FinalWin.SetActive(false);
            FinalLose.SetActive(true);
            FinalLoseSafe.SetInfo(MgrSingleton<DataMgr>.Instance.ContainerDic[MgrSingleton<DataMgr>.Instance.GameSafeContainerGuid]);

            Transform multiTranss = FinalLose.transform.Find("MultiGroup/Quality");
            for (int i = 0; i < multiTranss.childCount; i++)
            {
                int index = 1 + i;
                multiTranss.GetChild(i).Find("Select").gameObject.SetActive(AutoSaleList.Contains(index));
                multiTranss.GetChild(i).GetComponent<ButtonHelper>().SetNormalClickCallback(OnMultiQualityClick, index, multiTranss.GetChild(index - 1).gameObject);
            }
        }

        // Sending the saved list straight away brings the reply that sets IsAutoSaleSeted, which
        // lets the exit button work.
        C2F_SetAutoSale packetSet = new C2F_SetAutoSale();
        packetSet.Quality = AutoSaleList;
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_SetAutoSale, packetSet);

        int allValue = 0;
        // Each id in ItemIds adds its RecyclingValue once, with no count. For example, ids worth
        // 30, 30 and 5 total 65.
        for (int i = 0; i < info.ItemIds.Count; i++)
        {
            allValue += MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(info.ItemIds[i]).RecyclingValue;
        }
        FinalValuable.text = $"战利品总价值:<sprite=1><color=#FDE8C2>{allValue}</color>";

        {
            GameObject go = GameObject.Instantiate<GameObject>(FinalItem, FinalItemContent);
            go.SetActive(true);
            go.GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000135);
            go.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = info.BeatLevel + "层";
        }
        for (int i = 0; i < MgrSingleton<DataMgr>.Instance.GameBuffList.Count; i++)
        {
            int index = i;
            // The clone is made before the config check, so child index+1 matches the buff index
            // even when a config is missing and that clone is left unused.
            GameObject.Instantiate<GameObject>(FinalBuffItem, FinalBuffContent);
            Proto.BuffConfig conf = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(MgrSingleton<DataMgr>.Instance.GameBuffList[index].BuffId);
            if (conf == null)
            {
                Log.Error($"BuffID:{MgrSingleton<DataMgr>.Instance.GameBuffList[index].BuffId}  配置获取不到");
                continue;
            }
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Buff/buff_icon_{conf.BuffType}.png", (sp) =>
            {
                if (sp == null)
                {
                    Log.Error($"BuffID:{MgrSingleton<DataMgr>.Instance.GameBuffList[index].BuffId}  图片 buff_icon_{conf.BuffType}.png 加载失败");
                    return;
                }
                // Child 0 is the template, so buff index maps to child index+1. Clicking the icon
                // opens GameBuffDetailWindow for that buff.
                FinalBuffContent.GetChild(index+1).gameObject.SetActive(true);
                FinalBuffContent.GetChild(index + 1).Find("Icon").GetComponent<Image>().color = Color.white;
                FinalBuffContent.GetChild(index + 1).Find("Icon").GetComponent<Image>().sprite = sp;
                FinalBuffContent.GetChild(index + 1).GetComponent<Button>().onClick.AddListener(() => {
                    MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBuffDetailWindow,
                        (go) =>
                        {
                            go.GetComponent<GameBuffDetailWindow>().SetInfo(MgrSingleton<DataMgr>.Instance.GameBuffList[index], false);
                        }
                    );
                });
            });
        }
    }
}
