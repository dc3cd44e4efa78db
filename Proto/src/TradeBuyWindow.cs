/*
 * Buy window for one tradable item: SetInfo stores the item ID and fills the icon and owned count,
 * and Start sends a detail request over NetMgr. A successful detail reply rebuilds three areas
 * from pooled rows: a selectable price list, a two-series price history chart and the player's
 * order list. Price and count come from a selected row or the two input fields, and every change
 * recomputes expected cost and tax through CalculateExpectCost. A buy or cancel reply, success or
 * not, triggers a fresh detail request, so the display is rebuilt from server data. Network and UI
 * listeners are attached only while enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TradeBuyWindow : BaseUI
{
    /// <summary>
    /// Row pools: element 0 is the scene template taken in Awake; further rows are cloned from it
    /// on demand and never destroyed, only hidden when a reply has fewer entries.
    /// </summary>
    private List<GameObject> PriceItem = new List<GameObject>();
    private List<GameObject> OrderItem = new List<GameObject>();

    /// <summary>
    /// Current bid; the input handler clamps it to 1..99999999, while a selected price row or a
    /// detail reply copies a row price in directly. Count is clamped to 1..999 and reset to 1 on
    /// each detail reply.
    /// </summary>
    private int Price = 1;
    private int Count = 1;

    /// <summary>
    /// Expect and Tax are long because Price times Count can exceed int: 99,999,999 × 999 is about
    /// 9.99 × 10^10, far above int.MaxValue.
    /// </summary>
    private long Expect = 1;
    private long Tax = 1;

    /// <summary>
    /// Cap on orders counted by Flag 2; Awake replaces this value with the first integer of system
    /// config 4001.
    /// </summary>
    private int MaxOrderCount = 10;

    private Button CloseBtn;

    private ItemIcon Icon;
    private Text HasCount;
    private Text TradeCount;
    private Button FreshBtn;
    private Transform PricePage;
    private Transform PriceContent;
    private InputField PriceInput;
    private InputField CountInput;
    private Text ExpectCost;
    private Text ExpectTax;
    private Button BuyBtn;
    private Transform HistoryPage;
    private LineChartHelper HistoryLineChart;
    private Transform OrderPage;
    private Text OrderCount;
    private Transform OrderContent;

    private int ItemID;
    /// <summary>
    /// Set only by a successful detail reply with Flag 1; OnBuyBtnClick and the order counter read
    /// its OrderList.
    /// </summary>
    private Proto.T2C_TradeGetItemDetail DetailInfo;

    void Awake()
    {
        // The close button is the Button on the window's root object itself, not one inside Frame.
        CloseBtn = GetComponent<Button>();
        Icon = transform.Find("Frame/ItemIcon").GetComponent<ItemIcon>();
        HasCount = transform.Find("Frame/HasCount/Text").GetComponent<Text>();
        TradeCount = transform.Find("Frame/TradeCount/Text").GetComponent<Text>();
        FreshBtn = transform.Find("Frame/FreshBtn").GetComponent<Button>();
        PricePage = transform.Find("Frame/PricePage");
        PriceContent = PricePage.Find("Scroll/View/Content");
        // The first child of the price list becomes the template: its toggle callback is cleared
        // and it stays hidden until a reply fills it.
        PriceItem.Add(PriceContent.GetChild(0).gameObject);
        PriceItem[0].GetComponent<ToggleHelper>().Init(null);
        PriceItem[0].SetActive(false);
        PriceInput = PricePage.Find("BuyPrice/PriceInput").GetComponent<InputField>();
        CountInput = PricePage.Find("BuyCount/CountInput").GetComponent<InputField>();
        ExpectCost = PricePage.Find("Expect/Cost").GetComponent<Text>();
        ExpectTax = PricePage.Find("Expect/Tax").GetComponent<Text>();
        BuyBtn = PricePage.Find("BuyBtn").GetComponent<Button>();
        HistoryPage = transform.Find("Frame/HistoryPage");
        HistoryLineChart = HistoryPage.Find("LineChart").GetComponent<LineChartHelper>();
        OrderPage = transform.Find("Frame/OrderPage");
        OrderCount = OrderPage.Find("Title/Count").GetComponent<Text>();
        OrderContent = OrderPage.Find("Scroll/View/Content");
        OrderItem.Add(OrderContent.GetChild(0).gameObject);
        // The order template likewise gets its cancel callback reset and is hidden until needed.
        OrderItem[0].transform.Find("CancelBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(null);
        OrderItem[0].SetActive(false);

        MaxOrderCount = MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(4001).Pint[0];
    }

    private void Start()
    {
        // The first detail request uses whatever ItemID holds at this point, so SetInfo must run
        // before the first frame; otherwise the request goes out with the default 0.
        OnFreshBtnClick();
    }

    private void OnEnable()
    {
        AddListener();
    }

    private void OnDisable()
    {
        ClearListener();
    }

    /// <summary>
    /// 添加监听
    /// </summary>
    private void AddListener()
    {
        // NetMgr is a shared singleton, so these subscriptions are removed in ClearListener; left
        // in place, a disabled window would keep rebuilding on every trade reply.
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemDetail_Callback += OnTradeGetItemDetailCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeBuy_Callback += OnTradeBuyCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeOrderCancel_Callback += OnTradeOrderCancelCallback;

        CloseBtn.onClick.AddListener(Close);
        FreshBtn.onClick.AddListener(OnFreshBtnClick);
        PriceInput.onValueChanged.AddListener(OnPriceInputChanged);
        CountInput.onValueChanged.AddListener(OnCountInputChanged);
        BuyBtn.onClick.AddListener(OnBuyBtnClick);
    }

    private void ClearListener()
    {
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemDetail_Callback -= OnTradeGetItemDetailCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeBuy_Callback -= OnTradeBuyCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeOrderCancel_Callback -= OnTradeOrderCancelCallback;

        CloseBtn.onClick.RemoveListener(Close);
        FreshBtn.onClick.RemoveListener(OnFreshBtnClick);
        PriceInput.onValueChanged.RemoveListener(OnPriceInputChanged);
        CountInput.onValueChanged.RemoveListener(OnCountInputChanged);
        BuyBtn.onClick.RemoveListener(OnBuyBtnClick);
    }

    /// <summary>
    /// 设置信息
    /// </summary>
    public void SetInfo(int itemID)
    {
        // Every later request (refresh, buy) reads ItemID, so this value drives all server traffic
        // for the window.
        ItemID = itemID;
        Proto.ItemConfig cfg = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(itemID);
        Icon.SetInfo(cfg,0);
        Icon.SetClickType(EItemIconClickType.OnlyDetail);
        HasCount.text = MgrSingleton<DataMgr>.Instance.GetItemCount(itemID).ToString();
    }

    /// <summary>
    /// 价格Item选择发生变化事件
    /// </summary>
    /// <param name="isOn"></param>
    private void OnPriceItemToggleChange(bool isOn,object[] args)
    {
        // Only the row being switched on acts; the row switched off in the same group change is
        // ignored. args[0] is the row price bound in the detail callback, so selecting a row
        // copies its price into the bid and input field.
        if(isOn)
        {
            Price = (int)args[0];
            PriceInput.text = Price.ToString();
            CalculateExpectCost();
        }
    }

    /// <summary>
    /// 刷新按钮点击事件
    /// </summary>
    private void OnFreshBtnClick()
    {
        Proto.C2T_TradeGetItemDetail data = new Proto.C2T_TradeGetItemDetail();
        data.ItemId = ItemID;
        data.Flag = 1;  // 1：请求详细信息
        MgrSingleton<NetMgr>.Instance.TradeSend(Proto.OuterMessage.C2T_TradeGetItemDetail,data);
    }

    /// <summary>
    /// 价格输入框更改事件
    /// </summary>
    /// <param name="str"></param>
    private void OnPriceInputChanged(string str)
    {
        // An emptied field counts as 1. Writing the clamped value back fires onValueChanged once
        // more with text that parses to the same value, so it settles; typing 0 gives Price 1 and
        // text "1".
        if(string.IsNullOrEmpty(str))
        {
            str = "1";
        }
        Price = Mathf.Clamp(int.Parse(str),1, 99999999);
        PriceInput.text = Price.ToString();
        CalculateExpectCost();
    }

    /// <summary>
    /// 数量输入框更改事件
    /// </summary>
    /// <param name="str"></param>
    private void OnCountInputChanged(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            str = "1";
        }
        // Same handling as the price field with range 1..999; typing 1500 gives Count 999.
        Count = Mathf.Clamp(int.Parse(str), 1, 999);
        CountInput.text = Count.ToString();
        CalculateExpectCost();
    }

    /// <summary>
    /// 购买按钮点击事件
    /// </summary>
    private void OnBuyBtnClick()
    {
        // Only orders with Flag 2 count toward MaxOrderCount, the same count displayed in
        // OrderCount.
        if (DetailInfo.OrderList.Where(o => o.Flag == 2).Count() >= MaxOrderCount)
        {
            MgrSingleton<UIMgr>.Instance.PopLine("购买订单数量已达到最大限制");
            return;
        }
        // The money must cover cost plus tax. If it does not, nothing is sent and no message is
        // shown.
        if (MgrSingleton<DataMgr>.Instance.PlayerData.Cash[(int)ECashType.Money] >= (Expect + Tax))
        {
            // Price and Count are sent as last set by the inputs or row selection, the same values
            // CalculateExpectCost used for Expect and Tax above.
            Proto.C2T_TradeBuy data = new Proto.C2T_TradeBuy();
            data.ItemId = ItemID;
            data.Count = Count;
            data.Price = Price;
            data.ClientSeq = NetMgr.TradeSeq;
            MgrSingleton<NetMgr>.Instance.TradeSend(Proto.OuterMessage.C2T_TradeBuy, data);
        }
    }

    /// <summary>
    /// 取消订单点击事件
    /// </summary>
    /// <param name="args"></param>
    private void OnOrderCancelBtnClick(object[] args)
    {
        Proto.C2T_TradeOrderCancel data = new Proto.C2T_TradeOrderCancel();
        // args[0] is the OrderId bound to this row's cancel button in the detail callback, boxed
        // as long, so the unboxing cast must stay long.
        data.OrderId = (long)args[0];
        data.ClientSeq = NetMgr.TradeSeq;
        MgrSingleton<NetMgr>.Instance.TradeSend(Proto.OuterMessage.C2T_TradeOrderCancel, data);
    }

    /// <summary>
    /// 获取物品交易详细信息回调
    /// </summary>
    /// <param name="data"></param>
    private void OnTradeGetItemDetailCallback(Proto.T2C_TradeGetItemDetail data)
    {
        // Error replies are logged and leave DetailInfo and the whole display unchanged.
        if (data.Error != 0)
        {
            Log.NetError($"[T2C_TradeGetItemDetail] [{data.Error}] {data.Message}");
            return;
        }
        if (data.Flag == 1)
        {
            //获取物品交易详细信息
            DetailInfo = data;
            //交易数量显示
            TradeCount.text = DetailInfo.TradeCount.ToString();
            //设置PriceContent上的Toggle的AllowSwitchOff
            PriceContent.GetComponent<ToggleGroup>().allowSwitchOff = true;
            //不足需要：取消高亮且隐藏所有的Item
            for (int i = 0; i < PriceItem.Count; i++)
            {
                // Every pooled row is hidden and its toggle callback cleared first, so rows beyond
                // the new TradeList length stay hidden and cannot fire OnPriceItemToggleChange.
                PriceItem[i].SetActive(false);
                PriceItem[i].GetComponent<ToggleHelper>().Init(null);
            }
            for (int i = 0; i < DetailInfo.TradeList.Count; i++)
            {
                //不足(物品交易者物品的信息数量 大于 物品的 UI Item) 需要：创建物品项，（注意克隆物品时添加子元素则会造成克隆也会导致创建所以应该在克隆前完成内容初始化）并设置背景颜色使其颜色间隔
                if (PriceItem.Count <= i)
                {
                    // Cloning happens only from index 1 on, so the template row keeps its own
                    // background; clones alternate, with even indices darkened and odd ones
                    // transparent.
                    GameObject tempItem = Instantiate(PriceItem[0]);
                    tempItem.transform.SetParent(PriceContent);
                    tempItem.transform.localScale = Vector3.one;
                    //添加到PriceItem,用于管理第一视角盘口Item
                    PriceItem.Add(tempItem);
                    if (i % 2 == 0)
                    {
                        tempItem.GetComponent<Image>().color = Color.black * 0.2f;
                    }
                    else
                    {
                        tempItem.GetComponent<Image>().color = Color.clear;
                    }
                }
                //物品交易者物品的信息中每一个 交易信息在UI上显示（需激活、更新显示物品名称、交易数量、信息是第几个）
                PriceItem[i].SetActive(true);
                PriceItem[i].transform.Find("UnitPrice").gameObject.GetComponent<Text>().text = DetailInfo.TradeList[i].Price.ToString();
                PriceItem[i].transform.Find("Count").gameObject.GetComponent<Text>().text = DetailInfo.TradeList[i].Count.ToString();
                // The row's price, despite the variable name, is the argument handed back to
                // OnPriceItemToggleChange.
                int index = DetailInfo.TradeList[i].Price;
                PriceItem[i].GetComponent<ToggleHelper>().Init(OnPriceItemToggleChange, index);
                PriceItem[i].GetComponent<Toggle>().SetIsOnWithoutNotify(false);//初始化消除勾选
            }
            //初始化设置第一项为默认高亮项
            PriceItem[0].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
            //设置PriceContent上的Toggle的AllowSwitchOff
            PriceContent.GetComponent<ToggleGroup>().allowSwitchOff = false;
            //购买价格根据第一盘口更新是否得赋初值
            if (DetailInfo.TradeList.Count > 0)
            {
                // The bid follows the first row, matching the row marked on above; with an empty
                // list that row stays hidden and the bid falls back to 1.
                Price = DetailInfo.TradeList[0].Price;
            }
            else
            {
                Price = 1;
            }
            PriceInput.text = Price.ToString();
            Count = 1;
            CountInput.text = Count.ToString();
            CalculateExpectCost();

            //将历史价格的两组数据放到genericList中
            List<List<int>> data1 = new List<List<int>>();
            // Series 0 is each history entry's MaxPrice and series 1 its MinPrice, in reply order;
            // the x-axis always receives the same seven fixed labels.
            data1.Add(DetailInfo.HistoryPrice.Select(h => h.MaxPrice).ToList());
            data1.Add(DetailInfo.HistoryPrice.Select(h => h.MinPrice).ToList());
            LineChartHelper histoyLine = HistoryLineChart;
            histoyLine.Init(0, "历史价格走势", new List<string> { "最高成交价", "最低成交价" }, new List<Color> {
                new Color(124f, 255f, 178f, 255f),new Color(255f, 110f, 118f, 255f)});
            histoyLine.SetInfo(data1, new List<string> { "七日前", "六日前", "五日前", "四日前", "三日前", "前日", "昨日" });

            //交易：不足需要：隐藏所有的Item
            for (int i = 0; i < OrderItem.Count; i++)
            {
                // Order rows are hidden first; afterwards row i shows OrderList[i], so an entry
                // with Flag 1 leaves its slot hidden instead of compacting the list.
                OrderItem[i].SetActive(false);
            }
            for (int i = 0; i < DetailInfo.OrderList.Count; i++)
            {
                //每一个（未完成）的 交易信息在UI上
                if (DetailInfo.OrderList[i].Flag != 1)
                {
                    //不足(物品玩家购买请求消息的信息数量 大于 物品的 UI Item) 需要：创建物品项
                    while (OrderItem.Count <= i)
                    {
                        // The while loop fills any gap so that index i exists even when earlier
                        // Flag 1 entries produced no visible row; new rows start hidden.
                        GameObject tempItem = Instantiate(OrderItem[0]);
                        tempItem.transform.SetParent(OrderContent);
                        tempItem.transform.localScale = Vector3.one;
                        tempItem.SetActive(false);
                        //添加到OrderItem,用于管理我的订单Item
                        OrderItem.Add(tempItem);
                    }
                    OrderItem[i].SetActive(true);
                    OrderItem[i].transform.Find("ItemIcon").gameObject.GetComponent<ItemIcon>().SetInfo(DetailInfo.OrderList[i].ItemId, 0);
                    OrderItem[i].transform.Find("Count").gameObject.GetComponent<Text>().text = ($"{DetailInfo.OrderList[i].FinishCount}/{DetailInfo.OrderList[i].TargetCount}");
                    OrderItem[i].transform.Find("UnitPrice").gameObject.GetComponent<Text>().text = DetailInfo.OrderList[i].Price.ToString();
                    // Clearing before setting ensures a reused row drops the previous order's
                    // cancel callback before binding this order's OrderId.
                    OrderItem[i].transform.Find("CancelBtn").GetComponent<ButtonHelper>().ClearClickCallback();
                    OrderItem[i].transform.Find("CancelBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(OnOrderCancelBtnClick,DetailInfo.OrderList[i].OrderId);
                }
            }
            //我的订单：显示历史订单和最大数量
            OrderCount.text = $"{((DetailInfo.OrderList.Where(o => o.Flag == 2).Count()).ToString())}/{MaxOrderCount}";
        }
    }

    /// <summary>
    /// 交易购买回调
    /// </summary>
    /// <param name="data"></param>
    private void OnTradeBuyCallback(Proto.T2C_TradeBuy data)
    {
        if (data.Error != 0)
        {
            Log.Error("购买失败：" + data.Message);
        }
        // Whether the buy succeeded or failed, a new detail request follows so prices, counts and
        // orders come from the server again.
        OnFreshBtnClick();
    }

    /// <summary>
    /// 交易订单取消回调
    /// </summary>
    /// <param name="data"></param>
    private void OnTradeOrderCancelCallback(Proto.T2C_TradeOrderCancel data)
    {
        if (data.Error != 0)
        {
            Log.Error("取消订单失败：" + data.Message);
        }
        // Same refresh-after-reply rule as buying, so a cancelled order disappears only once the
        // new detail reply arrives.
        OnFreshBtnClick();
    }

    /// <summary>
    /// 计算喊价与价税
    /// </summary>
    private void CalculateExpectCost()
    {
        // For Price 250 and Count 4, Expect is 1000; the long casts keep the product from
        // overflowing int.
        Expect = (long)Price * (long)Count;
        // Tax is a flat amount from config 4004 Pint[0] plus Price × Pint[1] / 100 rounded up per
        // unit, times Count. With Pint[0] 5 and Pint[1] 3, Price 250 and Count 4 give 750 / 100 =
        // 7.5, ceiled to 8, × 4 = 32, + 5 = 37.
        Tax = (long)(MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(4004).Pint[0] + Mathf.CeilToInt((float)(Price * MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(4004).Pint[1]) / 100) * Count);
        ExpectCost.text = Expect.ToString();
        ExpectTax.text = $"(购买税费:{Tax})";
    }
}
