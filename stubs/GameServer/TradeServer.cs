// Stand-in for the Trade server's order book (browse, price history, buy, sell, cancel, batch buy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Proto;

public sealed partial class Role
{
    /// <summary>Trade connection whose ClientSeq is tracked (a new connection starts again from 0), and its last ClientSeq.</summary>
    public uint TradeConn;
    public long TradeSeq;
    /// <summary>This role's fills, newest first.</summary>
    public List<CompletedItemInfo> TradeRecords = new List<CompletedItemInfo>();
}

/// <summary>
/// One order: a buy order holds its cash (Price x what is left), a sale order its items, until filled or cancelled.
/// </summary>
public sealed class TradeOrder
{
    public long Id;
    public Account Owner;
    public int ItemId, Price, Target, Finished;
    public bool Sale;
    public int Left => Target - Finished;
}

/// <summary>
/// The order book of one item: open orders (oldest first) and every fill (day, price, count).
/// </summary>
public sealed class TradeBook
{
    public List<TradeOrder> Orders = new List<TradeOrder>();
    public List<(DateTime Day, int Price, int Count)> Fills = new List<(DateTime, int, int)>();
}

public static partial class GameState
{
    public const int ErrTradeSeq = 20, ErrTradeLimit = 21, ErrTradeCash = 22, ErrTradeItems = 23, ErrTradeOrder = 24, ErrTradeArgs = 25;
    // SystemConfig rows of the shipped table: order limits per item (4001 buy, 4002 sale), the sale fee (4003) and the
    // buy tax (4004), each a flat part + percent of the price per unit, rounded up per unit. Both windows send the same
    // detail request and count every open order of theirs on the item, so each limit counts those too.
    public static int BuyOrderLimit => Table<SystemConfig>()[4001].Pint[0];
    public static int SaleOrderLimit => Table<SystemConfig>()[4002].Pint[0];
    private static int[] SaleFee => Table<SystemConfig>()[4003].Pint;
    private static int[] BuyTax => Table<SystemConfig>()[4004].Pint;
    public const int HistoryDays = 7, RecordsKept = 20;
    private const int Warehouse = 1, WarehouseWidth = 10, WarehouseHeight = 6;  // ContainerConfig 1

    public static readonly Dictionary<int, TradeBook> TradeBooks = new Dictionary<int, TradeBook>();
    private static long nextOrderId = 100;

    public static long Fee(int price, int count) => SaleFee[0] + (long)Math.Ceiling(price * SaleFee[1] / 100.0) * count;

    public static long Tax(int price, int count) => BuyTax[0] + (long)Math.Ceiling(price * BuyTax[1] / 100.0) * count;

    public static TradeBook Book(int itemId)
    {
        if (!TradeBooks.TryGetValue(itemId, out TradeBook b))
        {
            TradeBooks[itemId] = b = new TradeBook();
        }
        return b;
    }

    /// <summary>Units of the item in the role's warehouse (what the client's DataMgr.GetItemCount counts).</summary>
    public static int Owned(Role r, int itemId)
    {
        return (int)r.Containers.Where(c => c.ConfigId == Warehouse).SelectMany(c => c.Items).Where(i => i.ItemId == itemId).Sum(i => i.Count);
    }

    /// <summary>Takes units out of the warehouse stacks (emptied stacks leave). The caller checked Owned.</summary>
    public static void TakeItems(Role r, int itemId, int count)
    {
        foreach (ContainerDetail c in r.Containers.Where(c => c.ConfigId == Warehouse))
        {
            foreach (ItemDetail i in c.Items.Where(i => i.ItemId == itemId).ToList())
            {
                int n = Math.Min(count, i.Count);
                i.Count -= n;
                count -= n;
                if (i.Count == 0)
                {
                    c.Items.Remove(i);
                }
            }
        }
    }

    /// <summary>Adds units to the first warehouse stack of the item, or as a new stack in the first free cell.</summary>
    public static void GiveItems(Role r, int itemId, int count)
    {
        List<ContainerDetail> pages = r.Containers.Where(c => c.ConfigId == Warehouse).ToList();
        ItemDetail stack = pages.SelectMany(c => c.Items).FirstOrDefault(i => i.ItemId == itemId);
        if (stack != null)
        {
            stack.Count += count;
            return;
        }
        foreach (ContainerDetail c in pages)
        {
            for (int cell = 0; cell < WarehouseWidth * WarehouseHeight; cell++)
            {
                if (!c.Items.Any(i => i.Grid != null && i.Grid.X == cell % WarehouseWidth && i.Grid.Y == cell / WarehouseWidth))
                {
                    c.Items.Add(new ItemDetail { Guid = NewGuid(), ItemId = itemId, Count = count, Grid = new GridPosition { X = cell % WarehouseWidth, Y = cell / WarehouseWidth } });
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Places an order and fills it against the other side at the resting orders' prices (best price first, then
    /// oldest). The caller has taken the order's cash (buy) or items (sale). Every account that changed is added to
    /// `changed`.
    /// </summary>
    public static TradeOrder Place(Account a, bool sale, int itemId, int price, int count, HashSet<Account> changed)
    {
        TradeBook book = Book(itemId);
        TradeOrder order = new TradeOrder { Id = ++nextOrderId, Owner = a, ItemId = itemId, Price = price, Target = count, Sale = sale };
        List<TradeOrder> others = book.Orders.Where(o => o.Sale != sale && (sale ? o.Price >= price : o.Price <= price))
            .OrderBy(o => sale ? -o.Price : o.Price).ThenBy(o => o.Id).ToList();
        foreach (TradeOrder other in others)
        {
            if (order.Left == 0)
            {
                break;
            }
            Fill(sale ? other : order, sale ? order : other, other.Price, Math.Min(order.Left, other.Left), changed);
        }
        if (order.Left > 0)
        {
            book.Orders.Add(order);
        }
        return order;
    }

    /// <summary>
    /// `count` units change hands at `price`: the buyer gets the items and back what it held above the price, the
    /// seller gets the cash; both get a record, the item's history a fill.
    /// </summary>
    private static void Fill(TradeOrder buy, TradeOrder sale, int price, int count, HashSet<Account> changed)
    {
        Role buyer = buy.Owner.Role, seller = sale.Owner.Role;
        buy.Finished += count;
        sale.Finished += count;
        GiveItems(buyer, buy.ItemId, count);
        buyer.Cash += (long)(buy.Price - price) * count;
        seller.Cash += (long)price * count;
        Record(buyer, new CompletedItemInfo { ItemId = buy.ItemId, Flag = 1, Count = count, Price = price });
        Record(seller, new CompletedItemInfo { ItemId = buy.ItemId, Flag = 2, Count = count, Price = price });
        TradeBook book = Book(buy.ItemId);
        book.Fills.Add((DateTime.Today, price, count));
        book.Orders.RemoveAll(o => o.Left == 0);
        changed.Add(buy.Owner);
        changed.Add(sale.Owner);
    }

    private static void Record(Role r, CompletedItemInfo info)
    {
        r.TradeRecords.Insert(0, info);
        if (r.TradeRecords.Count > RecordsKept)
        {
            r.TradeRecords.RemoveAt(RecordsKept);
        }
    }

    /// <summary>Removes the role's open order and gives back what it holds: the cash left (buy) or the items left (sale).</summary>
    public static bool Cancel(Account a, long orderId)
    {
        TradeOrder o = TradeBooks.Values.SelectMany(b => b.Orders).FirstOrDefault(x => x.Id == orderId && x.Owner == a);
        if (o == null)
        {
            return false;
        }
        Book(o.ItemId).Orders.Remove(o);
        if (o.Sale)
        {
            GiveItems(a.Role, o.ItemId, o.Left);
        }
        else
        {
            a.Role.Cash += (long)o.Price * o.Left;
        }
        return true;
    }

    /// <summary>Open orders of one side, by price level: sale offers cheapest first, buy offers dearest first.</summary>
    public static List<ItemPriceInfo> Levels(int itemId, bool sale)
    {
        return Book(itemId).Orders.Where(o => o.Sale == sale).GroupBy(o => o.Price).OrderBy(g => sale ? g.Key : -g.Key)
            .Select(g => new ItemPriceInfo { Price = g.Key, Count = g.Sum(o => o.Left) }).ToList();
    }

    /// <summary>The highest and lowest fill price of each of the last days, the oldest first (0 on a day without fills).</summary>
    public static List<TradeItemHistoryPrice> History(int itemId)
    {
        TradeBook book = Book(itemId);
        return Enumerable.Range(0, HistoryDays).Select(i => DateTime.Today.AddDays(i - HistoryDays + 1)).Select(day =>
        {
            List<int> prices = book.Fills.Where(f => f.Day == day).Select(f => f.Price).ToList();
            return new TradeItemHistoryPrice { MaxPrice = prices.Count == 0 ? 0 : prices.Max(), MinPrice = prices.Count == 0 ? 0 : prices.Min() };
        }).ToList();
    }

    public static TradeOrderInfo Info(TradeOrder o, int flag)
    {
        return new TradeOrderInfo { OrderId = o.Id, ItemId = o.ItemId, Count = o.Left, Price = o.Price, TargetCount = o.Target, FinishCount = o.Finished, Flag = flag };
    }
}

public sealed partial class LogicServers
{
    // TradeOrderInfo.Flag: in the detail reply 2 = an open order (1 would be a completed one, never sent);
    // in the own-order list 1 = a sale order, 2 = a buy order (as TradeBuyWindow/TradeSaleWindow and TradePlacePanel read them).
    private const int FlagOpen = 2, FlagSale = 1, FlagBuy = 2, PriceLevels = 5;
    /// <summary>Gate pushes, sent in order outside GameState.Lock (see SendAll).</summary>
    private Task gatePushes = Task.CompletedTask;

    /// <summary>False when the message is not one of these.</summary>
    private bool OnTradePlace(uint conn, Account a, ProtoObject msg, Request log)
    {
        Role r = a.Role;
        HashSet<Account> changed = new HashSet<Account>();
        Dictionary<Account, long> cashBefore = GameState.TradeBooks.Values.SelectMany(b => b.Orders).Select(o => o.Owner).Append(a)
            .Distinct().ToDictionary(x => x, x => x.Role.Cash);
        switch (msg)
        {
            case C2T_TradeGetItemList req:
                List<int> ids = req.ItemId.Count > 0 ? req.ItemId.Distinct().OrderBy(x => x).ToList()
                    : GameState.TradeBooks.Where(kv => kv.Value.Orders.Count > 0 || kv.Value.Fills.Count > 0).Select(kv => kv.Key).OrderBy(x => x).ToList();
                log.Send(new T2C_TradeGetItemList
                {
                    List = ids.Select(id => new ItemListInfo
                    {
                        ItemId = id,
                        BuyCount = GameState.Levels(id, false).Sum(l => l.Count),
                        SaleCount = GameState.Levels(id, true).Sum(l => l.Count),
                    }).ToList(),
                }, ids.Count + " items");
                return true;
            case C2T_TradeCompleteRecord:
                log.Send(new T2C_TradeCompleteRecord { Records = r.TradeRecords.ToList() }, r.TradeRecords.Count + " records");
                return true;
            case C2T_TradeGetItemPrice req:
                // The trade hall shows 5 price levels a side.
                T2C_TradeGetItemPrice price = new T2C_TradeGetItemPrice
                {
                    ItemId = req.ItemId, BuyList = GameState.Levels(req.ItemId, false).Take(PriceLevels).ToList(), SaleList = GameState.Levels(req.ItemId, true).Take(PriceLevels).ToList(),
                };
                log.Send(price, $"item {req.ItemId}: {price.SaleList.Count} sale, {price.BuyList.Count} buy prices");
                return true;
            case C2T_TradeGetItemDetail req:
                TradeBook book = GameState.Book(req.ItemId);
                T2C_TradeGetItemDetail detail = new T2C_TradeGetItemDetail
                {
                    Flag = req.Flag,
                    TradeCount = book.Fills.Sum(f => f.Count),
                    TradeList = GameState.Levels(req.ItemId, true),
                    HistoryPrice = GameState.History(req.ItemId),
                    OrderList = book.Orders.Where(o => o.Owner == a).Select(o => GameState.Info(o, FlagOpen)).ToList(),
                };
                log.Send(detail, $"item {req.ItemId}: {detail.TradeCount} traded, today {detail.HistoryPrice[^1].MaxPrice}-{detail.HistoryPrice[^1].MinPrice}");
                return true;
            case C2T_TradeGetSelfOrderList:
                List<TradeOrderInfo> own = GameState.TradeBooks.Values.SelectMany(b => b.Orders).Where(o => o.Owner == a).OrderBy(o => o.Id)
                    .Select(o => GameState.Info(o, o.Sale ? FlagSale : FlagBuy)).ToList();
                log.Send(new T2C_TradeGetSelfOrderList { OrderList = own }, own.Count + " orders");
                return true;
            case C2T_TradeBuy req:
                string error = Seq(conn, r, req.ClientSeq, out int code) ?? Buy(a, req, changed, out code);
                log.Send(new T2C_TradeBuy { Error = code, Message = error ?? "" }, error ?? $"{req.Count} x {req.ItemId} at {req.Price}, seq {req.ClientSeq}");
                break;
            case C2T_TradeSale req:
                error = Seq(conn, r, req.ClientSeq, out code) ?? Sale(a, req, changed, out code);
                log.Send(new T2C_TradeSale { Error = code, Message = error ?? "" }, error ?? $"{req.Count} x {req.ItemId} at {req.Price}, seq {req.ClientSeq}");
                break;
            case C2T_TradeOrderCancel req:
                error = Seq(conn, r, req.ClientSeq, out code);
                if (error == null && !GameState.Cancel(a, req.OrderId))
                {
                    code = GameState.ErrTradeOrder;
                    error = "no such open order";
                }
                if (error == null)
                {
                    changed.Add(a);
                }
                log.Send(new T2C_TradeOrderCancel { Error = code, Message = error ?? "" }, error ?? $"order {req.OrderId}, seq {req.ClientSeq}");
                break;
            case C2T_TradeBuyBatch req:
                error = Seq(conn, r, req.ClientSeq, out code);
                T2C_TradeBuyBatch batch = new T2C_TradeBuyBatch { Error = code, Message = error ?? "" };
                foreach (BatchItemInfo info in error == null ? req.Infos : new List<BatchItemInfo>())
                {
                    int bought = BuyNow(a, info.ItemId, info.Count, changed);
                    if (bought > 0)
                    {
                        batch.SuccessInfos.Add(new BatchItemInfo { ItemId = info.ItemId, Count = bought });
                    }
                    if (bought < info.Count)
                    {
                        batch.FailInfos.Add(new BatchItemInfo { ItemId = info.ItemId, Count = info.Count - bought });
                    }
                }
                log.Send(batch, error ?? $"bought [{string.Join(" ", batch.SuccessInfos.Select(i => i.Count + "x" + i.ItemId))}], not [{string.Join(" ", batch.FailInfos.Select(i => i.Count + "x" + i.ItemId))}]");
                break;
            default:
                return false;
        }
        foreach (Account x in changed)
        {
            PushToGate(x, cashBefore.TryGetValue(x, out long before) ? x.Role.Cash - before : 0, log);
        }
        return true;
    }

    /// <summary>A trade request's ClientSeq must be above the last one on this Trade connection.</summary>
    private static string Seq(uint conn, Role r, long seq, out int code)
    {
        if (r.TradeConn != conn)
        {
            r.TradeConn = conn;
            r.TradeSeq = 0;
        }
        code = seq > r.TradeSeq ? 0 : GameState.ErrTradeSeq;
        if (code != 0)
        {
            return $"ClientSeq {seq} is not above {r.TradeSeq}";
        }
        r.TradeSeq = seq;
        return null;
    }

    private static string Buy(Account a, C2T_TradeBuy req, HashSet<Account> changed, out int code)
    {
        Role r = a.Role;
        long cost = (long)req.Price * req.Count + GameState.Tax(req.Price, req.Count);
        code = req.Price < 1 || req.Count < 1 ? GameState.ErrTradeArgs
            : GameState.Book(req.ItemId).Orders.Count(o => o.Owner == a) >= GameState.BuyOrderLimit ? GameState.ErrTradeLimit
            : r.Cash < cost ? GameState.ErrTradeCash : 0;
        if (code != 0)
        {
            return code == GameState.ErrTradeArgs ? "bad price or count" : code == GameState.ErrTradeLimit ? "too many buy orders" : $"cash {r.Cash} < {cost}";
        }
        r.Cash -= cost;
        changed.Add(a);
        GameState.Place(a, false, req.ItemId, req.Price, req.Count, changed);
        return null;
    }

    private static string Sale(Account a, C2T_TradeSale req, HashSet<Account> changed, out int code)
    {
        Role r = a.Role;
        long fee = GameState.Fee(req.Price, req.Count);
        code = req.Price < 1 || req.Count < 1 ? GameState.ErrTradeArgs
            : GameState.Book(req.ItemId).Orders.Count(o => o.Owner == a) >= GameState.SaleOrderLimit ? GameState.ErrTradeLimit
            : GameState.Owned(r, req.ItemId) < req.Count ? GameState.ErrTradeItems
            : r.Cash < fee ? GameState.ErrTradeCash : 0;
        if (code != 0)
        {
            return code == GameState.ErrTradeArgs ? "bad price or count" : code == GameState.ErrTradeLimit ? "too many sale orders"
                : code == GameState.ErrTradeItems ? "not enough items" : $"cash {r.Cash} < fee {fee}";
        }
        r.Cash -= fee;
        GameState.TakeItems(r, req.ItemId, req.Count);
        changed.Add(a);
        GameState.Place(a, true, req.ItemId, req.Price, req.Count, changed);
        return null;
    }

    /// <summary>
    /// Batch buy of one item: up to `count` units from the cheapest sale offers, all or nothing on cash (cost + tax
    /// per price level). Returns the units bought.
    /// </summary>
    private static int BuyNow(Account a, int itemId, int count, HashSet<Account> changed)
    {
        List<(int Price, int Count)> take = new List<(int, int)>();
        foreach (ItemPriceInfo level in GameState.Levels(itemId, true))
        {
            int n = Math.Min(count - take.Sum(t => t.Count), level.Count);
            if (n > 0)
            {
                take.Add((level.Price, n));
            }
        }
        long cost = take.Sum(t => (long)t.Price * t.Count + GameState.Tax(t.Price, t.Count));
        if (take.Count == 0 || a.Role.Cash < cost)
        {
            return 0;
        }
        foreach ((int price, int n) in take)
        {
            a.Role.Cash -= (long)price * n + GameState.Tax(price, n);
            GameState.Place(a, false, itemId, price, n, changed);
        }
        return take.Sum(t => t.Count);
    }

    /// <summary>The account's cash and warehouse, pushed on its Gate connection if it has one.</summary>
    private void PushToGate(Account a, long change, Request log)
    {
        uint conn = gateConns.FirstOrDefault(kv => kv.Value == a).Key;
        if (conn == 0)
        {
            return;
        }
        byte[] cash = Frames.Make(new L2C_CashChange { Change = new List<long> { change }, CurrentCash = new List<long> { a.Role.Cash } });
        byte[] containers = Frames.Make(new L2C_ContainerInfo { Containers = a.Role.Containers, RemovedContainerGuids = new List<string>() });
        gatePushes = gatePushes.ContinueWith(_ =>
        {
            gate.Send(conn, cash);
            gate.Send(conn, containers);
        });
        log.Note($"(gate {a.Name}: cash {a.Role.Cash}, containers)");
    }
}
