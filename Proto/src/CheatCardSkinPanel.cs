/*
 * Shows the player's cheat card skins in a paged grid with a detail pane and an equip button.
 * Enabling the panel subscribes to network callbacks and requests the skin list. The reply is
 * stored, sorted, filtered by the selected level toggles and split into pages. Then the page view
 * is rebuilt, and the first visible skin is shown in the detail pane. Level, page and skin toggles
 * all feed the same rebuild steps. IsPageRefreshing keeps toggles that are set from code from
 * re-entering their handlers, and SkinRefreshSeq drops icon loads that finish after a newer
 * refresh has started.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake collects the fixed child objects once. The number of skin slots found here sets the page
/// size, and the number of page toggles sets the most pages that can be shown.
/// </summary>
public class CheatCardSkinPanel : BaseUI
{
    private Transform LevelContent;                       // 等级规则列表父节点
    private List<ToggleHelper> LevelToggleList = new();   // 等级规则Toggle列表

    private Transform DetailPart;                         // 详情部分
    private Image DetailImg;                              // 详情皮肤图片
    private TextMeshProUGUI DetailLevel;                  // 详情等级
    private TextMeshProUGUI DetailName;                   // 详情皮肤名称
    private TextMeshProUGUI DetailDesc;                   // 详情描述
    private GameObject DetailEquiped;                     // 详情已装备标识
    private Button DetailEquipBtn;                        // 详情装备按钮

    private Transform SkinContent;                        // 皮肤列表父节点
    private List<Transform> SkinList = new();             // 皮肤Item列表

    private Transform PageContent;                        // 页码列表父节点
    private List<ToggleHelper> PageList = new();          // 页码Toggle列表

    private Button CloseBtn;                              // 关闭按钮

    private List<int> SkinIdList = new();                 // 作弊卡皮肤ID列表
    private Dictionary<int, List<int>> PageSkinDic = new(); // 页码到皮肤列表的映射
    /// <summary>
    /// Each value is matched against a skin config's AppearanceType. All four levels start
    /// selected, so nothing is filtered out until a level toggle is switched off.
    /// </summary>
    private List<int> LevelRuleList = new List<int> { 1, 2, 3, 4 }; // 当前选中的等级规则ID列表
    private int SelectSkinID;                              // 当前选中的皮肤ID
    private bool IsPageRefreshing;                         // 是否正在刷新页码
    private int PageNum;                                   // 当前页码
    /// <summary>
    /// Each RefreshSkinPage call increments this value and captures it. A load callback whose
    /// captured value no longer matches belongs to an older page and changes nothing.
    /// </summary>
    private int SkinRefreshSeq;                            // 皮肤刷新序列号, 忽略过期刷新的异步加载回调

    private void Awake()
    {
        LevelContent = transform.Find("Main/LevelGroup/Content");
        for (int i = 0; i < LevelContent.childCount; i++)
            LevelToggleList.Add(LevelContent.GetChild(i).GetComponent<ToggleHelper>());

        DetailPart = transform.Find("Main/DetailPart");
        DetailImg = DetailPart.Find("Img").GetComponent<Image>();
        DetailLevel = DetailPart.Find("Level").GetComponent<TextMeshProUGUI>();
        DetailName = DetailPart.Find("Name").GetComponent<TextMeshProUGUI>();
        DetailDesc = DetailPart.Find("Desc").GetComponent<TextMeshProUGUI>();
        DetailEquiped = DetailPart.Find("Equiped").gameObject;
        DetailEquipBtn = DetailPart.Find("EquipBtn").GetComponent<Button>();

        SkinContent = transform.Find("Main/Skin/Content");
        for (int i = 0; i < SkinContent.childCount; i++)
            SkinList.Add(SkinContent.GetChild(i));

        PageContent = transform.Find("Main/PageContent");
        for (int i = 0; i < PageContent.childCount; i++)
            PageList.Add(PageContent.GetChild(i).GetComponent<ToggleHelper>());

        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Listeners are attached before the request is sent, so the reply handler is already
        // registered when the list arrives.
        AddListener();
        Proto.C2L_CheatCardSkinList msg = new();
        MgrSingleton<NetMgr>.Instance.GateSend(Proto.OuterMessage.C2L_CheatCardSkinList, msg);
    }

    private void OnDisable()
    {
        ClearListener();
    }

    private void AddListener()
    {
        MgrSingleton<NetMgr>.Instance.L2C_CheatCardSkinList_Callback += OnCheatCardSkinListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_CheatCardSkinEquip_Callback += OnCheatCardSkinEquipCallback;

        for (int i = 0; i < LevelToggleList.Count; i++)
        {
            // Toggles are numbered in reverse, so child 0 reports level 4 and the last of four
            // children reports level 1.
            var index = 4 - i;
            LevelToggleList[i].Init(OnLevelRuleToggleChange, index);
        }

        for (int i = 0; i < SkinList.Count; i++)
        {
            // Each toggle reports its slot position, not a skin ID. OnSkinToggleChange maps that
            // position through the current page's list.
            var skinIndex = i;
            SkinList[skinIndex].GetComponent<ToggleHelper>().Init(OnSkinToggleChange, skinIndex);
        }

        for (int i = 0; i < PageList.Count; i++)
        {
            var pageIndex = i;
            PageList[pageIndex].Init(OnPageToggleChange, pageIndex);
        }

        DetailEquipBtn.onClick.AddListener(OnEquipBtnClick);
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void ClearListener()
    {
        MgrSingleton<NetMgr>.Instance.L2C_CheatCardSkinList_Callback -= OnCheatCardSkinListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_CheatCardSkinEquip_Callback -= OnCheatCardSkinEquipCallback;

        DetailEquipBtn.onClick.RemoveListener(OnEquipBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnCheatCardSkinListCallback(Proto.L2C_CheatCardSkinList data)
    {
        // The server list is copied into a new list before the sort and filter steps work on it. A
        // null list is treated as empty.
        SkinIdList = data.SkinId != null ? new List<int>(data.SkinId) : new List<int>();
        SortSkinIdList();
        RebuildPageSkinDic();
        BackToFirstPageAndRefresh();
    }

    /// <summary>
    /// Sort order: the skin that DataMgr reports as equipped comes first, then skins that have a
    /// config, then higher AppearanceType before lower, then ascending config Id. Skins without a
    /// config sort by raw ID among themselves. For example, with skin 5 equipped, IDs 3 (type 2), 5
    /// (type 1) and 7 (type 4) sort as 5, 7, 3.
    /// </summary>
    private void SortSkinIdList()
    {
        SkinIdList.Sort((a, b) =>
        {
            if (a == b) return 0;
            bool aEquip = (a == MgrSingleton<DataMgr>.Instance.CheatEquipSkin);
            bool bEquip = (b == MgrSingleton<DataMgr>.Instance.CheatEquipSkin);
            if (aEquip != bEquip)
                return aEquip ? -1 : 1;
            var cfgA = MgrSingleton<ConfigMgr>.Instance.GetCheatSkinConfig(a);
            var cfgB = MgrSingleton<ConfigMgr>.Instance.GetCheatSkinConfig(b);
            if (cfgA == null || cfgB == null)
            {
                if (cfgA == null && cfgB == null) return a.CompareTo(b);
                if (cfgA != null) return -1;
                return 1;
            }
            if (cfgA.AppearanceType != cfgB.AppearanceType)
                return cfgB.AppearanceType.CompareTo(cfgA.AppearanceType);
            return cfgA.Id.CompareTo(cfgB.Id);
        });
    }

    private void OnCheatCardSkinEquipCallback(Proto.L2C_CheatCardSkinEquip data)
    {
        // The reply data is not read. The list is re-sorted against the current CheatEquipSkin so
        // that the equipped skin moves to the front and the markers are redrawn from page one.
        SortSkinIdList();
        RebuildPageSkinDic();
        BackToFirstPageAndRefresh();
    }

    private void OnLevelRuleToggleChange(bool isOn, object[] paras)
    {
        // The level number comes from the index bound in AddListener. Add and remove are guarded
        // so that the list never holds duplicates.
        int level = (int)paras[0];
        if (isOn)
        {
            if (!LevelRuleList.Contains(level))
                LevelRuleList.Add(level);
        }
        else if (LevelRuleList.Contains(level))
        {
            LevelRuleList.Remove(level);
        }

        RebuildPageSkinDic();
        BackToFirstPageAndRefresh();
    }

    /// <summary>
    /// Filters SkinIdList by the selected levels and keeps its sorted order. Skins without a config
    /// are dropped here, even though the sort placed them last.
    /// </summary>
    private void RebuildPageSkinDic()
    {
        List<int> filteredIdList = new List<int>();
        for (int i = 0; i < SkinIdList.Count; i++)
        {
            var cfg = MgrSingleton<ConfigMgr>.Instance.GetCheatSkinConfig(SkinIdList[i]);
            if (cfg != null && LevelRuleList.Contains(cfg.AppearanceType))
                filteredIdList.Add(SkinIdList[i]);
        }
        BuildPageSkinDic(filteredIdList);
    }

    private void BackToFirstPageAndRefresh()
    {
        // Turning on page toggle 0 from code would otherwise run OnPageToggleChange. The flag
        // suppresses that, and the page is refreshed once, explicitly, afterwards.
        IsPageRefreshing = true;
        PageList[0].GetComponent<Toggle>().isOn = true;
        PageNum = 0;
        IsPageRefreshing = false;
        RefreshSkinPage();
    }

    private void BuildPageSkinDic(List<int> idList)
    {
        PageSkinDic.Clear();
        // The page size equals the number of skin slots, with 32 used if there are none. For
        // example, 10 IDs with 8 slots make 2 pages: page 0 holds IDs 0 to 7 and page 1 holds IDs
        // 8 and 9. An empty list still makes one empty page 0.
        int pageSize = SkinList.Count > 0 ? SkinList.Count : 32;
        int pageCount = Mathf.Max(1, (idList.Count + pageSize - 1) / pageSize);
        for (int p = 0; p < pageCount; p++)
        {
            var list = new List<int>();
            for (int i = p * pageSize; i < idList.Count && i < (p + 1) * pageSize; i++)
                list.Add(idList[i]);
            PageSkinDic[p] = list;
        }
        // Only page toggles for existing pages stay active. Pages beyond the number of toggles are
        // built, but no toggle can select them.
        for (int i = 0; i < PageList.Count; i++)
            PageList[i].gameObject.SetActive(i < pageCount);
    }

    private void OnPageToggleChange(bool isOn, object[] paras)
    {
        // Ignores the "off" event of the toggle being left, and ignores events caused by code
        // setting the toggles.
        if (!isOn || IsPageRefreshing) return;

        PageNum = (int)paras[0];
        RefreshSkinPage();
    }

    private void OnSkinToggleChange(bool isOn, object[] paras)
    {
        if (!isOn || IsPageRefreshing) return;

        int skinIndex = (int)paras[0];
        // Guards against a slot position beyond the entries on the current page.
        if (!PageSkinDic.ContainsKey(PageNum) || skinIndex >= PageSkinDic[PageNum].Count)
            return;

        SelectSkinID = PageSkinDic[PageNum][skinIndex];
        RefreshDetailPart();
    }

    private void OnEquipBtnClick()
    {
        Proto.C2L_CheatCardSkinEquip msg = new();
        msg.SkinId = SelectSkinID;
        MgrSingleton<NetMgr>.Instance.GateSend(Proto.OuterMessage.C2L_CheatCardSkinEquip, msg);
    }

    private void RefreshSkinPage()
    {
        // Capturing the new sequence number here makes every load started by an earlier refresh
        // stale.
        int seq = ++SkinRefreshSeq;
        // 先全部隐藏
        for (int i = 0; i < SkinList.Count; i++)
            SkinList[i].gameObject.SetActive(false);

        if (!PageSkinDic.ContainsKey(PageNum))
        {
            SelectSkinID = 0;
            ClearDetailPart();
            return;
        }

        var skinIdList = PageSkinDic[PageNum];
        int firstActiveIndex = -1;

        // Slot i always shows entry i of the page, which keeps slot positions aligned with
        // OnSkinToggleChange. Entries without a config leave their slot hidden instead of shifting
        // later skins forward.
        for (int i = 0; i < skinIdList.Count && i < SkinList.Count; i++)
        {
            int idx = i;
            var conf = MgrSingleton<ConfigMgr>.Instance.GetCheatSkinConfig(skinIdList[idx]);
            if (conf == null) continue;

            if (firstActiveIndex < 0)
                firstActiveIndex = idx;

            SkinList[idx].gameObject.SetActive(true);

            // 加载皮肤图标
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                $"Assets/UI/Sprite2/Card/card_cheat_season_{conf.Id}.png",
                (Sprite sp) =>
                {
                    // Skips stale callbacks, and skips slots whose object has been destroyed. A
                    // failed load hides the image by clearing its color instead of leaving the
                    // previous page's sprite visible.
                    if (seq != SkinRefreshSeq || SkinList[idx] == null) return;
                    if (sp != null)
                    {
                        SkinList[idx].GetComponent<Image>().sprite = sp;
                        SkinList[idx].GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        SkinList[idx].GetComponent<Image>().color = Color.clear;
                        Log.Error("作弊牌皮肤资源加载失败:card_cheat_season_{0}.png", conf.Id);
                    }
                });

            // 加载等级标识
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                $"Assets/UI/Sprite2/Card/card_cheat_sign_{conf.AppearanceType}.png",
                (Sprite sp) =>
                {
                    if (seq != SkinRefreshSeq || SkinList[idx] == null) return;
                    if (sp != null)
                    {
                        SkinList[idx].Find("Sign").GetComponent<Image>().sprite = sp;
                        SkinList[idx].Find("Sign").GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        SkinList[idx].Find("Sign").GetComponent<Image>().color = Color.clear;
                        Log.Error("作弊牌等级标识加载失败:card_cheat_sign_{0}.png", conf.AppearanceType);
                    }
                });

            // 装备标识
            SkinList[idx].Find("Equip").gameObject.SetActive(MgrSingleton<DataMgr>.Instance.CheatEquipSkin == conf.Id);
        }

        // 默认选中第一个
        if (firstActiveIndex >= 0)
        {
            // The flag stops OnSkinToggleChange from running as the toggle is set. Selection and
            // detail are then set here directly, which also covers a toggle that was already on.
            IsPageRefreshing = true;
            SkinList[firstActiveIndex].GetComponent<Toggle>().isOn = true;
            IsPageRefreshing = false;
            SelectSkinID = skinIdList[firstActiveIndex];
            RefreshDetailPart();
        }
        else
        {
            SelectSkinID = 0;
            ClearDetailPart();
        }
    }

    /// <summary>
    /// Fills the detail pane for SelectSkinID, or clears it when there is no config (for example,
    /// ID 0). The equip button is hidden when the skin is already equipped.
    /// </summary>
    private void RefreshDetailPart()
    {
        var conf = MgrSingleton<ConfigMgr>.Instance.GetCheatSkinConfig(SelectSkinID);
        if (conf == null)
        {
            ClearDetailPart();
            return;
        }

        // 加载详情图片
        int skinId = conf.Id;
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
            $"Assets/UI/Sprite2/Card/card_cheat_season_{conf.Id}.png",
            (Sprite sp) =>
            {
                // Drops the image if the selection changed before the load finished, so a slow
                // load cannot overwrite the newer skin's picture.
                if (DetailImg == null || skinId != SelectSkinID) return;
                if (sp != null)
                {
                    DetailImg.sprite = sp;
                    DetailImg.color = Color.white;
                }
                else
                {
                    DetailImg.color = Color.clear;
                    Log.Error("作弊牌皮肤资源加载失败:card_cheat_season_{0}.png", conf.Id);
                }
            });

        DetailLevel.text = $"等级: <color=#DCD4C5>{MgrSingleton<ConfigMgr>.Instance.GetCheatSkinLevelStr(conf.AppearanceType)}</color>";
        DetailName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Name);
        DetailDesc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Description);

        bool isEquiped = (MgrSingleton<DataMgr>.Instance.CheatEquipSkin == conf.Id);
        DetailEquiped.SetActive(isEquiped);
        DetailEquipBtn.gameObject.SetActive(!isEquiped);
    }

    /// <summary>
    /// Hides every part of the detail pane, including the equip button, so nothing can be equipped
    /// while no skin is selected.
    /// </summary>
    private void ClearDetailPart()
    {
        DetailImg.sprite = null;
        DetailImg.color = Color.clear;
        DetailLevel.text = string.Empty;
        DetailName.text = string.Empty;
        DetailDesc.text = string.Empty;
        DetailEquiped.gameObject.SetActive(false);
        DetailEquipBtn.gameObject.SetActive(false);
    }
}
