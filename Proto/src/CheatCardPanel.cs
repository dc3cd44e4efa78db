/*
 * Shows the player's cheat cards in a paged grid, filtered by effect type, quality and an
 * inclusive score range, and sorted by score from highest to lowest. Awake caches the fixed child
 * objects. OnEnable builds one type button per cheat attribute config, resets the score range and
 * hooks every listener; OnDisable removes those listeners. Each filter handler moves the selection
 * to page 0's toggle, whose registered callback sets PageNum and calls RefreshCheatPage.
 * RefreshCheatPage rereads DataMgr.CheatCardData, works out the page count and fills the card
 * slots. The selection fields and the cached CheatDetailList carry state between refreshes, so a
 * slot whose card is unchanged is not rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CheatCardPanel : BaseUI
{
    /// <summary>
    /// Parent of the type buttons; its first child is a template that is kept hidden and cloned for
    /// each button.
    /// </summary>
    private Transform TypeContent;
    private Transform QualityContent;
    private TMP_InputField MinScoreInput;
    private TMP_InputField MaxScoreInput;
    private Transform CheatCardsContent;
    private Transform PageContent;
    private TextMeshProUGUI Count;
    private Button SkinBtn;
    private Button CloseBtn;

    /// <summary>
    /// Grows on demand in OnEnable and is never shrunk, so clones are reused each time the panel is
    /// shown again.
    /// </summary>
    private List<ButtonHelper> TypeObjList = new List<ButtonHelper>();
    private List<ButtonHelper> QualityObjList = new List<ButtonHelper>();
    /// <summary>
    /// The fixed card slots; their count is the page size used by RefreshCheatPage.
    /// </summary>
    private List<GameObject> CheatCardObjList = new List<GameObject>();
    private List<ToggleHelper> PageList = new List<ToggleHelper>();
    /// <summary>
    /// Details last drawn into each slot, by slot index, compared on the next refresh to skip
    /// rebuilding unchanged slots.
    /// </summary>
    private List<CheatDetail> CheatDetailList = new List<CheatDetail>();
    /// <summary>
    /// Index of the highlighted type button, or -1 when no type filter is active.
    /// </summary>
    private int TypeSelect = -1;
    /// <summary>
    /// Config id of the selected type; RefreshCheatPage filters only when this is above 0.
    /// </summary>
    private int TypeNum = -1;
    /// <summary>
    /// Index of the highlighted quality button, or -1 for none.
    /// </summary>
    private int QualitySelect = -1;
    /// <summary>
    /// Quality value passed by the quality button, in the range 1 to 6 as AddListener binds it, or
    /// -1 for no quality filter.
    /// </summary>
    private int QualityNum = -1;
    /// <summary>
    /// Upper score bound, inclusive; 9999 is the default and matches the text OnEnable writes into
    /// MaxScoreInput.
    /// </summary>
    private int MaxScoreNum = 9999;
    /// <summary>
    /// True only while RefreshCheatPage sets the page toggles, so OnPageToggleChange ignores the
    /// events those writes raise.
    /// </summary>
    private bool IsPageRefreshing = false;
    /// <summary>
    /// Zero-based current page, clamped into range on each refresh.
    /// </summary>
    private int PageNum = 0;
    private int MinScoreNum = 0;

    private void Awake()
    {
        TypeContent = transform.Find("Main/TypeGroup/Scroll/Viewport/Content");
        // Hides the template so it never shows as a button of its own; clones made from it start
        // hidden too and are switched on in OnEnable.
        TypeContent.GetChild(0).gameObject.SetActive(false);
        QualityContent = transform.Find("Main/QualityGroup/Content");
        for (int i = 0; i < QualityContent.childCount; i++)
        {
            QualityObjList.Add(QualityContent.GetChild(i).gameObject.GetComponent<ButtonHelper>());
        }
        MinScoreInput = transform.Find("Main/ScoreGroup/MinInput").GetComponent<TMP_InputField>();
        MaxScoreInput = transform.Find("Main/ScoreGroup/MaxInput").GetComponent<TMP_InputField>();
        CheatCardsContent = transform.Find("Main/CheatCards/Content");
        for (int i = 0; i < CheatCardsContent.childCount; i++)
        {
            CheatCardObjList.Add(CheatCardsContent.GetChild(i).gameObject);
        }
        PageContent = transform.Find("Main/PageContent");
        for (int i = 0; i < PageContent.childCount; i++)
        {
            PageList.Add(PageContent.GetChild(i).GetComponent<ToggleHelper>());
        }
        Count = transform.Find("Main/Count").GetComponent<TextMeshProUGUI>();
        SkinBtn = transform.Find("Main/SkinBtn").GetComponent<Button>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Attribute ids in config order; button i stands for the i-th id, and AddListener relies
        // on the same order.
        List<int> typeList = MgrSingleton<ConfigMgr>.Instance.GetAllCheatAttrConfig().Select(x => x.Value.Id).ToList();

        for (int i = 0; i < typeList.Count; i++)
        {
            // Copied so each asynchronous icon callback keeps its own index instead of the shared
            // loop variable.
            int index = i;
            if (index >= TypeObjList.Count)
            {
                // Instantiate with a parent appends the clone as the last child, so GetChild(0)
                // stays the hidden template.
                GameObject obj = GameObject.Instantiate(TypeContent.GetChild(0).gameObject, TypeContent);
                TypeObjList.Add(obj.GetComponent<ButtonHelper>());
            }
            TypeObjList[index].gameObject.SetActive(true);
            // The icon arrives later; on success the button shows the sprite at full white tint,
            // and on failure only an error is logged.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_icon_{typeList[index]}.png", (sp) =>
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

        // Each time the panel opens, the score range goes back to 0 to 9999, in both the text
        // fields and the numbers the filter reads.
        MinScoreInput.text = "0";
        MaxScoreInput.text = "9999";
        MinScoreNum = 0;
        MaxScoreNum = 9999;
        for (int i = 0; i < CheatCardObjList.Count; i++)
        {
            CheatCardObjList[i].SetActive(false);
        }
        // Counts every owned card, not only those passing the filters, against a fixed cap of 100.
        Count.text = $"库存上限: {MgrSingleton<DataMgr>.Instance.CheatCardData.Keys.Count}/<color=#727A9E>{100}</color>";
        AddListener();
        // Selects page 0 after the listeners are hooked, then the list is drawn explicitly.
        PageList[0].GetComponent<Toggle>().isOn = true;
        RefreshCheatPage();
    }

    private void OnDisable()
    {
        ClearListener();
    }

    private void AddListener()
    {
        // Registers for inventory changes while visible; ClearListener removes the same delegate
        // in OnDisable.
        MgrSingleton<DataMgr>.Instance.AddCheatCardAction(OnCheatCardDataChange);
        List<int> typeList = MgrSingleton<ConfigMgr>.Instance.GetAllCheatAttrConfig().Select(x => x.Value.Id).ToList();
        for (int i = 0; i < TypeObjList.Count; i++)
        {
            int index = i;
            // The button passes its index and the attribute id, which OnTypeBtnClick reads as
            // paras[0] and paras[1].
            TypeObjList[index].SetNormalClickCallback(OnTypeBtnClick, index, typeList[index]);
        }
        // Binds exactly six quality buttons, passing index i and quality value i + 1.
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
            // Each page toggle reports its own index, which OnPageToggleChange turns into PageNum.
            PageList[index].Init(OnPageToggleChange, index);
        }
        SkinBtn.onClick.AddListener(OnSkinBtnClick);
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void ClearListener()
    {
        MgrSingleton<DataMgr>.Instance.RemoveCheatCardAction(OnCheatCardDataChange);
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
            // Passing null callbacks to Init unbinds the page toggles.
            PageList[index].GetComponentInChildren<ToggleHelper>(true).Init(null, null);
        }
        SkinBtn.onClick.RemoveListener(OnSkinBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void RefreshCheatPage()
    {
        // Works on a copy of the keys, so the RemoveAll filters below never change the data
        // dictionary itself.
        List<long> showLIst = MgrSingleton<DataMgr>.Instance.CheatCardData.Keys.ToList();

        if (TypeNum > 0)
        {
            // Keeps a card only if one of its three effect slots has the selected type id.
            showLIst.RemoveAll(k =>
            {
                CheatDetail detail = MgrSingleton<DataMgr>.Instance.CheatCardData[k];
                return detail.ExEffectConfId1 != TypeNum && detail.ExEffectConfId2 != TypeNum && detail.ExEffectConfId3 != TypeNum;
            });
        }

        if (QualityNum > 0)
        {
            // The target colour for the chosen quality value; each card effect is mapped to a
            // colour and compared against it.
            Color quality = ColorUtility.GetQualityColor(EColorQualityType.CheatColor, QualityNum);
            showLIst.RemoveAll(k =>
            {
                CheatDetail detail = MgrSingleton<DataMgr>.Instance.CheatCardData[k];
                // A card passes if any non-empty effect slot matches; the slot's power is divided
                // by the config's base power, e.g. 30 out of 60 gives 0.5, which GetCheatColor
                // turns into a colour.
                if (detail.ExEffectConfId1 > 0 && ColorUtility.GetCheatColor((float)detail.PowerValue1 / MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(detail.ExEffectConfId1).PowerValue) == quality)
                {
                    return false;
                }
                if (detail.ExEffectConfId2 > 0 && ColorUtility.GetCheatColor((float)detail.PowerValue2 / MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(detail.ExEffectConfId2).PowerValue) == quality)
                {
                    return false;
                }
                if (detail.ExEffectConfId3 > 0 && ColorUtility.GetCheatColor((float)detail.PowerValue3 / MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(detail.ExEffectConfId3).PowerValue) == quality)
                {
                    return false;
                }
                return true;
            });
        }

        // Both bounds are inclusive: with 100 to 200, scores of 100 and 200 stay and 99 is
        // dropped.
        showLIst.RemoveAll(k =>
        {
            int power = MgrSingleton<DataMgr>.Instance.GetCheatPower(MgrSingleton<DataMgr>.Instance.CheatCardData[k]);
            return power < MinScoreNum || power > MaxScoreNum;
        });
        // Sorts descending, since b is compared against a.
        showLIst.Sort((a, b) => MgrSingleton<DataMgr>.Instance.GetCheatPower(MgrSingleton<DataMgr>.Instance.CheatCardData[b]).CompareTo(MgrSingleton<DataMgr>.Instance.GetCheatPower(MgrSingleton<DataMgr>.Instance.CheatCardData[a])));

        // Example: 23 cards over 10 slots gives CeilToInt(2.3) = 3 pages; with 0 cards it gives 0,
        // which is raised to 1 so page 0 always exists.
        int totalPageNum = Mathf.CeilToInt((float)showLIst.Count / CheatCardObjList.Count);
        if (totalPageNum < 1)
        {
            totalPageNum = 1;
        }
        // Pulls PageNum back when filtering leaves fewer pages, e.g. page 4 with 3 pages becomes
        // page 2.
        if (PageNum >= totalPageNum)
        {
            PageNum = totalPageNum - 1;
        }
        // Setting isOn raises toggle events; the flag makes OnPageToggleChange ignore them so the
        // refresh does not call itself again.
        IsPageRefreshing = true;
        for (int i = 0; i < PageList.Count; i++)
        {
            // Only the first totalPageNum toggles are shown, so page toggles beyond the PageList
            // count cannot be reached.
            PageList[i].gameObject.SetActive(i < totalPageNum);
            if (i < totalPageNum)
            {
                PageList[i].GetComponent<Toggle>().isOn = (i == PageNum);
            }
        }
        IsPageRefreshing = false;

        // Example: page 2 with 10 slots and 23 cards gives start 20 and end min(23, 30) = 23, so
        // three cards are shown.
        int start = PageNum * CheatCardObjList.Count;
        int end = Mathf.Min(showLIst.Count, start + CheatCardObjList.Count);
        List<CheatDetail> showDetailList = new List<CheatDetail>();
        for (int i = start; i < end; i++)
        {
            showDetailList.Add(MgrSingleton<DataMgr>.Instance.CheatCardData[showLIst[i]]);
        }
        for (int i = 0; i < CheatCardObjList.Count; i++)
        {
            // Slots past the last card on this page are hidden; on an empty result every slot is
            // hidden.
            CheatCardObjList[i].SetActive(i < showDetailList.Count);
        }
        for (int i = 0; i < showDetailList.Count; i++)
        {
            int index = i;
            CheatCardObjList[index].SetActive(true);
            // Rebuilds the slot only when it is new or its card has changed; otherwise the text
            // and icons already drawn stay as they are.
            if (index >= CheatDetailList.Count || !IsSameCheatDetail(CheatDetailList[index], showDetailList[index]))
            {
                CheatCardObjList[index].GetComponentInChildren<CheatCardItem>(true).SetCheatInfo(showDetailList[index]);
                if (showDetailList[index].ExEffectConfId1 > 0)
                {
                    CheatCardObjList[index].transform.Find("Attr1").gameObject.SetActive(true);
                    // The callback finds the icon by path when it fires; a failed load turns the
                    // icon fully transparent rather than leaving the old sprite visible.
                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_icon_{showDetailList[index].ExEffectConfId1}.png", (sp) =>
                    {
                        if (sp != null)
                        {
                            CheatCardObjList[index].transform.Find("Attr1/Icon").GetComponent<Image>().sprite = sp;
                            CheatCardObjList[index].transform.Find("Attr1/Icon").GetComponent<Image>().color = Color.white;
                        }
                        else
                        {
                            CheatCardObjList[index].transform.Find("Attr1/Icon").GetComponent<Image>().color = Color.clear;
                        }
                    });
                    // The row shows the attribute name, then its description formatted with this
                    // card's parameters.
                    CheatCardObjList[index].transform.Find("Attr1").GetComponent<TextMeshProUGUI>().text = $"<color=#D9EAFF>{MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(showDetailList[index].ExEffectConfId1).Name)}</color>: {MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(showDetailList[index].ExEffectConfId1).Description, showDetailList[index].ExEffectParams1, 2)}";
                }
                else
                {
                    // An effect id of 0 or less means the slot is empty, so its row is hidden.
                    CheatCardObjList[index].transform.Find("Attr1").gameObject.SetActive(false);
                }

                // Same steps as the first effect slot, for the second.
                if (showDetailList[index].ExEffectConfId2 > 0)
                {
                    CheatCardObjList[index].transform.Find("Attr2").gameObject.SetActive(true);
                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_icon_{showDetailList[index].ExEffectConfId2}.png", (sp) =>
                    {
                        if (sp != null)
                        {
                            CheatCardObjList[index].transform.Find("Attr2/Icon").GetComponent<Image>().sprite = sp;
                            CheatCardObjList[index].transform.Find("Attr2/Icon").GetComponent<Image>().color = Color.white;
                        }
                        else
                        {
                            CheatCardObjList[index].transform.Find("Attr2/Icon").GetComponent<Image>().color = Color.clear;
                        }
                    });
                    CheatCardObjList[index].transform.Find("Attr2").GetComponent<TextMeshProUGUI>().text = $"<color=#D9EAFF>{MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(showDetailList[index].ExEffectConfId2).Name)}</color>: {MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(showDetailList[index].ExEffectConfId2).Description, showDetailList[index].ExEffectParams2, 2)}";
                }
                else
                {
                    CheatCardObjList[index].transform.Find("Attr2").gameObject.SetActive(false);
                }

                // Same steps as the first effect slot, for the third.
                if (showDetailList[index].ExEffectConfId3 > 0)
                {
                    CheatCardObjList[index].transform.Find("Attr3").gameObject.SetActive(true);
                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_icon_{showDetailList[index].ExEffectConfId3}.png", (sp) =>
                    {
                        if (sp != null)
                        {
                            CheatCardObjList[index].transform.Find("Attr3/Icon").GetComponent<Image>().sprite = sp;
                            CheatCardObjList[index].transform.Find("Attr3/Icon").GetComponent<Image>().color = Color.white;
                        }
                        else
                        {
                            CheatCardObjList[index].transform.Find("Attr3/Icon").GetComponent<Image>().color = Color.clear;
                        }
                    });
                    CheatCardObjList[index].transform.Find("Attr3").GetComponent<TextMeshProUGUI>().text = $"<color=#D9EAFF>{MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(showDetailList[index].ExEffectConfId3).Name)}</color>: {MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(showDetailList[index].ExEffectConfId3).Description, showDetailList[index].ExEffectParams3, 2)}";
                }
                else
                {
                    CheatCardObjList[index].transform.Find("Attr3").gameObject.SetActive(false);
                }
            }
        }
        // Stores what is now on screen so the next refresh can compare each slot against it.
        CheatDetailList = showDetailList;
    }

    /// <summary>
    /// Two cards count as the same when their Guids match and each parameter field refers to the
    /// very same object; the object casts force reference comparison, so a rebuilt but equal
    /// parameters object still triggers a redraw.
    /// </summary>
    private bool IsSameCheatDetail(CheatDetail a, CheatDetail b)
    {
        // A null on either side counts as different, so the slot is redrawn.
        if (a == null || b == null) return false;
        return a.Guid == b.Guid && (object)a.ExEffectParams1 == (object)b.ExEffectParams1 && (object)a.ExEffectParams2 == (object)b.ExEffectParams2 && (object)a.ExEffectParams3 == (object)b.ExEffectParams3;
    }

    private void OnTypeBtnClick(object[] paras)
    {
        var index = (int)paras[0];
        var id = (int)paras[1];
        // Clicking the selected type again clears the filter; clicking another moves the
        // highlight; with nothing selected, the clicked one is selected.
        if (TypeSelect > -1)
        {
            TypeObjList[TypeSelect].transform.Find("Select").gameObject.SetActive(false);
            if (TypeSelect == index)
            {
                TypeSelect = -1;
                TypeNum = -1;
            }
            else
            {
                TypeSelect = index;
                TypeNum = id;
                TypeObjList[TypeSelect].transform.Find("Select").gameObject.SetActive(true);
            }
        }
        else
        {
            TypeSelect = index;
            TypeNum = id;
            TypeObjList[TypeSelect].transform.Find("Select").gameObject.SetActive(true);
        }
        // Sets page 0 without raising its event, then calls the helper's OnToggle directly; that
        // helper was bound to OnPageToggleChange, which sets PageNum to 0 and refreshes.
        PageList[0].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }

    private void OnQualityBtnClick(object[] paras)
    {
        var index = (int)paras[0];
        var value = (int)paras[1];
        // Same toggle-off and switch rules as OnTypeBtnClick, applied to the quality buttons.
        if (QualitySelect > -1)
        {
            QualityObjList[QualitySelect].transform.Find("Select").gameObject.SetActive(false);
            if (QualitySelect == index)
            {
                QualitySelect = -1;
                QualityNum = -1;
            }
            else
            {
                QualitySelect = index;
                QualityNum = value;
                QualityObjList[QualitySelect].transform.Find("Select").gameObject.SetActive(true);
            }
        }
        else
        {
            QualitySelect = index;
            QualityNum = value;
            QualityObjList[QualitySelect].transform.Find("Select").gameObject.SetActive(true);
        }
        PageList[0].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }

    private void OnMinScoreEditEnd(string str)
    {
        // Text that does not parse as an int puts back the last accepted value, and the list is
        // not refreshed.
        if (!int.TryParse(str, out int min))
        {
            MinScoreInput.text = MinScoreNum.ToString();
            return;
        }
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
        // A maximum below the minimum is raised to the minimum, e.g. min 100 and input 50 gives
        // 100, and the method returns before refreshing.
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

    private void OnPageToggleChange(bool isOn, object[] paras)
    {
        // Ignores toggles turning off and events raised while RefreshCheatPage is setting the
        // toggles itself.
        if (!isOn || IsPageRefreshing) return;
        var page = (int)paras[0];
        PageNum = page;
        RefreshCheatPage();
    }

    private void OnSkinBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CheatCardSkinPanel, null);
    }

    /// <summary>
    /// The passed list is not read; the refresh reads DataMgr.CheatCardData again and starts from
    /// page 0.
    /// </summary>
    private void OnCheatCardDataChange(List<CheatDetail> data)
    {
        PageNum = 0;
        RefreshCheatPage();
    }

    private int ComparerCheat(CheatDetail a, CheatDetail b)
    {
        if (a.PowerValue1 + a.PowerValue2 + a.PowerValue3 > b.PowerValue1 + b.PowerValue2 + b.PowerValue3) return -1;
        if (a.PowerValue1 + a.PowerValue2 + a.PowerValue3 < b.PowerValue1 + b.PowerValue2 + b.PowerValue3) return 1;
        if (a.EffectMax > b.EffectMax) return -1;
        if (a.EffectMax < b.EffectMax) return 1;
        if (a.CardId > b.CardId) return -1;
        if (a.CardId < b.CardId) return 1;
        return 0;
    }
}
