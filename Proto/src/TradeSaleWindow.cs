/*
 * Shows one tradable item's sale page: a pooled list of current market prices the player can pick
 * from, price and count inputs with the expected gain and listing fee, a seven-day price chart,
 * and the player's own orders with cancel buttons. SetInfo stores the item id, and Start then asks
 * the trade server for the item detail. Each successful reply with the price-page flag is cached
 * in DetailInfo and rebuilds all three sections. Sale and cancel requests go out through NetMgr,
 * and their replies, failed or not, trigger another refresh. Network and UI listeners are attached
 * only between OnEnable and OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using XCharts;
using Proto;
using System.Linq;

public class TradeSaleWindow : BaseUI
{
    private Button CloseBtn;

    private ItemIcon Icon;
    private Text HasCount;
    private Text TradeCount;
    private Button FreshBtn;

    private Transform PricePage;
    private Transform PriceContent;
    /// <summary>
    /// Pool of price rows: index 0 is the scene template found in Awake, and clones are appended
    /// but never removed, only hidden.
    /// </summary>
    private List<GameObject> PriceItem = new List<GameObject>();
    private InputField PriceInput;
    private InputField CountInput;
    private Text ExpectGain;
    private Text ExpectFee;
    private Button SaleBtn;

    private Transform HistoryPage;
    private LineChartHelper HistoryLineChart;

    private Transform OrderPage;
    private Text OrderCount;
    private Transform OrderContent;
    /// <summary>
    /// Pool of order rows, kept the same way as PriceItem.
    /// </summary>
    private List<GameObject> OrderItem = new List<GameObject>();

    private int ItemID;
    private int Price = 1;
    private int Count = 1;
    /// <summary>
    /// Price times Count as a long: at the caps, 99999999 × 999 exceeds the int range.
    /// </summary>
    private long Expect = 1;
    private long Fee = 1;
    /// <summary>
    /// Limit on orders listed at once; Awake replaces the 10 with the first integer of system
    /// config 4002.
    /// </summary>
    private int MaxOrderCount = 10;
    /// <summary>
    /// Last successful price-page reply, which the sale button checks against; it is null until the
    /// first reply arrives.
    /// </summary>
    T2C_TradeGetItemDetail DetailInfo;

    private void Awake()
    {
        CloseBtn = GetComponent<Button>();
        
        Icon = transform.Find("Frame/ItemIcon").GetComponent<ItemIcon>();
        HasCount = transform.Find("Frame/HasCount/Text").GetComponent<Text>();
        TradeCount = transform.Find("Frame/TradeCount/Text").GetComponent<Text>();
        FreshBtn = transform.Find("Frame/FreshBtn").GetComponent<Button>();

        PricePage = transform.Find("Frame/PricePage");
        PriceContent = PricePage.Find("Scroll/View/Content");
        // The template row is detached from any callback and hidden, so it only shows once a reply
        // fills it.
        PriceItem.Add(PriceContent.GetChild(0).gameObject);
        PriceItem[0].GetComponent<ToggleHelper>().Init(null);
        PriceItem[0].SetActive(false);
        PriceInput = PricePage.Find("SalePrice/PriceInput").GetComponent<InputField>();
        CountInput = PricePage.Find("SaleCount/CountInput").GetComponent<InputField>();
        ExpectGain = PricePage.Find("Expect/Gain").GetComponent<Text>();
        ExpectFee = PricePage.Find("Expect/Fee").GetComponent<Text>();
        SaleBtn = PricePage.Find("SaleBtn").GetComponent<Button>();

        HistoryPage = transform.Find("Frame/HistoryPage");
        HistoryLineChart = HistoryPage.Find("LineChart").GetComponent<LineChartHelper>();

        OrderPage = transform.Find("Frame/OrderPage");
        OrderCount = OrderPage.Find("Title/Count").GetComponent<Text>();
        OrderContent = OrderPage.Find("Scroll/View/Content");
        OrderItem.Add(OrderContent.GetChild(0).gameObject);
        OrderItem[0].transform.Find("CancelBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(null);
        OrderItem[0].SetActive(false);

        MaxOrderCount = MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(4002).Pint[0];
    }

    private void Start()
    {
        // ItemID must already be set by SetInfo when Start runs, or the first request asks for
        // item 0.
        OnFreshBtnClick();
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a hidden window receives no trade
        // replies.
        AddListener();
    }

    private void OnDisable()
    {
        ClearListener();
    }

    void AddListener()
    {
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemDetail_Callback += OnTradeGetItemDetailCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeSale_Callback += OnTradeSaleCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeOrderCancel_Callback += OnTradeOrderCancelCallback;

        CloseBtn.onClick.AddListener(Close);
        FreshBtn.onClick.AddListener(OnFreshBtnClick);
        PriceInput.onValueChanged.AddListener(OnPriceInputChanged);
        CountInput.onValueChanged.AddListener(OnCountInputChanged);
        SaleBtn.onClick.AddListener(OnSaleBtnClick);
    }

    void ClearListener()
    {
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemDetail_Callback -= OnTradeGetItemDetailCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeSale_Callback -= OnTradeSaleCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeOrderCancel_Callback -= OnTradeOrderCancelCallback;

        CloseBtn.onClick.RemoveListener(Close);
        FreshBtn.onClick.RemoveListener(OnFreshBtnClick);
        PriceInput.onValueChanged.RemoveListener(OnPriceInputChanged);
        CountInput.onValueChanged.RemoveListener(OnCountInputChanged);
        SaleBtn.onClick.RemoveListener(OnSaleBtnClick);
    }

    public void SetInfo(int itemID)
    {
        this.ItemID = itemID;

        var itemInfo = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(itemID);
        
        Icon.SetInfo(itemInfo, 0);
        Icon.SetClickType(EItemIconClickType.OnlyDetail);
        HasCount.text = MgrSingleton<DataMgr>.Instance.GetItemCount(itemID).ToString();
        // The preset sale count is the owned amount clamped to 0 to 999, so owning 1500 gives 999.
        Count = Mathf.Clamp(MgrSingleton<DataMgr>.Instance.GetItemCount(itemID), 0, 999);
    }

    //通过args传递当前toggle的参数（单价）
    private void OnPriceItemToggleChange(bool isOn, object[] args)
    {
        if(isOn)
        {
            // args[0] is the unit price bound as an int when the row was filled in the refresh
            // handler.
            Price = (int)args[0];
            PriceInput.text = Price.ToString();
            CalculateExpectGain();
        }
    }

    //订单条目的取消按钮
    private void OnOrderCancelBtnClick(object[] args)
    {
        C2T_TradeOrderCancel info = new C2T_TradeOrderCancel();
        // args[0] is the OrderId bound to this row's cancel button, and the cast to long must
        // match that type.
        info.OrderId = (long)args[0];
        info.ClientSeq = NetMgr.TradeSeq;
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeOrderCancel, info);
    }

    void OnFreshBtnClick()
    {
        C2T_TradeGetItemDetail msg = new C2T_TradeGetItemDetail();
        msg.ItemId = ItemID;
        // Only the PricePage flag is requested, and the reply handler ignores any other flag.
        msg.Flag = (int)TradeGetItemDetailOption.PricePage;
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemDetail, msg);
    }

    void OnPriceInputChanged(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            // An emptied field counts as 1, and the clamp keeps the price within 1 to 99999999;
            // writing the clamped value back shows the corrected number.
            str = "1";
        }

        Price = Mathf.Clamp(int.Parse(str), 1, 99999999);
        PriceInput.text = Price.ToString();
        CalculateExpectGain();
    }

    void OnCountInputChanged(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            str = "1";
        }
        Count = int.Parse(str); 

        // Count is capped first by the owned amount, then by 999, then floored at 0. For example,
        // owning 5 and typing 20 gives 5, and owning none gives 0, which hides the sale button.
        if (Count > MgrSingleton<DataMgr>.Instance.GetItemCount(ItemID))
        {
            Count = MgrSingleton<DataMgr>.Instance.GetItemCount(ItemID);
        }

        if (Count > 999)
        {
            Count = 999;
        }
        if (Count < 0)
        {
            Count = 0;
        }

        CountInput.text = Count.ToString();
        SaleBtn.gameObject.SetActive(Count > 0);
        CalculateExpectGain();
    }

    void OnSaleBtnClick()
    {
        //上架订单数量已达到最大限制
        if(DetailInfo.OrderList.Where(o => o.Flag == (int)TradeOrderFlag.InMarket).Count() >= MaxOrderCount)
        {
            // Only orders still flagged InMarket count toward MaxOrderCount.
            MgrSingleton<UIMgr>.Instance.PopLine("出售订单数量已达到最大限制");
            return;
        }

        //金额不足
        if(MgrSingleton<DataMgr>.Instance.PlayerData.Cash[(int)ECashType.Money] < Fee)
        {
            // Too little money for the listing fee returns without any message.
            return;
        }

        // The request re-reads both input fields as ints rather than using the cached Price and
        // Count.
        if (MgrSingleton<DataMgr>.Instance.GetItemCount(ItemID) >= int.Parse(CountInput.text))
        {
            C2T_TradeSale msg = new C2T_TradeSale();
            msg.ItemId = ItemID;
            msg.Count = int.Parse(CountInput.text);
            msg.Price = int.Parse(PriceInput.text);
            msg.ClientSeq = NetMgr.TradeSeq;
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeSale, msg);
        }
        else
        {
            MgrSingleton<UIMgr>.Instance.PopMessage("物品数量不足", null);
        }
    }

    void OnTradeGetItemDetailCallback(T2C_TradeGetItemDetail info)
    {
        if (info.Error != ErrorCode.ERR_Success)
        {
            // A failed reply leaves the previous display and DetailInfo unchanged.
            Log.NetError("[T2C_TradeGetItemDetail] [{0}] {1}", info.Error, info.Message);
            return;
        }

        //获取定价主页信息
        if (info.Flag == (int)TradeGetItemDetailOption.PricePage)
        {
            DetailInfo = info;

            //交易量
            TradeCount.text = DetailInfo.TradeCount.ToString();

            //关闭通知，释放就绪的toggle
            PriceContent.GetComponent<ToggleGroup>().allowSwitchOff = true;

            //销毁所有价格条目
            for (int i = 0; i < PriceItem.Count; ++i)
            {
                // Every pooled row is hidden and unbound first, so rows beyond the new list's
                // length stay hidden.
                PriceItem[i].SetActive(false);
                PriceItem[i].GetComponent<ToggleHelper>().Init(null);
            }

            //添加信息条目
            for (int i = 0; i < DetailInfo.TradeList.Count ; ++i)
            {
                // The pool only grows: a row is cloned from the template only when this list is
                // longer than any earlier one.
                if (PriceItem.Count <= i)
                {
                    //克隆multi中的第一个prefab条目
                    GameObject itemPrefab = Instantiate(PriceItem[0]);
                    itemPrefab.transform.SetParent(PriceContent);
                    itemPrefab.transform.localScale = Vector3.one;
                    PriceItem.Add(itemPrefab);

                    //开启背景
                    if (i % 2 == 0)
                    {
                        // The alternating shade is set only when a row is cloned, based on its
                        // index: even rows get black at 0.2 alpha, odd rows are clear.
                        itemPrefab.GetComponent<Image>().color  = Color.black*0.2f;
                    }
                    else//关闭
                    {
                        itemPrefab.GetComponent<Image>().color = Color.clear;
                    }
                }

                PriceItem[i].SetActive(true);
                    //信息
                PriceItem[i].transform.Find("UnitPrice").gameObject.GetComponent<Text>().text = DetailInfo.TradeList[i].Price.ToString();
                PriceItem[i].transform.Find("Count").gameObject.GetComponent<Text>().text = DetailInfo.TradeList[i].Count.ToString();
                    //toggle设置
                var unitPrice = DetailInfo.TradeList[i].Price;
                // The row's price is bound as the toggle argument and read back as args[0] in
                // OnPriceItemToggleChange.
                PriceItem[i].GetComponent<ToggleHelper>().Init(OnPriceItemToggleChange, unitPrice);
                // Setting isOn without notifying keeps the toggle callback from firing and
                // overwriting Price during the rebuild.
                PriceItem[i].GetComponent<Toggle>().SetIsOnWithoutNotify(false);                
            }

            //默认选中第一个
            PriceItem[0].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
            //赋值单价
            Price = DetailInfo.TradeList.Count > 0 ? DetailInfo.TradeList[0].Price : 1;
            // Price defaults to the first listed price, or to 1 when the trade list is empty.
            PriceInput.text = Price.ToString();
            //赋值当前数量
            Count = Mathf.Clamp(MgrSingleton<DataMgr>.Instance.GetItemCount(ItemID), 0, 999);
            CountInput.text = Count.ToString();
            // The sale button shows only when there is something to sell.
            SaleBtn.gameObject.SetActive(Count > 0);
            //计算预期收益
            CalculateExpectGain();



            //打开通知，限制玩家必须选中一个toggle
            PriceContent.GetComponent<ToggleGroup>().allowSwitchOff = false;

            //获取历史价格折线图信息
            List<List<int>> history = new List<List<int>>() { DetailInfo.HistoryPrice.Select(h => h.MaxPrice).ToList(), DetailInfo.HistoryPrice.Select(h => h.MinPrice).ToList() };
            //初始化
            HistoryLineChart.Init((int)EChartType.TradeItemHistoryLine, "历史价格走势", new List<string> { "最高成交价", "最低成交价" },
                new List<Color> { new Color(124, 255, 178, 255), new Color(255, 110, 118, 255)  });
            //设置数据
            HistoryLineChart.SetInfo(history, new List<string> { "七日前", "六日前", "五日前", "四日前", "三日前", "前日", "昨日"});


            //销毁所有
            for (int i = 0; i < OrderItem.Count; ++i)
            {
                // Rows are only hidden here; each row that is shown gets its cancel callback
                // rebound below.
                OrderItem[i].SetActive(false);
            }

            //添加信息条目
            for (int i = 0; i < DetailInfo.OrderList.Count; ++i)
            {
                //已完成订单不显示
                if (DetailInfo.OrderList[i].Flag == (int)TradeOrderFlag.Completed) continue;
                // Rows are addressed by the order's position in OrderList, skipped completed
                // orders included, so the pool grows in a loop until index i exists. For example,
                // a completed order at 0 and an open one at 1 fill row 1 and leave row 0 hidden.
                while (OrderItem.Count <= i)
                {
                    //克隆multi中的第一个prefab条目
                    GameObject itemPrefab = Instantiate(OrderItem[0]);
                    itemPrefab.transform.SetParent(OrderContent);
                    itemPrefab.transform.localScale = Vector3.one;
                    // New clones start hidden, so slots made only to reach index i stay invisible.
                    itemPrefab.SetActive(false);
                    OrderItem.Add(itemPrefab);
                }

                OrderItem[i].SetActive(true);
                OrderItem[i].transform.Find("ItemIcon").gameObject.GetComponent<ItemIcon>().SetInfo(DetailInfo.OrderList[i].ItemId, 0);
                OrderItem[i].transform.Find("Count").gameObject.GetComponent<Text>().text = $"{DetailInfo.OrderList[i].FinishCount}/{DetailInfo.OrderList[i].TargetCount}";
                OrderItem[i].transform.Find("UnitPrice").gameObject.GetComponent<Text>().text = DetailInfo.OrderList[i].Price.ToString();
                
                // The old callback is cleared first, so a reused row cancels only its current
                // order.
                OrderItem[i].transform.Find("CancelBtn").GetComponent<ButtonHelper>().ClearClickCallback();
                OrderItem[i].transform.Find("CancelBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(OnOrderCancelBtnClick, DetailInfo.OrderList[i].OrderId);
            }

            // Shows in-market orders against the limit, such as 3/10.
            OrderCount.text = $"{DetailInfo.OrderList.Where(o => o.Flag == (int)TradeOrderFlag.InMarket).Count()}/{MaxOrderCount}";
        }
    }

    void OnTradeSaleCallback(T2C_TradeSale data)
    {
        if (data.Error != ErrorCode.ERR_Success)
        {
            Log.Error("出售失败："+data.Message);
        }

        // The refresh runs even after a failure, so the page is reloaded from the server either
        // way.
        OnFreshBtnClick();
    }

    void OnTradeOrderCancelCallback(T2C_TradeOrderCancel data)
    {
        if(data.Error != ErrorCode.ERR_Success)
        {
            Log.Error("取消订单失败：" + data.Message);
        }

        // As with a sale, the refresh runs whether or not the cancel succeeded.
        OnFreshBtnClick();
    }

    void CalculateExpectGain()
    {
        Expect = (long)Price * Count;
        // The fee is config 4003's first value, plus its second value taken as a percent of Price,
        // rounded up per unit and multiplied by Count. For example, with values 10 and 3, Price
        // 250 and Count 4: 7.5 rounds up to 8, 8 × 4 = 32, so the fee is 42.
        Fee = MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(4003).Pint[0] + Mathf.CeilToInt(Price * MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(4003).Pint[1] / 100f) * Count;
        ExpectGain.text = Expect.ToString();
        ExpectFee.text = $"(上架费用:{Fee})";
    }
}
