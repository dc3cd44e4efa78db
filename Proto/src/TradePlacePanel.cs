/*
 * Drives a two-page trading panel: a trade hall where items are filtered by category and name and
 * their price ladders shown, and an order list of the player's own sale and buy orders. Each user
 * action builds a request and sends it through NetMgr.TradeSend, and the reply arrives later on a
 * NetMgr callback, which repaints a page only if that page is still active. OnEnable attaches
 * every network callback and UI listener and resets the hall, while OnDisable hides all rows and
 * detaches them, so the two must stay paired. Row objects are pooled: templates found in Awake are
 * cloned on demand and hidden rather than destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Proto;
using UnityEngine.Events;

public class TradePlacePanel : BaseUI
{
    private Toggle TradeHallToggle;
    private Toggle OrderListToggle;
    private Transform CompletedContent;
    /// <summary>
    /// Pool of completed-trade text rows; element 0 is the prefab's original child and serves as
    /// the clone template, so it must never be removed.
    /// </summary>
    private List<GameObject> CompletedList;

    private Transform TradeHallPage;
    private InputField SearchInput;
    private Button FreshBtn;
    private Dropdown TypeDrop;
    private Dropdown SecTypeDrop;
    private LoopScrollHelper ItemScroll;
    private Text ItemDetailTitle;
    /// <summary>
    /// Sale price slots in reverse child order, filled by OnTradeGetItemPriceCallback so that the
    /// cheapest ask lands in the bottom slot.
    /// </summary>
    private List<GameObject> SalePriceItemList;
    /// <summary>
    /// Buy price slots in child order; the highest bid goes to the first child.
    /// </summary>
    private List<GameObject> BuyPriceItemList;
    private Button BuyBtn;
    private Button SaleBtn;

    private Transform OrderListPage;
    private Transform SaleOrderContent;
    /// <summary>
    /// Pool of sale-order rows; as with CompletedList, index 0 is the template that further rows
    /// are cloned from.
    /// </summary>
    private List<GameObject> SaleOrderItemList;
    private Transform BuyOrderContent;
    private List<GameObject> BuyOrderItemList;

    private string SearchStr;
    /// <summary>
    /// Main category from TypeDrop; OnTypeDropChanged maps the first option to -1, which makes it
    /// request the item list with an empty ID list instead of a category's IDs.
    /// </summary>
    private int SearchType = 0;
    /// <summary>
    /// Subcategory, 1-based: OnSecTypeDropChanged stores the dropdown index + 1, and
    /// OnTypeDropChanged resets it to 1 whenever a category with subcategories is picked.
    /// </summary>
    private int SearchSecType = 0;
    /// <summary>
    /// Item whose prices are shown; 0 means none selected, and SetPropsInfo sends a price request
    /// only for values above 0.
    /// </summary>
    private int SelectItemID = 0;

    private void Awake()
    {
        // Widgets are cached by hierarchy path; if a child is renamed or moved, Find returns null
        // and the following GetComponent throws, so these paths must match the prefab.
        TradeHallToggle = transform.Find("Main/PageGroup/TradeHallToggle").GetComponent<Toggle>();
        OrderListToggle = transform.Find("Main/PageGroup/OrderListToggle").GetComponent<Toggle>();
        CompletedContent = transform.Find("Main/Completed/Content");
        CompletedList = new List<GameObject>();
        // The first existing child becomes the template for later clones, so the Completed content
        // must hold at least one child in the prefab.
        CompletedList.Add(CompletedContent.GetChild(0).gameObject);

        TradeHallPage = transform.Find("Main/TradeHallPage");
        SearchInput = TradeHallPage.Find("Condition/SearchInput").GetComponent<InputField>();
        FreshBtn = TradeHallPage.Find("Condition/FreshBtn").GetComponent<Button>();
        TypeDrop = TradeHallPage.Find("Condition/TypeDrop").GetComponent<Dropdown>();
        // The options are cleared and replaced so that their indices line up with cases 0, 1 and 2
        // in OnTypeDropChanged.
        TypeDrop.ClearOptions();
        TypeDrop.options = new List<Dropdown.OptionData> {
             new Dropdown.OptionData(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000105)),
             new Dropdown.OptionData(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000106)),
             new Dropdown.OptionData(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000109))
        };
        SecTypeDrop = TradeHallPage.Find("Condition/SecTypeDrop").GetComponent<Dropdown>();
        SecTypeDrop.ClearOptions();
        // The subcategory dropdown stays hidden and empty until OnTypeDropChanged picks a category
        // that has subcategories.
        SecTypeDrop.gameObject.SetActive(false);

        ItemScroll = TradeHallPage.Find("ItemScroll").GetComponent<LoopScrollHelper>();

        ItemDetailTitle = TradeHallPage.Find("Price/Title").GetComponent<Text>();
        SalePriceItemList = new List<GameObject>();
        // 倒序
        for (var i = TradeHallPage.Find("Price/SaleList").childCount - 1; i >= 0; i--)
        {
            // Walking the children from last to first makes index 0 the bottom slot; with five
            // children and three asks, slots 0 to 2 map to children 4, 3 and 2, and children 0 and
            // 1 stay hidden.
            SalePriceItemList.Add(TradeHallPage.Find("Price/SaleList").GetChild(i).gameObject);
        }
        BuyPriceItemList = new List<GameObject>();
        for (var i = 0; i < TradeHallPage.Find("Price/BuyList").childCount; i++)
        {
            BuyPriceItemList.Add(TradeHallPage.Find("Price/BuyList").GetChild(i).gameObject);
        }
        BuyBtn = TradeHallPage.Find("BuyBtn").GetComponent<Button>();
        SaleBtn = TradeHallPage.Find("SaleBtn").GetComponent<Button>();

        OrderListPage = transform.Find("Main/OrderListPage");
        SaleOrderContent = OrderListPage.Find("SaleList/Scroll/View/Content");
        SaleOrderItemList = new List<GameObject>();
        // Same template rule for order rows: each order content needs one child to clone from.
        SaleOrderItemList.Add(SaleOrderContent.GetChild(0).gameObject);
        BuyOrderContent = OrderListPage.Find("BuyList/Scroll/View/Content");
        BuyOrderItemList = new List<GameObject>();
        BuyOrderItemList.Add(BuyOrderContent.GetChild(0).gameObject);
    }

    private System.Collections.IEnumerator Start()
    {
        yield break;
    }

    void OnEnable()
    {
        // Listeners are attached first so that the replies to the two requests at the end of this
        // method already find their handlers.
        AddListener();

        // 重置数据
        OrderListPage.gameObject.SetActive(false);
        // The hall page must be active before the requests go out, because the item-list and price
        // callbacks drop replies while it is inactive.
        TradeHallPage.gameObject.SetActive(true);
        ItemScroll.Clear();

        SearchInput.text = "";
        SearchStr = "";
        SearchInput.gameObject.SetActive(false);
        // Because the listeners are already attached, assigning a different index here raises
        // onValueChanged and runs OnTypeDropChanged; OnDisable leaves the value at 0, so on a
        // normal re-enable nothing fires.
        TypeDrop.value = 0;
        SearchType = 0;

        SelectItemID = 0;
        BuyBtn.gameObject.SetActive(false);
        SaleBtn.gameObject.SetActive(false);
        ItemDetailTitle.text = "";
        for (int i = 0; i < BuyPriceItemList.Count; i++)
        {
            BuyPriceItemList[i].SetActive(false);
        }
        for (int i = 0; i < SalePriceItemList.Count; i++)
        {
            SalePriceItemList[i].SetActive(false);
        }

        var msg = new C2T_TradeGetItemList();
        // An empty ItemId list is also what the refresh button and the first TypeDrop option send,
        // unlike the filtered requests that carry a category's IDs.
        msg.ItemId = new List<int>();
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemList, msg);
        var msg2 = new C2T_TradeCompleteRecord();
        // The record request carries no fields; its reply refills the Completed rows in
        // OnTradeCompletedRecordCallback.
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeCompleteRecord, msg2);
    }

    private void OnDisable()
    {
        // Every pooled row is hidden, clones included; they stay parented to their content and are
        // reused by the next fill instead of being destroyed.
        for (int i = 0; i < CompletedList.Count; i++)
        {
            CompletedList[i].SetActive(false);
        }
        for (int i = 0; i < BuyPriceItemList.Count; i++)
        {
            BuyPriceItemList[i].SetActive(false);
        }
        for (int i = 0; i < SalePriceItemList.Count; i++)
        {
            SalePriceItemList[i].SetActive(false);
        }
        for (int i = 0; i < SaleOrderItemList.Count; i++)
        {
            SaleOrderItemList[i].SetActive(false);
        }
        for (int i = 0; i < BuyOrderItemList.Count; i++)
        {
            BuyOrderItemList[i].SetActive(false);
        }
        ItemScroll.Clear();
        // 重置数据
        OrderListPage.gameObject.SetActive(false);
        TradeHallPage.gameObject.SetActive(true);

        SearchInput.text = "";
        TypeDrop.value = 0;
        SearchStr = "";
        TypeDrop.value = 0;
        SearchType = 0;

        SelectItemID = 0;
        BuyBtn.gameObject.SetActive(false);
        SaleBtn.gameObject.SetActive(false);
        // Detaching last stops the singleton NetMgr from calling this panel while it is inactive,
        // and undoes each += in AddListener so that re-enabling never doubles a handler.
        ClearListener();
    }

    #region 监听
    /// <summary>
    /// Every subscription here needs a matching removal in ClearListener, because the NetMgr events
    /// keep a delegate to this instance until it is removed.
    /// </summary>
    private void AddListener()
    {
        MgrSingleton<NetMgr>.Instance.T2C_TradeCompleteRecord_Callback += OnTradeCompletedRecordCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemList_Callback += OnTradeGetItemListCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemPrice_Callback += OnTradeGetItemPriceCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetSelfOrderList_Callback += OnTradeOrderCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeOrderCancel_Callback += OnTradeOrderCancelCallback;

        TradeHallToggle.onValueChanged.AddListener(OnTradeHallToggleChenged);
        OrderListToggle.onValueChanged.AddListener(OnOrderListToggleChenged);
        SearchInput.onEndEdit.AddListener(OnSearchInputEnd);
        TypeDrop.onValueChanged.AddListener(OnTypeDropChanged);
        SecTypeDrop.onValueChanged.AddListener(OnSecTypeDropChanged);
        FreshBtn.onClick.AddListener(OnFreshBtnClick);
        BuyBtn.onClick.AddListener(OnBuyBtnClick);
        SaleBtn.onClick.AddListener(OnSaleBtnClick);
    }

    private void ClearListener()
    {
        MgrSingleton<NetMgr>.Instance.T2C_TradeCompleteRecord_Callback -= OnTradeCompletedRecordCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemList_Callback -= OnTradeGetItemListCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemPrice_Callback -= OnTradeGetItemPriceCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetSelfOrderList_Callback -= OnTradeOrderCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeOrderCancel_Callback -= OnTradeOrderCancelCallback;

        TradeHallToggle.onValueChanged.RemoveListener(OnTradeHallToggleChenged);
        OrderListToggle.onValueChanged.RemoveListener(OnOrderListToggleChenged);
        SearchInput.onEndEdit.RemoveListener(OnSearchInputEnd);
        TypeDrop.onValueChanged.RemoveListener(OnTypeDropChanged);
        SecTypeDrop.onValueChanged.RemoveListener(OnSecTypeDropChanged);
        FreshBtn.onClick.RemoveListener(OnFreshBtnClick);
        BuyBtn.onClick.RemoveListener(OnBuyBtnClick);
        SaleBtn.onClick.RemoveListener(OnSaleBtnClick);
    }
    #endregion

    #region 返回结果
    // 交易完成记录下发
    private void OnTradeCompletedRecordCallback(T2C_TradeCompleteRecord data)
    {
        // On a nonzero Error the server message is logged and a generic popup is shown; the rows
        // already on screen are left as they were.
        if (data.Error != 0)
        {
            Log.NetError("[T2C_TradeCompleteRecord] [{0}] {1}", data.Error, data.Message);
            MgrSingleton<UIMgr>.Instance.PopLine("网络繁忙，请稍后重试");
            return;
        }

        // All rows are hidden first so that a record list shorter than the last one leaves no
        // stale rows visible.
        for (int i = 0; i < CompletedList.Count; i++)
        {
            CompletedList[i].SetActive(false);
        }
        for (int i = 0; i < data.Records.Count; i++)
        {
            GameObject go;
            // When records outnumber pooled rows, one clone of row 0 is added per step, so the
            // pool grows exactly to the record count: with 2 rows and 4 records, clones are made
            // at i = 2 and i = 3.
            if (i >= CompletedList.Count)
            {
                go = GameObject.Instantiate(CompletedList[0], CompletedContent);
                CompletedList.Add(go);
            }
            go = CompletedList[i];
            go.SetActive(true);
            // Flag 1 selects one format string and any other value selects the second; the
            // arguments are unit price, localized item name, count and total, so price 12 and
            // count 3 give a total of 36.
            go.GetComponent<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(
                data.Records[i].Flag == 1 ? 1000100 : 1000101,
                data.Records[i].Price,
                MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(data.Records[i].ItemId).Name),
                data.Records[i].Count,
                data.Records[i].Price * data.Records[i].Count
            );
        }
    }

    // 交易物品列表下发
    private void OnTradeGetItemListCallback(T2C_TradeGetItemList data)
    {
        if (data.Error != 0)
        {
            Log.NetError("[T2C_TradeGetItemList] [{0}] {1}", data.Error, data.Message);
            MgrSingleton<UIMgr>.Instance.PopLine("网络繁忙，请稍后重试");
            return;
        }
        if (!TradeHallPage.gameObject.activeSelf) return;      // 页面未启动不接受数据

        // Two parallel lists are built in server order, one config and one {BuyCount, SaleCount}
        // pair per entry, and both are handed to ItemScroll.RefreshData.
        var cfgList = new List<ItemConfig>();
        var textList = new List<object[]>();
        for (int i = 0; i < data.List.Count; i++)
        {
            cfgList.Add(MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(data.List[i].ItemId));
            textList.Add(new object[] { data.List[i].BuyCount, data.List[i].SaleCount });
        }
        ItemScroll.RefreshData(cfgList, textList);
    }

    // 交易物品详情下发
    private void OnTradeGetItemPriceCallback(T2C_TradeGetItemPrice data)
    {
        if (data.Error != 0)
        {
            Log.NetError("[T2C_TradeGetItemPrice] [{0}] {1}", data.Error, data.Message);
            MgrSingleton<UIMgr>.Instance.PopLine("网络繁忙，请稍后重试");
            return;
        }
        if (!TradeHallPage.gameObject.activeSelf) return;      // 页面未启动不接受数据

        var saleList = new List<ItemPriceInfo>(data.SaleList);
        // Sorting descending and then reading from the end walks the prices in ascending order:
        // asks 5, 8 and 6 sort to 8, 6, 5, so slot 0 gets 5, slot 1 gets 6 and slot 2 gets 8.
        saleList = saleList.OrderByDescending(x => x.Price).ToList();
        for (int i = 0; i < saleList.Count; i++)
        {
            // Slots are only switched on here; slots beyond the list length keep the hidden state
            // that SetPropsInfo set before sending the request.
            SalePriceItemList[i].transform.Find("Price").GetComponent<Text>().text = saleList[saleList.Count - 1 - i].Price.ToString();
            SalePriceItemList[i].transform.Find("Count").GetComponent<Text>().text = saleList[saleList.Count - 1 - i].Count.ToString();
            SalePriceItemList[i].gameObject.SetActive(true);
        }
        var buyList = new List<ItemPriceInfo>(data.BuyList);
        // Bids stay in descending order and are written front to back, so the highest bid sits in
        // slot 0, the first child of BuyList.
        buyList = buyList.OrderByDescending(x => x.Price).ToList();
        for (int i = 0; i < buyList.Count; i++)
        {
            BuyPriceItemList[i].transform.Find("Price").GetComponent<Text>().text = buyList[i].Price.ToString();
            BuyPriceItemList[i].transform.Find("Count").GetComponent<Text>().text = buyList[i].Count.ToString();
            BuyPriceItemList[i].gameObject.SetActive(true);
        }
        // The buy and sale buttons appear only after a successful price reply, and SetPropsInfo
        // has already stored SelectItemID before the request, so the buttons act on that ID.
        BuyBtn.gameObject.SetActive(true);
        SaleBtn.gameObject.SetActive(true);
        // The title is taken from the reply's ItemId, not from SelectItemID.
        ItemDetailTitle.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(data.ItemId).Name);
    }

    // 交易订单列表下发
    private void OnTradeOrderCallback(T2C_TradeGetSelfOrderList data)
    {
        if (data.Error != 0)
        {
            Log.NetError("[T2C_TradeGetSelfOrderList] [{0}] {1}", data.Error, data.Message);
            MgrSingleton<UIMgr>.Instance.PopLine("网络繁忙，请稍后重试");
            return;
        }
        // Replies that arrive while the order page is inactive are dropped;
        // OnOrderListToggleChenged sends a new request each time the page is opened.
        if (!OrderListPage.gameObject.activeSelf) return;      // 页面未启动不接受数据

        for (int i = 0; i < SaleOrderItemList.Count; i++)
        {
            SaleOrderItemList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < BuyOrderItemList.Count; i++)
        {
            BuyOrderItemList[i].gameObject.SetActive(false);
        }

        // Flag 1 orders fill the sale column and Flag 2 orders the buy column; orders with any
        // other Flag appear in neither.
        var saleList = data.OrderList.Where(x => x.Flag == 1).ToList();
        for (int i = 0; i < saleList.Count; i++)
        {
            int index = i;
            // The pool grows the same way as the completed records: one clone of row 0, placed in
            // SaleOrderContent, for each missing row.
            if (index >= SaleOrderItemList.Count)
            {
                var go = GameObject.Instantiate(SaleOrderItemList[0], SaleOrderContent);
                SaleOrderItemList.Add(go);
            }
            SaleOrderItemList[index].SetActive(true);
            SaleOrderItemList[index].transform.Find("ItemIcon").gameObject.GetComponent<ItemIcon>().SetInfo(saleList[index].ItemId, 0);
            // Progress is shown as finished over target count, for example "3/10".
            SaleOrderItemList[index].transform.Find("Count").gameObject.GetComponent<Text>().text = string.Format("{0}/{1}", saleList[index].FinishCount, saleList[index].TargetCount);
            SaleOrderItemList[index].transform.Find("UnitPrice").gameObject.GetComponent<Text>().text = saleList[index].Price.ToString();
            // Rows are reused across refreshes, so the earlier callback is cleared before the
            // current order's ID is bound.
            SaleOrderItemList[index].transform.Find("CancelBtn").GetComponent<ButtonHelper>().ClearClickCallback();
            // The order ID is stored boxed in the object array and unboxed again in
            // OnOrderCancelBtnClick.
            SaleOrderItemList[index].transform.Find("CancelBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(OnOrderCancelBtnClick, new object[] { saleList[index].OrderId });
        }

        // Buy orders follow the same steps using Flag 2, BuyOrderItemList and BuyOrderContent.
        var buyList = data.OrderList.Where(x => x.Flag == 2).ToList();
        for (int i = 0; i < buyList.Count; i++)
        {
            int index = i;
            if (index >= BuyOrderItemList.Count)
            {
                var go = GameObject.Instantiate(BuyOrderItemList[0], BuyOrderContent);
                BuyOrderItemList.Add(go);
            }
            BuyOrderItemList[index].SetActive(true);
            BuyOrderItemList[index].transform.Find("ItemIcon").gameObject.GetComponent<ItemIcon>().SetInfo(buyList[index].ItemId, 0);
            BuyOrderItemList[index].transform.Find("Count").gameObject.GetComponent<Text>().text = string.Format("{0}/{1}", buyList[index].FinishCount, buyList[index].TargetCount);
            BuyOrderItemList[index].transform.Find("UnitPrice").gameObject.GetComponent<Text>().text = buyList[index].Price.ToString();
            BuyOrderItemList[index].transform.Find("CancelBtn").GetComponent<ButtonHelper>().ClearClickCallback();
            BuyOrderItemList[index].transform.Find("CancelBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(OnOrderCancelBtnClick, new object[] { buyList[index].OrderId });
        }
    }

    // 交易订单取消
    private void OnTradeOrderCancelCallback(T2C_TradeOrderCancel data)
    {
        // 刷新订单列表
        var msg = new C2T_TradeGetSelfOrderList();
        // The reply is not inspected; any cancel reply triggers a new request for the whole order
        // list with Flag 0, the same value the order page toggle sends.
        msg.Flag = 0;
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetSelfOrderList, msg);
    }
    #endregion

    #region UI事件
    // 切换页面
    private void OnTradeHallToggleChenged(bool isOn)
    {
        // Toggles report both on and off; acting only on true means each switch runs a single
        // reset and request, from the toggle that became active.
        if (isOn)
        {
            OrderListPage.gameObject.SetActive(false);
            TradeHallPage.gameObject.SetActive(true);
            ItemScroll.Clear();
            SearchInput.text = "";
            SearchStr = "";
            SearchInput.gameObject.SetActive(false);
            TypeDrop.value = 0;
            SearchType = 0;

            SelectItemID = 0;
            BuyBtn.gameObject.SetActive(false);
            SaleBtn.gameObject.SetActive(false);
            ItemDetailTitle.text = "";
            // Unlike OnEnable, this reset also hides the completed rows until the record reply
            // arrives.
            for (int i = 0; i < CompletedList.Count; i++)
            {
                CompletedList[i].SetActive(false);
            }
            for (int i = 0; i < BuyPriceItemList.Count; i++)
            {
                BuyPriceItemList[i].SetActive(false);
            }
            for (int i = 0; i < SalePriceItemList.Count; i++)
            {
                SalePriceItemList[i].SetActive(false);
            }

            var msg = new C2T_TradeGetItemList();
            msg.ItemId = new List<int>();
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemList, msg);
            var msg2 = new C2T_TradeCompleteRecord();
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeCompleteRecord, msg2);
        }
    }
    private void OnOrderListToggleChenged(bool isOn)
    {
        if (isOn)
        {
            // The page is activated before the request so that the reply passes the activeSelf
            // check in OnTradeOrderCallback.
            TradeHallPage.gameObject.SetActive(false);
            OrderListPage.gameObject.SetActive(true);
            for (int i = 0; i < SaleOrderItemList.Count; i++)
            {
                SaleOrderItemList[i].SetActive(false);
            }
            for (int i = 0; i < BuyOrderItemList.Count; i++)
            {
                BuyOrderItemList[i].SetActive(false);
            }

            var msg = new C2T_TradeGetSelfOrderList();
            msg.Flag = 0;
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetSelfOrderList, msg);
        }
    }

    // 搜索输入
    private void OnSearchInputEnd(string str)
    {
        SearchStr = str;
        List<int> list = new List<int>();
        // Item configs of the current category and subcategory are kept when their localized name
        // contains the text; string.Contains is case-sensitive and an empty string matches every
        // name, so empty input requests the whole category.
        list = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByType(SearchType, SearchSecType).FindAll(x => MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(x.Name).Contains(SearchStr)).Select(x => x.Id).ToList();
        // With no match nothing is sent, the previous list stays, and a configured popup text is
        // shown instead.
        if (list.Count > 0)
        {
            var msg = new C2T_TradeGetItemList();
            msg.ItemId = list;
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemList, msg);
        }
        else
        {
            MgrSingleton<UIMgr>.Instance.PopLine(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000112));
        }
    }

    // 选择分类方式
    private void OnTypeDropChanged(int index)
    {
        switch (index)
        {
            case 0:
                // The first option hides both filters; SearchSecType keeps its last value, but the
                // -1 branch below does not read it.
                SearchType = -1;
                SearchInput.gameObject.SetActive(false);
                SecTypeDrop.gameObject.SetActive(false);
                break;
            case 1:
                SearchType = 1;
                SearchInput.gameObject.SetActive(true);
                SecTypeDrop.gameObject.SetActive(true);
                SecTypeDrop.ClearOptions();
                SecTypeDrop.AddOptions(new List<Dropdown.OptionData> {
                    new Dropdown.OptionData(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000107)),
                    new Dropdown.OptionData(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000108)),
                });
                // SetValueWithoutNotify keeps OnSecTypeDropChanged from running for the rebuilt
                // options, so only this method sends a request; SearchSecType = 1 matches index 0
                // + 1.
                SecTypeDrop.SetValueWithoutNotify(0);
                SearchSecType = 1;
                break;
            case 2:
                SearchType = 2;
                SearchInput.gameObject.SetActive(true);
                SecTypeDrop.gameObject.SetActive(true);
                SecTypeDrop.ClearOptions();
                SecTypeDrop.AddOptions(new List<Dropdown.OptionData> {
                    new Dropdown.OptionData(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000110)),
                    new Dropdown.OptionData(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(1000111)),
                });
                SecTypeDrop.SetValueWithoutNotify(0);
                SearchSecType = 1;
                break;
            default:
                SearchType = -1;
                SearchInput.gameObject.SetActive(false);
                SecTypeDrop.gameObject.SetActive(false);
                break;
        }

        // Any category change clears the selection and the price area through SetPropsInfo(0),
        // which sends nothing.
        SelectItemID = 0;
        SetPropsInfo(SelectItemID);
        SearchInput.text = "";
        SearchStr = "";

        // -1 sends the empty-list request; otherwise every ID of the category and subcategory is
        // sent, and an empty category sends nothing, so the scroll keeps its previous content.
        if (SearchType == -1)
        {
            var msg = new C2T_TradeGetItemList();
            msg.ItemId = new List<int>();
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemList, msg);
        }
        else
        {
            List<int> list = new List<int>();
            list = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByType(SearchType, SearchSecType).Select(x => x.Id).ToList();
            if (list.Count > 0)
            {
                var msg = new C2T_TradeGetItemList();
                msg.ItemId = list;
                MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemList, msg);
            }
        }
    }

    // 选择子分类
    private void OnSecTypeDropChanged(int index)
    {
        SelectItemID = 0;
        SetPropsInfo(SelectItemID);
        SearchInput.text = "";
        SearchStr = "";

        // Index 0 maps to 1 and index 1 to 2, the same 1-based range that OnTypeDropChanged sets.
        SearchSecType = index + 1;
        List<int> list = new List<int>();
        list = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByType(SearchType, SearchSecType).Select(x => x.Id).ToList();
        if (list.Count > 0)
        {
            var msg = new C2T_TradeGetItemList();
            msg.ItemId = list;
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemList, msg);
        }
    }

    // 刷新按钮
    private void OnFreshBtnClick()
    {
        // The same state as in OnEnable is reset, the completed rows are also hidden, and then the
        // item list and the records are requested again.
        ItemScroll.Clear();
        SearchInput.text = "";
        SearchStr = "";
        SearchInput.gameObject.SetActive(false);
        TypeDrop.value = 0;
        SearchType = 0;

        SelectItemID = 0;
        BuyBtn.gameObject.SetActive(false);
        SaleBtn.gameObject.SetActive(false);
        ItemDetailTitle.text = "";
        for (int i = 0; i < CompletedList.Count; i++)
        {
            CompletedList[i].SetActive(false);
        }
        for (int i = 0; i < BuyPriceItemList.Count; i++)
        {
            BuyPriceItemList[i].SetActive(false);
        }
        for (int i = 0; i < SalePriceItemList.Count; i++)
        {
            SalePriceItemList[i].SetActive(false);
        }

        var msg = new C2T_TradeGetItemList();
        msg.ItemId = new List<int>();
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemList, msg);
        var msg2 = new C2T_TradeCompleteRecord();
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeCompleteRecord, msg2);
    }

    // 购买
    private void OnBuyBtnClick()
    {
        // The lambda reads the field when UIMgr invokes it, so it passes whatever SelectItemID
        // holds at that moment.
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.TradeBuyWindow, (go) =>
        {
            go.GetComponent<TradeBuyWindow>().SetInfo(SelectItemID);
        });
    }

    // 出售
    private void OnSaleBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.TradeSaleWindow, (go) =>
        {
            go.GetComponent<TradeSaleWindow>().SetInfo(SelectItemID);
        });
    }

    // 取消订单
    private void OnOrderCancelBtnClick(object[] args)
    {
        var msg = new C2T_TradeOrderCancel();
        // The cast unboxes, so args[0] must hold a boxed long, as stored by OnTradeOrderCallback;
        // a boxed value of any other type would throw InvalidCastException.
        msg.OrderId = (long)args[0];
        msg.ClientSeq = NetMgr.TradeSeq;
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeOrderCancel, msg);
    }
    #endregion

    /// <summary>
    /// Stores the ID, hides the price slots, the buttons and the title, and for IDs above 0
    /// requests prices, which OnTradeGetItemPriceCallback later displays.
    /// </summary>
    public void SetPropsInfo(int itemID)
    {
        SelectItemID = itemID;
        for (int i = 0; i < BuyPriceItemList.Count; i++)
        {
            BuyPriceItemList[i].SetActive(false);
        }
        for (int i = 0; i < SalePriceItemList.Count; i++)
        {
            SalePriceItemList[i].SetActive(false);
        }
        BuyBtn.gameObject.SetActive(false);
        SaleBtn.gameObject.SetActive(false);
        ItemDetailTitle.text = "";

        // Zero or negative IDs stop after the reset; this is how OnTypeDropChanged and
        // OnSecTypeDropChanged clear the selection without a network call.
        if (SelectItemID > 0)
        {
            var msg = new C2T_TradeGetItemPrice();
            msg.ItemId = itemID;
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemPrice, msg);
        }
    }
}
