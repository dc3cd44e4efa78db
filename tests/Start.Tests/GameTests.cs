using Xunit;
using static Harness;

/// The Game scene's jobs, run as a person does from the hall's matching into a round and back to the hall. The Fight
/// stand-in (stubs/GameServer/FightServer.cs): a fixed deck (A A K K ... of suits 4 and 3 first), 10 gold, costs 2 a
/// play, 1 a draw or discard, 3 of each a stage, two levels; every play summons a monster worth the cards' chips, a
/// stage's boss brings `level` monsters of 5 x level, the greater total wins.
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
        string screen = c.Screen();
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
        screen = c.Screen();
        Assert.Contains("Name  \"两对1级\"", screen);
        Assert.Contains("Value  \"57\"", screen);                  // 15 + 11 + 11 + 10 + 10 (PokerScoreConfig + chips)
        Assert.Contains("Value  \"3\"", screen);
        Assert.Contains("Text  \"抽牌(2)\"", screen);

        // Keep Q Q (slots 4 and 5) and discard them: two new cards come from the deck.
        Select(c, 0, 1, 2, 3, 5);
        Assert.Contains("Name  \"一对1级\"", c.Screen());
        Click(c, "DestroyCardBtn");
        s.Server.WaitFor("tom C2F_DiscardCard -> F2C_CardChange(hand 6) F2C_CardPoolChange F2C_MoneyChange(8) F2C_OperateCountChange(3/2/2)");

        // Sorting by suit puts the spades first; the choice is saved.
        Click(c, "SortBtn");
        screen = c.Screen();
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
        screen = c.Screen();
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
        Assert.Contains("Q2  image  button\n                Select  image", c.Screen());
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
}
