using Xunit;
using static Harness;

/// The Game scene's jobs, run as a person does from the hall's matching into a round and back to the hall. The Fight
/// stand-in (stubs/GameServer/FightServer.cs): a fixed deck (A A K K ... of suits 4 and 3 first), 10 gold, costs 2 a
/// play, 1 a draw or discard, 3 of each a stage, two levels; every play summons a monster worth the cards' chips, a
/// stage's boss brings `level` monsters of 5 x level, the greater total wins; the store sells a function card for 1 and
/// a card pack for 2, a refresh costs 2.
public class GameTests
{
    /// Clicks and waits out the button's half-second cool-down.
    static void Click(Proc c, string path)
    {
        c.Send("click " + path);
        c.Send("wait 0.6");
    }

    /// Hall -> modes -> the mode's start -> hero pick -> the Game scene with its hand dealt.
    static void EnterMatch(Stand s, Proc c, string mode, string pick)
    {
        Click(c, "ModeBtn");
        Click(c, mode + "/StartBtn");
        s.Server.WaitFor("C2L_MatchStart -> L2C_MatchStart");
        c.Send("wait 0.3");
        foreach (string p in pick.Split(' '))
            Click(c, p);
        s.Server.WaitFor("C2F_LoadSceneFinish -> F2C_RoomStatueSync(level 1, action 3)");
        c.Send("wait 0.5");
    }

    static void Select(Proc c, params int[] slots)
    {
        foreach (int i in slots)
            c.Send("click HandCard/Pad/Slot" + i);
    }

    [Fact]
    public void TowerRound_DrawDiscardSortPlay_BattlesBuffPick_FinalSettlement_BackToTheHall()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "tom", "Tom001");
        EnterMatch(s, c, "Mode1", "HeroSelect/SelectBtn");
        string screen = c.ScreenShows("GameTowerNormalBackground(Clone)");
        Assert.Contains("GameTowerNormalBackground(Clone)", screen);
        Assert.Contains("GameTowerBattleBackground(Clone)", screen);
        Assert.Contains("Text  \"5/8\"", screen);                  // hand
        Assert.Contains("Text  \"47/54\"", screen);                // card pool
        Assert.Contains("Text  \"出牌(3)\"", screen);
        Assert.Contains("Stage  \"关卡-1\"", screen);

        // Draw one (6 in hand), then a sixth selection is refused: five cards A A K K Q make two pair.
        Click(c, "GetCardBtn");
        s.Server.WaitFor("tom C2F_DrawCard -> F2C_CardChange(hand 6) F2C_CardPoolChange F2C_MoneyChange(9) F2C_OperateCountChange(3/2/3)");
        c.Send("wait 0.3");
        Select(c, 0, 1, 2, 3, 4, 5);
        screen = c.ScreenShows("Name  \"两对1级\"");
        Assert.Contains("Name  \"两对1级\"", screen);
        Assert.Contains("Value  \"57\"", screen);                  // 15 + 11 + 11 + 10 + 10 (PokerScoreConfig + chips)
        Assert.Contains("Value  \"3\"", screen);
        Assert.Contains("Text  \"抽牌(2)\"", screen);

        // Keep Q Q (slots 4 and 5) and discard them: two new cards come from the deck.
        Select(c, 0, 1, 2, 3, 5);
        c.ScreenShows("Name  \"一对1级\"");
        Click(c, "DestroyCardBtn");
        s.Server.WaitFor("tom C2F_DiscardCard -> F2C_CardChange(hand 6) F2C_CardPoolChange F2C_MoneyChange(8) F2C_OperateCountChange(3/2/2)");

        // Sorting by suit puts the spades first; the choice is saved.
        Click(c, "SortBtn");
        screen = c.ScreenShows("Text  \"按花色\"");
        Assert.Contains("Text  \"按花色\"", screen);
        Assert.Matches("Face  image=card_100414(.|\n)*Face  image=card_100413(.|\n)*Face  image=card_100411(.|\n)*Face  image=card_100314", screen);

        // Play the two aces and fight: 22 beats the boss's 5.
        Select(c, 0, 3);
        Click(c, "UseCardBtn");
        s.Server.WaitFor("tom C2F_PlayCard -> F2C_CardChange(hand 5) F2C_CardPoolChange F2C_MoneyChange(6) F2C_OperateCountChange(2/2/2) F2C_MonsterChange(1 monsters)");
        Click(c, "ReadyBtn");
        s.Server.WaitFor("tom C2F_BattleEnd -> F2C_MoneyChange(11) F2C_RoundSelttlementTower(won)");
        s.Server.WaitFor("tom C2F_NextStage -> F2C_RoomStatueSync(level 2, action 3) F2C_OperateCountChange(3/3/3) F2C_BuffInfo");
        c.WaitFor("打开UI：[GameBuffSelectWindow]");
        c.Send("wait 0.5");
        screen = c.ScreenShows("Icon  image=buff_icon_20050");
        Assert.Contains("Icon  image=buff_icon_20050", screen);
        Assert.Contains("Stage  \"关卡-2\"", screen);
        Click(c, "Item/SelectBtn");
        s.Server.WaitFor("tom C2F_BuffSelect -> F2C_BuffSelect(20050) F2C_NotifyBuffList(1 buffs)");

        Select(c, 0, 1);
        Click(c, "UseCardBtn");
        s.Server.WaitFor("F2C_MonsterChange(2 monsters)");
        Click(c, "ReadyBtn");
        s.Server.WaitFor("tom C2F_NextStage -> F2C_GameFinish F2C_SelttlementTower(beat 2)");
        c.WaitFor("打开UI：[GameTowerSelttlementPanel]");
        screen = c.ScreenShows("Final  group alpha=1");          // the buttons take input once it has faded in
        Assert.Contains("Text  \"2层\"", screen);
        Assert.Contains("Icon  image=buff_icon_20050", screen);

        Click(c, "Final/ExitBtn");
        s.Server.WaitFor("tom C2F_ReadyExitGame -> F2C_ReadyExitGame");
        s.Server.WaitFor("C2G_LoginGate -> G2C_LoginGate(tom, role Tom001)");
        c.WaitFor("场景加载完成：Hall", times: 2);
        c.ScreenShows("HallStable(Clone)");
        c.Send("click ModeBtn");
        Assert.Matches("Best\n +Value  \"2\"\n +Near\n +Value  \"2\"", c.ScreenShows("ChallengePart"));   // the tower's best and last levels
    }

    /// Treasure (GameModel 2001): the box tasks, a won battle's loot into the pack, evacuation, auto-sale of quality 2
    /// (item 2001, worth 50), and back to the hall where the sold loot is cash.
    [Fact]
    public void TreasureRound_BoxTask_LootToThePack_Evacuate_AutoSale_BackToTheHall()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "tia", "Tia001");
        EnterMatch(s, c, "Mode2", "RandomGroup/Hero1 RandomSelect/SelectBtn");
        s.Server.WaitFor("F2C_ContainerInfo(3 containers) F2C_BoxTaskInfo");
        string screen = c.ScreenShows("Desc  \"赢得一场战斗\"");
        Assert.Contains("GameTreasureControlStable(Clone)", screen);
        Assert.Contains("Title  \"塔主\"", screen);
        Assert.Contains("Icon  image=chest_901_2  button", screen);
        Click(c, "Task/SelectBtn");
        s.Server.WaitFor("tia C2F_BoxTaskSelect -> F2C_BoxTaskSelect(box 1) F2C_BoxList");

        Select(c, 0, 1);
        Click(c, "UseCardBtn");
        Click(c, "ReadyBtn");
        s.Server.WaitFor("tia C2F_BattleEnd -> F2C_MoneyChange(13) F2C_ContainerInfo F2C_RoundSelttlement(won)");
        c.WaitFor("打开UI：[GameTreasureSelttlementPanel]");
        screen = c.ScreenShows("Round  group alpha=1");
        Assert.Matches("Award\n +Container(.|\n)*Item_2001", screen);

        c.Send("drag Award/Container/Item_2001 Round/Bag/Container/Center");
        s.Server.WaitFor("tia C2F_ContainerOperate -> F2C_ContainerOperate(");
        Assert.Contains("总价值: <sprite=1><color=#FDE8C2>50</color>", c.ScreenShows("FDE8C2>50"));

        Click(c, "Round/OutBtn");
        Opened(c, "PopWindow");
        Click(c, "Btns/OKBtn");
        s.Server.WaitFor("tia C2F_ExitGame -> F2C_ExitGame(evacuate) F2C_GameFinish F2C_ContainerInfo F2C_Selttlement(escaped)");
        screen = c.ScreenShows("Final  group alpha=1");
        Assert.Matches("Win\n +Bag\n +Container(.|\n)*Item_2001", screen);
        Assert.Contains("Valuable  \"战利品总价值:<sprite=1><color=#FDE8C2>50</color>\"", screen);

        Click(c, "Win/MultiGroup/Quality/Q2");
        s.Server.WaitFor("tia C2F_SetAutoSale -> F2C_SetAutoSale(2)");
        c.Send("wait 0.3");
        c.ScreenShows("Q2  image  button\n                Select  image");
        Click(c, "Final/ExitBtn");
        s.Server.WaitFor("tia C2F_ReadyExitGame -> F2C_ReadyExitGame");
        s.Server.WaitFor("L2C_CashChange(10050)");
        c.WaitFor("场景加载完成：Hall", times: 2);
        c.ScreenShows("HallStable(Clone)");
    }

    /// The system menu (Esc) of the Game scene has the surrender button: confirmed, the round ends at once.
    [Fact]
    public void Surrender_FromTheSystemMenu_EndsTheRoundWithItsFinalSettlement()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "sue", "Sue001");
        EnterMatch(s, c, "Mode1", "HeroSelect/SelectBtn");
        c.Send("key Escape");
        Opened(c, "SettingWindow");
        Click(c, "Frame/SurrenderBtn");
        Opened(c, "PopWindow");
        Click(c, "Btns/OKBtn");
        s.Server.WaitFor("sue C2F_Surrender -> F2C_GameFinish F2C_SelttlementTower(beat 0)");
        c.WaitFor("打开UI：[GameTowerSelttlementPanel]");
        Assert.Contains("Text  \"0层\"", c.ScreenShows("Final  group alpha=1"));
    }

    /// The tower round's side windows: the store (refresh 2, the pack card for 2 and the function card for 1, then
    /// sold out), the pack's pick of three (GamePacketSelectWindow), the function card's target (GameCardSelectWindow,
    /// the target gets effect 1), the card pool's counts, the card levels and the help's pages (HelpCount 2).
    [Fact]
    public void TowerRound_StoreBuysAndRefresh_PackAndFunctionCardPrompts_CardPoolLevelsHelp()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "sam", "Sam001");
        EnterMatch(s, c, "Mode1", "HeroSelect/SelectBtn");
        Click(c, "StoreBtn");
        s.Server.WaitFor("sam C2F_StoreInfo -> F2C_StoreInfo(2 cards)");
        string screen = c.ScreenShows("GameStoreWindow(Clone)");
        Assert.Matches("Item0\n +Card  image=card_front_0  button\n +Face  image=card_200001\n +BuyBtn  image  button\n +Text  \"<sprite=9> 1\"", screen);
        Assert.Matches("Item1\n +Card  image=card_front_0  button\n +Face  image=card_400001\n +BuyBtn  image  button\n +Text  \"<sprite=9> 2\"", screen);
        Assert.Matches("FreshBtn  image  button\n +Text  \"<sprite=9> 2\"", screen);
        Assert.Matches("Row0  image\n +Name  \"同花五条\"\n +Level  \"1\"", screen);

        Click(c, "Main/FreshBtn");
        s.Server.WaitFor("sam C2F_RefreshStore -> F2C_MoneyChange(8) F2C_StoreInfo(2 cards)");
        Click(c, "CardContent1/Item1/BuyBtn");
        s.Server.WaitFor("sam C2F_StoreBuyCard -> F2C_StoreBuyCard(card 400001 for 2) F2C_MoneyChange(6) F2C_CardChange(hand 6)");
        Click(c, "CardContent1/Item0/BuyBtn");
        s.Server.WaitFor("sam C2F_StoreBuyCard -> F2C_StoreBuyCard(card 200001 for 1) F2C_MoneyChange(5) F2C_CardChange(hand 7)");
        screen = c.ScreenShows("Face  image=card_200001\n            OffBtn");
        Assert.Contains("Face  image=card_400001\n            OffBtn  image  button\n              Text  \"已售罄\"", screen);
        Click(c, "GameStoreWindow");

        // The pack (slot 5, after the poker cards) offers three cards; the ace of suit 1 joins the hand.
        c.Send("click HandCard/Pad/Slot5");
        Click(c, "UseCardBtn");
        s.Server.WaitFor("sam C2F_PlayCard -> F2C_CardChange(hand 6) F2C_CardPoolChange F2C_MoneyChange(3) F2C_OperateCountChange(2/3/3) F2C_CardSelect(pack)");
        Opened(c, "GamePacketSelectWindow");
        screen = c.ScreenShows("Title  \"从三张牌中选一张。\"");
        Assert.Contains("Title  \"从三张牌中选一张。\"", screen);
        Assert.Matches("Face  image=card_100114(.|\n)*Face  image=card_100113(.|\n)*Face  image=card_100112(.|\n)*CancelBtn", screen);
        Click(c, "Item(Clone)/SelectBtn");
        s.Server.WaitFor("sam C2F_CardSelect -> F2C_CardChange(hand 7)");

        // The function card (slot 6) asks for one target among the hand; the first (the ace of spades) gets effect 1.
        c.Send("click HandCard/Pad/Slot6");
        Click(c, "UseCardBtn");
        s.Server.WaitFor("F2C_MoneyChange(1) F2C_OperateCountChange(1/3/3) F2C_EffectTargetCardSelect(effect targets)");
        Opened(c, "GameCardSelectWindow");
        Click(c, "Frame/Content/Card");
        screen = c.ScreenShows("Title  \"功能牌\"");
        Assert.Contains("Title  \"功能牌\"", screen);
        Assert.Contains("Count  \"已选 1/1\"", screen);
        Assert.Matches("Face  image=card_100414\n +Select  image", screen);
        Click(c, "Btns/OKBtn");
        s.Server.WaitFor("sam C2F_EffectTargetCardSelect -> F2C_CardChange(hand 6)");
        Assert.Matches("Card0\n +Card  image=card_front_0\n +Effect  image=card_effect_1\n +Face  image=card_100414", c.ScreenShows("card_effect_1"));

        // The card pool: 47 cards left; the aces and kings of suits 4 and 3 are in the hand, two of each remain.
        Click(c, "CardPoolBtn");
        s.Server.WaitFor("sam C2F_CardPoolInfo -> F2C_CardPoolInfo(47 cards)");
        Opened(c, "GameCardPoolWindow");
        screen = c.Screen();
        Assert.Matches("PA\n +Count  \"2\"\n +P2\n +Count  \"4\"", screen);
        Assert.Matches("PK\n +Count  \"2\"", screen);
        Click(c, "GameCardPoolWindow");

        Click(c, "CardLevelBtn");
        Opened(c, "GameCardLevelWindow");
        Assert.Matches("Row0  image\n +Name  \"同花五条\"\n +Level  \"1\"\n +Chip  \"60\"\n +Mul  \"12\"", c.Screen());
        Click(c, "GameCardLevelWindow");

        Click(c, "HelpBtn");
        Opened(c, "GameHelpPanel");
        Assert.Matches("Img  image=help_1_1\n +NextBtn", c.Screen());
        Click(c, "Main/NextBtn");
        Assert.Matches("Img  image=help_1_2\n +LastBtn  image  button\n +CloseBtn", c.Screen());
        Click(c, "Main/CloseBtn");
        Assert.DoesNotContain("GameHelpPanel", c.Screen());
    }

    /// Treasure (GameModel 2001): the box tasks skipped, two monsters, one dragged to slot 3, the other destroyed in
    /// its window, the hero's skill (draws a card) and its window; a won battle, then the route choice (route 1: the
    /// buff 20050 and 5 gold) with its result, the buff's detail window deleting it, and a surrender (one level beaten).
    [Fact]
    public void TreasureRound_SkipBoxTask_ArrangeAndDestroyMonsters_HeroSkill_RouteChoice_BuffDelete()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "rob", "Rob001");
        EnterMatch(s, c, "Mode2", "RandomGroup/Hero1 RandomSelect/SelectBtn");
        s.Server.WaitFor("F2C_ContainerInfo(3 containers) F2C_BoxTaskInfo");
        c.ScreenShows("Desc  \"赢得一场战斗\"");
        Click(c, "TaskPage/SkipBtn");
        s.Server.WaitFor("rob C2F_BoxTaskSelect -> F2C_BoxTaskSelect(skipped) F2C_BoxList");

        // Two plays, two monsters (A A: 22 in slot 0, K K: 20 in slot 1); the first is dragged to slot 3.
        Select(c, 0, 1);
        Click(c, "UseCardBtn");
        s.Server.WaitFor("F2C_MonsterChange(1 monsters)");
        c.Send("wait 1.2");                                       // the hand takes clicks again once its cards have moved
        Select(c, 0, 1);
        Click(c, "UseCardBtn");
        s.Server.WaitFor("F2C_MonsterChange(2 monsters)");
        c.Send("wait 0.3");
        c.Send("drag Monster/Pad/Slot0 Monster/Pad/Slot3");
        s.Server.WaitFor("rob C2F_MonsterSetPosition -> F2C_MonsterChange(2 monsters) F2C_PositionInfo");
        string screen = c.ScreenShows("MosterItem_3\n            Info");
        Assert.Matches("MosterItem_0\n +Interactive(.|\n)*MosterItem_1\n +Info\n(.|\n)*Score  \"20\"(.|\n)*MosterItem_3\n +Info\n(.|\n)*Score  \"22\"", screen);

        Click(c, "Monster/Pad/Slot1");
        Opened(c, "GameMonsterWindow");
        Assert.Matches("GameMonsterWindow\\(Clone\\)  image  button\n +Frame  image\n +Name  \"[^\"]+\"\n +Icon  image=mo_icon_1", c.Screen());
        Click(c, "Frame/DestroyBtn");
        s.Server.WaitFor("rob C2F_MonsterDestory -> F2C_MonsterChange(1 monsters)");

        Click(c, "SkillBtn");
        s.Server.WaitFor("rob C2F_UseSkill -> F2C_UseSkill F2C_SkillInfo F2C_CardChange(hand 6)");
        Assert.Contains("Count  \"0/1\"", c.ScreenShows("Text  \"6/8\""));
        Click(c, "hero_101");
        Opened(c, "GameHeroWindow");
        Assert.Matches("Name  \"斩击\"\n +IconFrame  image\n +Icon  image=skill_icon_1\n +Desc  \"对一个目标造成伤害。\"", c.Screen());
        Click(c, "GameHeroWindow");

        Click(c, "ReadyBtn");
        s.Server.WaitFor("rob C2F_BattleEnd -> F2C_MoneyChange(11) F2C_ContainerInfo F2C_RoundSelttlement(won)");
        c.WaitFor("打开UI：[GameTreasureSelttlementPanel]");
        c.ScreenShows("Round  group alpha=1");
        Click(c, "Round/NextBtn");
        s.Server.WaitFor("rob C2F_NextStage -> F2C_RoomStatueSync(level 2, action 3) F2C_OperateCountChange(3/3/3) F2C_LevelRouteInfo");
        Opened(c, "GameLevelRouteWindow");
        screen = c.Screen();
        Assert.Matches("1  image\n +Img  image=choice_bg_boss_901\n +Name\n +Text  \"塔主\"\n +Reward\n +Text  \"<sprite=9> 5\"\n +Contract\n +Content\n +Pool0  image\n +Icon  image=choice_icon_1", screen);
        Assert.Contains("Text  \"<sprite=9> 10\"", screen);
        Click(c, "Content/1/ChoiceBtn");
        s.Server.WaitFor("rob C2F_LevelRouteSelect -> F2C_LevelRouteSelect(route 1) F2C_MoneyChange(16) F2C_NotifyBuffList(1 buffs)");
        Opened(c, "GameLevelRouteBuffResultWindow");
        Assert.Matches("Icon  image=buff_icon_20050\n +Desc  \"每次花费后须留下金币\"", c.Screen());
        Click(c, "GameLevelRouteBuffResultWindow");

        // Buff 20050 keeps 1 gold back from every cost: seven refreshes take 16 gold to 2, the eighth (2 - 1 < 2) is refused.
        Click(c, "StoreBtn");
        Opened(c, "GameStoreWindow");
        for (int i = 0; i < 7; i++)
            Click(c, "Main/FreshBtn");
        s.Server.WaitFor("rob C2F_RefreshStore -> F2C_MoneyChange(2) F2C_StoreInfo(2 cards)");
        c.Send("wait 0.3");
        Click(c, "Main/FreshBtn");
        Assert.Contains("Content  \"金币不足\"", c.ScreenShows("金币不足"));
        Assert.Equal(7, s.Server.Count("rob C2F_RefreshStore"));
        Click(c, "GameStoreWindow");

        Click(c, "BuffControl/BuffContent/Item");
        Opened(c, "GameBuffDetailWindow");
        Assert.Matches("Name  \"折扣\"\n +Icon  image=buff_icon_20050\n +Desc  \"每次花费后须留1.00金币\"\n +DestroyBtn", c.Screen());
        Click(c, "Frame/DestroyBtn");
        s.Server.WaitFor("rob C2F_DeleteBuff -> F2C_BuffRemoved F2C_NotifyBuffList(0 buffs)");
        Assert.DoesNotContain("GameBuffDetailWindow", c.Screen());

        // Surrendered in stage 2, stage 1 won: one level beaten.
        c.Send("key Escape");
        Opened(c, "SettingWindow");
        Click(c, "Frame/SurrenderBtn");
        Opened(c, "PopWindow");
        Click(c, "Btns/OKBtn");
        Assert.Contains("Text  \"1层\"", c.ScreenShows("Final  group alpha=1"));
    }
}
