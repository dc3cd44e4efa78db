/*
 * Displays one cheat card: a frame sprite that depends on the equipped skin, plus a tinted icon
 * for each extra effect, all loaded asynchronously. SetCheatInfo fills it from a CheatDetail, and
 * OnDisable wipes the visuals and the data so a reused item starts blank. The serialized
 * SelectType sets the mode. A selectable card keeps its Toggle and ignores clicks. A card with no
 * select type loses the Toggle in Awake and, unless ClickType is None, opens CheatCardDetailWindow
 * on click, with buttons chosen by ClickType. Skin changes reported by DataMgr reload the frame
 * sprite while the item is enabled.
 */
using Proto;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CheatCardItem : MonoBehaviour, IPointerClickHandler
{
    //底框
    private Image BaseImg;
    //属性内容
    private Transform AttrContent;
    //属性
    private List<Image> AttrObjs;
    //选择框
    private Toggle Togg;

    //作弊牌详情
    private CheatDetail CheatData;

    /// <summary>
    /// 作弊牌道具选择类型（选中、选中取消）
    /// </summary>
    [SerializeField]
    private ECheatItemSelectType SelectType;

    /// <summary>
    /// 作弊牌点击弹窗逻辑类型
    /// </summary>
    [SerializeField]
    private ECheatItemClickType ClickType;

    /// <summary>
    /// Effect slots are taken from AttrContent's children in order, and each needs an Image. For a
    /// non-selectable item the Toggle component and the Select child are destroyed, leaving Togg
    /// null; OnEnable, OnDisable and ClearInfo all allow for that.
    /// </summary>
    private void Awake()
    {
        BaseImg = GetComponent<Image>();
        AttrContent = transform.Find("AttrContent");
        AttrObjs = new List<Image>();
        for (int i = 0; i < AttrContent.childCount; i++)
        {
            AttrObjs.Add(AttrContent.GetChild(i).GetComponent<Image>());
        }
        if (SelectType == ECheatItemSelectType.None)
        {
            Destroy(transform.GetComponent<Toggle>());
            if (transform.Find("Select") != null)
            {
                Destroy(transform.Find("Select").gameObject);
            }
        }
        else
        {
            Togg = transform.GetComponent<Toggle>();
        }
    }

    private void OnEnable()
    {
        MgrSingleton<DataMgr>.Instance.AddCheatSkinAction(OnCheatSkinModify);
        Togg?.onValueChanged.AddListener(OnToggleChange);
    }

    private void OnDisable()
    {
        MgrSingleton<DataMgr>.Instance.RemoveCheatSkinAction(OnCheatSkinModify);
        Togg?.onValueChanged.RemoveListener(OnToggleChange);
        // Clearing sprite, material and data keeps a reused item from showing stale content. With
        // CheatData null, any icon load still pending from the last SetCheatInfo is ignored by its
        // callback.
        BaseImg.sprite = null;
        BaseImg.material = null;
        foreach (var obj in AttrObjs)
        {
            obj.gameObject.SetActive(false);
        }
        CheatData = null;
    }

    public void SetCheatInfo(CheatDetail data)
    {
        // Like the detail window, this can be called before Unity has run Awake; a null BaseImg
        // means Awake is run by hand.
        if (BaseImg == null)
            Awake();

        // ClearInfo runs before the new data is stored: it resets the toggle and closes the detail
        // window.
        ClearInfo();

        CheatData = data;
        var cardConfig = MgrSingleton<ConfigMgr>.Instance.GetCheatCardConfig(CheatData.CardId);
        // The frame sprite follows the skin currently equipped in DataMgr, not anything in the
        // card data.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_season_{MgrSingleton<DataMgr>.Instance.CheatEquipSkin}.png", sprite =>
        {
            if (sprite != null)
            {
                BaseImg.sprite = sprite;
                BaseImg.color = Color.white;
            }
        });

        // Slots at or past EffectMax are hidden right away; slots below it are shown only inside
        // the load callbacks, once their icon exists. Example: with four slots and EffectMax 2,
        // slots 2 and 3 are hidden here, while slots 0 and 1 wait for their sprites.
        for (int i = 0; i < AttrObjs.Count; i++)
        {
            if (i >= CheatData.EffectMax)
            {
                AttrObjs[i].gameObject.SetActive(false);
            }
        }
        // Indexes above 2 match no branch, so at most three effect icons are loaded.
        for (int i = 0; i < CheatData.EffectMax; i++)
        {
            int index = i;
            if (index == 0)
            {
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_icon_{CheatData.ExEffectConfId1}.png", sprite =>
                {
                    // The callback may fire after another SetCheatInfo call or after OnDisable.
                    // Comparing against the captured data drops such late results so they cannot
                    // paint a different card.
                    if (CheatData != data)
                        return;
                    if (sprite != null)
                    {
                        AttrObjs[index].gameObject.SetActive(true);
                        // The float cast keeps the ratio fractional: a card power of 50 against a
                        // config power of 100 gives 0.5, where integer division would give 0. The
                        // ratio picks the slot's tint through GetCheatColor. The child icon is set
                        // to white so its sprite shows its own colors.
                        AttrObjs[index].color = ColorUtility.GetCheatColor((float)CheatData.PowerValue1 / MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatData.ExEffectConfId1).PowerValue);
                        AttrObjs[index].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        AttrObjs[index].transform.GetChild(0).GetComponent<Image>().sprite = sprite;
                    }
                    else
                    {
                        Log.Error("作弊牌0号属性图标[{0}]加载失败", CheatData.ExEffectConfId1);
                    }
                });
            }
            else if (index == 1)
            {
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_icon_{CheatData.ExEffectConfId2}.png", sprite =>
                {
                    if (CheatData != data)
                        return;
                    if (sprite != null)
                    {
                        AttrObjs[index].gameObject.SetActive(true);
                        AttrObjs[index].color = ColorUtility.GetCheatColor((float)CheatData.PowerValue2 / MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatData.ExEffectConfId2).PowerValue);
                        AttrObjs[index].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        AttrObjs[index].transform.GetChild(0).GetComponent<Image>().sprite = sprite;
                    }
                    else
                    {
                        Log.Error("作弊牌1号属性图标[{0}]加载失败", CheatData.ExEffectConfId2);
                    }
                });
            }
            else if (index == 2)
            {
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_icon_{CheatData.ExEffectConfId3}.png", sprite =>
                {
                    if (CheatData != data)
                        return;
                    if (sprite != null)
                    {
                        AttrObjs[index].gameObject.SetActive(true);
                        AttrObjs[index].color = ColorUtility.GetCheatColor((float)CheatData.PowerValue3 / MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(CheatData.ExEffectConfId3).PowerValue);
                        AttrObjs[index].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        AttrObjs[index].transform.GetChild(0).GetComponent<Image>().sprite = sprite;
                    }
                    else
                    {
                        Log.Error("作弊牌2号属性图标[{0}]加载失败", CheatData.ExEffectConfId3);
                    }
                });
            }
        }
    }

    /// <summary>
    /// The detail window sets None on its own preview card, so clicking that preview opens nothing.
    /// </summary>
    public void SetClickType(ECheatItemClickType type)
    {
        ClickType = type;
    }

    /// <summary>
    /// Clicks are handled only for cards with no select type. ClickType is read inside the OpenUI
    /// callback, so its value at that moment decides the buttons. OnlyShow and OnlyDetail both hide
    /// all three buttons, while All shows equip, build and sale.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        /// 选择类型就没有点击操作
        if (SelectType != ECheatItemSelectType.None)
            return;

        if (ClickType != ECheatItemClickType.None)
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CheatCardDetailWindow, (GameObject go) =>
            {
                var detail = go.GetComponent<CheatCardDetailWindow>();
                detail.SetInfo(CheatData);
                switch (ClickType)
                {
                    case ECheatItemClickType.OnlyShow:
                        detail.SetBtnState(false, false, false);
                        break;
                    case ECheatItemClickType.OnlyDetail:
                        detail.SetBtnState(false, false, false);
                        break;
                    case ECheatItemClickType.All:
                        detail.SetBtnState(true, true, true);
                        break;
                }
            });
        }
    }

    /// <summary>
    /// 选择框状态切换
    /// </summary>
    /// <param name="isOn"></param>
    private void OnToggleChange(bool isOn)
    {
        // Once an item in the group is on, the group no longer allows switching off, so it keeps
        // one selection; ClearInfo allows it again when the card is refilled.
        if (isOn)
        {
            /// 选中的时候不能再取消
            Togg.group.allowSwitchOff = false;
        }
    }

    /// <summary>
    /// 设置卡牌皮肤
    /// </summary>
    /// <param name="id"></param>
    private void OnCheatSkinModify(int id)
    {
        // Uses the same path pattern as the frame load in SetCheatInfo, with the new skin id; if
        // the load fails, the current sprite stays.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_cheat_season_{id}.png", sprite =>
        {
            if (sprite != null)
            {
                BaseImg.sprite = sprite;
                BaseImg.color = Color.white;
            }
        });
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    private void ClearInfo()
    {
        // Unchecks the toggle and lets its group be empty again, undoing what OnToggleChange set.
        if (Togg != null)
        {
            Togg.isOn = false;
            Togg.group.allowSwitchOff = true;
        }
        // Any open CheatCardDetailWindow is closed whenever a card is refilled.
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.CheatCardDetailWindow);
    }
}
