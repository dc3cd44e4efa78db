/*
 * Shows one item in a UI slot: a quality frame, the item sprite, an optional count, an optional
 * rule text and, in the trade-hall variant, a trade-state badge, and opens a detail window or a
 * trade panel on click. Data arrives through one of four SetInfo overloads, called directly or
 * from a loop list through SetData, which picks the overload from the generic type. Each overload
 * loads the frame and item sprites asynchronously, so they appear when the callbacks run. If the
 * icon is selectable, each overload also turns its toggle off and closes whatever its click type
 * opens. OnPointerClick later acts on the ItemId and Count that SetInfo stored.
 */
using Proto;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

/// <summary>
/// 道具图标显示
/// </summary>
public class ItemIcon : LoopItemHelper, IPointerClickHandler
{
    // 道具品质
    private Image QualityImg;
    // 道具图片
    private Image IconImg;
    // 道具数量
    private TextMeshProUGUI CountText;
    // 道具使用说明
    private TextMeshProUGUI RuleText;
    // 交易行交易状态标识
    private Image TradeState;
    // Toggle 组件
    private Toggle Togg;

    // 缓存当前道具数据
    private ItemDetail Detail;
    // 道具Id
    private int ItemId;
    // 道具数量
    private int Count;

    // 设置选择状态
    [SerializeField] private EItemIconSelectType SelectType;

    // 设置图标状态
    [SerializeField] private EItemIconClickType ClickType;

    /// <summary>
    /// Looks up the children by name, so the prefab needs children called Quality, Icon, Count and
    /// Rule. SelectType, set in the Inspector, decides once here whether the icon keeps its Toggle.
    /// With None, both the Toggle and any Select child are destroyed and Togg stays null, which the
    /// null checks in OnEnable and OnDisable rely on.
    /// </summary>
    private void Awake()
    {
        QualityImg = transform.Find("Quality").GetComponent<Image>();
        IconImg = transform.Find("Icon").GetComponent<Image>();
        CountText = transform.Find("Count").GetComponent<TextMeshProUGUI>();
        RuleText = transform.Find("Rule").GetComponent<TextMeshProUGUI>();

        if (SelectType == EItemIconSelectType.None)
        {
            Destroy(transform.GetComponent<Toggle>());
            if (transform.Find("Select") != null) Destroy(transform.Find("Select").gameObject);
        }
        else
        {
            Togg = transform.GetComponent<Toggle>();
        }
    }

    private void OnEnable()
    {
        // The handler is added on enable and removed on disable, so it is attached once per active
        // period.
        if (Togg != null) Togg.onValueChanged.AddListener(OnToggleChange);
    }

    private void OnDisable()
    {
        if (Togg != null) Togg.onValueChanged.RemoveListener(OnToggleChange);
        // Clears ids and visuals so that an icon enabled again and filled with new data does not
        // show the old frame, sprite or count while its async loads are still pending.
        ItemId = 0;
        Count = 0;
        QualityImg.sprite = null;
        QualityImg.color = Color.clear;
        IconImg.sprite = null;
        IconImg.color = Color.clear;
        CountText.text = "";
        RuleText.text = "";
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="info"></param>
    public void SetInfo(ItemDetail info)
    {
        // Detail is only cached here. ItemId and Count come from it, while the quality needed for
        // the frame path comes from the item config looked up by id.
        Detail = info;
        ItemId = Detail.ItemId;
        Count = Detail.Count;

        ItemConfig config = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(info.ItemId);

        // The frame path is built from the quality; for example, Quality 3 gives item_frame_3.png.
        // A null result leaves the frame as it was.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_frame_{config.Quality}.png", (sprite) =>
        {
            if (sprite != null)
            {
                QualityImg.sprite = sprite;
                QualityImg.color = Color.white;
            }
        });

        // The sprite path uses the id; for example, item 1001 gives item_icon_1001.png. When
        // nothing loads, the image is made transparent.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_icon_{ItemId}.png", (sprite) =>
        {
            if (sprite != null)
            {
                IconImg.color = Color.white;
                IconImg.sprite = sprite;
            }
            else
            {
                IconImg.color = Color.clear;
            }
        });

        // A count of zero or less hides the count text, so the slot shows only the icon.
        if (Count > 0)
        {
            CountText.gameObject.SetActive(true);
            CountText.text = Count.ToString();
        }
        else
        {
            CountText.gameObject.SetActive(false);
        }

        // Selectable icons are reset on each new data: the toggle goes off and whatever the click
        // type opened is closed or cleared.
        if (SelectType != EItemIconSelectType.None)
            ClearInfo();
    }

    /// <summary>
    /// Takes the config directly, so no config lookup is needed. The count defaults to 0, which
    /// hides the count text.
    /// </summary>
    public void SetInfo(ItemConfig info, int count = 0)
    {
        ItemId = info.Id;
        Count = count;

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_frame_{info.Quality}.png", (sprite) =>
        {
            if (sprite != null)
            {
                QualityImg.sprite = sprite;
                QualityImg.color = Color.white;
            }
        });

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_icon_{info.Id}.png", (sprite) =>
        {
            if (sprite != null)
            {
                IconImg.color = Color.white;
                IconImg.sprite = sprite;
            }
            else
            {
                IconImg.color = Color.clear;
            }
        });

        if (Count > 0)
        {
            CountText.gameObject.SetActive(true);
            CountText.text = Count.ToString();
        }
        else
        {
            CountText.gameObject.SetActive(false);
        }

        if (SelectType != EItemIconSelectType.None)
            ClearInfo();
    }

    /// <summary>
    /// Looks up the config from the id only for its quality. The sprite path uses config.Id.
    /// </summary>
    public void SetInfo(int itemId, int count = 0)
    {
        ItemId = itemId;
        Count = count;

        ItemConfig config = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(itemId);

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_frame_{config.Quality}.png", (sprite) =>
        {
            QualityImg.sprite = sprite;
            QualityImg.color = Color.white;
        });

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_icon_{config.Id}.png", (sprite) =>
        {
            if (sprite != null)
            {
                IconImg.color = Color.white;
                IconImg.sprite = sprite;
            }
            else
            {
                IconImg.color = Color.clear;
            }
        });

        if (Count > 0)
        {
            CountText.gameObject.SetActive(true);
            CountText.text = Count.ToString();
        }
        else
        {
            CountText.gameObject.SetActive(false);
        }

        if (SelectType != EItemIconSelectType.None)
            ClearInfo();
    }

    /// <summary>
    /// Trade-hall variant: the count text is always hidden and a trade-state badge takes its place,
    /// chosen from saleCount and buyCount.
    /// </summary>
    public void SetInfo(ItemConfig info, int buyCount, int saleCount)
    {
        ItemId = info.Id;
        CountText.gameObject.SetActive(false);

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_frame_{info.Quality}.png", (sprite) =>
        {
            QualityImg.sprite = sprite;
            QualityImg.color = Color.white;
        });

        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_icon_{info.Id}.png", (sprite) =>
        {
            if (sprite != null)
            {
                IconImg.color = Color.white;
                IconImg.sprite = sprite;
            }
            else
            {
                IconImg.color = Color.clear;
            }
        });

        // TradeState is looked up on first use, so only prefabs used with this overload need a
        // TradeState child.
        if (TradeState == null)
        {
            TradeState = transform.Find("TradeState").GetComponent<Image>();
        }

        // saleCount takes precedence: with buyCount 2 and saleCount 1 the first branch runs, with
        // buyCount 2 and saleCount 0 the second, and with both 0 the third. The badge is shown at
        // once while its sprite arrives later, and its label comes from a configured string id.
        if (saleCount > 0)
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hall/hall_jiaoyihang_biaoqian.png", (sp) =>
            {
                TradeState.sprite = sp;
            });
            TradeState.gameObject.SetActive(true);
            TradeState.GetComponentInChildren<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000102);
        }
        else if (buyCount > 0)
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hall/hall_jiaoyihang_qiugou.png", (sp) =>
            {
                TradeState.sprite = sp;
            });
            TradeState.gameObject.SetActive(true);
            TradeState.GetComponentInChildren<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000103);
        }
        else
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hall/hall_jiaoyihang_wuchushou.png", (sp) =>
            {
                TradeState.sprite = sp;
            });
            TradeState.gameObject.SetActive(true);
            TradeState.GetComponentInChildren<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000104);
        }

        if (SelectType != EItemIconSelectType.None)
            ClearInfo();
    }

    /// <summary>
    /// 设置道具描述
    /// </summary>
    /// <param name="rule"></param>
    public void SetRule(string rule)
    {
        // A null or empty rule hides the text object; any other value shows it.
        RuleText.gameObject.SetActive(!string.IsNullOrEmpty(rule));
        RuleText.text = rule;
    }

    /// <summary>
    /// 设置图标类型
    /// </summary>
    /// <param name="type"></param>
    public void SetClickType(EItemIconClickType type)
    {
        ClickType = type;
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // With None, clicks do nothing.
        if (ClickType == EItemIconClickType.None) return;
        EItemIconClickType type = ClickType;

        // When Count is below 1, the click type used here is narrowed: All becomes Buy_Sale and
        // OnlyUse becomes OnlyDetail, while ClickType itself is left unchanged. For example,
        // ClickType All with Count 0 passes the flags true, true, false, false.
        if (Count < 1)
        {
            if (ClickType == EItemIconClickType.All)
                type = EItemIconClickType.Buy_Sale;
            else if (ClickType == EItemIconClickType.OnlyUse)
                type = EItemIconClickType.OnlyDetail;
        }


        switch (type)
        {
            case EItemIconClickType.None:
                break;

            // Each window case opens the item detail window and, once it exists, passes ItemId and
            // four flags to SetBtnState. The cases differ only in those flags.
            case EItemIconClickType.OnlyDetail:
                MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ItemDetailWindow, o =>
                {
                    o.GetComponent<ItemDetailWindow>().SetInfo(ItemId);
                    o.GetComponent<ItemDetailWindow>().SetBtnState(false, false, false, false);
                });
                break;

            case EItemIconClickType.OnlyBuy:
                MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ItemDetailWindow, o =>
                {
                    o.GetComponent<ItemDetailWindow>().SetInfo(ItemId);
                    o.GetComponent<ItemDetailWindow>().SetBtnState(true, false, false, false);
                });
                break;

            case EItemIconClickType.OnlySale:
                MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ItemDetailWindow, o =>
                {
                    o.GetComponent<ItemDetailWindow>().SetInfo(ItemId);
                    o.GetComponent<ItemDetailWindow>().SetBtnState(false, true, false, false);
                });
                break;

            case EItemIconClickType.OnlyUse:
                MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ItemDetailWindow, o =>
                {
                    o.GetComponent<ItemDetailWindow>().SetInfo(ItemId);
                    o.GetComponent<ItemDetailWindow>().SetBtnState(false, false, true, false);
                });
                break;
            
            case EItemIconClickType.Buy_Sale:
                MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ItemDetailWindow, o =>
                {
                    o.GetComponent<ItemDetailWindow>().SetInfo(ItemId);
                    o.GetComponent<ItemDetailWindow>().SetBtnState(true, true, false, false);
                });
                break;

            case EItemIconClickType.All:
                MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ItemDetailWindow, o =>
                {
                    o.GetComponent<ItemDetailWindow>().SetInfo(ItemId);
                    o.GetComponent<ItemDetailWindow>().SetBtnState(true, true, true, true);
                });
                break;
            
            case EItemIconClickType.Set_TradeHallPanel:
                // Acts only when the trade panel exists and its Main/TradeHallPage child is active
                // in the hierarchy; otherwise the click does nothing.
                if (MgrSingleton<UIMgr>.Instance.GetUI(EUI.TradePlacePanel) != null && MgrSingleton<UIMgr>.Instance.GetUI(EUI.TradePlacePanel).transform.Find("Main/TradeHallPage").gameObject.activeInHierarchy)
                {
                    MgrSingleton<UIMgr>.Instance.GetUI<TradePlacePanel>(EUI.TradePlacePanel).SetPropsInfo(ItemId);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Togg状态发生变化
    /// </summary>
    /// <param name="isOn"></param>
    private void OnToggleChange(bool isOn)
    {
        // Once a toggle turns on, its group stops allowing every toggle to be off, so clicking the
        // selected icon again cannot deselect it.
        if (isOn)
        {
            Togg.group.allowSwitchOff = false;
        }
    }

    /// <summary>
    /// 清除信息
    /// </summary>
    private void ClearInfo()
    {
        // Switch-off is enabled first because a ToggleGroup that disallows it can force a toggle
        // back on when it is set off and no other toggle in the group is on.
        Togg.group.allowSwitchOff = true;
        Togg.isOn = false;
        // Undoes what a click of this type opens. The detail-window types close that window, and
        // the trade type resets the panel's selection to id 0 under the same visibility check as
        // OnPointerClick.
        switch (ClickType)
        {
            case EItemIconClickType.None:
                break;
            case EItemIconClickType.OnlyDetail:
            case EItemIconClickType.OnlyBuy:
            case EItemIconClickType.OnlySale:
            case EItemIconClickType.OnlyUse:
            case EItemIconClickType.Buy_Sale:
            case EItemIconClickType.All:
                MgrSingleton<UIMgr>.Instance.CloseUI(EUI.ItemDetailWindow);
                break;
            case EItemIconClickType.Set_TradeHallPanel:
                if (MgrSingleton<UIMgr>.Instance.GetUI(EUI.TradePlacePanel) != null && MgrSingleton<UIMgr>.Instance.GetUI(EUI.TradePlacePanel).transform.Find("Main/TradeHallPage").gameObject.activeInHierarchy)
                {
                    MgrSingleton<UIMgr>.Instance.GetUI<TradePlacePanel>(EUI.TradePlacePanel).SetPropsInfo(0);
                }
                break;
            default:
                break;
        }
    }

    #region Loop
    public override void SetData<DataType>(DataType data, params object[] args)
    {
        // The generic type picks the overload. For ItemConfig, args[0] is an optional count that
        // defaults to 0. With Set_TradeHallPanel, args[0] and args[1] are required instead and are
        // passed as buyCount and saleCount.
        if (typeof(DataType) == typeof(ItemConfig))
        {
            // The cast goes through object because a value of generic type DataType cannot be
            // converted to a concrete type directly.
            ItemConfig info = (object)data as ItemConfig;
            int count = args != null && args.Length > 0 ? (int)args[0] : 0;
            if (ClickType == EItemIconClickType.Set_TradeHallPanel)
            {
                SetInfo(info, (int)args[0], (int)args[1]);
                return;
            }
            SetInfo(info, count);
        }
        else if (typeof(DataType) == typeof(int))
        {
            // An int is treated as an item id, with an optional count in args[0].
            int itemId = (int)(object)data;
            int count = args != null && args.Length > 0 ? (int)args[0] : 0;
            SetInfo(itemId, count);
        }
        else if (typeof(DataType) == typeof(ItemDetail))
        {
            // ItemDetail carries its own count, so args is not read.
            ItemDetail info = (object)data as ItemDetail;
            SetInfo(info);
        }
        else
        {
            // Any other type is only logged, and the icon keeps its previous contents.
            Log.Error($"未支持的数据类型: {typeof(DataType)}", gameObject);
        }
    }
    #endregion
}
