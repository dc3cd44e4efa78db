/*
 * Drives a storage screen with three areas: paged warehouse storage split into item and consumable
 * pages, the equipped bag, and the equipped safe box, plus a multi-select mode for selling items.
 * Awake caches child controls by fixed hierarchy paths along with the item config table, and Start
 * fills every area from DataMgr's container dictionary. OnEnable and OnDisable subscribe and
 * unsubscribe all input and data callbacks as a pair. Container change events redraw only the bag
 * or safe area for those types and redraw the whole warehouse for any other type. Page, quality
 * and toggle handlers share IsMultiMode, CurrentStorage and CurrentPage, and each selection change
 * ends in RefreshMultiValue, while expansion, batch sale and quick transfer send gate server
 * requests without changing local data themselves.
 */
using Proto;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

public class PropsPanel : BaseUI
{
    // 仓库容器
    private ContainerHelper Warehouse;
    // 物品页面组
    private Transform PageItemGroup;
    // 物品页面列表
    private List<ToggleHelper> ItemPageList = new List<ToggleHelper>();
    // 物品页面添加按钮
    private ButtonHelper ItemPageAddBtn;
    // 消耗品页面组
    private Transform PageConsumableGroup;
    // 消耗品页面列表
    private List<ToggleHelper> ConsumablePageList = new List<ToggleHelper>();
    // 消耗品页面添加按钮
    private ButtonHelper ConsumablePageAddBtn;
    // 多选开关
    private Toggle MultiToggle;
    // 多选选中物品价值文本
    private TextMeshProUGUI MultiValue;
    // 品质按钮列表
    private List<ButtonHelper> MultiQualityBtnList = new List<ButtonHelper>();
    // 出售按钮
    private Button MultiSaleBtn;
    // 背包容器
    private ContainerHelper Bag;
    // 背包装备按钮
    private ButtonHelper BagEquipBtn;
    // 背包装备图标
    private Image BagEquipIcon;
    // 背包装备数量
    private TextMeshProUGUI BagEquipCount;
    // 背包装备锁
    private GameObject BagEquipLock;
    // 保险箱容器
    private ContainerHelper SafeBox;
    // 保险箱装备按钮
    private ButtonHelper SafeEquipBtn;
    // 保险箱装备图标
    private Image SafeEquipIcon;
    // 保险箱装备时间
    private TextMeshProUGUI SafeEquipTime;
    // 保险箱装备锁
    private GameObject SafeEquipLock;
    // 快速转移按钮
    private Button FastTransferBtn;
    // 关闭按钮
    private Button CloseBtn;
    //----------------------功能数据----------------------

    // 物品配置字典
    private Dictionary<int, ItemConfig> ItemConfDic = new Dictionary<int, ItemConfig>();
    // 当前背包
    private ContainerDetail CurrentBag;
    // 当前保险箱
    private ContainerDetail CurrentSafe;
    // 当前显示的仓库类型
    private EStorageType CurrentStorage = EStorageType.Item;
    // 当前显示的页面
    private int CurrentPage = 0;
    // 是否是多选打开
    private bool IsMultiMode = false;

    #region 初始化和绑定事件

    // 初始化UI控件并缓存
    private void Awake()
    {
        // 获取仓库容器
        Warehouse = transform.Find("Main/Warehouse/Container").GetComponent<ContainerHelper>();
        // The page toggles must be the group's first children, because the loops below take
        // children 0 to 5 for item pages and 0 to 1 for consumable pages by index; reordering
        // children changes which objects become page toggles.
        PageItemGroup = transform.Find("Main/Warehouse/PageGroup/Item");
        // 获取物品页面
        for (int i = 0; i < 6; i++)
        {
            ItemPageList.Add(PageItemGroup.GetChild(i).GetComponent<ToggleHelper>());
        }
        ItemPageAddBtn = transform.Find("Main/Warehouse/PageGroup/Item/AddBtn").GetComponent<ButtonHelper>();
        PageConsumableGroup = transform.Find("Main/Warehouse/PageGroup/Consumable");
        // 获取消耗品页面
        for (int i = 0; i < 2; i++)
        {
            ConsumablePageList.Add(PageConsumableGroup.GetChild(i).GetComponent<ToggleHelper>());
        }
        ConsumablePageAddBtn = transform.Find("Main/Warehouse/PageGroup/Consumable/AddBtn").GetComponent<ButtonHelper>();
        // 获取多选区域
        for (int i = 0; i < 6; i++)
        {
            // Quality button i later stands for item quality i + 1, and its first child is the
            // marker that shows whether that quality is selected.
            MultiQualityBtnList.Add(transform.Find("Main/Warehouse/MultiGroup/Quality").GetChild(i).GetComponent<ButtonHelper>());
        }
        MultiToggle = transform.Find("Main/Warehouse/MultiGroup/ModeToggle").GetComponent<Toggle>();
        MultiValue = transform.Find("Main/Warehouse/MultiGroup/Value").GetComponent<TextMeshProUGUI>();
        MultiSaleBtn = transform.Find("Main/Warehouse/MultiGroup/SaleBtn").GetComponent<Button>();
        // 获取背包容器
        Bag = transform.Find("Main/Bag/Container").GetComponent<ContainerHelper>();
        BagEquipBtn = transform.Find("Main/Bag/EquipBtn").GetComponent<ButtonHelper>();
        BagEquipIcon = transform.Find("Main/Bag/EquipBtn/Icon").GetComponent<Image>();
        BagEquipCount = transform.Find("Main/Bag/EquipBtn/Count").GetComponent<TextMeshProUGUI>();
        BagEquipLock = transform.Find("Main/Bag/EquipBtn/Lock").gameObject;
        // 获取保险箱容器
        SafeBox = transform.Find("Main/SafeBox/Container").GetComponent<ContainerHelper>();
        SafeEquipBtn = transform.Find("Main/SafeBox/EquipBtn").GetComponent<ButtonHelper>();
        SafeEquipIcon = transform.Find("Main/SafeBox/EquipBtn/Icon").GetComponent<Image>();
        SafeEquipTime = transform.Find("Main/SafeBox/EquipBtn/Time").GetComponent<TextMeshProUGUI>();
        SafeEquipLock = transform.Find("Main/SafeBox/EquipBtn/Lock").gameObject;
        // 获取快速转移按钮
        FastTransferBtn = transform.Find("Main/FastTransferBtn").GetComponent<Button>();
        // 获取关闭按钮
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
        // Replaces the empty initial dictionary with the config manager's item table; lookups
        // below still fall back to GetItemConfigByID for ids missing from it or when it is null.
        ItemConfDic = MgrSingleton<ConfigMgr>.Instance.GetAllItemConfig();
    }

    // 生成一些初始化内容和基础数据存储
    private void Start()
    {
        // Unity runs Awake, then OnEnable, then Start, so listeners are already bound here. This
        // indexes the sorted page list directly, so a page must exist at CurrentPage for the
        // current storage type.
        Warehouse.SetInfo(GetWarehouseList(CurrentStorage)[CurrentPage]);
        // 获取并设置道具Page
        var itemPageCount = GetWarehouseList(EStorageType.Item).Count;
        // Only as many toggles as there are pages are shown; for example, with 4 item pages
        // toggles 0 to 3 are active and 4 and 5 are hidden. Pages beyond the list's toggles have
        // no toggle to show them.
        for (int i = 0; i < ItemPageList.Count; i++)
        {
            ItemPageList[i].gameObject.SetActive(i < itemPageCount);
        }
        // The add button appears only while an expansion config exists for the next page index.
        ItemPageAddBtn.gameObject.SetActive(HasNextPageExpansion(EStorageType.Item));
        // 获取并设置消耗品Page
        var consumablePageCount = GetWarehouseList(EStorageType.Consumable).Count;
        for (int i = 0; i < ConsumablePageList.Count; i++)
        {
            ConsumablePageList[i].gameObject.SetActive(i < consumablePageCount);
        }
        ConsumablePageAddBtn.gameObject.SetActive(HasNextPageExpansion(EStorageType.Consumable));
        // Bound after SetInfo; the full refresh in OnContiainerChange binds it again after its own
        // SetInfo.
        Warehouse.SetMultiChangeAction(OnContainerItemSelect);
        // 初始化背包
        var bagData = FindContainerByType(EContainerType.Bag);
        Bag.SetInfo(bagData);
        // With no equipped bag the slot is blanked and the click callback gets no argument, which
        // the click handler treats as a request to open the selection window directly.
        if (bagData == null)
        {
            BagEquipIcon.sprite = null;
            BagEquipIcon.color = Color.clear;
            BagEquipCount.text = "";
            BagEquipLock.SetActive(false);
            BagEquipBtn.SetNormalClickCallback(OnBagEquipBtnNormalClick);
        }
        else
        {
            // The icon is loaded asynchronously by the bag's ConfigId; the count text and lock
            // state are set only when a sprite arrives, so a missing sprite leaves those widgets
            // as they were.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Bag/bag_icon_{0}.png", bagData.ConfigId), (sprite) =>
            {
                if (sprite != null)
                {
                    BagEquipIcon.sprite = sprite;
                    BagEquipIcon.color = Color.white;
                    // A Count of -1 shows a fixed text instead of a number.
                    BagEquipCount.text = bagData.Count != -1 ? bagData.Count.ToString() : "无限";
                    BagEquipLock.SetActive(false);
                }
            });
            // Passing the Guid lets the click handler check whether this bag still holds items
            // before allowing a change.
            BagEquipBtn.SetNormalClickCallback(OnBagEquipBtnNormalClick, bagData.Guid);
        }
        // The gray callback is set in both branches, so it is present whether or not a bag is
        // equipped.
        BagEquipBtn.SetGrayClickCallback(OnBagEquipBtnGrayClick);
        // 初始化保险箱
        var safeData = FindContainerByType(EContainerType.Safe);
        SafeBox.SetInfo(safeData);
        if (safeData == null)
        {
            SafeEquipIcon.sprite = null;
            SafeEquipIcon.color = Color.clear;
            SafeEquipTime.text = "";
            SafeEquipLock.SetActive(false);
            SafeEquipBtn.SetNormalClickCallback(OnSafeEquipBtnNormalClick);
        }
        else
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Bag/bag_icon_{0}.png", safeData.ConfigId), (sprite) =>
            {
                if (sprite != null)
                {
                    SafeEquipIcon.sprite = sprite;
                    SafeEquipIcon.color = Color.white;
                    // The expiry label is computed once, when the icon finishes loading: a
                    // positive number of seconds from gate server time to ExpireTime picks the
                    // valid text, and zero or less picks the expired text.
                    SafeEquipTime.text = TimeUtility.GetTimeDistance(MgrSingleton<NetMgr>.Instance.GetGateServerTime(), safeData.ExpireTime, ETimeUnit.Second) > 0 ? "有效" : "已过期";
                    SafeEquipLock.SetActive(false);
                }
            });
            SafeEquipBtn.SetNormalClickCallback(OnSafeEquipBtnNormalClick, safeData.Guid);
        }
        SafeEquipBtn.SetGrayClickCallback(OnSafeEquipBtnGrayClick);
    }

    /// <summary>
    /// Subscriptions follow the object's enabled state, so a disabled panel receives no data, input
    /// or hotkey callbacks from these sources.
    /// </summary>
    private void OnEnable()
    {
        AddListener();
    }

    private void OnDisable()
    {
        RemoveListener();
    }

    // 监听事件
    private void AddListener()
    {
        MgrSingleton<DataMgr>.Instance.AddContainerAction(OnContiainerChange);
        for (int i = 0; i < ItemPageList.Count; i++)
        {
            var index = i;
            // Each toggle carries its storage type and page index, which OnWarehousePageChange
            // reads back as paras[0] and paras[1].
            ItemPageList[i].Init(OnWarehousePageChange, EStorageType.Item, index);
        }
        for (int i = 0; i < ConsumablePageList.Count; i++)
        {
            var index = i;
            ConsumablePageList[i].Init(OnWarehousePageChange, EStorageType.Consumable, index);
        }
        ItemPageAddBtn.SetNormalClickCallback(OnItemPageAddBtnClick);
        ConsumablePageAddBtn.SetNormalClickCallback(OnConsumablePageAddBtnClick);
        for (int i = 0; i < MultiQualityBtnList.Count; i++)
        {
            var index = i;
            // The button index becomes paras[0] in OnMultiQualityBtnClick.
            MultiQualityBtnList[i].SetNormalClickCallback(OnMultiQualityBtnClick, index);
        }
        MultiToggle.onValueChanged.AddListener(OnMultiToggleChange);
        MultiSaleBtn.onClick.AddListener(OnMultiSaleBtnClick);
        FastTransferBtn.onClick.AddListener(OnFastTransferBtnClick);
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    // 移除事件
    private void RemoveListener()
    {
        MgrSingleton<DataMgr>.Instance.RemoveContainerAction(OnContiainerChange);
        for (int i = 0; i < ItemPageList.Count; i++)
        {
            ItemPageList[i].Init(null);
        }
        for (int i = 0; i < ConsumablePageList.Count; i++)
        {
            ConsumablePageList[i].Init(null);
        }
        ItemPageAddBtn.ClearClickCallback();
        ConsumablePageAddBtn.ClearClickCallback();
        for (int i = 0; i < MultiQualityBtnList.Count; i++)
        {
            MultiQualityBtnList[i].ClearClickCallback();
        }
        MultiToggle.onValueChanged.RemoveListener(OnMultiToggleChange);
        MultiSaleBtn.onClick.RemoveListener(OnMultiSaleBtnClick);
        FastTransferBtn.onClick.RemoveListener(OnFastTransferBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }
    #endregion

    #region 数据驱动UI逻辑

    /// <summary>
    /// 容器更新
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="data"></param>
    private void OnContiainerChange(string guid, ContainerDetail data)
    {
        if (data == null)
            return;
        // The updated container's config decides what is redrawn: Bag and Safe types redraw only
        // their slot, and every other type triggers the full warehouse refresh below.
        var conf = MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(data.ConfigId);
        // 如果是保险箱或者背包装备更新,则直接刷新
        if (conf.Type == (int)EContainerType.Bag)
        {
            // An update to an unequipped bag shows whichever bag is equipped now, or none.
            if (data.IsEquipped != 1)
                data = FindContainerByType(EContainerType.Bag);
            // The bag area is rebuilt exactly as in Start, including rebinding the click callback
            // with the new Guid or with none.
            Bag.SetInfo(data);
            if (data == null)
            {
                BagEquipIcon.sprite = null;
                BagEquipIcon.color = Color.clear;
                BagEquipCount.text = "";
                BagEquipLock.SetActive(false);
                BagEquipBtn.SetNormalClickCallback(OnBagEquipBtnNormalClick);
            }
            else
            {
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Bag/bag_icon_{0}.png", data.ConfigId), (sprite) =>
                {
                    if (sprite != null)
                    {
                        BagEquipIcon.sprite = sprite;
                        BagEquipIcon.color = Color.white;
                        BagEquipCount.text = data.Count != -1 ? data.Count.ToString() : "无限";
                        BagEquipLock.SetActive(false);
                    }
                });
                BagEquipBtn.SetNormalClickCallback(OnBagEquipBtnNormalClick, data.Guid);
            }
            BagEquipBtn.SetGrayClickCallback(OnBagEquipBtnGrayClick);
        }
        else if (conf.Type == (int)EContainerType.Safe)
        {
            // An update to an unequipped safe box shows whichever one is equipped now, or none.
            if (data.IsEquipped != 1)
                data = FindContainerByType(EContainerType.Safe);
            // Same rebuild as the bag branch, with the expiry label in place of the count.
            SafeBox.SetInfo(data);
            if (data == null)
            {
                SafeEquipIcon.sprite = null;
                SafeEquipIcon.color = Color.clear;
                SafeEquipTime.text = "";
                SafeEquipLock.SetActive(false);
                SafeEquipBtn.SetNormalClickCallback(OnSafeEquipBtnNormalClick);
            }
            else
            {
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Bag/bag_icon_{0}.png", data.ConfigId), (sprite) =>
                {
                    if (sprite != null)
                    {
                        SafeEquipIcon.sprite = sprite;
                        SafeEquipIcon.color = Color.white;
                        SafeEquipTime.text = TimeUtility.GetTimeDistance(MgrSingleton<NetMgr>.Instance.GetGateServerTime(), data.ExpireTime, ETimeUnit.Second) > 0 ? "有效" : "已过期";
                        SafeEquipLock.SetActive(false);
                    }
                });
                SafeEquipBtn.SetNormalClickCallback(OnSafeEquipBtnNormalClick, data.Guid);
            }
            SafeEquipBtn.SetGrayClickCallback(OnSafeEquipBtnGrayClick);
        }
        else // 如果是其他,则所有数据刷新
        {
            // 所有数据刷新，多选状态一定重置
            ResetMultiState();
            // 默认初始化仓库
            Warehouse.SetInfo(GetWarehouseList(CurrentStorage)[CurrentPage]);
            // 获取并设置道具Page
            var itemPageCount = GetWarehouseList(EStorageType.Item).Count;
            // The full refresh first resets multi-select and then reloads the current page and
            // page toggles as Start does, so any selection made before the update is dropped.
            for (int i = 0; i < ItemPageList.Count; i++)
            {
                ItemPageList[i].gameObject.SetActive(i < itemPageCount);
            }
            ItemPageAddBtn.gameObject.SetActive(HasNextPageExpansion(EStorageType.Item));
            // 获取并设置消耗品Page
            var consumablePageCount = GetWarehouseList(EStorageType.Consumable).Count;
            for (int i = 0; i < ConsumablePageList.Count; i++)
            {
                ConsumablePageList[i].gameObject.SetActive(i < consumablePageCount);
            }
            ConsumablePageAddBtn.gameObject.SetActive(HasNextPageExpansion(EStorageType.Consumable));
            // 每次仓库刷新,则需要重新绑定多选回调
            Warehouse.SetMultiChangeAction(OnContainerItemSelect);
        }
    }

    // 仓库物品多选状态变化时回调
    private void OnContainerItemSelect(bool isSelect, ItemDetail item)
    {
        // The flag and item are not used; the total is recomputed from all warehouse items.
        RefreshMultiValue();
    }

    /// <summary>
    /// 刷新多选物品总和价值
    /// </summary>
    private void RefreshMultiValue()
    {
        // 计算总价值时，应考虑到不同货币类型
        Dictionary<int, int> resultDic = new Dictionary<int, int>();
        // Totals are kept per currency type. For example, a selected stack of 3 with
        // RecyclingValue 10 in currency 1 and a single item worth 5 in currency 2 give 30 and 5.
        var currentItems = Warehouse.GetItems();
        for (int i = 0; i < currentItems.Count; i++)
        {
            var item = currentItems[i];
            if (item == null || !item.GetIsSelect())
                continue;
            var data = item.GetInfo();
            if (data == null)
                continue;
            var conf = ItemConfDic != null && ItemConfDic.ContainsKey(data.ItemId) ? ItemConfDic[data.ItemId] : MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(data.ItemId);
            if (conf == null)
                continue;
            var value = conf.RecyclingValue * data.Count;
            if (resultDic.ContainsKey(conf.CurrencyType))
            {
                resultDic[conf.CurrencyType] += value;
            }
            else
            {
                resultDic.Add(conf.CurrencyType, value);
            }
        }
        var finalValue = "";
        var keyList = new List<int>(resultDic.Keys);
        keyList.Sort();
        for (int i = 0; i < keyList.Count; i++)
        {
            // Keys are sorted so the order is stable; the example above prints
            // "30<sprite=1>5<sprite=2>", a TextMeshPro sprite tag that uses the currency type as
            // the sprite index.
            finalValue += string.Format("{0}<sprite={1}>", resultDic[keyList[i]], keyList[i]);
        }
        // Outside multi mode the text is cleared even if items still report as selected.
        MultiValue.text = IsMultiMode ? "当前选中物品价值: " + finalValue : "";
    }

    #endregion

    #region UI事件相关

    // 仓库页面修改时回调
    private void OnWarehousePageChange(bool isOn, object[] paras)
    {
        // Events with isOn false are ignored, so only the page being switched to changes state.
        if (isOn)
        {
            CurrentStorage = (EStorageType)paras[0];
            CurrentPage = (int)paras[1];
            // 页面切换时，多选状态必须重置
            ResetMultiState();
            // Multi-select is reset before the new page is loaded, so the clear applies to the old
            // page's items.
            Warehouse.SetInfo(GetWarehouseList(CurrentStorage)[CurrentPage]);
        }
    }

    // 重置多选状态
    private void ResetMultiState()
    {
        // Setting MultiToggle.isOn to false fires OnMultiToggleChange when the toggle was on and
        // the panel is enabled; the explicit clears below also cover the case where it was already
        // off.
        IsMultiMode = false;
        if (MultiToggle != null)
        {
            MultiToggle.isOn = false;
        }
        // 取消所有品质按钮的选中状态（通过关闭SelectTag实现）
        for (int i = 0; i < MultiQualityBtnList.Count; i++)
        {
            if (MultiQualityBtnList[i] != null)
            {
                // Hiding child 0 of a quality button is how that quality is deselected.
                MultiQualityBtnList[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        // 取消所有物品的多选选中状态
        var items = Warehouse.GetItems();
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                items[i].SetMultiSelectState(false, false);
            }
        }
        // 重置选中物品价值显示
        RefreshMultiValue();
    }

    // 道具页面添加按钮点击回调
    private void OnItemPageAddBtnClick(object[] paras)
    {
        // The expansion id is 1000 plus the current item page count, so with 3 item pages the next
        // page's config id is 1003.
        var id = 1000 + GetWarehouseList(EStorageType.Item).Count;
        var conf = MgrSingleton<ConfigMgr>.Instance.GetContainerExpansionConfig(id);
        // Consume[0] goes into a sprite tag and Consume[1] is shown as the amount; the request is
        // sent only from the confirm action of the two-button popup.
        MgrSingleton<UIMgr>.Instance.PopMessage(string.Format("需要花费 <sprite={0}>{1} 解锁物品仓库页", conf.Consume[0], conf.Consume[1]), PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
        {
            var data = new C2L_WarehouseExpand();
            data.ExpansionId = conf.Id;
            MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_WarehouseExpand, data);
        }, "", null, "", "提示");
    }

    // 消耗品页面添加按钮回调
    private void OnConsumablePageAddBtnClick(object[] paras)
    {
        // Same scheme with base 2000: 2 consumable pages give id 2002.
        var id = 2000 + GetWarehouseList(EStorageType.Consumable).Count;
        var conf = MgrSingleton<ConfigMgr>.Instance.GetContainerExpansionConfig(id);
        MgrSingleton<UIMgr>.Instance.PopMessage(string.Format("需要花费 <sprite={0}>{1} 解锁消耗品仓库页", conf.Consume[0], conf.Consume[1]), PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
        {
            var data = new C2L_WarehouseExpand();
            data.ExpansionId = conf.Id;
            MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_WarehouseExpand, data);
        }, "", null, "", "提示");
    }

    // 背包容器装备的按钮
    private void OnBagEquipBtnNormalClick(object[] paras)
    {
        // paras is non-empty only when Start or OnContiainerChange bound an equipped bag's Guid.
        if (paras.Length > 0)
        {
            var id = paras[0].ToString();
            // A bag that still holds items cannot be swapped; the id is looked up directly in
            // DataMgr's dictionary.
            if (MgrSingleton<DataMgr>.Instance.ContainerDic[id].Items.Count > 0)
            {
                MgrSingleton<UIMgr>.Instance.PopLine("背包未清空,无法更换背包,请清空后再更换");
                return;
            }
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.BagSelectWindow);
        }
        else
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.BagSelectWindow);
        }
    }

    // 背包容器装备的按钮
    private void OnBagEquipBtnGrayClick(object[] paras)
    {
        // Bound as the gray-state click and shows an OK-only popup.
        MgrSingleton<UIMgr>.Instance.PopMessage("背包未解锁", PopWindow.EWindowSize.Small, PopWindow.EBtnType.OK);
    }

    // 保险箱容器装备的按钮
    private void OnSafeEquipBtnNormalClick(object[] paras)
    {
        // Same rule as the bag slot: an equipped safe box that still holds items blocks the
        // selection window.
        if (paras.Length > 0)
        {
            var id = paras[0].ToString();
            if (MgrSingleton<DataMgr>.Instance.ContainerDic[id].Items.Count > 0)
            {
                MgrSingleton<UIMgr>.Instance.PopLine("保险箱未清空,无法更换保险箱,请清空后再更换");
                return;
            }
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.SafeBoxSelectWindow);
        }
        else
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.SafeBoxSelectWindow);
        }
    }

    // 保险箱容器装备的按钮
    private void OnSafeEquipBtnGrayClick(object[] paras)
    {
        MgrSingleton<UIMgr>.Instance.PopMessage("保险箱未解锁", PopWindow.EWindowSize.Small, PopWindow.EBtnType.OK);
    }

    // 品质按钮
    private void OnMultiQualityBtnClick(object[] paras)
    {
        // The marker is flipped first, and its new state becomes isSelect for the items below.
        var quality = (int)paras[0];
        // 切换按钮的Toggle
        if (MultiQualityBtnList[quality].transform.GetChild(0).gameObject.activeInHierarchy)
        {
            MultiQualityBtnList[quality].transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            MultiQualityBtnList[quality].transform.GetChild(0).gameObject.SetActive(true);
        }
        // 获取选中的品质
        var select = quality + 1;
        // isSelect is read after the flip, so it is true when this quality has just been turned on
        // and false when it has been turned off.
        var isSelect = MultiQualityBtnList[quality].transform.GetChild(0).gameObject.activeInHierarchy;
        // 判断是否全部为未选中状态
        bool existOpen = false;
        for (int i = 0; i < MultiQualityBtnList.Count; i++)
        {
            if (MultiQualityBtnList[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                existOpen = true;
                break;
            }
        }
        // Multi mode follows whether any quality marker is shown. Turning the toggle on here fires
        // OnMultiToggleChange before the loop below, which puts every item in multi mode
        // unselected, and the loop then selects only this quality; when the toggle is already on
        // no event fires and other qualities' selections are kept.
        MultiToggle.isOn = existOpen;
        var items = Warehouse.GetItems();
        // With every quality off, all items leave multi-select; if the toggle was on, setting isOn
        // false above has already cleared them through OnMultiToggleChange.
        if (!existOpen)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null)
                {
                    items[i].SetMultiSelectState(false, false);
                }
            }
            RefreshMultiValue();
            return;
        }
        // 多选模式下，按品质刷新多选状态
        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            if (item == null)
                continue;
            var data = item.GetInfo();
            if (data == null)
                continue;
            var conf = ItemConfDic != null && ItemConfDic.ContainsKey(data.ItemId) ? ItemConfDic[data.ItemId] : MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(data.ItemId);
            // Only items whose quality equals the button index plus one change, so turning one
            // quality off leaves other qualities' selections in place.
            if (conf != null && conf.Quality == select)
            {
                item.SetMultiSelectState(MultiToggle.isOn, isSelect);
            }
        }
        RefreshMultiValue();
    }

    // 多选开关切换
    private void OnMultiToggleChange(bool isOn)
    {
        // IsMultiMode is set before RefreshMultiValue so the value text matches the new mode.
        IsMultiMode = isOn;
        // 刷新所有物品的多选状态
        var items = Warehouse.GetItems();
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                // Every item gets multi mode on or off and starts unselected, so switching the
                // toggle discards previous picks.
                items[i].SetMultiSelectState(isOn, false);
            }
        }
        // Quality markers are cleared only when turning off; turning on leaves them for
        // OnMultiQualityBtnClick to select by quality.
        if (IsMultiMode == false)
        {
            // 取消所有按钮的选中状态
            for (int i = 0; i < MultiQualityBtnList.Count; i++)
            {
                MultiQualityBtnList[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        RefreshMultiValue();
    }

    // 多选出售按钮
    private void OnMultiSaleBtnClick()
    {
        // The value text is refreshed before the popup, and the guids are gathered from items
        // whose GetIsSelect is true.
        RefreshMultiValue();
        // 收集多选选中的guid
        var selectedGuids = new List<string>();
        var currentItems = Warehouse.GetItems();
        for (int i = 0; i < currentItems.Count; i++)
        {
            var item = currentItems[i];
            if (item == null || !item.GetIsSelect())
                continue;
            var data = item.GetInfo();
            if (data == null)
                continue;
            selectedGuids.Add(data.Guid);
        }
        // With nothing selected only an OK popup appears and no request is built.
        if (selectedGuids.Count == 0)
        {
            MgrSingleton<UIMgr>.Instance.PopMessage("请先选择要出售的物品", PopWindow.EWindowSize.Small, PopWindow.EBtnType.OK);
            return;
        }
        MgrSingleton<UIMgr>.Instance.PopMessage(
            $"确定出售选中的 {selectedGuids.Count} 件物品?",
            PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
            {
                var req = new C2L_BatchSaleToSystem();
                // The confirm action captures the list collected at click time, so changing the
                // selection while the popup is open does not change what is sent.
                req.ItemGuids = selectedGuids;
                MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_BatchSaleToSystem, req);
            }, "", null, "", "提示");
    }

    // 快速转移按钮
    private void OnFastTransferBtnClick()
    {
        // The request carries no fields; which items move is not decided by this panel.
        var data = new C2L_ContainerQuickTransfer();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_ContainerQuickTransfer, data);
    }

    #endregion

    #region 基础数据处理

    // 查找仓库容器数据
    private ContainerDetail FindContainerByType(EContainerType type, int page = 0)
    {
        // Warehouse and Temp containers are matched by page index, and Safe and Bag containers by
        // being equipped; any other type returns null. Containers without a config never match,
        // and with several matches FirstOrDefault returns the first in the dictionary's
        // enumeration order.
        switch (type)
        {
            case EContainerType.Warehouse:
            case EContainerType.Temp:
                return MgrSingleton<DataMgr>.Instance.ContainerDic.Values.FirstOrDefault(x =>
                {
                    var conf = MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId);
                    return conf != null && conf.Type == (int)type && x.PageIndex == page;
                });
            case EContainerType.Safe:
            case EContainerType.Bag:
                return MgrSingleton<DataMgr>.Instance.ContainerDic.Values.FirstOrDefault(x =>
                {
                    var conf = MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId);
                    return conf != null && conf.Type == (int)type && x.IsEquipped == 1;
                });
            default:
                return null;
        }
    }

    // 获取指定类型的仓库容器列表(已排序)
    private List<ContainerDetail> GetWarehouseList(EStorageType type)
    {
        // Sorting by PageIndex makes list position match the page toggle index, so CurrentPage and
        // toggle index i refer to the same container. Containers whose config is missing are left
        // out.
        return MgrSingleton<DataMgr>.Instance.ContainerDic.Values.Where(x =>
        {
            var conf = MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId);
            return conf != null && conf.Type == (int)EContainerType.Warehouse && conf.StorageType == (int)type;
        }).OrderBy(x => x.PageIndex).ToList();
    }

    // 判断是否存在下一页的扩容配置
    private bool HasNextPageExpansion(EStorageType type)
    {
        // The id is the storage type's integer value times 1000, plus the current page count. For
        // example, a type value of 2 with 3 pages gives 2003.
        var id = ((int)type * 1000) + GetWarehouseList(type).Count;
        // A null config means no further page can be bought, which hides the add button.
        var conf = MgrSingleton<ConfigMgr>.Instance.GetContainerExpansionConfig(id);
        return conf != null;
    }

    #endregion
}
