// Stand-in for the Fight server's game rounds (room, cards, battles, store, prompts, settlement).
using System;
using System.Collections.Generic;
using System.Linq;
using Proto;

/// <summary>
/// The Fight server's state of one running match of a role. It plays the server's part plainly: it keeps the cards,
/// money, monsters and counters, prompts the choices and reports each battle; it does not score poker hands.
/// </summary>
public sealed class Match
{
    public long Token;
    public int Model, Level = 1, Health = Rules.Health;
    /// <summary>System_Action_Type: 3 pick, 7 battle.</summary>
    public byte Action = 3;
    public long Money = Rules.StartMoney, Earned;
    public int Plays, Draws, Discards;
    public bool Won, Over;
    public List<CardInfo> Deck = new List<CardInfo>(), Hand = new List<CardInfo>();
    /// <summary>The role's monsters in slot order (6 slots, null: empty).</summary>
    public MonsterInfo[] Monsters = new MonsterInfo[6];
    public List<StoreCardDetail> Store = new List<StoreCardDetail>();
    public List<BuffInfo> Buffs = new List<BuffInfo>();
    /// <summary>Treasure: pack, safe box, temporary (loot) containers; empty in the tower.</summary>
    public List<ContainerDetail> Containers = new List<ContainerDetail>();
    public List<int> AutoSale = new List<int>();
    public int SkillUses = Rules.SkillUses;

    public bool Treasure => Model / 1000 == 2;
    public bool BossLevel => Level == Rules.Levels;
}

/// <summary>
/// Values of the config rows the client ships (Proto/ConfigData) and of the stand-in's plain rounds.
/// </summary>
public static class Rules
{
    public const int Levels = 2, Health = 5, BossDropHP = 2, StartMoney = 10, HandSize = 5, HandMax = 8;
    public const int PlaysPerStage = 3, DrawsPerStage = 3, DiscardsPerStage = 3;
    public const int PutCost = 2, DrawCost = 1, DiscardCost = 1, StoreCost = 2, SkillUses = 1;
    public const int Unit = 101;                   // UnitConfig: every play summons this unit (the stand-in scores no hands)
    public const int Boss = 901, SceneId = 1;      // HeroSkinConfig of the stage boss; scene art id
    public const int Skill = 1;                    // SkillConfig
    public const int FuncCard = 200001, PackCard = 400001;  // PokerConfig Type 2 (targets a hand card) and Type 4 (opens a pack)
    public const int DiscountBuff = 20050;         // BuffConfig: EffectParams[0][0] gold kept back from every cost (the client's rule)
    public const int BuffValue = 1;                // BuffConfig 20050 EffectParams[0][0]: its description's {0}
    public const int BuffPool = 1;                 // BuffRefreshConfig: the buff pool route 1 shows
    public const int BoxA = 1, BoxB = 2, BoxCond = 1;  // BoxConfig, BoxConditionConfig
    public const int PackBox = 3, SafeBox = 2, TempBox = 4;  // ContainerConfig Types 3/2/4
    public const int Loot = 2001, LootQuality = 2, LootValue = 50;  // ItemConfig 2001: Quality, RecyclingValue
    public const int Warehouse = 1;

    /// <summary>Chips of a poker card (PokerConfig EffectParams[0][0]): 2..10, J Q K 10, A 11; special cards 0.</summary>
    public static int Chips(int cardId)
    {
        int n = cardId % 100;
        return cardId >= 200000 ? 0 : n == 14 ? 11 : Math.Min(n, 10);
    }
}

public sealed partial class Role
{
    public Match Match;
}

public sealed partial class LogicServers
{
    private static long fightGuid = 1000;

    private static long Guid() => ++fightGuid;

    /// <summary>
    /// After F2C_LoginFight: starts the role's match (or resumes it) and pushes F2C_RoomInit, which the Game scene waits for.
    /// </summary>
    private void OnFightLogin(Account a, Request log)
    {
        Role r = a.Role;
        if (r.Match == null || r.Match.Token != r.FightToken)
        {
            r.Match = NewMatch(r);
        }
        log.Send(new F2C_RoomInit { GameModel = r.Match.Model, Members = new List<GameTeamInfo> { Team(a) } }, "model " + r.Match.Model);
    }

    private static Match NewMatch(Role r)
    {
        Match m = new Match { Token = r.FightToken, Model = r.FightMatchModel };
        // A fixed deck order (no shuffle): A A K K Q Q ... 2 2 of two suits, then the other two suits, and two special cards.
        foreach (int[] suits in new[] { new[] { 1004, 1003 }, new[] { 1002, 1001 } })
        {
            for (int n = 14; n >= 2; n--)
            {
                foreach (int s in suits)
                {
                    m.Deck.Add(Card(s * 100 + n));
                }
            }
        }
        Refill(m, Rules.HandSize, null);
        NewStage(m);
        m.Store = NewStore();
        if (m.Treasure)
        {
            ContainerDetail safe = r.Containers.FirstOrDefault(c => c.ConfigId == Rules.SafeBox && c.IsEquipped == 1);
            m.Containers.Add(Box(Rules.PackBox));
            m.Containers.Add(safe ?? Box(Rules.SafeBox));
            m.Containers.Add(Box(Rules.TempBox));
        }
        return m;
    }

    private static CardInfo Card(int id)
    {
        return new CardInfo { Guid = Guid(), CardId = id, ExEffectParams = new List<int>() };
    }

    private static ContainerDetail Box(int configId)
    {
        return new ContainerDetail { Guid = Guid().ToString(), ConfigId = configId, Items = new List<ItemDetail>() };
    }

    private static List<StoreCardDetail> NewStore()
    {
        return new List<StoreCardDetail>
        {
            new StoreCardDetail { Card = Card(Rules.FuncCard), Price = 1, LeftCount = 1 },
            new StoreCardDetail { Card = Card(Rules.PackCard), Price = 2, LeftCount = 1 },
        };
    }

    private static void NewStage(Match m)
    {
        m.Plays = Rules.PlaysPerStage;
        m.Draws = Rules.DrawsPerStage;
        m.Discards = Rules.DiscardsPerStage;
        m.Action = 3;
    }

    /// <summary>Draws from the deck until the hand holds `size` cards; the drawn cards go to `added`.</summary>
    private static void Refill(Match m, int size, List<CardInfo> added)
    {
        while (m.Hand.Count < size && m.Deck.Count > 0)
        {
            CardInfo c = m.Deck[0];
            m.Deck.RemoveAt(0);
            m.Hand.Add(c);
            added?.Add(c);
        }
    }

    private static GameTeamInfo Team(Account a)
    {
        Match m = a.Role.Match;
        PlayerInfo p = new PlayerInfo
        {
            RoleId = a.Role.RoleId, RoleInfo = GameState.Info(a), SceneId = Rules.SceneId,
            SkinId = a.Role.FightSkin != 0 ? a.Role.FightSkin : a.Role.Heroes.Count > 0 ? a.Role.Heroes[0].CurrentSkin : 0, Monsters = Monsters(m),
        };
        return new GameTeamInfo { GameTeamId = TeamId(a.Role), Members = new List<PlayerInfo> { p }, CurrentHealth = m.Health, MaxHealth = Rules.Health };
    }

    /// <summary>A match has one team: the role's (the stage bosses are no team).</summary>
    private static int TeamId(Role r) => 1;

    private static List<MonsterInfo> Monsters(Match m)
    {
        return m.Monsters.Select(x => x ?? new MonsterInfo { Score = "0" }).ToList();
    }

    /// <summary>The stage's monsters: as many as the level, each worth 5 a level.</summary>
    private static List<MonsterInfo> StageMonsters(Match m)
    {
        return Enumerable.Range(0, m.Level).Select(i => new MonsterInfo { MonsterGuid = 900 + i, ConfigId = Rules.Unit, Score = (5 * m.Level).ToString() }).ToList();
    }

    private static long Score(IEnumerable<MonsterInfo> list)
    {
        return list.Where(x => x != null && x.MonsterGuid != 0).Sum(x => long.Parse(x.Score));
    }

    private static List<BuffInfo> BossBuffs(Match m) => new List<BuffInfo>();

    /// <summary>
    /// Whether the role may pay `cost`. Buff 20050 keeps its EffectParams[0][0] back: the client greys every
    /// cost (play, draw, discard, store card, refresh) unless `money - value >= cost` and shows the cost unchanged,
    /// so the cost is charged in full and only allowed while that much is kept back.
    /// </summary>
    private static bool Afford(Match m, long cost) => m.Money - (m.Buffs.Any(b => b.BuffId == Rules.DiscountBuff) ? Rules.BuffValue : 0) >= cost;

    private void SendRoom(Match m, Request log)
    {
        byte shown = (byte)(m.Action == 3 ? 0 : 1);
        log.Send(new F2C_RoomStatueSync
        {
            GameModel = m.Model, CurrentLevel = m.Level, IsBoss = (byte)(m.BossLevel ? 1 : 0), BossId = Rules.Boss, BossAward = 5,
            BossDropHP = Rules.BossDropHP, BossBuffs = BossBuffs(m), BossLevel = Rules.Levels, MonsterBuffs = new List<BuffInfo>(),
            Monsters = StageMonsters(m), Action = m.Action, PutButton = shown, DrawButton = shown, DiscardButton = shown, StoreButton = shown,
            SurrenderButton = 0,
        }, $"level {m.Level}, action {m.Action}");
    }

    private void SendCounts(Match m, Request log)
    {
        log.Send(new F2C_OperateCountChange
        {
            CardFrequency = m.Plays, DrawFrequency = m.Draws, DiscardFrequency = m.Discards, PutButton = 0, DrawButton = 0, DiscardButton = 0, StoreButton = 0,
            SurrenderButton = 0,
        }, $"{m.Plays}/{m.Draws}/{m.Discards}");
    }

    private void SendCards(Match m, List<CardInfo> outCards, List<CardInfo> addCards, Request log)
    {
        log.Send(new F2C_CardChange { OutCards = outCards, AddCards = addCards, Cards = m.Hand.ToList(), CardLeft = (byte)m.Deck.Count, StackCount = 54 },
            $"hand {m.Hand.Count}");
        log.Send(new F2C_CardPoolChange { Current = m.Deck.Count, Total = 54 });
    }

    private void SendMoney(Match m, Request log)
    {
        log.Send(new F2C_MoneyChange { Money = m.Money }, m.Money.ToString());
    }

    private void SendMonsters(Match m, Request log)
    {
        log.Send(new F2C_MonsterChange { Monsters = Monsters(m) }, m.Monsters.Count(x => x != null) + " monsters");
    }

    private void SendStore(Match m, Request log)
    {
        log.Send(new F2C_StoreInfo { Cards1 = m.Store.ToList(), Cards2 = new List<StoreCardDetail>(), Cards3 = new List<StoreCardDetail>(), Cards4 = new List<StoreCardDetail>() },
            m.Store.Count + " cards");
    }

    private void SendBuffs(Match m, Request log)
    {
        log.Send(new F2C_NotifyBuffList { Buffs = m.Buffs.ToList() }, m.Buffs.Count + " buffs");
    }

    /// <summary>False when the message is not one of these.</summary>
    private bool OnGame(uint conn, Account a, ProtoObject msg, Request log)
    {
        Match m = a.Role.Match;
        if (m == null)
        {
            log.Note("ignored: no match");
            return true;
        }
        switch (msg)
        {
            case C2F_LoadSceneFinish:
                SendRoom(m, log);
                log.Send(new F2C_CardModelInfo { CardModels = Enumerable.Range(1, 12).Select(t => new CardModelDetal { CardModel = t, Level = 1 }).ToList() });
                log.Send(new F2C_ConsumeChange { PutCard = Rules.PutCost, DrawCard = Rules.DrawCost, Discard = Rules.DiscardCost, StoreConsume = Rules.StoreCost });
                SendCounts(m, log);
                log.Send(new F2C_SelfInfo { Cards = m.Hand.ToList(), Money = m.Money, Health = m.Health, MaxHealth = Rules.Health, MaxHandCardCount = Rules.HandMax },
                    $"hand {m.Hand.Count}, money {m.Money}");
                SendCards(m, new List<CardInfo>(), new List<CardInfo>(), log);
                SendMonsters(m, log);
                log.Send(new F2C_SkillInfo { SkillId = Rules.Skill, UseCountLeft = m.SkillUses, UseCountTotal = Rules.SkillUses, CoolDownTotal = 1 });
                SendStore(m, log);
                SendBuffs(m, log);
                if (m.Treasure)
                {
                    log.Send(new F2C_ContainerInfo { Containers = m.Containers.ToList() }, m.Containers.Count + " containers");
                    if (m.Level == 1 && m.Action == 3)
                    {
                        log.Send(new F2C_BoxTaskInfo { BossId = Rules.Boss, RefreshConsumes = 1, Tasks = new List<BoxTaskDetail>
                        {
                            new BoxTaskDetail { BoxCondId = Rules.BoxCond, BoxConfigId = Rules.BoxA }, new BoxTaskDetail { BoxCondId = Rules.BoxCond, BoxConfigId = Rules.BoxB },
                        } });
                    }
                }
                return true;
            case C2F_PlayCard req:
                Play(m, req.CardGuids ?? new List<long>(), log);
                return true;
            case C2F_DrawCard:
                if (m.Action != 3 || m.Draws <= 0 || m.Hand.Count >= Rules.HandMax || !Afford(m, Rules.DrawCost) || m.Deck.Count == 0)
                {
                    log.Note("refused");
                    return true;
                }
                m.Draws--;
                m.Money -= Rules.DrawCost;
                List<CardInfo> drawn = new List<CardInfo>();
                Refill(m, m.Hand.Count + 1, drawn);
                SendCards(m, new List<CardInfo>(), drawn, log);
                SendMoney(m, log);
                SendCounts(m, log);
                return true;
            case C2F_DiscardCard req:
                List<CardInfo> gone = Take(m, req.CardGuids);
                if (m.Action != 3 || gone == null || m.Discards <= 0 || !Afford(m, Rules.DiscardCost))
                {
                    log.Note("refused");
                    return true;
                }
                m.Discards--;
                m.Money -= Rules.DiscardCost;
                m.Hand.RemoveAll(gone.Contains);
                List<CardInfo> refilled = new List<CardInfo>();
                Refill(m, m.Hand.Count + gone.Count, refilled);
                SendCards(m, gone, refilled, log);
                SendMoney(m, log);
                SendCounts(m, log);
                return true;
            case C2F_CardSelect req:
                // The pack's chosen card joins the hand.
                CardInfo chosen = Pack(req.SourceCardGuid).FirstOrDefault(c => req.CardGuid != null && req.CardGuid.Contains(c.Guid));
                if (chosen == null)
                {
                    log.Note("nothing chosen");
                    return true;
                }
                m.Hand.Add(chosen);
                SendCards(m, new List<CardInfo>(), new List<CardInfo> { chosen }, log);
                return true;
            case C2F_EffectTargetCardSelect req:
                // The function card marks its targets with its effect.
                foreach (CardInfo c in m.Hand.Where(c => req.CardGuids != null && req.CardGuids.Contains(c.Guid)))
                {
                    c.ExEffectId = 1;
                }
                SendCards(m, new List<CardInfo>(), new List<CardInfo>(), log);
                return true;
            case C2F_BattleReady:
                Battle(conn, a, m, log);
                return true;
            case C2F_BattleEnd:
                if (m.Action != 7)
                {
                    log.Note("no battle");
                    return true;
                }
                m.Action = 9;
                if (!m.Won)
                {
                    m.Health = Math.Max(0, m.Health - Rules.BossDropHP);
                    log.Send(new F2C_HealthChange { GameTeamId = TeamId(a.Role), ChangeHealth = -Rules.BossDropHP, CurrentHealth = m.Health, MaxHealth = Rules.Health },
                        "health " + m.Health);
                }
                else
                {
                    m.Money += 5;
                    m.Earned += 5;
                    SendMoney(m, log);
                }
                if (!m.Treasure)
                {
                    log.Send(new F2C_RoundSelttlementTower { IsWin = (byte)(m.Won ? 1 : 0), BeatLevel = m.Level }, m.Won ? "won" : "lost");
                }
                else
                {
                    ContainerDetail temp = m.Containers[2];
                    if (m.Won)
                    {
                        temp.Items.Add(new ItemDetail { Guid = Guid().ToString(), ItemId = Rules.Loot, Count = 1, Grid = new GridPosition { X = temp.Items.Count, Y = 0 } });
                    }
                    log.Send(new F2C_ContainerInfo { Containers = m.Containers.ToList() });
                    // An exit point (the settlement panel: next, evacuate, finish) after each battle; none once the health is gone.
                    log.Send(new F2C_RoundSelttlement { Awards = temp, ExitPointId = m.Health > 0 ? 1 : 0, IsWin = m.Won }, m.Won ? "won" : "lost");
                }
                return true;
            case C2F_NextStage:
                if (m.Action != 9)
                {
                    log.Note("not settled");
                    return true;
                }
                if (m.Health <= 0 || m.Level >= Rules.Levels)
                {
                    Finish(a, m, m.Health > 0 ? 1 : 0, log);
                    return true;
                }
                m.Level++;
                NewStage(m);
                SendRoom(m, log);
                SendCounts(m, log);
                if (m.Treasure)
                {
                    log.Send(new F2C_LevelRouteInfo { Routes = new List<LevelRouteDetail>
                    {
                        new LevelRouteDetail { RouteIndex = 1, BossId = Rules.Boss, AwardMoney = 5, BuffPools = new List<LevelRouteBuffPoolInfo> { new LevelRouteBuffPoolInfo { BuffPoolId = Rules.BuffPool, BuffPoolIcon = 1 } } },
                        new LevelRouteDetail { RouteIndex = 2, BossId = Rules.Boss, AwardMoney = 10, BuffPools = new List<LevelRouteBuffPoolInfo>() },
                    } });
                }
                else
                {
                    log.Send(new F2C_BuffInfo { Buffs = new List<int> { Rules.DiscountBuff } });
                }
                return true;
            case C2F_BuffSelect req:
                if (req.BuffId != Rules.DiscountBuff)
                {
                    log.Send(new F2C_BuffSelect { Error = 1, Message = "not offered" }, "not offered");
                    return true;
                }
                m.Buffs.Add(new BuffInfo { Guid = Guid(), BuffId = req.BuffId, ExParams = new List<float> { Rules.BuffValue }, bCanDelete = 1 });
                log.Send(new F2C_BuffSelect(), req.BuffId.ToString());
                SendBuffs(m, log);
                return true;
            case C2F_DeleteBuff req:
                if (m.Buffs.RemoveAll(b => b.Guid == req.Guid && b.bCanDelete == 1) > 0)
                {
                    log.Send(new F2C_BuffRemoved { Guid = new List<long> { req.Guid } });
                    SendBuffs(m, log);
                }
                return true;
            case C2F_LevelRouteSelect req:
                // Route 1 brings the discount buff, route 2 only money.
                List<int> got = req.RouteIndex == 1 ? new List<int> { Rules.DiscountBuff } : new List<int>();
                foreach (int id in got)
                {
                    m.Buffs.Add(new BuffInfo { Guid = Guid(), BuffId = id, ExParams = new List<float> { Rules.BuffValue }, bCanDelete = 1 });
                }
                m.Money += req.RouteIndex == 1 ? 5 : 10;
                log.Send(new F2C_LevelRouteSelect { BuffId = got }, "route " + req.RouteIndex);
                SendMoney(m, log);
                SendBuffs(m, log);
                return true;
            case C2F_BoxTaskSelect req:
                // ConfigId 0 skips the tasks; a chosen box is kept as the match's box list.
                log.Send(new F2C_BoxTaskSelect(), req.ConfigId == 0 ? "skipped" : "box " + req.BoxConfigId);
                log.Send(new F2C_BoxList { Boxes = req.ConfigId == 0 ? new List<int>() : new List<int> { req.BoxConfigId } });
                return true;
            case C2F_StoreInfo:
                SendStore(m, log);
                return true;
            case C2F_RefreshStore:
                if (!Afford(m, Rules.StoreCost))
                {
                    log.Note("refused");
                    return true;
                }
                m.Money -= Rules.StoreCost;
                m.Store = NewStore();
                SendMoney(m, log);
                SendStore(m, log);
                return true;
            case C2F_StoreBuyCard req:
                StoreCardDetail item = m.Store.FirstOrDefault(s => s.Card.Guid == req.CardGuid);
                int price = item == null ? 0 : item.Price;
                if (item == null || item.LeftCount == 0 || !Afford(m, price) || m.Hand.Count >= Rules.HandMax)
                {
                    log.Send(new F2C_StoreBuyCard { Error = 1 }, "refused");
                    return true;
                }
                m.Money -= price;
                item.LeftCount--;
                CardInfo bought = Card(item.Card.CardId);
                m.Hand.Add(bought);
                log.Send(new F2C_StoreBuyCard(), $"card {bought.CardId} for {price}");
                SendMoney(m, log);
                SendCards(m, new List<CardInfo>(), new List<CardInfo> { bought }, log);
                SendStore(m, log);
                return true;
            case C2F_CardPoolInfo:
                log.Send(new F2C_CardPoolInfo { Cards = m.Deck.ToList(), RemovedCardGuids = new List<long>() }, m.Deck.Count + " cards");
                return true;
            case C2F_MonsterSetPosition req:
                int from = Array.FindIndex(m.Monsters, x => x != null && x.MonsterGuid == req.MonsterGuid);
                if (from < 0 || req.PositionIndex < 0 || req.PositionIndex >= m.Monsters.Length)
                {
                    log.Note("refused");
                    return true;
                }
                (m.Monsters[from], m.Monsters[req.PositionIndex]) = (m.Monsters[req.PositionIndex], m.Monsters[from]);
                SendMonsters(m, log);
                log.Send(new F2C_PositionInfo { Statue = m.Monsters.Select(x => (byte)0).ToList() });
                return true;
            case C2F_MonsterDestory req:
                int at = Array.FindIndex(m.Monsters, x => x != null && x.MonsterGuid == req.MonsterGuid);
                if (at >= 0)
                {
                    m.Monsters[at] = null;
                }
                SendMonsters(m, log);
                return true;
            case C2F_UseSkill:
                if (m.SkillUses <= 0)
                {
                    log.Send(new F2C_UseSkill { Error = 1, Message = "no uses left" }, "no uses left");
                    return true;
                }
                // The skill draws a card.
                m.SkillUses--;
                List<CardInfo> skillCards = new List<CardInfo>();
                Refill(m, m.Hand.Count + 1, skillCards);
                log.Send(new F2C_UseSkill());
                log.Send(new F2C_SkillInfo { SkillId = Rules.Skill, UseCountLeft = m.SkillUses, UseCountTotal = Rules.SkillUses, CoolDownTotal = 1 });
                SendCards(m, new List<CardInfo>(), skillCards, log);
                return true;
            case C2F_ContainerOperate req:
                log.Send(MoveItem(m, req), req.SRC_ItemGuid);
                return true;
            case C2F_Surrender:
                m.Health = 0;
                Finish(a, m, 0, log);
                return true;
            case C2F_ExitGame req:
                // Flag 0 evacuates, 1 finishes: either way the round ends at the exit point.
                log.Send(new F2C_ExitGame { Flag = req.Flag }, req.Flag == 0 ? "evacuate" : "finish");
                Finish(a, m, 1, log);
                return true;
            case C2F_SetAutoSale req:
                m.AutoSale = req.Quality ?? new List<int>();
                log.Send(new F2C_SetAutoSale { Quality = m.AutoSale.ToList() }, string.Join(",", m.AutoSale));
                return true;
            case C2F_ReadyExitGame:
                Leave(a.Role);
                log.Send(new F2C_ReadyExitGame());
                return true;
        }
        return false;
    }

    /// <summary>The cards of the hand with these guids (1 to 5 of them); null if any is not in the hand.</summary>
    private static List<CardInfo> Take(Match m, List<long> guids)
    {
        if (guids == null || guids.Count == 0 || guids.Count > 5 || guids.Distinct().Count() != guids.Count)
        {
            return null;
        }
        List<CardInfo> cards = guids.Select(g => m.Hand.FirstOrDefault(c => c.Guid == g)).ToList();
        return cards.Contains(null) ? null : cards;
    }

    /// <summary>The three cards a pack card offers (the same three for the same pack).</summary>
    private static List<CardInfo> Pack(long source)
    {
        return new[] { 100114, 100113, 100112 }.Select((id, i) => new CardInfo { Guid = source * 10 + i, CardId = id, ExEffectParams = new List<int>() }).ToList();
    }

    private void Play(Match m, List<long> guids, Request log)
    {
        List<CardInfo> cards = Take(m, guids);
        if (m.Action != 3 || cards == null || m.Plays <= 0 || !Afford(m, Rules.PutCost))
        {
            log.Note("refused");
            return;
        }
        m.Plays--;
        m.Money -= Rules.PutCost;
        m.Hand.RemoveAll(cards.Contains);
        CardInfo special = cards.Count == 1 && cards[0].CardId >= 200000 ? cards[0] : null;
        List<CardInfo> added = new List<CardInfo>();
        if (special == null)
        {
            int slot = Array.IndexOf(m.Monsters, null);
            if (slot >= 0)
            {
                m.Monsters[slot] = new MonsterInfo { MonsterGuid = Guid(), ConfigId = Rules.Unit, Score = cards.Sum(c => Rules.Chips(c.CardId)).ToString() };
            }
            Refill(m, Rules.HandSize, added);
        }
        SendCards(m, cards, added, log);
        SendMoney(m, log);
        SendCounts(m, log);
        if (special == null)
        {
            SendMonsters(m, log);
        }
        else if (special.CardId / 100000 == 4)
        {
            log.Send(new F2C_CardSelect { SourceCardGuid = special.Guid, SourceConfigID = special.CardId, SelectMaxCount = 1, SelectCards = Pack(special.Guid) }, "pack");
        }
        else
        {
            log.Send(new F2C_EffectTargetCardSelect
            {
                EffectGuid = special.Guid, SourceConfigID = special.CardId, EffectId = 1, SelectMaxCount = 1, EffectParams = new List<int>(), SelectCards = m.Hand.ToList(),
            }, "effect targets");
        }
    }

    /// <summary>The role's monsters against the stage boss's: the greater total score wins (ties to the role).</summary>
    private void Battle(uint conn, Account a, Match m, Request log)
    {
        if (m.Action != 3)
        {
            log.Note("refused");
            return;
        }
        m.Action = 7;
        Role r = a.Role;
        List<MonsterInfo> own = Monsters(m), enemy = StageMonsters(m);
        BattleMemberInfo self = new BattleMemberInfo { GameTeamId = TeamId(r), RoleId = r.RoleId, Monsters = own };
        BattleMemberInfo boss = new BattleMemberInfo { GameTeamId = 0, RoleId = Rules.Boss, Monsters = enemy, IsBoss = 1 };
        m.Won = Score(own) >= Score(enemy);
        self.WinCount = m.Won ? 1 : 0;
        self.LoseCount = m.Won ? 0 : 1;
        SendRoom(m, log);
        log.Send(new F2C_BattleStart { BattleInfo = new List<BattleStartInfo> { new BattleStartInfo { MemberA = self, MemberB = boss } } });
        // The rounds and the finish follow a second later, once the client has laid out the fighters.
        List<ProtoObject> later = new List<ProtoObject>();
        List<MonsterInfo> alive = own.Where(x => x.MonsterGuid != 0).ToList();
        for (int i = 0; i < Math.Min(alive.Count, enemy.Count); i++)
        {
            later.Add(new F2C_BattleRound { AttackMonster = alive[i], DefeneMonster = enemy[i], Events = new List<EventInfo>() });
        }
        later.Add(new F2C_BattleFinish { WinRoleId = m.Won ? r.RoleId : Rules.Boss, MemberA = self, MemberB = boss, DropA = m.Won ? 0 : Rules.BossDropHP });
        log.Note($"(then {later.Count - 1} round(s) and F2C_BattleFinish: {(m.Won ? "won" : "lost")})");
        System.Threading.Tasks.Task.Delay(BattleDelayMs).ContinueWith(_ =>
        {
            // Sent outside GameState.Lock, as SendAll does.
            foreach (ProtoObject msg in later)
            {
                fight.Send(conn, Frames.Make(msg));
            }
        });
    }

    private const int BattleDelayMs = 1000;

    /// <summary>The round's end: the final settlement. exitPoint 0: lost (treasure: the pack is lost).</summary>
    private void Finish(Account a, Match m, int exitPoint, Request log)
    {
        if (m.Over)
        {
            log.Note("already over");
            return;
        }
        m.Over = true;
        log.Send(new F2C_GameFinish { Time = Now });
        // The current level counts once its battle is won and settled (a new stage starts at action 3).
        int beat = m.Won && m.Action == 9 ? m.Level : m.Level - 1;
        MatchModelInfo mode = a.Role.MatchModels.Find(x => x.MatchId == m.Model);
        mode.BestLevel = Math.Max(mode.BestLevel, beat);
        mode.NearLevel = beat;
        if (!m.Treasure)
        {
            log.Send(new F2C_SelttlementTower { BeatLevel = beat, MostCardModel = 1, MostScoreCardModel = 1, TotalMoney = (int)m.Earned, BuffList = m.Buffs.Select(b => b.BuffId).ToList() },
                "beat " + beat);
        }
        else
        {
            if (exitPoint == 0)
            {
                m.Containers[0].Items.Clear();
            }
            log.Send(new F2C_ContainerInfo { Containers = m.Containers.ToList() });
            log.Send(new F2C_Selttlement { BeatLevel = beat, ExitPointId = exitPoint, ItemIds = m.Containers[0].Items.Concat(m.Containers[1].Items).Select(i => i.ItemId).ToList() },
                exitPoint == 0 ? "lost" : "escaped");
        }
        // The match is over: the Gate's reconnect check no longer sends the role back to it.
        a.Role.FightToken = 0;
    }

    /// <summary>Leaving: the pack's loot goes to the warehouse's first page (auto-sale qualities are sold for cash).</summary>
    private static void Leave(Role r)
    {
        Match m = r.Match;
        if (m == null)
        {
            return;
        }
        if (m.Treasure && m.Over)
        {
            ContainerDetail page = r.Containers.FirstOrDefault(c => c.ConfigId == Rules.Warehouse);
            foreach (ItemDetail item in m.Containers[0].Items)
            {
                if (m.AutoSale.Contains(Rules.LootQuality))
                {
                    r.Cash += Rules.LootValue * item.Count;
                }
                else if (page != null)
                {
                    page.Items.Add(new ItemDetail { Guid = item.Guid, ItemId = item.ItemId, Count = item.Count, Grid = new GridPosition { X = page.Items.Count, Y = 5 } });
                }
            }
        }
        r.Match = null;
        r.FightToken = 0;
    }

    /// <summary>Moves an item between the match's containers to the given cell (no overlap checks).</summary>
    private static F2C_ContainerOperate MoveItem(Match m, C2F_ContainerOperate req)
    {
        F2C_ContainerOperate reply = new F2C_ContainerOperate
        {
            SRC_ContainerGuid = req.SRC_ContainerGuid, SRC_ItemGuid = req.SRC_ItemGuid, DST_ContainerGuid = req.DST_ContainerGuid, DST_Grid = req.DST_Grid,
        };
        ContainerDetail src = m.Containers.FirstOrDefault(c => c.Guid == req.SRC_ContainerGuid);
        ContainerDetail dst = m.Containers.FirstOrDefault(c => c.Guid == req.DST_ContainerGuid);
        ItemDetail item = src?.Items.FirstOrDefault(i => i.Guid == req.SRC_ItemGuid);
        if (item == null || dst == null || req.DST_Grid == null)
        {
            reply.Error = 1;
            return reply;
        }
        src.Items.Remove(item);
        item.Grid = new GridPosition { X = req.DST_Grid.X, Y = req.DST_Grid.Y };
        dst.Items.Add(item);
        return reply;
    }
}
