/*
 * Quotes and buys a batch of items from the trade server. SetInfo copies the requested items and
 * starts a coroutine that sends one price request per item, one per frame. It then waits under a
 * mask until the price replies match the requests before showing total cost and tax. Each reply
 * adds a row, the quantity that can be bought from the first listing, and that quantity's cost and
 * tax, then rechecks whether the player's money covers the running total. The buy button sends the
 * gathered list as one batch request, and the batch reply closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Proto;

public class FastBuyWindow : BaseUI
{
    /// <summary>
    /// 预计花费
    /// </summary>
    private Text ExpectCost;
    /// <summary>
    /// 预计税费
    /// </summary>
    private Text TaxCost;
    /// <summary>
    /// 购买列表容器
    /// </summary>
    private Transform Content;
    /// <summary>
    /// 购买项
    /// </summary>
    private GameObject BuyItem;

    /// <summary>
    /// 购买按钮
    /// </summary>
    private ButtonHelper BuyBtn;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private ButtonHelper CloseBtn;
    /// <summary>
    /// 遮罩
    /// </summary>
    private GameObject Mask;

    /// <summary>
    /// 购买物品
    /// </summary>
    private List<BatchItemInfo> ItemList;
    /// <summary>
    /// 预计花费数量
    /// </summary>
    private long CostCount;
    /// <summary>
    /// 预计税费数量
    /// </summary>
    private long Tax;
    /// <summary>
    /// 对物品数量检查协程
    /// </summary>
    private Coroutine SetInfoLife;
    /// <summary>
    /// 发出请求次数
    /// </summary>
    private int ReqCount = 0;
    /// <summary>
    /// 收到响应次数
    /// </summary>
    private int RspCount = 0;
    /// <summary>
    /// 需要购买的物品列表
    /// </summary>
    private List<BatchItemInfo> NeedBuyItemList = new List<BatchItemInfo>();

    private void Awake()
    {
        ExpectCost = transform.Find("Frame/Expect/Cost").GetComponent<Text>();
        TaxCost = transform.Find("Frame/Expect/Tax").GetComponent<Text>();
        Content = transform.Find("Frame/Scroll/View/Content");
        // The first child of Content is a hidden template row that price replies clone. It stays
        // in Content, and the row striping counts it.
        BuyItem = Content.GetChild(0).gameObject;
        BuyItem.SetActive(false);
        BuyBtn = transform.Find("Frame/BuyBtn").GetComponent<ButtonHelper>();
        CloseBtn = transform.Find("Frame/CloseBtn").GetComponent<ButtonHelper>();
        Mask = transform.Find("Mask").gameObject;
        // The mask is up from the start, and SetInfoRun lowers it only after every price reply has
        // arrived.
        Mask.SetActive(true);
    }

    private void OnEnable()
    {
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemPrice_Callback += OnTradeItemPriceCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeBuyBatch_Callback += OnTradeBuyBatchCallback;

        BuyBtn.SetNormalClickCallback(OnBuyBtnNormalClick);
        BuyBtn.SetGrayClickCallback(OnBuyBtnGrayClick);
        CloseBtn.SetNormalClickCallback(OnCloseBtnNormalClick);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        MgrSingleton<NetMgr>.Instance.T2C_TradeGetItemPrice_Callback -= OnTradeItemPriceCallback;
        MgrSingleton<NetMgr>.Instance.T2C_TradeBuyBatch_Callback -= OnTradeBuyBatchCallback;

        BuyBtn.ClearClickCallback();
        CloseBtn.ClearClickCallback();
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);

        // Stopping the coroutine here means a window disabled mid-quote never fills in the totals.
        if (SetInfoLife != null)
        {
            StopCoroutine(SetInfoLife);
            SetInfoLife = null;
        }
    }

    public void SetInfo(List<BatchItemInfo> itemList)
    {
        // The window keeps its own list, so adding or removing entries in the caller's list later
        // does not change what replies are matched against.
        ItemList = new List<BatchItemInfo>();
        ItemList.AddRange(itemList);
        SetInfoLife = StartCoroutine(SetInfoRun());
    }

    /// <summary>
    /// 检查购买物品信息，拉取价格
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetInfoRun()
    {
        Mask.SetActive(true);
        for (int i = 0; i < ItemList.Count; i++)
        {
            C2T_TradeGetItemPrice req = new C2T_TradeGetItemPrice();
            req.ItemId = ItemList[i].ItemId;
            MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeGetItemPrice, req);
            ReqCount++;
            yield return null;
        }

        // Replies arrive through OnTradeItemPriceCallback, which increments RspCount; this loop
        // checks once per frame until RspCount catches up with ReqCount. An error reply stops the
        // coroutine and closes the window instead.
        while (RspCount < ReqCount)
        {
            yield return null;
        }

        ExpectCost.text = CostCount.ToString();
        TaxCost.text = $"{Tax}";
        Mask.SetActive(false);

        SetInfoLife = null;
    }

    /// <summary>
    /// 拉取交易物品响应
    /// </summary>
    /// <param name="data"></param>
    private void OnTradeItemPriceCallback(T2C_TradeGetItemPrice data)
    {
        // On any error the whole quote is dropped: the coroutine stops and the window closes, so
        // no partial totals are shown.
        if (data.Error != 0)
        {
            Log.Error("获取价格失败：" + data.Message);
            StopCoroutine(SetInfoLife);
            SetInfoLife = null;
            Close();
            return;
        }

        GameObject item = Instantiate(BuyItem, Content);
        item.SetActive(true);
        item.transform.Find("Name").GetComponent<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(data.ItemId).Name);

        // Content still holds the template, so the first row makes childCount 2 and gets the dark
        // stripe, the second makes 3 and stays clear, and rows alternate from there.
        if (Content.childCount % 2 == 0)
        {
            item.GetComponent<Image>().color = Color.black * 0.2f;
        }
        else
        {
            item.GetComponent<Image>().color = Color.clear;
        }

        // Only the first listing is used. The count bought is the smaller of the requested count
        // and that listing's count: requesting 5 against a listing of 3 buys 3. The requested
        // count comes from the first ItemList entry with this ItemId. An item with no listings
        // shows "--" and is left out of the purchase and the totals.
        if (data.SaleList.Count > 0)
        {
            item.transform.Find("Price").GetComponent<Text>().text = data.SaleList[0].Price.ToString();
            BatchItemInfo buyInfo = new BatchItemInfo();
            buyInfo.ItemId = data.ItemId;
            buyInfo.Count = System.Math.Min(ItemList.Find(x => x.ItemId == data.ItemId).Count, data.SaleList[0].Count);
            CostCount += data.SaleList[0].Price * buyInfo.Count;
            NeedBuyItemList.Add(buyInfo);
            // Tax per item is Pint[0] plus Pint[1] percent of the price, rounded up, for each unit.
            // With {10, 5}, price 250 and 2 units that is 10 + ceil(12.5) × 2 = 36.
            Tax += MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(4004).Pint[0] + Mathf.CeilToInt(data.SaleList[0].Price * MgrSingleton<ConfigMgr>.Instance.GetSystemConfig(4004).Pint[1] / 100.0f) * buyInfo.Count;
        }
        else
        {
            item.transform.Find("Price").GetComponent<Text>().text = "--";
        }

        // Affordability is rechecked after each reply against the running cost plus tax, so the
        // button reflects the totals as of the latest reply. Clicking the button in its gray state
        // does nothing.
        if (MgrSingleton<DataMgr>.Instance.PlayerData.Cash[(int)ECashType.Money] >= CostCount + Tax)
        {
            BuyBtn.SetState(ButtonHelper.EButtonState.Normal);
        }
        else
        {
            BuyBtn.SetState(ButtonHelper.EButtonState.Gray);
        }
        RspCount++;
    }

    /// <summary>
    /// 快捷购买响应
    /// </summary>
    /// <param name="data"></param>
    private void OnTradeBuyBatchCallback(T2C_TradeBuyBatch data)
    {
        // The window closes on any batch reply; the reply contents are not read.
        Close();
    }

    /// <summary>
    /// 购买按钮
    /// </summary>
    /// <param name="args"></param>
    private void OnBuyBtnNormalClick(object[] args)
    {
        C2T_TradeBuyBatch req = new C2T_TradeBuyBatch();
        // The batch holds only the items that had a listing, each with its count capped by that
        // first listing.
        req.Infos = NeedBuyItemList;
        req.ClientSeq = NetMgr.TradeSeq;
        MgrSingleton<NetMgr>.Instance.TradeSend(OuterMessage.C2T_TradeBuyBatch, req);
    }

    /// <summary>
    /// 购买按钮灰色状态点击
    /// </summary>
    /// <param name="args"></param>
    private void OnBuyBtnGrayClick(object[] args)
    {

    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnCloseBtnNormalClick(object[] obj)
    {
        Close();
    }
}
