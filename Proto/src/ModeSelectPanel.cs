/*
 * Drives a mode-selection screen that groups match levels by MatchId / 1000 and renders one entry
 * per group, with arrows that step through that group's levels. Each entry's Start button checks
 * item and cheat-power requirements and then sends a team-create request. The server replies then
 * chain team create, match start and match success, which ends by switching the connection to a
 * fight server. The equip sub-panel lists owned cheat cards, filtered by effect type, quality and
 * a score range, then paged, and sends equip changes for the chosen level. Awake must run before
 * the first OnEnable, because OnEnable binds listeners to the objects Awake caches, and OnDisable
 * removes them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModeSelectPanel : BaseUI
{
    /// <summary>
    /// One UI entry per group key, kept at the same index as the key in ModeKeyList; SetInfo clones
    /// more entries from the first child when there are more keys than prebuilt children.
    /// </summary>
    private List<GameObject> ModeList = new List<GameObject>();
    /// <summary>
    /// Group key to that group's levels, sorted by MatchId; for example MatchIds 2003, 2001 and
    /// 2002 all fall under key 2 and are stored as [2001, 2002, 2003].
    /// </summary>
    private Dictionary<int, List<MatchModelInfo>> ModeDic = new Dictionary<int, List<MatchModelInfo>>();
    /// <summary>
    /// Distinct group keys in ascending order; a key's position here is the index of its entry in
    /// ModeList.
    /// </summary>
    private List<int> ModeKeyList = new List<int>();
    /// <summary>
    /// One flag per level of each group, with as many entries as ModeDic holds for that key;
    /// SetModeInfo sets a level's flag when its config has no code 2 in ConfigurationItem.
    /// </summary>
    private Dictionary<int, List<bool>> ModePassDic = new Dictionary<int, List<bool>>();
    private Transform ModeGroup;

    private Transform EquipPart;
    private Transform TypeContent;
    /// <summary>
    /// Effect-type filter buttons, grown in OnEnable to one per cheat attribute config; index i
    /// pairs with the i-th config id.
    /// </summary>
    private List<ButtonHelper> TypeObjList = new List<ButtonHelper>();
    /// <summary>
    /// Index of the highlighted type button, or -1 when none is highlighted; TypeNum holds the
    /// matching attribute id, or -1 for no type filter.
    /// </summary>
    private int TypeSelect = -1;
    private int TypeNum = -1;
    private Transform QualityContent;
    private List<ButtonHelper> QualityObjList = new List<ButtonHelper>();
    /// <summary>
    /// Index of the highlighted quality button, or -1; QualityNum is index + 1, so it ranges over
    /// 1..6, or is -1 when unset.
    /// </summary>
    private int QualitySelect = -1;
    private int QualityNum = -1;
    private TMP_InputField MinScoreInput;
    private TMP_InputField MaxScoreInput;
    private Transform CountContent;
    /// <summary>
    /// Effect rows for equipped cards, three per card: card i uses rows i*3, i*3+1 and i*3+2. So
    /// the container needs at least three times as many children as equipped cards.
    /// </summary>
    private List<GameObject> CountObjList = new List<GameObject>();
    private Transform CheatCardsContent;
    /// <summary>
    /// Fixed card slots of one page; their count is the page size that RefreshCheatPage uses for
    /// paging.
    /// </summary>
    private List<GameObject> CheatCardObjList = new List<GameObject>();
    private Transform PageContent;
    /// <summary>
    /// One toggle per page, in page order; RefreshCheatPage hides toggles past the last page.
    /// </summary>
    private List<ToggleHelper> PageList = new List<ToggleHelper>();
    private Transform ConditionPart;
    private Transform ItemCondContent;
    private List<ItemIcon> ItemCondList = new List<ItemIcon>();
    private TextMeshProUGUI CheatCond;
    private ButtonHelper StartBtn;

    private Button CloseBtn;

    private Transform RandomSelect;
    private Transform RandomGroup;
    private List<GameObject> RandomItemList = new List<GameObject>();
    private ButtonHelper RandomSelectBtn;
    private Transform HeroSelect;
    private Image HeroBackGround;
    private Transform HeroContent;
    private List<GameObject> HeroItemList = new List<GameObject>();
    private ButtonHelper HeroSelectBtn;

    /// <summary>
    /// Cards shown on the current page, replaced by each RefreshCheatPage.
    /// </summary>
    private List<CheatDetail> CheatDetailList = new List<Proto.CheatDetail>();
    /// <summary>
    /// Cards equipped to EquipPageModeID, resolved through CheatCardData. This list drives the slot
    /// Select marks, the effect rows and the three-card limit in OnCheatCardClick.
    /// </summary>
    private List<CheatDetail> CheatEquipList = new List<Proto.CheatDetail>();
    /// <summary>
    /// Set only while RefreshCheatPage flips page toggles itself, so OnPageToggleChange ignores
    /// those changes instead of starting another refresh.
    /// </summary>
    private bool IsPageRefreshing = false;
    /// <summary>
    /// Inclusive score bounds for the card filter; OnEnable and SetEquipPartInfo reset them to 0
    /// and 9999, matching the text they put in the input fields.
    /// </summary>
    private int MaxScoreNum = 9999;
    /// <summary>
    /// Zero-based page index, clamped by RefreshCheatPage to the last page that exists.
    /// </summary>
    private int PageNum;
    private int MinScoreNum;
    /// <summary>
    /// MatchId whose equipped cards the equip sub-panel edits. It is set by the entry's equip
    /// button and set back to 0 when the sub-panel closes.
    /// </summary>
    private int EquipPageModeID;

    /// <summary>
    /// Skin picked in either hero picker; OnSelectBtnClick sends it, and OnSelectHeroChange
    /// compares against it to skip reloading the same skin.
    /// </summary>
    private int SelectSkinID;

    /// <summary>
    /// Caches every child object by hierarchy path, then groups the match data once; each path must
    /// exist, or the following GetComponent or Find call on the null result throws.
    /// </summary>
    private void Awake()
    {
        ModeGroup = transform.Find("Main/ModeGroup");
        // Children already in the mode group are hidden so that only groups with data appear, and
        // only once their picture load finishes.
        for (int i = 0; i < ModeGroup.childCount; i++)
        {
            ModeList.Add(ModeGroup.GetChild(i).gameObject);
            ModeList[i].SetActive(false);
        }
        
        EquipPart = transform.Find("Main/EquipPart");
        TypeContent = EquipPart.Find("Frame/TypeGroup/Scroll/Viewport/Content");
        QualityContent = EquipPart.Find("Frame/QualityGroup/Content");
        // AddListener and ClearListener address six quality buttons by index, so this container
        // needs at least six children.
        for (int i = 0; i < QualityContent.childCount; i++)
        {
            QualityObjList.Add(QualityContent.GetChild(i).gameObject.GetComponent<ButtonHelper>());
        }
        MinScoreInput = EquipPart.Find("Frame/ScoreGroup/MinInput").GetComponent<TMP_InputField>();
        MaxScoreInput = EquipPart.Find("Frame/ScoreGroup/MaxInput").GetComponent<TMP_InputField>();
        CountContent = EquipPart.Find("Frame/CountGroup/Frame/Content");
        for (int i = 0; i < CountContent.childCount; i++)
        {
            CountObjList.Add(CountContent.GetChild(i).gameObject);
        }
        CheatCardsContent = EquipPart.Find("Frame/CheatCards/Content");
        for (int i = 0; i < CheatCardsContent.childCount; i++)
        {
            CheatCardObjList.Add(CheatCardsContent.GetChild(i).gameObject);
        }
        
        PageContent = EquipPart.Find("Frame/PageContent");
        for (int i = 0; i < PageContent.childCount; i++)
        {
            PageList.Add(PageContent.GetChild(i).GetComponent<ToggleHelper>());
        }
        ConditionPart = EquipPart.Find("Frame/ConditionPart");
        CheatCond = ConditionPart.Find("CheatCondition/Text").GetComponent<TextMeshProUGUI>();
        ItemCondContent = ConditionPart.Find("ItemCondition/Content");
        // Exactly the first three children are taken, so the item condition container needs at
        // least three.
        ItemCondList.Add(ItemCondContent.GetChild(0).GetComponent<ItemIcon>());
        ItemCondList.Add(ItemCondContent.GetChild(1).GetComponent<ItemIcon>());
        ItemCondList.Add(ItemCondContent.GetChild(2).GetComponent<ItemIcon>());

        StartBtn = EquipPart.Find("Frame/StartBtn").GetComponent<ButtonHelper>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();

        RandomSelect = transform.Find("RandomSelect");
        RandomGroup = RandomSelect.Find("RandomGroup");
        for (int i = 0; i < RandomGroup.childCount; i++)
        {
            RandomItemList.Add(RandomGroup.GetChild(i).gameObject);
        }

        RandomSelectBtn = RandomSelect.Find("SelectBtn").GetComponent<ButtonHelper>();
        
        HeroSelect = transform.Find("HeroSelect");
        HeroBackGround = HeroSelect.Find("BackGround").GetComponent<Image>();
        HeroContent = HeroSelect.Find("Scroll/View/Content");
        // Only the first hero item is cached; OnHeroSelectListCallback clones it when the server
        // sends more heroes than items exist.
        HeroItemList.Add(HeroContent.GetChild(0).gameObject);
        HeroSelectBtn = HeroSelect.Find("SelectBtn").GetComponent<ButtonHelper>();

        for (int i = 0; i < MgrSingleton<DataMgr>.Instance.MatchModelData.Count; i++)
        {
            // Integer division gives the group key, e.g. MatchId 3002 gives 3. Ids below 1000 give
            // 0 and are skipped by the check below.
            int mode = MgrSingleton<DataMgr>.Instance.MatchModelData[i].MatchId / 1000;
            if (mode != 0)
            {
                if (!ModeDic.ContainsKey(mode))
                {
                    ModeDic.Add(mode, new List<MatchModelInfo>());
                    ModePassDic.Add(mode, new List<bool>());
                }
                ModeDic[mode].Add(MgrSingleton<DataMgr>.Instance.MatchModelData[i]);
                // The group is re-sorted after every insertion, so it stays ordered by MatchId
                // whatever order MatchModelData comes in. ModePassDic gains one matching entry,
                // and all of its entries start false.
                ModeDic[mode] = ModeDic[mode].OrderBy(x => x.MatchId).ToList();
                ModePassDic[mode].Add(false);
                // The key is added once and the list re-sorted, so ModeList indices follow
                // ascending group keys.
                if (!ModeKeyList.Contains(mode))
                {
                    ModeKeyList.Add(mode);
                    ModeKeyList.Sort();
                }
            }
        }
    }

    private void OnEnable()
    {
        // One type button is cloned from the first child for each cheat attribute config, on the
        // first enable only; later enables reuse them.
        // AddListener pairs TypeObjList[i] with typeList[i], so both lists must come from the same
        // config call in the same order.
        var typeList = MgrSingleton<ConfigMgr>.Instance.GetAllCheatAttrConfig().Select(x => x.Value.Id).ToList();
        // A button is cloned only when i passes the current count, so running OnEnable again
        // reuses the buttons cloned earlier.
        for (int i = 0; i < typeList.Count; i++)
        {
            int index = i;
            if (index >= TypeObjList.Count)
            {
                var go = Instantiate(TypeContent.GetChild(0).gameObject, TypeContent);
                TypeObjList.Add(go.GetComponent<ButtonHelper>());
            }
            TypeObjList[index].gameObject.SetActive(true);

            // The icon loads asynchronously; the callback captures the local index copy, so each
            // load writes to its own button.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                string.Format("Assets/UI/Sprite2/Card/card_cheat_icon_{0}.png", typeList[index]),
                sp =>
                {
                    if (sp != null)
                    {
                        TypeObjList[index].gameObject.SetActive(true);
                        TypeObjList[index].GetComponent<Image>().color = Color.white;
                        TypeObjList[index].GetComponent<Image>().sprite = sp;
                    }
                    else
                    {
                        Log.Error("作弊牌属性图标[{0}]加载失败", typeList[index]);
                    }
                });
        }

        // Only the score range and card slots are reset here; the type and quality filters keep
        // their selection across enables.
        MinScoreInput.text = "0";
        MaxScoreInput.text = "9999";
        MinScoreNum = 0;
        MaxScoreNum = 9999;
        for (int i = 0; i < CheatCardObjList.Count; i++)
        {
            CheatCardObjList[i].SetActive(false);
        }

        // Listeners are bound before SetInfo and after the type buttons exist, because AddListener
        // walks TypeObjList.
        AddListener();
        SetInfo();
    }

    private void OnDisable()
    {
        // Removes exactly what AddListener added, so the next OnEnable does not register every
        // handler a second time.
        ClearListener();
    }

    /// <summary>
    /// Registers data, network, UI and hot-key handlers while the panel is enabled; each
    /// registration here has a matching removal in ClearListener.
    /// </summary>
    private void AddListener()
    {
        MgrSingleton<DataMgr>.Instance.AddMatchModelDataAction(OnMatchModelChange);
        MgrSingleton<DataMgr>.Instance.AddCheatCardAction(OnCheatCardDataChange);
        MgrSingleton<NetMgr>.Instance.L2C_TeamCreate_Callback += OnTeamCreatCallback;
        MgrSingleton<NetMgr>.Instance.L2C_MatchStart_Callback += OnMatchStartCallback;
        MgrSingleton<NetMgr>.Instance.L2C_MatchSuccess_Callback += OnMatchSuccessCallback;
        MgrSingleton<NetMgr>.Instance.L2C_HeroSelectList_Callback += OnHeroSelectListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SelectSkin_Callback += OnSelectSkinCallback;
        
        EquipPart.GetComponent<Button>().onClick.AddListener(OnEquipCloseBtnClick);
        // Ids are read again from the same config call so that typeList[i] lines up with the
        // button cloned for it in OnEnable.
        var typeList = MgrSingleton<ConfigMgr>.Instance.GetAllCheatAttrConfig().Select(x => x.Value.Id).ToList();
        for (int i = 0; i < TypeObjList.Count; i++)
        {
            int index = i;
            TypeObjList[index].SetNormalClickCallback(OnTypeBtnClick, index, typeList[index]);
        }
        // Quality button i passes index i and quality id i + 1, so the six buttons map to
        // qualities 1 through 6.
        for (int i = 0; i < 6; i++)
        {
            int index = i;
            QualityObjList[index].SetNormalClickCallback(OnQualityBtnClick, index, index + 1);
        }
        MinScoreInput.onEndEdit.AddListener(OnMinScoreEditEnd);
        MaxScoreInput.onEndEdit.AddListener(OnMaxScoreEditEnd);
        for (int i = 0; i < PageList.Count; i++)
        {
            int index = i;
            // Each page toggle carries its own index, which OnPageToggleChange reads as the new
            // PageNum.
            PageList[index].Init(OnPageToggleChange, index);
        }

        CloseBtn.onClick.AddListener(Close);

        // While the panel is enabled, the Esc key calls OnEscKeyClick.
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void ClearListener()
    {
        MgrSingleton<DataMgr>.Instance.RemoveMatchModelDataAction(OnMatchModelChange);
        MgrSingleton<DataMgr>.Instance.RemoveCheatCardAction(OnCheatCardDataChange);
        MgrSingleton<NetMgr>.Instance.L2C_TeamCreate_Callback -= OnTeamCreatCallback;
        MgrSingleton<NetMgr>.Instance.L2C_MatchStart_Callback -= OnMatchStartCallback;
        MgrSingleton<NetMgr>.Instance.L2C_MatchSuccess_Callback -= OnMatchSuccessCallback;
        MgrSingleton<NetMgr>.Instance.L2C_HeroSelectList_Callback -= OnHeroSelectListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SelectSkin_Callback -= OnSelectSkinCallback;

        EquipPart.GetComponent<Button>().onClick.RemoveListener(OnEquipCloseBtnClick);
        for (int i = 0; i < TypeObjList.Count; i++)
        {
            TypeObjList[i].ClearClickCallback();
        }
        for (int i = 0; i < 6; i++)
        {
            QualityObjList[i].ClearClickCallback();
        }
        MinScoreInput.onEndEdit.RemoveListener(OnMinScoreEditEnd);
        MaxScoreInput.onEndEdit.RemoveListener(OnMaxScoreEditEnd);
        for (int i = 0; i < PageList.Count; i++)
        {
            int index = i;
            // Init with null callback and null parameter detaches OnPageToggleChange from each
            // page toggle.
            PageList[index].GetComponentInChildren<ToggleHelper>(true).Init(null, null);
        }
        
        CloseBtn.onClick.RemoveListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    /// <summary>
    /// Hides every entry, then renders the lowest-MatchId level of each non-empty group. An entry
    /// becomes visible only when SetModeInfo's picture-load callback runs for it.
    /// </summary>
    private void SetInfo()
    {
        for (int i = 0; i < ModeList.Count; i++)
        {
            ModeList[i].SetActive(false);
        }
        
        for (int i = 0; i < ModeKeyList.Count; i++)
        {
            int index = i;
            if (ModeDic.ContainsKey(ModeKeyList[index]))
            {
                if (ModeDic[ModeKeyList[index]].Count != 0)
                {
                    // Groups are matched to entries by position, so an entry is cloned from the
                    // first child whenever there are more groups than entries.
                    if (ModeList.Count <= index)
                    {
                        var go = Instantiate(ModeGroup.GetChild(0).gameObject, ModeGroup);
                        ModeList.Add(go);
                    }
                    
                    var trans = ModeList[index].transform;
                    // Element 0 is the group's smallest MatchId because Awake keeps each group
                    // sorted.
                    int modeID = ModeDic[ModeKeyList[index]][0].MatchId;

                    SetModeInfo(modeID);
                }
            }

        }
    }

    /// <summary>
    /// Renders one level into its group's entry. The entry comes from ModeKeyList.IndexOf(modeID /
    /// 1000), so the group must have been seen in Awake. All work happens in the async sprite
    /// callback, and it runs even when the load fails.
    /// </summary>
    private void SetModeInfo(int modeID)
    {
        int mode = modeID / 1000;
        int index = ModeKeyList.IndexOf(mode);
        var trans = ModeList[index].transform;

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite.bundle",
            string.Format("Assets/UI/Sprite2/Enter/entrance_mode_{0}.png", modeID),
            sp =>
            {
                // The entry is shown whether or not the sprite loaded; a failed load only logs.
                ModeList[index].SetActive(true);
                var matchConfig = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(modeID);
                if (sp != null)
                {
                    trans.Find("Img").GetComponent<Image>().sprite = sp;
                    trans.Find("Img").GetComponent<Image>().color = Color.white;
                }
                else
                {
                    Log.Error("玩法[{0}]无法加载到图片");
                }

                // Groups with more than one level get arrows. For modeID 2002 in [2001, 2002,
                // 2003], SubBtn re-renders 2001 and AddBtn 2003; at 2001 SubBtn is hidden, and at
                // 2003 AddBtn is hidden.
                if (ModeDic[mode].Count > 1)
                {
                    trans.Find("LevelSelect").gameObject.SetActive(true);
                    // The old callback is cleared before rebinding, so an arrow only calls the
                    // neighbour of the level now shown.
                    trans.Find("LevelSelect/SubBtn").GetComponent<ButtonHelper>().ClearClickCallback();
                    if (ModeDic[mode].FindIndex(x => x.MatchId == modeID) > 0)
                    {
                        trans.Find("LevelSelect/SubBtn").gameObject.SetActive(true);
                        int tempIndex = ModeDic[mode].FindIndex(x => x.MatchId == modeID) - 1;
                        int tempMode = ModeDic[mode][tempIndex].MatchId;
                        // Clicking calls SetModeInfo again with the neighbour id, which redraws
                        // this same entry for that level.
                        trans.Find("LevelSelect/SubBtn").GetComponent<ButtonHelper>()
                            .SetNormalClickCallback(obj => { SetModeInfo(tempMode); });
                    }
                    else
                    {
                        trans.Find("LevelSelect/SubBtn").gameObject.SetActive(false);
                    }

                    trans.Find("LevelSelect/AddBtn").GetComponent<ButtonHelper>().ClearClickCallback();
                    if (ModeDic[mode].FindIndex(x => x.MatchId == modeID) < ModeDic[mode].Count - 1)
                    {
                        trans.Find("LevelSelect/AddBtn").gameObject.SetActive(true);
                        int tempIndex = ModeDic[mode].FindIndex(x => x.MatchId == modeID) + 1;
                        int tempMode = ModeDic[mode][tempIndex].MatchId;
                        trans.Find("LevelSelect/AddBtn").GetComponent<ButtonHelper>()
                            .SetNormalClickCallback(obj => { SetModeInfo(tempMode); });
                    }
                    else
                    {
                        trans.Find("LevelSelect/AddBtn").gameObject.SetActive(false);
                    }
                }
                else
                {
                    trans.Find("LevelSelect").gameObject.SetActive(false);
                }

                trans.Find("Name/Text").GetComponent<TextMeshProUGUI>().text =
                    MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(matchConfig.GameName);
                // Forces the name's layout to rebuild at once, so size-dependent UI reflects the
                // new text this frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(trans.Find("Name/Text").GetComponent<RectTransform>());

                // ConfigurationItem is a list of codes, each enabling one part. Code 1 shows the
                // challenge part, filled with BestLevel and NearLevel from this level's entry in
                // ModeDic.
                if (matchConfig.ConfigurationItem.Count(x => x == 1) > 0)
                {
                    trans.Find("Info/ChallengePart").gameObject.SetActive(true);
                    trans.Find("Info/ChallengePart/Best/Value").GetComponent<TextMeshProUGUI>().text =
                        ModeDic[ModeKeyList[index]].Find(x => x.MatchId == modeID).BestLevel.ToString();
                    trans.Find("Info/ChallengePart/Near/Value").GetComponent<TextMeshProUGUI>().text =
                        ModeDic[ModeKeyList[index]].Find(x => x.MatchId == modeID).NearLevel.ToString();
                }
                else
                {
                    trans.Find("Info/ChallengePart").gameObject.SetActive(false);
                }

                // Code 2 shows the entry condition part. Without it, the level's flag in
                // ModePassDic is set instead.
                if (matchConfig.ConfigurationItem.Count(x => x == 2) > 0)
                {
                    trans.Find("Info/ConditionPart").gameObject.SetActive(true);
                    // Each EnterItem row is read as [kind, item id, required count], and only rows
                    // whose kind is 1 are displayed.
                    if (matchConfig.EnterItem.Length != 0)
                    {
                        trans.Find("Info/ConditionPart/ItemCondition/Content").gameObject.SetActive(true);
                        // Every item slot is hidden first, so slots left over from a previously
                        // shown level do not linger.
                        for (int i = 0;
                             i < trans.Find("Info/ConditionPart/ItemCondition/Content").childCount;
                             i++)
                        {
                            trans.Find("Info/ConditionPart/ItemCondition/Content")
                                .GetChild(i).gameObject.SetActive(false);
                        }

                        // n packs the displayed rows into consecutive slots, so skipped rows leave
                        // no gaps; the container needs as many children as there are kind-1 rows.
                        int n = 0;
                        for (int i = 0; i < matchConfig.EnterItem.Length; i++)
                        {
                            if (matchConfig.EnterItem[i][0] == 1)
                            {
                                trans.Find("Info/ConditionPart/ItemCondition/Content")
                                    .GetChild(n).gameObject.SetActive(true);
                                trans.Find("Info/ConditionPart/ItemCondition/Content").GetChild(n)
                                    .GetComponent<ItemIcon>()
                                    .SetInfo(
                                        matchConfig.EnterItem[i][1],
                                        0);
                                // The rule text reads current count / required count, e.g. 3/5
                                // when the player holds 3 of an item that needs 5.
                                trans.Find("Info/ConditionPart/ItemCondition/Content").GetChild(n)
                                    .GetComponent<ItemIcon>().SetRule(
                                        $"<color=#FFFCEE>{MgrSingleton<DataMgr>.Instance.GetItemCount(matchConfig.EnterItem[i][1])}</color>/<color=#99A3BD>{matchConfig.EnterItem[i][2]}</color>");
                                n++;
                            }
                        }
                    }
                    else
                    {
                        trans.Find("Info/ConditionPart/ItemCondition/Content").gameObject.SetActive(false);
                    }

                    // The current cheat power is coloured by whether it is below EnterPower, then
                    // shown over the requirement, e.g. 80/100 in the below-requirement colour.
                    if (matchConfig.EnterPower > 0)
                    {
                        trans.Find("Info/ConditionPart/CheatCondition").gameObject.SetActive(true);
                        trans.Find("Info/ConditionPart/CheatCondition/Text").GetComponent<TextMeshProUGUI>().text =
                            $"作弊牌能力值达到<color={(MgrSingleton<DataMgr>.Instance.GetCheatPowerByMatch(modeID) < matchConfig.EnterPower ? "#C1405E" : "#2AFFED")}>{MgrSingleton<DataMgr>.Instance.GetCheatPowerByMatch(modeID)}</color>/{matchConfig.EnterPower}";
                    }
                    else
                    {
                        trans.Find("Info/ConditionPart/CheatCondition/Text").GetComponent<TextMeshProUGUI>().text =
                            "无需作弊牌能力值";
                    }
                }
                else
                {
                    trans.Find("Info/ConditionPart").gameObject.SetActive(false);
                    ModePassDic[mode][ModeDic[mode].FindIndex(x => x.MatchId == modeID)] = true;
                }

                // Code 5 shows the cheat part: all three card slots are hidden, then filled from
                // CheatInfo, at most three cards, because the loop breaks once i passes 2.
                if (matchConfig.ConfigurationItem.Count(x => x == 5) > 0)
                {
                    trans.Find("Info/CheatPart").gameObject.SetActive(true);
                    for (int i = 0; i < 3; i++)
                    {
                        trans.Find("Info/CheatPart/CheatContent").GetChild(i).gameObject.SetActive(false);
                    }
                    var matchModelInfo = MgrSingleton<DataMgr>.Instance.MatchModelData.Find(x => x.MatchId == modeID);
                    for (int i = 0; i < matchModelInfo.CheatInfo.Count; i++)
                    {
                        if (i > 2)
                        {
                            break;
                        }
                        trans.Find("Info/CheatPart/CheatContent").GetChild(i).gameObject.SetActive(true);
                        trans.Find("Info/CheatPart/CheatContent").GetChild(i).GetComponent<CheatCardItem>()
                            .SetCheatInfo(matchModelInfo.CheatInfo[i]);
                    }

                    // The equip button passes this level's MatchId, which OnEquipBtnClick stores
                    // as EquipPageModeID.
                    trans.Find("Info/CheatPart/CheatContent/EquipBtn").GetComponent<ButtonHelper>()
                        .ClearClickCallback();
                    trans.Find("Info/CheatPart/CheatContent/EquipBtn").GetComponent<ButtonHelper>()
                        .SetNormalClickCallback(OnEquipBtnClick, modeID);
                }
                else
                {
                    trans.Find("Info/CheatPart").gameObject.SetActive(false);
                }

                // Clearing first keeps only one start callback, bound to the level now displayed.
                trans.Find("StartBtn").GetComponent<ButtonHelper>().ClearClickCallback();
                trans.Find("StartBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(OnStartBtnClick, modeID);
            });
    }

    /// <summary>
    /// Opens the equip sub-panel in a default state: full score range, empty slots and page 0, then
    /// renders that page for EquipPageModeID.
    /// </summary>
    private void SetEquipPartInfo()
    {
        MinScoreInput.text = "0";
        MaxScoreInput.text = "9999";
        MinScoreNum = 0;
        MaxScoreNum = 9999;
        for (int i = 0; i < CheatCardObjList.Count; i++)
        {
            CheatCardObjList[i].SetActive(false);
        }

        PageNum = 0;
        PageList[0].GetComponent<Toggle>().isOn = true;
        RefreshCheatPage();
        
        // The sub-panel's start button uses the same validation path as an entry's start button,
        // for the level being edited.
        StartBtn.SetNormalClickCallback(OnStartBtnClick, EquipPageModeID);
    }

    /// <summary>
    /// First reply in the match chain: on success it sends C2L_MatchStart straight away, and on an
    /// error it logs the code and shows a popup.
    /// </summary>
    private void OnTeamCreatCallback(L2C_TeamCreate data)
    {
        if (data.Error != 0)
        {
            Log.NetError($"创建房间失败：[{data.Error}]{data.Message}");
            MgrSingleton<UIMgr>.Instance.PopMessage("创建房间失败");
        }
        else
        {
            var msg = new C2L_MatchStart();
            MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_MatchStart, msg);
        }
    }

    private void OnMatchStartCallback(L2C_MatchStart data)
    {
        Log.Info($"成功开始匹配");
    }

    /// <summary>
    /// Last reply in the chain: it sets MatchStartTime in the room data to -1, drops the gate
    /// connection, then connects to the fight server with the address and token from the message.
    /// </summary>
    private void OnMatchSuccessCallback(L2C_MatchSuccess data)
    {
        Log.Info("成功匹配-进入游戏");
        MgrSingleton<DataMgr>.Instance.ModifyRoomAttrLong(ERoomLongAttribute.MatchStartTime, -1);
        MgrSingleton<NetMgr>.Instance.DisconnectGate();
        MgrSingleton<NetMgr>.Instance.ConnectFight(data.Address, data.Token);
    }
    
    /// <summary>
    /// Chooses a hero picker from the match config: code 4 opens the random picker and returns, and
    /// code 3 opens the list picker. With both codes, only the random picker appears.
    /// </summary>
    private void OnHeroSelectListCallback(L2C_HeroSelectList data)
    {
        if (MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(data.MatchId).ConfigurationItem
                .Count(x => x == 4) > 0)
        {
            RandomSelect.gameObject.SetActive(true);
            // Switch-off is allowed so that every toggle can be cleared here; OnRandomHeroChange
            // disallows it after the first pick, so one choice then stays selected.
            RandomGroup.GetComponent<ToggleGroup>().allowSwitchOff = true;
            for (int i = 0;i < RandomItemList.Count;i++)
            {
                RandomItemList[i].SetActive(false);
                RandomItemList[i].GetComponent<Toggle>().isOn = false;
            }
            // Heroes map to RandomItemList slots by position, so there must be at least as many
            // slots as entries in data.Heros. Entries with HeroId 0 leave their slot hidden.
            for (int i = 0; i < data.Heros.Count; i++)
            {
                int index = i;
                if (data.Heros[index].HeroId == 0)
                {
                    continue;
                }
                RandomItemList[index].SetActive(true);
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.hero",
                    string.Format("Assets/Spine/Hero/hero_{0}.prefab", data.Heros[index].CurrentSkin),
                    obj =>
                    {
                        if (obj != null)
                        {
                            // The spine prefab is placed under the slot's Root at the origin with
                            // unit scale. Its GameHeroBase component is destroyed, and the standby
                            // animation is played looping.
                            var go = Instantiate(obj, RandomItemList[index].transform.Find("Root"));
                            go.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            Destroy(go.GetComponent<GameHeroBase>());
                            go.GetComponent<SpineHelper>().PlayHeroState(SpineHelper.EHeroState.Standby, true);
                        }
                        else
                        {
                            Log.Error("加载英雄Spine[{0}]失败", data.Heros[index].CurrentSkin);
                        }
                    });

                RandomItemList[index].transform.Find("Name/Text").GetComponent<TextMeshProUGUI>().text =
                    MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance
                        .GetHeroSkinConfig(data.Heros[index].CurrentSkin).Name);
                LayoutRebuilder.ForceRebuildLayoutImmediate(RandomItemList[index].transform.Find("Name/Text")
                    .GetComponent<RectTransform>());

                // Only the hero's first skill is shown; a hero with no skills has SkillInfo
                // hidden.
                if (MgrSingleton<ConfigMgr>.Instance
                        .GetHeroConfigBySkinID(data.Heros[index].CurrentSkin).SkillId.Length > 0)
                {
                    var skillConfig = MgrSingleton<ConfigMgr>.Instance.GetHeroSkillConfig(MgrSingleton<ConfigMgr>.Instance
                        .GetHeroConfigBySkinID(data.Heros[index].CurrentSkin).SkillId[0]);

                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                        string.Format("Assets/UI/Sprite2/Icon/Skill/skill_icon_{0}.png", skillConfig.Id),
                        sp =>
                        {
                            if (sp != null)
                            {
                                RandomItemList[index].transform.Find("SkillInfo/Icon").GetComponent<Image>().sprite =
                                    sp;
                                RandomItemList[index].transform.Find("SkillInfo/Icon").GetComponent<Image>().color =
                                    Color.white;
                            }
                            else
                            {
                                Log.Error("加载英雄技能图标[{0}]失败", skillConfig.Id);
                            }
                        });

                    RandomItemList[index].transform.Find("SkillInfo/Name").GetComponent<TextMeshProUGUI>().text =
                        MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(skillConfig.Name);
                    RandomItemList[index].transform.Find("SkillInfo/Desc").GetComponent<TextMeshProUGUI>().text =
                        MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(skillConfig.Description);
                }
                else
                {
                    RandomItemList[index].transform.Find("SkillInfo").gameObject.SetActive(false);
                }
                // The toggle carries CurrentSkin, which OnRandomHeroChange stores as SelectSkinID.
                RandomItemList[index].GetComponent<ToggleHelper>().Init(OnRandomHeroChange, data.Heros[index].CurrentSkin);
            }

            RandomSelectBtn.ClearClickCallback();
            RandomSelectBtn.SetNormalClickCallback(OnSelectBtnClick);
            // The select button stays hidden until a hero is picked.
            RandomSelectBtn.gameObject.SetActive(false);
            return;
        }

        if (MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(data.MatchId).ConfigurationItem
                .Count(x => x == 3) > 0)
        {
            HeroSelect.gameObject.SetActive(true);
            // Items are cloned before the HeroId check, so list positions keep matching data.Heros
            // even for skipped entries.
            for (int i = 0; i < data.Heros.Count; i++)
            {
                int index = i;
                if (index >= HeroItemList.Count)
                {
                    var go = Instantiate(HeroItemList[0], HeroContent);
                    HeroItemList.Add(go);
                }

                if (data.Heros[index].HeroId == 0)
                {
                    continue;
                }

                HeroItemList[index].SetActive(true);
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                    string.Format("Assets/UI/Sprite2/Icon/Hero/hero_icon_{0}.png", data.Heros[index].CurrentSkin / 100),
                    sp =>
                    {
                        if (sp != null)
                        {
                            HeroItemList[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                            HeroItemList[index].transform.Find("Icon").GetComponent<Image>().color =
                                Color.white;
                        }
                        else
                        {
                            Log.Error("加载英雄图标[{0}]失败", data.Heros[index].CurrentSkin / 100);
                        }
                    });
                HeroItemList[index].GetComponent<ToggleHelper>().Init(OnSelectHeroChange, data.Heros[index].CurrentSkin);
            }

            // The first item's toggle is turned on.
            HeroItemList[0].GetComponent<Toggle>().isOn = true;

            HeroSelectBtn.ClearClickCallback();
            HeroSelectBtn.SetNormalClickCallback(OnSelectBtnClick);
        }
    }
    
    private void OnSelectSkinCallback(L2C_SelectSkin data)
    {
        
    }

    /// <summary>
    /// Redraws only the first changed level in its group's entry, then refreshes the equip page. An
    /// empty change list is logged and ignored.
    /// </summary>
    private void OnMatchModelChange(List<MatchModelInfo> data)
    {
        if (data.Count == 0)
        {
            Log.Error("没有通知MatchModel变化");
            return;
        }

        var mmi = data[0];
        SetModeInfo(mmi.MatchId);
        RefreshCheatPage();
    }

    /// <summary>
    /// Card data changes send the list back to page 0 before redrawing.
    /// </summary>
    private void OnCheatCardDataChange(List<CheatDetail> data)
    {
        PageNum = 0;
        RefreshCheatPage();
    }

    /// <summary>
    /// Rebuilds the equip page. It resolves the cards equipped to EquipPageModeID, filters all
    /// owned cards by type, quality and score, sorts them by power from high to low, then pages the
    /// result. Finally it redraws the effect rows and the entry conditions.
    /// </summary>
    private void RefreshCheatPage()
    {
        CheatEquipList.Clear();
        var matchModelInfo = MgrSingleton<DataMgr>.Instance.MatchModelData.Find(x => x.MatchId == EquipPageModeID);
        if (matchModelInfo != null)
        {
            for (int i = 0; i < matchModelInfo.CheatInfo.Count; i++)
            {
                var id = matchModelInfo.CheatInfo[i].Guid;
                // Equipped guids with no entry in CheatCardData are skipped.
                if (MgrSingleton<DataMgr>.Instance.CheatCardData.ContainsKey(id))
                {
                    CheatEquipList.Add(MgrSingleton<DataMgr>.Instance.CheatCardData[id]);
                }
            }
        }
        
        var tempList = MgrSingleton<DataMgr>.Instance.CheatCardData.Keys.ToList();
        // A card is kept when any of its three effect ids equals the chosen type.
        if (TypeNum > 0)
        {
            tempList.RemoveAll(k =>
            {
                var data = MgrSingleton<DataMgr>.Instance.CheatCardData[k];
                return (data.ExEffectConfId1 != TypeNum && data.ExEffectConfId2 != TypeNum && data.ExEffectConfId3 != TypeNum);
            });
        }

        // Each present effect maps to a colour from the ratio PowerValueN / configured PowerValue.
        // The card is kept if any effect's colour equals the chosen quality's colour.
        if (QualityNum > 0)
        {
            var quality = ColorUtility.GetQualityColor(EColorQualityType.CheatColor, QualityNum);
            tempList.RemoveAll(t =>
            {
                var data = MgrSingleton<DataMgr>.Instance.CheatCardData[t];
                if (data.ExEffectConfId1 > 0)
                {
                    var color = ColorUtility.GetCheatColor((float)data.PowerValue1 /
                        (float)MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(data.ExEffectConfId1).PowerValue);
                    if (color == quality)
                    {
                        return false;
                    }
                }

                if (data.ExEffectConfId2 > 0)
                {
                    var color = ColorUtility.GetCheatColor((float)data.PowerValue2 /
                        (float)MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(data.ExEffectConfId2).PowerValue);
                    if (color == quality)
                    {
                        return false;
                    }
                }

                if (data.ExEffectConfId3 > 0)
                {
                    var color = ColorUtility.GetCheatColor((float)data.PowerValue3 /
                        (float)MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(data.ExEffectConfId3).PowerValue);
                    if (color == quality)
                    {
                        return false;
                    }
                }

                return true;
            });
        }
        
        // Both bounds are inclusive: a card whose power equals MinScoreNum or MaxScoreNum is kept.
        tempList.RemoveAll(k =>
        {
            var score = MgrSingleton<DataMgr>.Instance.GetCheatPower(MgrSingleton<DataMgr>.Instance.CheatCardData[k]);
            return score < MinScoreNum || score > MaxScoreNum;
        });
        
        // Comparing b against a sorts by descending power. List.Sort is not stable, so cards of
        // equal power may change order between refreshes.
        tempList.Sort((a, b) => MgrSingleton<DataMgr>.Instance.GetCheatPower(MgrSingleton<DataMgr>.Instance.CheatCardData[b]).CompareTo(MgrSingleton<DataMgr>.Instance.GetCheatPower(MgrSingleton<DataMgr>.Instance.CheatCardData[a])));

        // For example, 23 cards in 8 slots give 3 pages. Zero cards still give one page, so
        // PageNum never falls below 0 after the clamp.
        int maxPage = Mathf.CeilToInt((float)tempList.Count / CheatCardObjList.Count);
        if (maxPage < 1)
        {
            maxPage = 1;
        }
        if (PageNum >= maxPage)
        {
            PageNum = maxPage - 1;
        }
        
        // The guard flag is raised around these isOn writes so that OnPageToggleChange ignores
        // them.
        IsPageRefreshing = true;
        for (int i = 0; i < PageList.Count; i++)
        {
            PageList[i].gameObject.SetActive(i < maxPage);
            if (i < maxPage)
            {
                PageList[i].GetComponent<Toggle>().isOn = (i == PageNum);
            }
        }
        IsPageRefreshing = false;

        // Continuing the example, page 2 covers indices 16 to 22, i.e. 7 cards, and the last slot
        // is hidden.
        int startIndex = PageNum * CheatCardObjList.Count;
        int endIndex = Mathf.Min(tempList.Count, startIndex + CheatCardObjList.Count);
        List<CheatDetail> tempList2 = new List<CheatDetail>();
        for (int i = startIndex; i < endIndex; i++)
        {
            tempList2.Add(MgrSingleton<DataMgr>.Instance.CheatCardData[tempList[i]]);
        }
        for (int i = 0; i < CheatCardObjList.Count; i++)
        {
            CheatCardObjList[i].SetActive(i < tempList2.Count);
        }

        for (int i = 0; i < tempList2.Count; i++)
        {
            int index = i;
            CheatCardObjList[index].SetActive(true);
            CheatCardObjList[index].GetComponentInChildren<CheatCardItem>(true).SetCheatInfo(tempList2[index]);

            CheatCardObjList[index].GetComponent<ButtonHelper>().ClearClickCallback();
            // The click passes the card guid and its slot object to OnCheatCardClick.
            CheatCardObjList[index].GetComponent<ButtonHelper>()
                .SetNormalClickCallback(OnCheatCardClick, tempList2[index].Guid, CheatCardObjList[index]);

            // A slot's Select mark is shown when its card is among the cards equipped to this
            // level.
            CheatCardObjList[index].transform.Find("Select").gameObject.SetActive(CheatEquipList.Exists(
                x => x.Guid == tempList2[index].Guid));
        }

        CheatDetailList = tempList2;

        for (int i = 0; i < CountObjList.Count; i++)
        {
            CountObjList[i].SetActive(false);
        }

        // For each equipped card, three consecutive rows show name: description for effects 1, 2
        // and 3. The description is formatted from the effect's params with the value 2 passed to
        // GetStringByConfig. An icon that fails to load is made clear rather than left stale.
        for (int i = 0; i < CheatEquipList.Count; i++)
        {
            int index = i;
            int countIndex = i * 3;
            List<float> param = new List<float>();
            CountObjList[countIndex].SetActive(true);
            param = CheatEquipList[index].ExEffectParams1;
            CountObjList[countIndex].GetComponent<TextMeshProUGUI>().text =
                $"<color=#D9EAFF>{MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatEquipList[index].ExEffectConfId1).Name)}</color>: {MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatEquipList[index].ExEffectConfId1).Description, param, 2)}";
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                string.Format("Assets/UI/Sprite2/Card/card_cheat_icon_{0}.png", CheatEquipList[index].ExEffectConfId1),
                sp =>
                {
                    if (sp != null)
                    {
                        CountObjList[countIndex].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                        CountObjList[countIndex].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        CountObjList[countIndex].transform.Find("Icon").GetComponent<Image>().color = Color.clear;
                    }
                });


            CountObjList[countIndex + 1].SetActive(true);
            param = CheatEquipList[index].ExEffectParams2;
            CountObjList[countIndex + 1].GetComponent<TextMeshProUGUI>().text =
                $"<color=#D9EAFF>{MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatEquipList[index].ExEffectConfId2).Name)}</color>: {MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatEquipList[index].ExEffectConfId2).Description, param, 2)}";
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                string.Format("Assets/UI/Sprite2/Card/card_cheat_icon_{0}.png", CheatEquipList[index].ExEffectConfId2),
                sp =>
                {
                    if (sp != null)
                    {
                        CountObjList[countIndex + 1].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                        CountObjList[countIndex + 1].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        CountObjList[countIndex + 1].transform.Find("Icon").GetComponent<Image>().color = Color.clear;
                    }
                });


            CountObjList[countIndex + 2].SetActive(true);
            param = CheatEquipList[index].ExEffectParams3;
            CountObjList[countIndex + 2].GetComponent<TextMeshProUGUI>().text =
                $"<color=#D9EAFF>{MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatEquipList[index].ExEffectConfId3).Name)}</color>: {MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatEquipList[index].ExEffectConfId3).Description, param, 2)}";
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                string.Format("Assets/UI/Sprite2/Card/card_cheat_icon_{0}.png", CheatEquipList[index].ExEffectConfId3),
                sp =>
                {
                    if (sp != null)
                    {
                        CountObjList[countIndex + 2].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                        CountObjList[countIndex + 2].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        CountObjList[countIndex + 2].transform.Find("Icon").GetComponent<Image>().color = Color.clear;
                    }
                });
        }

        // Repeats the entry-condition display from SetModeInfo, using the sub-panel's own fields
        // and EquipPageModeID.
        var matchConfig = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(EquipPageModeID);
        if (matchConfig.ConfigurationItem.Count(x => x == 2) > 0)
        {
            ConditionPart.gameObject.SetActive(true);
            if (matchConfig.EnterItem.Length != 0)
            {
                ItemCondContent.gameObject.SetActive(true);
                for (int i = 0; i < ItemCondContent.childCount; i++)
                {
                    ItemCondContent.GetChild(i).gameObject.SetActive(false);
                }

                int n = 0;
                for (int i = 0; i < matchConfig.EnterItem.Length; i++)
                {
                    if (matchConfig.EnterItem[i][0] == 1)
                    {
                        ItemCondContent.GetChild(n).gameObject.SetActive(true);
                        ItemCondContent.GetChild(n).GetComponent<ItemIcon>()
                            .SetInfo(
                                matchConfig.EnterItem[i][1],
                                0);
                        ItemCondContent.GetChild(n).GetComponent<ItemIcon>().SetRule(
                            $"<color=#FFFCEE>{MgrSingleton<DataMgr>.Instance.GetItemCount(matchConfig.EnterItem[i][1])}</color>/<color=#99A3BD>{matchConfig.EnterItem[i][2]}</color>");
                        n++;
                    }
                }
            }
            else
            {
                ItemCondContent.gameObject.SetActive(false);
            }

            if (matchConfig.EnterPower > 0)
            {
                CheatCond.gameObject.SetActive(true);
                CheatCond.GetComponent<TextMeshProUGUI>().text =
                    $"作弊牌能力值达到<color={(MgrSingleton<DataMgr>.Instance.GetCheatPowerByMatch(EquipPageModeID) < matchConfig.EnterPower ? "#C1405E" : "#2AFFED")}>{MgrSingleton<DataMgr>.Instance.GetCheatPowerByMatch(EquipPageModeID)}</color>/{matchConfig.EnterPower}";
            }
            else
            {
                CheatCond.GetComponent<TextMeshProUGUI>().text = "无需作弊牌能力值";
            }
        }
        else
        {
            ConditionPart.gameObject.SetActive(false);
        }
    }

    #region BtnCallback
    /// <summary>
    /// Validates a level before queueing. The first kind-1 item row the player holds too few of
    /// pops a message and stops; then too little cheat power stops it. Otherwise C2L_TeamCreate is
    /// sent, and OnTeamCreatCallback continues the chain.
    /// </summary>
    private void OnStartBtnClick(object[] paras)
    {
        int matchId = (int)paras[0];
        var matchConfig = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(matchId);
        // This pre-check flattens every EnterItem value and looks for any 1; the loop then tests
        // only rows whose kind column is 1.
        if (matchConfig.EnterItem.SelectMany(attr => attr).Count(x => x == 1) > 0)
        {
            for (int i = 0; i < matchConfig.EnterItem.Length; i++)
            {
                if (matchConfig.EnterItem[i][0] == 1)
                {
                    if (MgrSingleton<DataMgr>.Instance.GetItemCount(matchConfig.EnterItem[i][1]) <
                        matchConfig.EnterItem[i][2])
                    {
                        MgrSingleton<UIMgr>.Instance.PopMessage(
                            $"道具[{matchConfig.EnterItem[i][1]}]数量为[{MgrSingleton<DataMgr>.Instance.GetItemCount(matchConfig.EnterItem[i][1])}]，不足条件需要的数量[{matchConfig.EnterItem[i][2]}]");
                        return;
                    }
                }
            }
        }

        if (matchConfig.EnterPower > 0)
        {
            if (MgrSingleton<DataMgr>.Instance.GetCheatPowerByMatch(matchId) < matchConfig.EnterPower)
            {
                MgrSingleton<UIMgr>.Instance.PopMessage("当前作弊牌分数不满足，请调整作弊牌后再进行当前难度");
                return;
            }
        }
        
        var msg = new C2L_TeamCreate();
        msg.MatchModel = matchId;
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_TeamCreate, msg);
    }

    /// <summary>
    /// Opens the equip sub-panel for the level whose equip button was clicked; the id must be set
    /// before SetEquipPartInfo renders.
    /// </summary>
    private void OnEquipBtnClick(object[] paras)
    {
        EquipPageModeID = (int)paras[0];
        
        EquipPart.gameObject.SetActive(true);
        SetEquipPartInfo();
    }

    /// <summary>
    /// Clicking the highlighted type clears the filter, and clicking another moves the highlight
    /// and filter to it. Page 0 is then marked on without raising the toggle event, and
    /// OnToggle(true) is called on its ToggleHelper, which AddListener initialised with
    /// OnPageToggleChange and index 0.
    /// </summary>
    private void OnTypeBtnClick(object[] paras)
    {
        int btnIndex = (int)paras[0];
        int id = (int)paras[1];
        if (TypeSelect > -1)
        {
            TypeObjList[TypeSelect].transform.Find("Select").gameObject.SetActive(false);
            if (TypeSelect == btnIndex)
            {
                TypeSelect = -1;
                TypeNum = -1;
            }
            else
            {
                TypeSelect = btnIndex;
                TypeNum = id;
                TypeObjList[TypeSelect].transform.Find("Select").gameObject.SetActive(true);
            }
        }
        else
        {
            TypeSelect = btnIndex;
            TypeNum = id;
            TypeObjList[TypeSelect].transform.Find("Select").gameObject.SetActive(true);
        }

        PageList[0].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }

    /// <summary>
    /// Same selection rule as the type buttons, with QualityNum set to index + 1.
    /// </summary>
    private void OnQualityBtnClick(object[] paras)
    {
        int btnIndex = (int)paras[0];
        int id = (int)paras[1];
        if (QualitySelect > -1)
        {
            QualityObjList[QualitySelect].transform.Find("Select").gameObject.SetActive(false);
            if (QualitySelect == btnIndex)
            {
                QualitySelect = -1;
                QualityNum = -1;
            }
            else
            {
                QualitySelect = btnIndex;
                QualityNum = id;
                QualityObjList[QualitySelect].transform.Find("Select").gameObject.SetActive(true);
            }
        }
        else
        {
            QualitySelect = btnIndex;
            QualityNum = id;
            QualityObjList[QualitySelect].transform.Find("Select").gameObject.SetActive(true);
        }
        
        PageList[0].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }

    private void OnMinScoreEditEnd(string str)
    {
        // Text that does not parse as an int puts the last minimum back.
        if (!int.TryParse(str, out int min))
        {
            MinScoreInput.text = MinScoreNum.ToString();
            return;
        }
        // A parsed minimum is stored and the page 0 path is run, as after a filter click.
        MinScoreNum = min;
        PageList[0].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }

    private void OnMaxScoreEditEnd(string str)
    {
        if (!int.TryParse(str, out int max))
        {
            MaxScoreInput.text = MaxScoreNum.ToString();
            return;
        }
        // A maximum below the minimum snaps to it: with min 500, entering 300 sets max to 500 and
        // copies the min field's text. This case returns without refreshing the page.
        if (max < MinScoreNum)
        {
            MaxScoreNum = MinScoreNum;
            MaxScoreInput.text = MinScoreInput.text;
            return;
        }

        MaxScoreNum = max;

        PageList[0].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }

    /// <summary>
    /// Sends an equip change for the clicked card: Flag 1 when it is already equipped to
    /// EquipPageModeID, Flag 0 otherwise. With three or more equipped, only Flag 1 is sent, and any
    /// other card gets a popup. CheatEquipList itself is only rebuilt by RefreshCheatPage.
    /// </summary>
    private void OnCheatCardClick(object[] paras)
    {
        long guid = (long)paras[0];
        GameObject go = (GameObject)paras[1];
        if (CheatEquipList.Count > 2)
        {
            if (CheatEquipList.Exists(x => x.Guid == guid))
            {
                var msg2 = new C2L_CheatEquipChange();
                msg2.Guid = guid;
                msg2.MatchId = EquipPageModeID;
                msg2.Flag = 1;
                MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_CheatEquipChange, msg2);
            }
            else
            {
                MgrSingleton<UIMgr>.Instance.PopLine("最多选中3张作弊牌");
            }
        }
        else
        {
            if (CheatEquipList.Exists(x => x.Guid == guid))
            {
                var msg2 = new C2L_CheatEquipChange();
                msg2.Guid = guid;
                msg2.MatchId = EquipPageModeID;
                msg2.Flag = 1;
                MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_CheatEquipChange, msg2);
            }
            else
            {
                var msg1 = new C2L_CheatEquipChange();
                msg1.Guid = guid;
                msg1.MatchId = EquipPageModeID;
                msg1.Flag = 0;
                MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_CheatEquipChange, msg1);
            }
        }
    }

    private void OnPageToggleChange(bool isOn, object[] paras)
    {
        // Only a toggle turning on by user action changes the page; turning off and changes made
        // during a refresh are ignored.
        if (isOn && !IsPageRefreshing)
        {
            PageNum = (int)paras[0];
            RefreshCheatPage();
        }
    }

    /// <summary>
    /// Hides the sub-panel and sets EquipPageModeID to 0 until another equip button sets it.
    /// </summary>
    private void OnEquipCloseBtnClick()
    {
        EquipPageModeID = 0;
        EquipPart.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the picked skin, then stops the group from being cleared and reveals the select
    /// button.
    /// </summary>
    private void OnRandomHeroChange(bool isOn, object[] paras)
    {
        if (isOn)
        {
            SelectSkinID = (int)paras[0];

            RandomGroup.GetComponent<ToggleGroup>().allowSwitchOff = false;
            RandomSelectBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends whatever SelectSkinID holds; OnSelectSkinCallback does nothing with the reply.
    /// </summary>
    private void OnSelectBtnClick(object[] obj)
    {
        var msg1 = new C2L_SelectSkin();
        msg1.SkinId = SelectSkinID;
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_SelectSkin, msg1);
    }

    /// <summary>
    /// Redraws the preview only when the picked skin differs from SelectSkinID. It removes the
    /// current preview under Root, then loads the background, spine, name and first skill for the
    /// new skin.
    /// </summary>
    private void OnSelectHeroChange(bool isOn, object[] paras)
    {
        if (isOn)
        {
            if (SelectSkinID != (int)paras[0])
            {
                if (HeroSelect.Find("Root").childCount > 0)
                {
                    // DestroyImmediate removes the old preview at once, so only the newly loaded
                    // spine stays under Root.
                    DestroyImmediate(HeroSelect.Find("Root").GetChild(0).gameObject);
                }
                SelectSkinID = (int)paras[0];
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                    string.Format("Assets/UI/Sprite2/Hero/hero_img_{0}.png", SelectSkinID),
                    sp =>
                    {
                        if (sp != null)
                        {
                            HeroBackGround.sprite = sp;
                        }
                        else
                        {
                            Log.Error("加载英雄背景[{0}]失败", SelectSkinID);
                        }
                    });
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("spine.hero",
                    string.Format("Assets/Spine/Hero/hero_{0}.prefab", SelectSkinID),
                    obj =>
                    {
                        if (obj != null)
                        {
                            var go = Instantiate(obj, HeroSelect.Find("Root"));
                            go.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            Destroy(go.GetComponent<GameHeroBase>());
                            go.GetComponent<SpineHelper>().PlayHeroState(SpineHelper.EHeroState.Standby, true);
                        }
                        else
                        {
                            Log.Error("加载英雄Spine[{0}]失败", SelectSkinID);
                        }
                    });

                HeroSelect.Find("Name/Text").GetComponent<TextMeshProUGUI>().text =
                    MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance
                        .GetHeroSkinConfig(SelectSkinID).Name);
                LayoutRebuilder.ForceRebuildLayoutImmediate(
                    HeroSelect.Find("Name/Text").GetComponent<RectTransform>());

                if (MgrSingleton<ConfigMgr>.Instance.GetHeroConfigBySkinID(SelectSkinID).SkillId.Length > 0)
                {
                    var skillConfig = MgrSingleton<ConfigMgr>.Instance.GetHeroSkillConfig(MgrSingleton<ConfigMgr>
                        .Instance.GetHeroConfigBySkinID(SelectSkinID).SkillId[0]);

                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                        string.Format("Assets/UI/Sprite2/Icon/Skill/skill_icon_{0}.png", skillConfig.Id),
                        sp =>
                        {
                            if (sp != null)
                            {
                                HeroSelect.Find("SkillInfo/Icon").GetComponent<Image>().sprite = sp;
                                HeroSelect.Find("SkillInfo/Icon").GetComponent<Image>().color = Color.white;
                            }
                            else
                            {
                                Log.Error("加载英雄技能图标[{0}]失败", skillConfig.Id);
                            }
                        });

                    HeroSelect.Find("SkillInfo/Name").GetComponent<TextMeshProUGUI>().text =
                        MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(skillConfig.Name);
                    HeroSelect.Find("SkillInfo/Desc").GetComponent<TextMeshProUGUI>().text =
                        MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(skillConfig.Description);
                }
                else
                {
                    HeroSelect.Find("SkillInfo").gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion
}
