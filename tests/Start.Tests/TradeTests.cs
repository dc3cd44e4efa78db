/*
 * Walks one role at a time through the hall's trade place, sending clicks and typed text to a
 * client Proc and waiting on the log lines of the Stand's Server. Each test builds its own Stand,
 * disposed at the end, so order ids, client sequence numbers and reply counts all start fresh.
 * OpenBandage, OpenWindow and Sell chain the usual clicks. After each request the test waits for
 * the server's reply line and then a short client wait, so the window has refreshed before the
 * screen is read. The cash figures checked in the server log follow from the starting cash and the
 * fee and tax rule stated on the class.
 */
using Xunit;
using static Harness;

/// The trade place's jobs from the hall, run as a person does against the server stand-in's order book. Every role
/// starts with 10000 cash and 5 bandages (item 2001) in its warehouse; SystemConfig: 20 orders a side per item
/// (4001/4002), sale fee and buy tax 10 + 5% of the price per unit, rounded up per unit (4003/4004).
public class TradeTests
{
    /// Hall -> trade place (the hall's TradeBtn), the item category "道具" (items 2001 bandage, 2002 old watch), the
    /// bandage selected: its price area shows with the Buy and Sale buttons.
    static void OpenBandage(Stand s, Proc c)
    {
        c.Send("click TradeBtn");
        Opened(c, "TradePlacePanel");
        c.Send("type TypeDrop 道具");
        // The category's list reply; the icon is clicked only after a short wait so the list has
        // been drawn.
        s.Server.WaitFor("T2C_TradeGetItemList(1 items)");
        c.Send("wait 0.3");
        c.Send("click ItemScroll/ItemIcon");
        // Matches any price reply for 2001, whatever its counts.
        s.Server.WaitFor("T2C_TradeGetItemPrice(item 2001");
        c.Send("wait 0.3");
    }

    /// In the open TradeSaleWindow: sells `count` at `price`; waits for the reply and the window's refresh.
    static void Sell(Stand s, Proc c, int price, int count, int times)
    {
        c.Send($"type SalePrice/PriceInput {price}");
        c.Send($"type SaleCount/CountInput {count}");
        c.Send("click PricePage/SaleBtn");
        // `times` counts every T2C_TradeSale reply on this server, so the second sale in a test
        // passes 2.
        s.Server.WaitFor("-> T2C_TradeSale(", times: times);
        c.Send("wait 0.3");
    }

    static void OpenWindow(Proc c, string button, string window)
    {
        c.Send($"click TradeHallPage/{button}");
        Opened(c, window);
    }

    [Fact]
    public void Sell_ListsTheOrder_TakesTheItemsFromTheWarehouse_AndTheFee()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "sam", "Seller1");
        OpenBandage(s, c);
        OpenWindow(c, "SaleBtn", "TradeSaleWindow");
        c.Send("type SalePrice/PriceInput 100");
        c.Send("type SaleCount/CountInput 2");
        string screen = c.ScreenShows("Gain  \"200\"");
        Assert.Contains("Gain  \"200\"", screen);
        Assert.Contains("Fee  \"(上架费用:20)\"", screen);     // 10 + ceil(100 * 5%) * 2

        c.Send("click PricePage/SaleBtn");
        // 10000 minus the fee of 20 is 9980; seq 1 is the client's first trade request.
        s.Server.WaitFor("sam C2T_TradeSale -> T2C_TradeSale(2 x 2001 at 100, seq 1) (gate sam: cash 9980, containers)");
        // After the sale the client asks for the item detail again, making two requests in total.
        s.Server.WaitFor("C2T_TradeGetItemDetail", times: 2);
        c.Send("wait 0.3");
        screen = c.ScreenShows("CountInput  image  input=\"3\"");
        // 5 bandages minus the 2 listed leaves 3.
        Assert.Contains("CountInput  image  input=\"3\"", screen);       // what is left in the warehouse
        Assert.Contains("UnitPrice  \"100\"\n                  Count  \"2\"", screen);   // on offer
        Assert.Contains("Count  \"0/2\"\n                  UnitPrice  \"100\"", screen); // own order
        // One sale order out of the 20 allowed per side.
        Assert.Contains("Count  \"1/20\"", screen);
    }

    [Fact]
    public void Buy_FillsAgainstTheCheapestOffer_WithTax_AndIsRefusedWhenCashIsShort()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "bob", "Buyer1");
        OpenBandage(s, c);
        OpenWindow(c, "SaleBtn", "TradeSaleWindow");
        Sell(s, c, 100, 2, 1);
        c.Send("click TradeSaleWindow");
        OpenWindow(c, "BuyBtn", "TradeBuyWindow");
        string screen = c.ScreenShows("PriceInput  image  input=\"100\"");
        Assert.Contains("PriceInput  image  input=\"100\"", screen);   // the cheapest offer
        // 10 plus 5% of 100.
        Assert.Contains("Tax  \"(购买税费:15)\"", screen);

        c.Send("click PricePage/BuyBtn");
        // 10000 - fee 20 - (100 + tax 15) + 100 for its own sale order
        s.Server.WaitFor("T2C_TradeBuy(1 x 2001 at 100, seq 2) (gate bob: cash 9965, containers)");
        // One detail request from opening, one after the sale and one after this buy.
        s.Server.WaitFor("C2T_TradeGetItemDetail", times: 3);
        c.Send("wait 0.3");
        screen = c.ScreenShows("TradeCount\n          Label  \"成交量\"\n          Text  \"1\"");
        Assert.Contains("TradeCount\n          Label  \"成交量\"\n          Text  \"1\"", screen);
        // One of the two listed bandages was bought, so one remains on offer.
        Assert.Contains("UnitPrice  \"100\"\n                  Count  \"1\"", screen);

        c.Send("type BuyPrice/PriceInput 99999999");
        c.Send("type BuyCount/CountInput 999");
        c.Send("click PricePage/BuyBtn");
        c.Send("wait 0.5");
        // 99999999 × 999 = 99899999001 before tax, far beyond the 9965 left, so the client blocks
        // the request.
        c.ScreenShows("Cost  \"99899999001\"");      // with the tax far above the cash: nothing sent
        // Still only the first buy reached the server.
        Assert.Equal(1, s.Server.Count("C2T_TradeBuy ->"));
    }

    [Fact]
    public void Browse_ItemList_SearchAndFilter_Records_OwnOrders_PricesAndHistory()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "ann", "Browser1");
        OpenBandage(s, c);
        OpenWindow(c, "SaleBtn", "TradeSaleWindow");
        Sell(s, c, 100, 1, 1);
        Sell(s, c, 120, 1, 2);
        c.Send("click TradeSaleWindow");
        OpenWindow(c, "BuyBtn", "TradeBuyWindow");
        // The buy window's price defaults to the cheapest offer, so this fills against the role's
        // own 100 order.
        c.Send("click PricePage/BuyBtn");                       // 1 at 100
        s.Server.WaitFor("-> T2C_TradeBuy(", times: 1);
        // At 50 nothing on offer is cheap enough, so this second buy rests as a buy order.
        c.Send("type BuyPrice/PriceInput 50");
        c.Send("wait 0.5");                                     // past the buy button's cooldown
        c.Send("click PricePage/BuyBtn");
        s.Server.WaitFor("-> T2C_TradeBuy(", times: 2);
        c.Send("wait 0.3");
        string screen = c.ScreenShows("LineChart  group alpha=1");
        Assert.Contains("LineChart  group alpha=1", screen);     // the history chart is drawn: today 100 to 100
        // The only trade so far was at 100, so today's low and high are both 100.
        s.Server.WaitFor("T2C_TradeGetItemDetail(item 2001: 1 traded, today 100-100)");
        c.Send("click TradeBuyWindow");

        c.Send("click TradeHallPage/FreshBtn");
        // The one fill produces two records for this role: its buy and its own sale.
        s.Server.WaitFor("T2C_TradeCompleteRecord(2 records)");
        c.Send("wait 0.3");
        screen = c.ScreenShows("\"卖出 绷带 ×1，单价 100，共 100\"");
        Assert.Contains("\"卖出 绷带 ×1，单价 100，共 100\"", screen);   // newest first; its own order filled
        Assert.Contains("\"买入 绷带 ×1，单价 100，共 100\"", screen);
        // The unfilled 120 sale order is still listed as on sale.
        Assert.Contains("TradeState  image=hall_jiaoyihang_biaoqian\n                    Text  \"出售中\"", screen);

        c.Send("type TypeDrop 道具");
        c.Send("type SearchInput 怀表");                          // not among the consumables
        c.Send("wait 0.3");
        c.ScreenShows("没有找到相关物品");
        c.Send("type SearchInput 绷");
        c.Send("click ItemScroll/ItemIcon");
        // One sale level at 120 and one buy level at 50 are left.
        s.Server.WaitFor("T2C_TradeGetItemPrice(item 2001: 1 sale, 1 buy prices)");
        c.Send("wait 0.3");
        screen = c.ScreenShows("Icon  image=item_icon_2001");
        Assert.Contains("Icon  image=item_icon_2001", screen);
        Assert.Contains("Title  \"绷带\"", screen);
        Assert.Contains("Sale1\n                Price  \"120\"\n                Count  \"1\"", screen);
        Assert.Contains("Buy1\n                Price  \"50\"\n                Count  \"1\"", screen);

        c.Send("click OrderListToggle");
        s.Server.WaitFor("T2C_TradeGetSelfOrderList(2 orders)");
        c.Send("wait 0.3");
        screen = c.ScreenShows("Count  \"0/1\"\n                    UnitPrice  \"120\"");
        Assert.Contains("Count  \"0/1\"\n                    UnitPrice  \"120\"", screen);
        // Both open orders, neither filled.
        Assert.Contains("Count  \"0/1\"\n                    UnitPrice  \"50\"", screen);
    }

    [Fact]
    public void Cancel_FromTheSaleWindow_TheBuyWindow_AndTheOrderList_GivesBackItemsAndCash()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "cat", "Cancel1");
        OpenBandage(s, c);
        OpenWindow(c, "SaleBtn", "TradeSaleWindow");
        Sell(s, c, 120, 1, 1);
        Sell(s, c, 130, 1, 2);
        // Fees here are 16 for the 120 order (10 + 6) and 17 for the 130 order (10 + ceil 6.5);
        // order ids start at 101.
        c.Send("click OrderPage/Order/CancelBtn");               // the 120 order
        s.Server.WaitFor("T2C_TradeOrderCancel(order 101, seq 3)");
        c.Send("click TradeSaleWindow");
        OpenWindow(c, "BuyBtn", "TradeBuyWindow");
        c.Send("type BuyPrice/PriceInput 50");
        c.Send("wait 0.5");                                     // past the buy button's cooldown
        c.Send("click PricePage/BuyBtn");
        // The tax on 50 is 10 + ceil(2.5) = 13, and the 50 itself is held while the order is open.
        s.Server.WaitFor("T2C_TradeBuy(1 x 2001 at 50, seq 4)");
        // Five detail requests so far: one from opening, one after each of the two sales, one
        // after the cancel and one after this buy.
        s.Server.WaitFor("C2T_TradeGetItemDetail", times: 5);
        c.Send("wait 0.3");
        c.Send("click OrderPage/Order/CancelBtn");               // the 130 order, listed first
        s.Server.WaitFor("T2C_TradeOrderCancel(order 102, seq 5)");
        c.Send("click TradeBuyWindow");
        c.Send("click OrderListToggle");
        // After both sale cancels only buy order 103 remains.
        s.Server.WaitFor("T2C_TradeGetSelfOrderList(1 orders)", times: 1);
        c.Send("wait 0.3");
        c.Send("click BuyList/Order/CancelBtn");                 // the 50 order
        // back: both bandages and the 50 held for the buy order; kept: fees 16 + 17 and tax 13
        s.Server.WaitFor("T2C_TradeOrderCancel(order 103, seq 6) (gate cat: cash 9954, containers)");
        s.Server.WaitFor("T2C_TradeGetSelfOrderList(0 orders)");
        c.Send("wait 0.3");
        // No cancel button left means the order list is empty.
        Assert.DoesNotContain("CancelBtn", c.Screen());
        c.Send("click TradeHallToggle");
        c.Send("type TypeDrop 道具");
        s.Server.WaitFor("T2C_TradeGetItemList(1 items)", times: 2);
        c.Send("wait 0.3");
        c.Send("click ItemScroll/ItemIcon");
        s.Server.WaitFor("T2C_TradeGetItemPrice(item 2001", times: 2);
        c.Send("wait 0.3");
        OpenWindow(c, "SaleBtn", "TradeSaleWindow");
        // Both cancelled bandage orders are back in the warehouse, giving 5 again.
        c.ScreenShows("CountInput  image  input=\"5\"");
    }

    [Fact]
    public void FastBuy_PricesEachItem_ThenBuysTheBatch()
    {
        using var s = new Stand();
        Proc seller = NewRoleInHall(s, NewDir(), "sid", "Seller2");
        OpenBandage(s, seller);
        OpenWindow(seller, "SaleBtn", "TradeSaleWindow");
        // This role lists 2 bandages at 100 and then leaves; the order stays on the server for the
        // next role.
        Sell(s, seller, 100, 2, 1);
        seller.Send("quit");
        Assert.True(seller.Exited(20000));

        Proc c = NewRoleInHall(s, NewDir(), "fay", "FastBuy1");
        c.Send("click FastBuyBtn");                              // in the hall: 2 bandages and 1 old watch
        Opened(c, "FastBuyWindow");
        // Nobody trades the old watch, so its price shows as "--".
        s.Server.WaitFor("T2C_TradeGetItemPrice(item 2002: 0 sale, 0 buy prices)");
        c.Send("wait 0.3");
        string screen = c.ScreenShows("Name  \"绷带\"\n                Price  \"100\"");
        Assert.Contains("Name  \"绷带\"\n                Price  \"100\"", screen);
        Assert.Contains("Name  \"旧怀表\"\n                Price  \"--\"", screen);
        Assert.Contains("Cost  \"200\"\n          Tax  \"20\"", screen);   // 2 x 100, 10 + 5 x 2

        c.Send("click FastBuyWindow/Frame/BuyBtn");
        // 10000 - (2 x 100 + tax 20)
        s.Server.WaitFor("T2C_TradeBuyBatch(bought [2x2001], not []) (gate fay: cash 9780, containers)");
        // A successful batch closes the window.
        c.WaitFor("关闭UI：[FastBuyWindow]");
    }

    [Fact]
    public void Rules_OrderLimit_TaxPerUnit_ClientSeqRisesAndStartsAgainOnANewConnection()
    {
        using var s = new Stand();
        string dir = NewDir();
        Proc c = NewRoleInHall(s, dir, "lim", "Limit1");
        OpenBandage(s, c);
        OpenWindow(c, "BuyBtn", "TradeBuyWindow");
        c.Send("type BuyPrice/PriceInput 1");
        // The lowest price still pays the flat 10 plus one rounded-up unit of tax.
        c.ScreenShows("Tax  \"(购买税费:11)\"");   // 10 + ceil(1 * 5%)
        for (int i = 1; i <= 20; i++)
        {
            c.Send("click PricePage/BuyBtn");
            // The seq equals the loop count, so the client's sequence number rises by one per
            // trade request, starting at 1.
            s.Server.WaitFor($"T2C_TradeBuy(1 x 2001 at 1, seq {i})");
            // The opening detail request plus one after each buy.
            s.Server.WaitFor("C2T_TradeGetItemDetail", times: i + 1);
            c.Send("wait 0.5");                                    // past the buy button's cooldown
        }
        s.Server.WaitFor("seq 20) (gate lim: cash 9760, containers)");   // 20 x (1 + 11)
        c.Send("click PricePage/BuyBtn");                          // the 21st: refused by the client
        // The client checks the 20-order limit itself and shows this message instead of sending.
        string screen = c.ScreenShows("购买订单数量已达到最大限制");
        Assert.Contains("Count  \"20/20\"", screen);
        Assert.Equal(20, s.Server.Count("C2T_TradeBuy ->"));
        c.Send("quit");

        // A new client process on the same persistent directory logs in again with the same
        // password.
        c = s.Client(dir);                                         // a new client: ClientSeq from 1 again
        LogIn(c, null, "pw");
        c.WaitFor("关闭UI：[LoadStable]");
        c.Send("click TradeBtn");
        Opened(c, "TradePlacePanel");
        c.Send("click OrderListToggle");
        s.Server.WaitFor("T2C_TradeGetSelfOrderList(20 orders)");
        c.Send("wait 0.3");
        c.Send("click BuyList/Order/CancelBtn");
        // The cancel of the first buy order carries seq 1, so the count began again on this
        // connection.
        s.Server.WaitFor("T2C_TradeOrderCancel(order 101, seq 1)");
    }
}
