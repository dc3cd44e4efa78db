// Stand-in for the hall's requests on the Gate (shop, lottery, heroes, cheat cards, warehouse).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MessagePack;
using Proto;

public sealed partial class Role
{
    /// <summary>Shop id -> units bought.</summary>
    public Dictionary<int, int> ShopBought = new Dictionary<int, int>();
    /// <summary>(lottery id, draw index) -> draws used.</summary>
    public Dictionary<(int, int), int> LotteryUsed = new Dictionary<(int, int), int>();
}

/// <summary>
/// The hall's rules, read from the config tables the client ships (its config bundle, found beside the server, in the
/// current folder or up the folders from either). Prices are paid in Cash whatever currency id the table names.
/// </summary>
public static partial class GameState
{
    public const int ErrHallArgs = 40, ErrHallCash = 41, ErrHallLimit = 42, ErrHallSpace = 43, ErrHallItems = 44;
    private const int WarehouseType = 1, SafeType = 2, BagType = 3;     // ContainerConfig.Type
    public const int CheatRefreshCostId = 7007;                        // SystemConfig: Pint[0] cash per reroll
    private static readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();

    public static Dictionary<int, T> Table<T>()
    {
        if (!tables.TryGetValue(typeof(T), out object t))
        {
            const string bundle = "StreamingAssets/AssetBundles/PC/Release/config.bundle";
            string dir = null;
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null && dir == null; d = d.Parent)
                {
                    dir = new[] { Path.Combine(d.FullName, bundle), Path.Combine(d.FullName, "Proto", bundle) }.FirstOrDefault(Directory.Exists);
                }
            }
            tables[typeof(T)] = t = MessagePackSerializer.Deserialize<Dictionary<int, T>>(File.ReadAllBytes(Path.Combine(dir, typeof(T).Name + "Category.bytes")));
        }
        return (Dictionary<int, T>)t;
    }

    public static T Row<T>(int id) where T : class
    {
        return Table<T>().TryGetValue(id, out T row) ? row : null;
    }

    /// <summary>
    /// The hall's part of a new role's kit: a dagger, a locked chest and two keys in the warehouse; a second hero skin;
    /// two bags (the large one on) and a second safe box (both safe boxes timed); two cheat-card backs (none on).
    /// </summary>
    private static void HallKit(Role r)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), day = 24 * 3600 * 1000L;
        r.Containers[0].Items.Add(new ItemDetail { Guid = NewGuid(), ItemId = 3001, Count = 1, Grid = new GridPosition { X = 1 } });
        r.Containers[0].Items.Add(new ItemDetail { Guid = NewGuid(), ItemId = 3002, Count = 1, Grid = new GridPosition { X = 2 } });
        r.Containers[0].Items.Add(new ItemDetail { Guid = NewGuid(), ItemId = 3003, Count = 2, Grid = new GridPosition { X = 3 } });
        r.Containers[1].ExpireTime = now + 7 * day;
        r.Containers.Add(new ContainerDetail { Guid = NewGuid(), ConfigId = 11, Count = 3 });
        r.Containers.Add(new ContainerDetail { Guid = NewGuid(), ConfigId = 12, Count = -1, IsEquipped = 1 });
        r.Containers.Add(new ContainerDetail { Guid = NewGuid(), ConfigId = 21, ExpireTime = now + 30 * day });
        r.Heroes[0].HeroSkins.Add(102);
        r.CheatSkins.AddRange(new[] { 1, 2 });
    }

    public static string NextGuid()
    {
        return NewGuid();
    }

    public static int ConfigType(ContainerDetail c)
    {
        return Row<ContainerConfig>(c.ConfigId)?.Type ?? 0;
    }

    /// <summary>
    /// Whether a w x h item fits at (x, y) of the container: inside one grid area, over no other item but `exclude`
    /// (`extra`: items about to be placed).
    /// </summary>
    public static bool Fits(ContainerDetail c, int x, int y, int w, int h, ItemDetail exclude = null, IEnumerable<ItemDetail> extra = null)
    {
        ContainerConfig cfg = Row<ContainerConfig>(c.ConfigId);
        if (cfg == null || !cfg.GridArea.Any(a => x >= a[0] && y >= a[1] && x + w - 1 <= a[2] && y + h - 1 <= a[3]))
        {
            return false;
        }
        return c.Items.Concat(extra ?? Enumerable.Empty<ItemDetail>()).All(i =>
        {
            ItemConfig ic = Row<ItemConfig>(i.ItemId);
            return i == exclude || ic == null || x >= i.Grid.X + ic.Width || x + w <= i.Grid.X || y >= i.Grid.Y + ic.Height || y + h <= i.Grid.Y;
        });
    }

    /// <summary>
    /// Warehouse pages for an item: those storing its type first, then the others, each by page.
    /// </summary>
    private static IEnumerable<ContainerDetail> Pages(Role r, ItemConfig item)
    {
        return r.Containers.Where(c => ConfigType(c) == WarehouseType)
            .OrderBy(c => Row<ContainerConfig>(c.ConfigId).StorageType == item.Type ? 0 : 1).ThenBy(c => c.PageIndex);
    }

    /// <summary>
    /// Puts `count` of an item into the warehouse (onto its stacks, then into free cells); false, and nothing changed,
    /// when it does not fit. Adds the containers it changes to `changed`.
    /// </summary>
    public static bool AddItems(Role r, int itemId, int count, ISet<ContainerDetail> changed)
    {
        ItemConfig cfg = Row<ItemConfig>(itemId);
        if (cfg == null)
        {
            return false;
        }
        int stack = Math.Max(cfg.Stack, 1), left = count;
        List<(ContainerDetail c, ItemDetail i, int n)> onStacks = new List<(ContainerDetail, ItemDetail, int)>();
        List<(ContainerDetail c, ItemDetail i)> placed = new List<(ContainerDetail, ItemDetail)>();
        foreach (ContainerDetail c in Pages(r, cfg))
        {
            foreach (ItemDetail i in c.Items.Where(i => i.ItemId == itemId && i.Count < stack && left > 0))
            {
                int n = Math.Min(left, stack - i.Count);
                onStacks.Add((c, i, n));
                left -= n;
            }
        }
        foreach (ContainerDetail c in Pages(r, cfg))
        {
            foreach (int[] a in Row<ContainerConfig>(c.ConfigId).GridArea)
            {
                for (int y = a[1]; y <= a[3]; y++)
                {
                    for (int x = a[0]; x <= a[2] && left > 0; x++)
                    {
                        if (Fits(c, x, y, cfg.Width, cfg.Height, null, placed.Where(p => p.c == c).Select(p => p.i)))
                        {
                            int n = Math.Min(left, stack);
                            placed.Add((c, new ItemDetail { Guid = NewGuid(), ItemId = itemId, Count = n, Grid = new GridPosition { X = x, Y = y } }));
                            left -= n;
                        }
                    }
                }
            }
        }
        if (left > 0)
        {
            return false;
        }
        foreach ((ContainerDetail c, ItemDetail i, int n) in onStacks)
        {
            i.Count += n;
            changed.Add(c);
        }
        foreach ((ContainerDetail c, ItemDetail i) in placed)
        {
            c.Items.Add(i);
            changed.Add(c);
        }
        return true;
    }

    /// <summary>
    /// Takes `count` of an item from the warehouse (its smallest stacks first); false, and nothing changed, when there
    /// are fewer.
    /// </summary>
    public static bool TakeItems(Role r, int itemId, int count, ISet<ContainerDetail> changed)
    {
        List<(ContainerDetail c, ItemDetail i)> stacks = r.Containers.Where(c => ConfigType(c) == WarehouseType)
            .SelectMany(c => c.Items.Where(i => i.ItemId == itemId).Select(i => (c, i))).OrderBy(s => s.i.Count).ToList();
        if (stacks.Sum(s => s.i.Count) < count)
        {
            return false;
        }
        foreach ((ContainerDetail c, ItemDetail i) in stacks.TakeWhile(_ => count > 0))
        {
            int n = Math.Min(count, i.Count);
            i.Count -= n;
            count -= n;
            if (i.Count == 0)
            {
                c.Items.Remove(i);
            }
            changed.Add(c);
        }
        return true;
    }

    public static ShopItemInfo ShopInfo(Role r, MallConfig m)
    {
        return new ShopItemInfo
        {
            ShopId = m.Id, CurrentPrice = m.CurrentPrice, OriginalPrice = m.OriginalPrice,
            LimitCount = m.PurchaseLimitQuantity, BoughtCount = r.ShopBought.GetValueOrDefault(m.Id),
        };
    }

    public static L2C_LotteryInfo LotteryInfo(Role r, int type)
    {
        L2C_LotteryInfo info = new L2C_LotteryInfo { LotteryType = type };
        MallLotteryConfig cfg = Row<MallLotteryConfig>(type);
        for (int i = 0; cfg != null && i < cfg.LotteryChances.Length; i++)
        {
            info.Details.Add(new LotteryDetail
            {
                Index = i, Count = cfg.LotteryChances[i] - r.LotteryUsed.GetValueOrDefault((type, i)), MoneyType = cfg.CurrencyType, Price = cfg.CurrencyNumber[i],
            });
        }
        return info;
    }

    /// <summary>
    /// New random parameters for every refreshable effect of the card, each within its attribute's range, and the
    /// strength that goes with them (as DataMgr.GetCheatPower weighs it).
    /// </summary>
    public static void Reroll(CheatDetail card)
    {
        card.ExEffectParams1 = Roll(card.ExEffectConfId1, card.ExEffectParams1, out int p1, card.PowerValue1);
        card.ExEffectParams2 = Roll(card.ExEffectConfId2, card.ExEffectParams2, out int p2, card.PowerValue2);
        card.ExEffectParams3 = Roll(card.ExEffectConfId3, card.ExEffectParams3, out int p3, card.PowerValue3);
        card.PowerValue1 = p1;
        card.PowerValue2 = p2;
        card.PowerValue3 = p3;
    }

    private static List<float> Roll(int attrId, List<float> old, out int power, int oldPower)
    {
        CheatingAttributeConfig a = Row<CheatingAttributeConfig>(attrId);
        if (a == null || a.Refreshable != 1)
        {
            power = oldPower;
            return old;
        }
        int raw = Random.Shared.Next(a.MinParams, a.MaxParams + 1);
        power = a.MaxParams == a.MinParams ? 0 : (raw - a.MinParams) * a.PowerValue / (a.MaxParams - a.MinParams);
        return new List<float> { raw / (float)Math.Max(a.ParameterUnit, 1) };
    }
}

public sealed partial class LogicServers
{
    /// <summary>False when the message is not one of these.</summary>
    private bool OnHall(uint conn, Account a, ProtoObject msg, Request log)
    {
        Role r = a.Role;
        HashSet<ContainerDetail> changed = new HashSet<ContainerDetail>();
        long cashBefore = r.Cash;
        switch (msg)
        {
            case C2L_ShopItemList:
                List<MallConfig> goods = GameState.Table<MallConfig>().Values.Where(m => m.Hide == 0).OrderBy(m => m.Sort).ToList();
                log.Send(new L2C_ShopItemList
                {
                    Items = goods.Where(m => m.TimeType == 0).Select(m => GameState.ShopInfo(r, m)).ToList(),
                    DiscountItems = goods.Where(m => m.TimeType != 0).Select(m => GameState.ShopInfo(r, m)).ToList(),
                }, goods.Count + " goods");
                break;
            case C2L_ShopBuyItem req:
            {
                // Refused: unknown goods, over the purchase limit, too little cash, no room in the warehouse.
                MallConfig m = GameState.Table<MallConfig>().GetValueOrDefault(req.ShopId);
                long cost = m == null ? 0 : (long)m.CurrentPrice * req.Count;
                (int error, string text) = m == null || req.Count < 1 ? (GameState.ErrHallArgs, "no such goods")
                    : m.PurchaseLimitQuantity > 0 && r.ShopBought.GetValueOrDefault(m.Id) + req.Count > m.PurchaseLimitQuantity ? (GameState.ErrHallLimit, "over the purchase limit")
                    : r.Cash < cost ? (GameState.ErrHallCash, "not enough cash")
                    : !m.ItemId.All(x => GameState.AddItems(r, x[0], x[1] * req.Count, changed)) ? (GameState.ErrHallSpace, "no room in the warehouse")
                    : (0, null);
                if (error != 0)
                {
                    log.Send(new L2C_ShopBuyItem { Error = error, Message = text }, text);
                    return true;
                }
                r.Cash -= cost;
                r.ShopBought[m.Id] = r.ShopBought.GetValueOrDefault(m.Id) + req.Count;
                log.Send(new L2C_ShopBuyItem { ItemInfo = GameState.ShopInfo(r, m) }, $"{req.ShopId} x{req.Count}");
                break;
            }
            case C2L_LotteryInfo req:
                log.Send(GameState.LotteryInfo(r, req.LotteryType));
                break;
            case C2L_Lottery req:
            {
                // Draw index 0 gives one item, any other ten, each a random item of the pool (DropConfig) that
                // MallLotteryConfig's RandomPooling names.
                L2C_LotteryInfo info = GameState.LotteryInfo(r, req.LotteryType);
                LotteryDetail d = info.Details.FirstOrDefault(x => x.Index == req.LotteryIndex);
                int[] pool = GameState.Row<DropConfig>(GameState.Row<MallLotteryConfig>(req.LotteryType)?.RandomPooling ?? 0)?.ItemId ?? new int[0];
                List<BatchItemInfo> won = Enumerable.Range(0, pool.Length == 0 ? 0 : req.LotteryIndex == 0 ? 1 : 10)
                    .Select(_ => new BatchItemInfo { ItemId = pool[Random.Shared.Next(pool.Length)], Count = 1 }).ToList();
                int error = d == null ? GameState.ErrHallArgs : d.Count < 1 ? GameState.ErrHallLimit : r.Cash < d.Price ? GameState.ErrHallCash
                    : !won.All(x => GameState.AddItems(r, x.ItemId, x.Count, changed)) ? GameState.ErrHallSpace : 0;
                if (error != 0)
                {
                    changed.Clear();
                    log.Send(new L2C_Lottery { Error = error, LotteryType = req.LotteryType, LotteryIndex = req.LotteryIndex }, "error " + error);
                    return true;
                }
                r.Cash -= d.Price;
                r.LotteryUsed[(req.LotteryType, req.LotteryIndex)] = r.LotteryUsed.GetValueOrDefault((req.LotteryType, req.LotteryIndex)) + 1;
                log.Send(new L2C_Lottery { LotteryType = req.LotteryType, LotteryIndex = req.LotteryIndex, Items = won }, string.Join(",", won.Select(x => x.ItemId)));
                log.Send(GameState.LotteryInfo(r, req.LotteryType));
                break;
            }
            case C2L_HeroList:
                log.Send(new L2C_HeroList { Heros = r.Heroes }, r.Heroes.Count + " hero(es)");
                break;
            case C2L_SelectSkin req when r.PickModel == 0:
            {
                // Outside a match's hero pick (MatchServer): the hero that owns the skin wears it.
                HeroInfo hero = r.Heroes.Find(x => x.HeroSkins.Contains(req.SkinId));
                if (hero != null)
                {
                    hero.CurrentSkin = req.SkinId;
                }
                log.Send(hero == null ? new L2C_SelectSkin { Error = GameState.ErrNoSkin, Message = "skin not owned", SkinId = req.SkinId } : new L2C_SelectSkin { SkinId = req.SkinId },
                    hero == null ? "not owned" : req.SkinId.ToString());
                break;
            }
            case C2L_CheatAttrRefresh req:
            {
                CheatDetail card = r.CheatCards.Find(x => x.Guid == req.Guid);
                int cost = GameState.Table<SystemConfig>()[GameState.CheatRefreshCostId].Pint[0];
                if (card == null || r.Cash < cost)
                {
                    log.Note(card == null ? "refused: no such card" : "refused: not enough cash");
                    return true;
                }
                r.Cash -= cost;
                GameState.Reroll(card);
                // The cash first: the panel sets its reroll button from the cash when the reply comes.
                log.Send(new L2C_CashChange { Change = new List<long> { -cost }, CurrentCash = new List<long> { r.Cash } }, r.Cash.ToString());
                cashBefore = r.Cash;
                log.Send(new L2C_CheatAttrRefresh { CheatInfos = new CheatCardDetail { CardInfo = card, bFlag = 2 } },
                    $"{card.ExEffectParams1.FirstOrDefault()}/{card.ExEffectParams2.FirstOrDefault()}/{card.ExEffectParams3.FirstOrDefault()}");
                break;
            }
            case C2L_CheatCardSkinList:
                log.Send(new L2C_CheatCardSkinList { SkinId = r.CheatSkins }, r.CheatSkins.Count + " skin(s)");
                break;
            case C2L_CheatCardSkinEquip req:
                bool owned = r.CheatSkins.Contains(req.SkinId);
                if (owned)
                {
                    r.CheatSkin = req.SkinId;
                }
                log.Send(new L2C_CheatCardSkinEquip { Error = owned ? 0 : GameState.ErrHallArgs, Message = owned ? null : "skin not owned", SkinId = r.CheatSkin }, owned ? req.SkinId.ToString() : "not owned");
                break;
            case C2L_ContainerOperate req:
            {
                ContainerDetail src = r.Containers.Find(c => c.Guid == req.SRC_ContainerGuid), dst = r.Containers.Find(c => c.Guid == req.DST_ContainerGuid);
                ItemDetail item = src?.Items.Find(i => i.Guid == req.SRC_ItemGuid);
                ItemConfig ic = item == null ? null : GameState.Table<ItemConfig>().GetValueOrDefault(item.ItemId);
                ContainerConfig dc = dst == null ? null : GameState.Table<ContainerConfig>().GetValueOrDefault(dst.ConfigId);
                string refused = ic == null || dc == null || req.DST_Grid == null ? "no such item or container"
                    : dc.Type != 1 && dst.IsEquipped != 1 ? "the container is not equipped"
                    : dc.StorageType != 0 && dc.StorageType != ic.Type ? "the container does not store this type"
                    : !GameState.Fits(dst, req.DST_Grid.X, req.DST_Grid.Y, ic.Width, ic.Height, item) ? "no room there" : null;
                L2C_ContainerOperate rsp = new L2C_ContainerOperate
                {
                    Error = refused == null ? 0 : GameState.ErrHallSpace, Message = refused,
                    SRC_ContainerGuid = req.SRC_ContainerGuid, SRC_ItemGuid = req.SRC_ItemGuid, DST_ContainerGuid = req.DST_ContainerGuid, DST_Grid = req.DST_Grid,
                };
                if (refused == null)
                {
                    src.Items.Remove(item);
                    item.Grid = req.DST_Grid;
                    dst.Items.Add(item);
                }
                log.Send(rsp, refused ?? $"{item.ItemId} to ({req.DST_Grid.X},{req.DST_Grid.Y})");
                break;
            }
            case C2L_WarehouseExpand req:
            {
                // A new page of the expansion's container; each expansion once, paid in cash. No reply message.
                ContainerExpansionConfig e = GameState.Table<ContainerExpansionConfig>().GetValueOrDefault(req.ExpansionId);
                ContainerConfig cc = e == null ? null : GameState.Table<ContainerConfig>().GetValueOrDefault(e.ContainerId);
                if (cc == null || r.Containers.Any(c => c.ExpansionId == req.ExpansionId) || r.Cash < e.Consume[1])
                {
                    log.Note(cc == null ? "refused: no such expansion" : r.Cash < e.Consume[1] ? "refused: not enough cash" : "refused: already expanded");
                    return true;
                }
                r.Cash -= e.Consume[1];
                int page = r.Containers.Count(c => GameState.ConfigType(c) == 1 && GameState.Table<ContainerConfig>()[c.ConfigId].StorageType == cc.StorageType);
                ContainerDetail added = new ContainerDetail { Guid = GameState.NextGuid(), ConfigId = cc.Id, ExpansionId = req.ExpansionId, PageIndex = page };
                r.Containers.Add(added);
                changed.Add(added);
                break;
            }
            case C2L_BatchSaleToSystem req:
            {
                // All or nothing: every item must be held and recyclable.
                List<(ContainerDetail c, ItemDetail i)> sold = req.ItemGuids.Distinct()
                    .Select(g => r.Containers.SelectMany(c => c.Items.Where(i => i.Guid == g).Select(i => (c, i))).FirstOrDefault()).ToList();
                if (sold.Count == 0 || sold.Any(s => s.i == null || GameState.Table<ItemConfig>().GetValueOrDefault(s.i.ItemId)?.CanRecycle != 1))
                {
                    log.Note("refused: an item is missing or cannot be sold");
                    return true;
                }
                foreach ((ContainerDetail c, ItemDetail i) in sold)
                {
                    r.Cash += (long)GameState.Table<ItemConfig>()[i.ItemId].RecyclingValue * i.Count;
                    c.Items.Remove(i);
                    changed.Add(c);
                }
                break;
            }
            case C2L_ContainerQuickTransfer:
                // Everything in the equipped bag and safe box that fits goes to the warehouse.
                foreach (ContainerDetail c in r.Containers.Where(c => c.IsEquipped == 1 && (GameState.ConfigType(c) == 2 || GameState.ConfigType(c) == 3)).ToList())
                {
                    foreach (ItemDetail i in c.Items.ToList())
                    {
                        if (GameState.AddItems(r, i.ItemId, i.Count, changed))
                        {
                            c.Items.Remove(i);
                            changed.Add(c);
                        }
                    }
                }
                break;
            case C2L_ContainerUseItem req:
            {
                // Function 1 opens the item with FuncParams[0] (item id, count) taken from the warehouse; the item is used up.
                ContainerDetail c = r.Containers.Find(x => x.Items.Any(i => i.Guid == req.ItemGuid));
                ItemDetail item = c?.Items.Find(i => i.Guid == req.ItemGuid);
                ItemConfig ic = item == null ? null : GameState.Table<ItemConfig>().GetValueOrDefault(item.ItemId);
                int n = Math.Max(req.Count, 1);
                if (ic == null || ic.FunctionId.FirstOrDefault() != 1 || item.Count < n || !GameState.TakeItems(r, ic.FuncParams[0][0], ic.FuncParams[0][1] * n, changed))
                {
                    log.Note("refused: cannot use it");
                    return true;
                }
                item.Count -= n;
                if (item.Count == 0)
                {
                    c.Items.Remove(item);
                }
                changed.Add(c);
                break;
            }
            case C2L_ContainerEquip req:
            {
                // The container of that config goes on (a bag with uses left, an unexpired safe box) once the one on is empty.
                ContainerDetail on = r.Containers.Find(c => c.ConfigId == req.ConfigId);
                int type = on == null ? 0 : GameState.ConfigType(on);
                ContainerDetail off = r.Containers.Find(c => c.IsEquipped == 1 && c != on && GameState.ConfigType(c) == type);
                string refused = type != 2 && type != 3 ? "no such bag or safe box" : off != null && off.Items.Count > 0 ? "the one on is not empty"
                    : type == 3 && on.Count == 0 ? "no uses left" : type == 2 && on.ExpireTime != -1 && on.ExpireTime < Now ? "expired" : null;
                if (refused != null)
                {
                    log.Note("refused: " + refused);
                    return true;
                }
                if (off != null)
                {
                    off.IsEquipped = 0;
                    changed.Add(off);
                }
                on.IsEquipped = 1;
                changed.Add(on);
                break;
            }
            default:
                return false;
        }
        if (changed.Count > 0)
        {
            // The one taken off first: the warehouse view follows the last container of a type it is told of.
            log.Send(new L2C_ContainerInfo { Containers = changed.OrderBy(c => c.IsEquipped).ToList(), RemovedContainerGuids = new List<string>() }, changed.Count + " container(s)");
        }
        if (r.Cash != cashBefore)
        {
            log.Send(new L2C_CashChange { Change = new List<long> { r.Cash - cashBefore }, CurrentCash = new List<long> { r.Cash } }, r.Cash.ToString());
        }
        return true;
    }
}
