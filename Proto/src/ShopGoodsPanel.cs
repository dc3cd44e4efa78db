/*
 * Runs a shop panel with two lists of goods, permanent and limited-time, plus a detail pane for
 * the selected row. Enabling the panel asks the gate server for the goods list. The reply rebuilds
 * both lists from row templates, binds each row's click to the selection handlers and starts a
 * coroutine that counts down the limited rows. Selecting a row fills the detail pane, whose buy
 * button sends a one-unit purchase; a successful purchase reply patches the matching row in place,
 * while an error or an expired offer triggers a new list request. IsGetItemList blocks clicks
 * while a list request is pending, and the Select* fields hold the current selection shared by the
 * callbacks and the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopGoodsPanel : BaseUI
{
    // 组件
    private Transform AlwaysContent;
    /// <summary>
    /// Row template for the permanent list: the first child of its content container, cloned once
    /// per permanent entry.
    /// </summary>
    private GameObject AlwaysObj;
    private Transform LimitContent;
    /// <summary>
    /// Row template for the limited list, cloned once per discount entry.
    /// </summary>
    private GameObject LimitObj;
    private Transform Detail;
    private TextMeshProUGUI Name;
    private TextMeshProUGUI Desc;
    private Transform Content;
    /// <summary>
    /// Template cloned once per reward item shown in the detail pane.
    /// </summary>
    private GameObject ContentObj;
    private TextMeshProUGUI Time;
    private ButtonHelper BuyBtn;
    private TextMeshProUGUI Price;
    private Button CloseBtn;

    // 变量
    private L2C_ShopItemList Info;
    /// <summary>
    /// Spawned permanent rows, kept in the same order as Info.Items, so an index found in
    /// Info.Items addresses its row here.
    /// </summary>
    private List<GameObject> AlwaysItems = new List<GameObject>();
    /// <summary>
    /// Spawned limited rows, kept in the same order as Info.DiscountItems.
    /// </summary>
    private List<GameObject> LimitItems = new List<GameObject>();
    private List<GameObject> ContentItems = new List<GameObject>();
    /// <summary>
    /// Row that currently carries the Select highlight, or null when nothing is selected.
    /// </summary>
    private GameObject SelectItem;
    private ShopItemInfo SelectInfo;
    /// <summary>
    /// True when the selection is a limited row; LimitTimeRun then keeps the detail pane's
    /// remaining-time label ticking.
    /// </summary>
    private bool SelectIsLimit;
    /// <summary>
    /// Handle of the running LimitTimeRun, or null when none runs; it is stopped before each
    /// rebuild so an old countdown does not keep touching destroyed rows.
    /// </summary>
    private Coroutine LimitTimeLive;
    /// <summary>
    /// True from sending a list request until its reply has been applied; the click handlers return
    /// early while it is set, so no click acts on rows that are about to be destroyed.
    /// </summary>
    private bool IsGetItemList;

    private void Awake()
    {
        // 获取组件
        AlwaysContent = transform.Find("Main/Frame/Always/Scroll/View/Content");
        // The first child of each content container serves as the template, so these lookups
        // depend on this exact hierarchy and fail if a path is missing.
        AlwaysObj = AlwaysContent.GetChild(0).gameObject;
        LimitContent = transform.Find("Main/Frame/Limit/Scroll/View/Content");
        LimitObj = LimitContent.GetChild(0).gameObject;
        Detail = transform.Find("Main/Detail");
        Name = Detail.Find("Name").GetComponent<TextMeshProUGUI>();
        Desc = Detail.Find("Desc").GetComponent<TextMeshProUGUI>();
        Content = Detail.Find("Scroll/View/Content");
        ContentObj = Content.GetChild(0).gameObject;
        Time = Detail.Find("Time").GetComponent<TextMeshProUGUI>();
        BuyBtn = Detail.Find("BuyBtn").GetComponent<ButtonHelper>();
        Price = Detail.Find("Price").GetComponent<TextMeshProUGUI>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    /// <summary>
    /// Each enable starts from a hidden detail pane and a fresh list request; the reply arrives
    /// through OnShopItemListCallback.
    /// </summary>
    private void OnEnable()
    {
        // 绑定事件
        MgrSingleton<NetMgr>.Instance.L2C_ShopItemList_Callback += OnShopItemListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_ShopBuyItem_Callback += OnShopBuyItemCallback;
        CloseBtn.onClick.AddListener(Close);

        // 注册快捷键
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);

        // 刷新界面
        Detail.gameObject.SetActive(false);
        SelectItem = null;
        C2L_ShopItemList C2L = new C2L_ShopItemList();
        MgrSingleton<NetMgr>.Instance.GateSend(Proto.OuterMessage.C2L_ShopItemList, C2L);
        // Blocks row and buy clicks until the requested list has been rebuilt.
        IsGetItemList = true;
    }

    /// <summary>
    /// Undoes the bindings made in OnEnable and stops the countdown coroutine.
    /// </summary>
    private void OnDestroy()
    {
        // 解绑事件
        MgrSingleton<NetMgr>.Instance.L2C_ShopItemList_Callback -= OnShopItemListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_ShopBuyItem_Callback -= OnShopBuyItemCallback;
        CloseBtn.onClick.RemoveListener(Close);

        // 注销快捷键
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);

        // 结束协程
        if (LimitTimeLive != null)
        {
            StopCoroutine(LimitTimeLive);
            LimitTimeLive = null;
        }
    }
    
    //============================================================================================================
    // 消息回调
    //============================================================================================================

    private void OnShopItemListCallback(L2C_ShopItemList info)
    {
        // The reply is kept so a later purchase result can find rows by ShopId;
        // OnShopBuyItemCallback patches these list entries in place.
        Info = info;

        // 结束协程
        if (LimitTimeLive != null)
        {
            // The old countdown holds references to the rows destroyed below, so it is stopped
            // first and restarted at the end with the new rows.
            StopCoroutine(LimitTimeLive);
            LimitTimeLive = null;
        }

        // 清理界面
        for (int i = 0; i < AlwaysItems.Count; i++) {
            // Unity defers Destroy to the end of the frame, so the row lists are cleared right
            // after to drop the old rows from every index lookup.
            Destroy(AlwaysItems[i]);
        }
        AlwaysItems.Clear();
        for (int i = 0; i < LimitItems.Count; i++) {
            Destroy(LimitItems[i]);
        }
        LimitItems.Clear();
        // Any selection pointed at a row that was just destroyed, so the pane is hidden and the
        // selection is reset.
        Detail.gameObject.SetActive(false);
        SelectItem = null;
        SelectInfo = null;
        SelectIsLimit = false;


        // 生成界面-常驻
        for (int i = 0; i < info.Items.Count; i++) {
            // A per-iteration copy of i. The async sprite callbacks capture it; capturing the loop
            // variable itself would give every callback the final value of i.
            int index = i;
            GameObject item = Instantiate(AlwaysObj, AlwaysContent);
            AlwaysItems.Add(item);
            AlwaysItems[index].SetActive(true);
            // Display data (name, quality, currency, rewards) comes from the mall config keyed by
            // ShopId, while prices and counts come from the server entry.
            MallConfig mall = MgrSingleton<ConfigMgr>.Instance.GetMallConfig(info.Items[index].ShopId);

            // A sold-out row (a positive LimitCount reached by BoughtCount) uses the "zhihui" frame
            // instead of its quality frame. The object cast lets the conditional mix a string with the
            // quality value.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Shop/shop_quality_{0}.png", info.Items[index].LimitCount > 0 && info.Items[index].BoughtCount == info.Items[index].LimitCount ? "zhihui" : (object)mall.Quality), delegate (Sprite sp) {
                // The load can finish after this loop has moved on; a missing sprite leaves the
                // template's image unchanged.
                if (sp != null)
                {
                    AlwaysItems[index].GetComponent<Image>().sprite = sp;
                }
            });

            AlwaysItems[index].transform.Find("Name").GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(mall.ProductName);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Shop/shop_icon_{0}.png", info.Items[index].ShopId), delegate (Sprite sp) {
                if (sp != null)
                {
                    // The icon is tinted white only once its sprite has arrived.
                    AlwaysItems[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    AlwaysItems[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                }
            });
            // The stock counter is shown only for limited-stock goods. For example, LimitCount 5
            // and BoughtCount 2 gives "3/5", with "/5" in the dimmer colour.
            AlwaysItems[index].transform.Find("Count").gameObject.SetActive(info.Items[index].LimitCount > 0);
            AlwaysItems[index].transform.Find("Count/Text").GetComponent<TextMeshProUGUI>().text = string.Format("{0}<color=#A8ABBE>/{1}</color>", info.Items[index].LimitCount - info.Items[index].BoughtCount, info.Items[index].LimitCount);
            // Sold out means LimitCount > 0 and BoughtCount equal to it, for example 5 of 5; the
            // price is then replaced by a greyed sold-out label. A row with LimitCount 0 is never
            // sold out.
            if (info.Items[index].LimitCount > 0 && info.Items[index].BoughtCount == info.Items[index].LimitCount)
            {
                AlwaysItems[index].transform.Find("Price").GetComponent<TextMeshProUGUI>().text = "<color=#CDCDCD>售罄</color>";
            }
            else
            {
                AlwaysItems[index].transform.Find("Price").GetComponent<TextMeshProUGUI>().text = GetPriceText(mall.CurrencyType, info.Items[index].OriginalPrice, info.Items[index].CurrentPrice);
            }
            // The handler receives these arguments as paras[0] (row), paras[1] (server entry) and
            // paras[2] (config). The gray callback goes to the same handler, so a greyed, sold-out
            // row can still be selected.
            AlwaysItems[index].GetComponent<ButtonHelper>().SetNormalClickCallback(OnAlwaysItemClick, item, info.Items[index], mall);
            AlwaysItems[index].GetComponent<ButtonHelper>().SetGrayClickCallback(OnAlwaysItemClick, item, info.Items[index], mall);
            AlwaysItems[index].GetComponent<ButtonHelper>().SetState(info.Items[index].LimitCount > 0 && info.Items[index].BoughtCount == info.Items[index].LimitCount ? ButtonHelper.EButtonState.Gray : ButtonHelper.EButtonState.Normal);
        }

        // 生成界面-限时
        List<GameObject> items = new List<GameObject>();
        List<ShopItemInfo> infos = new List<ShopItemInfo>();
        for (int i = 0; i < info.DiscountItems.Count; i++) {
            int index = i;
            GameObject item = Instantiate(LimitObj, LimitContent);
            LimitItems.Add(item);
            LimitItems[index].SetActive(true);
            MallConfig mall = MgrSingleton<ConfigMgr>.Instance.GetMallConfig(info.DiscountItems[index].ShopId);

            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Shop/shop_quality_{0}.png", info.DiscountItems[index].LimitCount > 0 && info.DiscountItems[index].BoughtCount == info.DiscountItems[index].LimitCount ? "zhihui" : (object)mall.Quality), delegate (Sprite sp)
            {
                if (sp != null)
                {
                    LimitItems[index].GetComponent<Image>().sprite = sp;
                }
            });
            LimitItems[index].transform.Find("Name").GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(mall.ProductName);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Shop/shop_icon_{0}.png", info.DiscountItems[index].ShopId), delegate (Sprite sp)
            {
                if (sp != null)
                {
                    LimitItems[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    LimitItems[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                }
            });
            LimitItems[index].transform.Find("Count").gameObject.SetActive(info.DiscountItems[index].LimitCount > 0);
            LimitItems[index].transform.Find("Count/Text").GetComponent<TextMeshProUGUI>().text = string.Format("{0}<color=#A8ABBE>/{1}</color>", info.DiscountItems[index].LimitCount - info.DiscountItems[index].BoughtCount, info.DiscountItems[index].LimitCount);
            // Rows without an end time (EndTime <= 0) hide their timer, and the countdown skips
            // them as well.
            LimitItems[index].transform.Find("Time").gameObject.SetActive(info.DiscountItems[index].EndTime > 0);
            // Initial remaining time, measured in seconds from gate server time to EndTime and
            // scaled by 1000 for GetTimeText; LimitTimeRun refreshes it every 0.2 s.
            LimitItems[index].transform.Find("Time").GetComponent<TextMeshProUGUI>().text = TimeUtility.GetTimeText(TimeUtility.GetTimeDistance(MgrSingleton<NetMgr>.Instance.GetGateServerTime(), info.DiscountItems[index].EndTime, ETimeUnit.Second) * 1000, ETimeUnit.Full);
            if (info.DiscountItems[index].LimitCount > 0 && info.DiscountItems[index].BoughtCount == info.DiscountItems[index].LimitCount)
            {
                LimitItems[index].transform.Find("Price").GetComponent<TextMeshProUGUI>().text = "<color=#CDCDCD>售罄</color>";
            }
            else
            {
                LimitItems[index].transform.Find("Price").GetComponent<TextMeshProUGUI>().text = GetPriceText(mall.CurrencyType, info.DiscountItems[index].OriginalPrice, info.DiscountItems[index].CurrentPrice);
            }
            LimitItems[index].GetComponent<ButtonHelper>().SetNormalClickCallback(OnLimitItemClick, item, info.DiscountItems[index], mall);
            LimitItems[index].GetComponent<ButtonHelper>().SetGrayClickCallback(OnLimitItemClick, item, info.DiscountItems[index], mall);
            LimitItems[index].GetComponent<ButtonHelper>().SetState(info.DiscountItems[index].LimitCount > 0 && info.DiscountItems[index].BoughtCount == info.DiscountItems[index].LimitCount ? ButtonHelper.EButtonState.Gray : ButtonHelper.EButtonState.Normal);
            items.Add(item);
            infos.Add(info.DiscountItems[index]);
        }
        // Started even when there are no limited rows; in that case it simply loops without work
        // until it is stopped.
        LimitTimeLive = StartCoroutine(LimitTimeRun(items, infos));

        // Clicks are accepted again only after both lists exist.
        IsGetItemList = false;
    }

    private void OnShopBuyItemCallback(L2C_ShopBuyItem info)
    {
        // A nonzero Error drops the selection and requests the whole list again, so the rows are
        // rebuilt from server state instead of being patched.
        if (info.Error != 0)
        {
            Log.NetError("购买商品失败, 错误码: {0}, 错误信息: {1}", info.Error, info.Message);
            Detail.gameObject.SetActive(false);
            if (SelectItem != null)
            {
                SelectItem.transform.Find("Select").gameObject.SetActive(false);
            }
            SelectItem = null;
            SelectInfo = null;
            SelectIsLimit = false;
            C2L_ShopItemList C2L = new C2L_ShopItemList();
            MgrSingleton<NetMgr>.Instance.GateSend(Proto.OuterMessage.C2L_ShopItemList, C2L);
            IsGetItemList = true;
            return;
        }
        MgrSingleton<UIMgr>.Instance.PopLine("购买商品成功");
        // Patching needs the stored list; without it the success message is shown but no row
        // changes.
        if (Info == null)
        {
            Log.Warn("商品列表尚未就绪, 无法刷新购买结果");
            return;
        }

        int index;


        
        // The bought entry is looked up by ShopId first in the permanent list and then in the
        // discount list; a ShopId found in both updates both rows.
        index = Info.Items.FindIndex(x => x.ShopId == info.ItemInfo.ShopId);
        if (index != -1)
        {
            // index is reused for the discount lookup below, so the async quality-sprite callback
            // captures this copy to stay on the permanent row.
            int alwaysIndex = index;
            // Replacing the stored entry keeps Info in step with the row's new bindings.
            Info.Items[index] = info.ItemInfo;
            MallConfig mall = MgrSingleton<ConfigMgr>.Instance.GetMallConfig(info.ItemInfo.ShopId);

            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Shop/shop_quality_{0}.png", info.ItemInfo.LimitCount > 0 && info.ItemInfo.BoughtCount == info.ItemInfo.LimitCount ? "zhihui" : (object)mall.Quality), delegate (Sprite sp) {
                if (sp != null)
                {
                    AlwaysItems[alwaysIndex].GetComponent<Image>().sprite = sp;
                }
            });

            // Only the parts a purchase can change are redrawn; the name and icon stay as they
            // were built.
            AlwaysItems[index].transform.Find("Count").gameObject.SetActive(info.ItemInfo.LimitCount > 0);
            AlwaysItems[index].transform.Find("Count/Text").GetComponent<TextMeshProUGUI>().text = string.Format("{0}<color=#A8ABBE>/{1}</color>", info.ItemInfo.LimitCount - info.ItemInfo.BoughtCount, info.ItemInfo.LimitCount);
            if (info.ItemInfo.LimitCount > 0 && info.ItemInfo.BoughtCount == info.ItemInfo.LimitCount)
            {
                AlwaysItems[index].transform.Find("Price").GetComponent<TextMeshProUGUI>().text = "<color=#CDCDCD>售罄</color>";
            }
            else
            {
                AlwaysItems[index].transform.Find("Price").GetComponent<TextMeshProUGUI>().text = GetPriceText(mall.CurrencyType, info.ItemInfo.OriginalPrice, info.ItemInfo.CurrentPrice);
            }
            // Rebinding passes the new entry, so a later click on this row shows the updated
            // counts.
            AlwaysItems[index].GetComponent<ButtonHelper>().SetNormalClickCallback(OnAlwaysItemClick, AlwaysItems[index], info.ItemInfo, mall);
            AlwaysItems[index].GetComponent<ButtonHelper>().SetGrayClickCallback(OnAlwaysItemClick, AlwaysItems[index], info.ItemInfo, mall);
            AlwaysItems[index].GetComponent<ButtonHelper>().SetState(info.ItemInfo.LimitCount > 0 && info.ItemInfo.BoughtCount == info.ItemInfo.LimitCount ? ButtonHelper.EButtonState.Gray : ButtonHelper.EButtonState.Normal);
            // If the detail pane shows this row, it is redrawn with the new counts, which also
            // greys its buy button once the item is sold out.
            if (SelectItem == AlwaysItems[index])
            {
                SelectInfo = info.ItemInfo;
                RefreshDetail(info.ItemInfo, mall);
            }
        }



        index = Info.DiscountItems.FindIndex(x => x.ShopId == info.ItemInfo.ShopId);
        if (index != -1)
        {
            Info.DiscountItems[index] = info.ItemInfo;
            MallConfig mall = MgrSingleton<ConfigMgr>.Instance.GetMallConfig(info.ItemInfo.ShopId);

            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Shop/shop_quality_{0}.png", info.ItemInfo.LimitCount > 0 && info.ItemInfo.BoughtCount == info.ItemInfo.LimitCount ? "zhihui" : (object)mall.Quality), delegate (Sprite sp) {
                if (sp != null)
                {
                    LimitItems[index].GetComponent<Image>().sprite = sp;
                }
            });

            LimitItems[index].transform.Find("Count").gameObject.SetActive(info.ItemInfo.LimitCount > 0);
            LimitItems[index].transform.Find("Count/Text").GetComponent<TextMeshProUGUI>().text = string.Format("{0}<color=#A8ABBE>/{1}</color>", info.ItemInfo.LimitCount - info.ItemInfo.BoughtCount, info.ItemInfo.LimitCount);
            // A limited row also has its timer redrawn from the entry's EndTime.
            LimitItems[index].transform.Find("Time").gameObject.SetActive(info.ItemInfo.EndTime > 0);
            LimitItems[index].transform.Find("Time").GetComponent<TextMeshProUGUI>().text = TimeUtility.GetTimeText(TimeUtility.GetTimeDistance(MgrSingleton<NetMgr>.Instance.GetGateServerTime(), info.ItemInfo.EndTime, ETimeUnit.Second) * 1000, ETimeUnit.Full);
            if (info.ItemInfo.LimitCount > 0 && info.ItemInfo.BoughtCount == info.ItemInfo.LimitCount)
            {
                LimitItems[index].transform.Find("Price").GetComponent<TextMeshProUGUI>().text = "<color=#CDCDCD>售罄</color>";
            }
            else
            {
                LimitItems[index].transform.Find("Price").GetComponent<TextMeshProUGUI>().text = GetPriceText(mall.CurrencyType, info.ItemInfo.OriginalPrice, info.ItemInfo.CurrentPrice);
            }
            LimitItems[index].GetComponent<ButtonHelper>().SetNormalClickCallback(OnLimitItemClick, LimitItems[index], info.ItemInfo, mall);
            LimitItems[index].GetComponent<ButtonHelper>().SetGrayClickCallback(OnLimitItemClick, LimitItems[index], info.ItemInfo, mall);
            LimitItems[index].GetComponent<ButtonHelper>().SetState(info.ItemInfo.LimitCount > 0 && info.ItemInfo.BoughtCount == info.ItemInfo.LimitCount ? ButtonHelper.EButtonState.Gray : ButtonHelper.EButtonState.Normal);
            // A limited selection refreshes the detail with isLimit set, so the remaining-time
            // label stays visible.
            if (SelectItem == LimitItems[index])
            {
                SelectInfo = info.ItemInfo;
                RefreshDetail(info.ItemInfo, mall, true);
            }
        }
    }

    //============================================================================================================
    // UI事件
    //============================================================================================================

    private void OnAlwaysItemClick(object[] paras)
    {
        // Ignored while a list request is pending, since its rows are about to be replaced.
        if (IsGetItemList)
        {
            return;
        }
        if (SelectItem != null)
        {
            // Clicking the row that is already selected does nothing, because the detail already
            // shows it.
            if (SelectItem == paras[0] as GameObject)
            {
                return;
            }
            // Only one row carries the Select highlight at a time.
            SelectItem.transform.Find("Select").gameObject.SetActive(false);
        }
        SelectItem = paras[0] as GameObject;
        ShopItemInfo info = paras[1] as ShopItemInfo;
        MallConfig config = paras[2] as MallConfig;
        SelectItem.transform.Find("Select").gameObject.SetActive(true);
        Detail.gameObject.SetActive(true);
        SelectInfo = info;
        // Marks the selection as permanent, so LimitTimeRun leaves the detail's time label alone.
        SelectIsLimit = false;
        RefreshDetail(info, config);
    }

    /// <summary>
    /// Same flow as OnAlwaysItemClick, but the selection is marked as limited, so the detail pane
    /// shows a remaining-time label that LimitTimeRun keeps updating.
    /// </summary>
    private void OnLimitItemClick(object[] paras)
    {
        if (IsGetItemList)
        {
            return;
        }
        if (SelectItem != null)
        {
            if (SelectItem == paras[0] as GameObject)
            {
                return;
            }
            SelectItem.transform.Find("Select").gameObject.SetActive(false);
        }
        SelectItem = paras[0] as GameObject;
        ShopItemInfo info = paras[1] as ShopItemInfo;
        MallConfig config = paras[2] as MallConfig;
        SelectItem.transform.Find("Select").gameObject.SetActive(true);
        Detail.gameObject.SetActive(true);
        SelectInfo = info;
        SelectIsLimit = true;
        RefreshDetail(info, config, true);
    }

    /// <summary>
    /// Fills the detail pane from a server entry and its mall config. It is called on selection and
    /// again after a purchase updates the selected entry, and the reward icons are rebuilt on each
    /// call.
    /// </summary>
    private void RefreshDetail(ShopItemInfo info, MallConfig config, bool isLimit = false)
    {
        Name.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.ProductName);
        Desc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Description);
        for (int i = 0; i < ContentItems.Count; i++)
        {
            Destroy(ContentItems[i]);
        }
        ContentItems.Clear();
        // Each config.ItemId entry holds two values that are passed to ItemIcon.SetInfo, giving
        // one icon per entry.
        for (int i = 0; i < config.ItemId.Length; i++)
        {
            int index = i;
            GameObject item = Instantiate(ContentObj, Content);
            item.SetActive(true);
            ContentItems.Add(item);

            ContentItems[index].GetComponent<ItemIcon>().SetInfo(config.ItemId[index][0], config.ItemId[index][1]);
            ContentItems[index].GetComponent<ItemIcon>().SetClickType(EItemIconClickType.OnlyDetail);
        }
        // Only limited goods show a remaining time; LimitTimeRun keeps it current while this row
        // stays selected.
        if (isLimit)
        {
            Time.text = string.Format("<color=#D9EAFF>剩余:</color> {0}", TimeUtility.GetTimeText(TimeUtility.GetTimeDistance(MgrSingleton<NetMgr>.Instance.GetGateServerTime(), info.EndTime, ETimeUnit.Second) * 1000, ETimeUnit.Full));
        }
        else
        {
            Time.text = "";
        }
        Price.text = GetPriceText(config.CurrencyType, info.OriginalPrice, info.CurrentPrice);
        // The buy button carries the entry itself as its argument, so OnBuyBtnClick buys whichever
        // entry was shown last.
        BuyBtn.SetNormalClickCallback(OnBuyBtnClick, info);
        // Uses the same sold-out rule as the rows: LimitCount > 0 and BoughtCount equal to it.
        BuyBtn.SetState(info.LimitCount > 0 && info.BoughtCount == info.LimitCount ? ButtonHelper.EButtonState.Gray : ButtonHelper.EButtonState.Normal);
        BuyBtn.SetDesc(info.LimitCount > 0 && info.BoughtCount == info.LimitCount ? "售罄" : "购买");
    }

    /// <summary>
    /// Builds the TextMeshPro price string: a currency sprite chosen by index, then a
    /// struck-through original price only when it differs, then the current price. Example:
    /// currency 2, original 100 and current 80 give sprite 2, a red struck-through 100, then 80;
    /// with both prices at 80, only 80 follows the sprite.
    /// </summary>
    private string GetPriceText(int currencyType, int originalPrice, int currentPrice)
    {
        string line = originalPrice != currentPrice ? string.Format("<color=#C1405E><s>{0}</s></color> ", originalPrice) : "";
        return string.Format("<size=20><sprite={0}></size> {1}{2}", currencyType, line, currentPrice);
    }

    /// <summary>
    /// Sends a purchase of one unit for the entry bound to the buy button; the reply arrives in
    /// OnShopBuyItemCallback.
    /// </summary>
    private void OnBuyBtnClick(object[] paras)
    {
        if (IsGetItemList)
        {
            return;
        }
        C2L_ShopBuyItem C2L = new C2L_ShopBuyItem();
        C2L.ShopId = (paras[0] as ShopItemInfo).ShopId;
        C2L.Count = 1;
        MgrSingleton<NetMgr>.Instance.GateSend(Proto.OuterMessage.C2L_ShopBuyItem, C2L);
    }

    //============================================================================================================
    // 协程
    //============================================================================================================

    private IEnumerator LimitTimeRun(List<GameObject> items, List<ShopItemInfo> infos)
    {
        // items[i] and infos[i] must describe the same row; if the lengths differ, the coroutine
        // logs an error, clears its handle and ends.
        if (items.Count != infos.Count)
        {
            Log.Error("items 与 infos 长度不一致");
            LimitTimeLive = null;
            yield break;
        }
        // A single 0.2 s wait object is reused for every tick.
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        while (true)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Entries without an end time are never treated as expired.
                if (infos[i].EndTime <= 0)
                {
                    continue;
                }
                long timeDistance = TimeUtility.GetTimeDistance(MgrSingleton<NetMgr>.Instance.GetGateServerTime(), infos[i].EndTime, ETimeUnit.Second);
                // The first expired entry resets the selection and requests a fresh list. The
                // reply starts a new countdown with the new rows, so this one clears its handle
                // and ends.
                if (timeDistance < 0)
                {
                    Detail.gameObject.SetActive(false);
                    if (SelectItem != null)
                    {
                        SelectItem.transform.Find("Select").gameObject.SetActive(false);
                    }
                    SelectItem = null;
                    SelectInfo = null;
                    SelectIsLimit = false;
                    C2L_ShopItemList C2L = new C2L_ShopItemList();
                    MgrSingleton<NetMgr>.Instance.GateSend(Proto.OuterMessage.C2L_ShopItemList, C2L);
                    IsGetItemList = true;
                    LimitTimeLive = null;
                    yield break;
                }
                items[i].transform.Find("Time").GetComponent<TextMeshProUGUI>().text = TimeUtility.GetTimeText(timeDistance * 1000, ETimeUnit.Full);
            }
            
            // The detail timer is refreshed only while a limited row is selected and the pane is
            // visible; a negative distance leaves the last text in place.
            if (SelectIsLimit && SelectInfo != null && Detail.gameObject.activeSelf)
            {
                long timeDistance = TimeUtility.GetTimeDistance(MgrSingleton<NetMgr>.Instance.GetGateServerTime(), SelectInfo.EndTime, ETimeUnit.Second);
                if (timeDistance >= 0)
                {
                    Time.text = string.Format("<color=#D9EAFF>剩余:</color> {0}", TimeUtility.GetTimeText(timeDistance * 1000, ETimeUnit.Full));
                }
            }

            yield return wait;
        }
    }
}
