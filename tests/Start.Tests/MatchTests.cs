/*
 * Drives the mode-select panel through the harness as a player would. A new role is stepped
 * through the difficulties, and starts are refused for too few items or too little cheat power.
 * Cards are equipped and unequipped under the three-card limit. A match is then taken through hero
 * pick into the fight scene. Each step clicks through Click, which waits out the button's
 * cool-down, and is confirmed by the server's request log or a screen dump. Power sums are traced
 * from the card powers in the opening comment.
 */
using Xunit;
using static Harness;

/// Matching from the hall, run as a person does. Modes (MatchModelConfig): 1001 tower normal, 1002 tower hard (3 of item
/// 2001 and cheat power 200), 1003 tower nightmare (6 of item 2001), 2001 treasure (random hero pick). A new role holds 5
/// of item 2001 and four cheat cards whose match powers are 150, 130, 60 and 20 (the equip page lists them by their page
/// power, highest first: Card1..Card4).
public class MatchTests
{
    static void OpenModes(Proc c)
    {
        c.Send("click ModeBtn");
        Opened(c, "ModeSelectPanel");
    }

    /// Clicks and waits out the button's half-second cool-down.
    static void Click(Proc c, string path)
    {
        // Without the 0.6 s wait, a click soon after would fall within the button's cool-down.
        c.Send("click " + path);
        c.Send("wait 0.6");
    }

    [Fact]
    public void ChooseMode_StepsThroughDifficulties_ItemAndPowerShortfallsAreRefusedWithTheirMessage()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "mia", "Mia001");
        OpenModes(c);
        string screen = c.ScreenShows("Text  \"爬塔·普通\"");
        Assert.Contains("Text  \"爬塔·普通\"", screen);
        Assert.Contains("Text  \"夺宝·普通\"", screen);
        // Normal is the lowest difficulty, so no step-down button is shown.
        Assert.DoesNotContain("SubBtn", screen);

        Click(c, "Mode1/AddBtn");
        screen = c.ScreenShows("Text  \"爬塔·困难\"");
        Assert.Contains("Text  \"爬塔·困难\"", screen);
        // For the hard difficulty, the role holds 5 of the 3 items required, but its cheat power
        // is 0 of 200.
        Assert.Contains("Rule  \"<color=#FFFCEE>5</color>/<color=#99A3BD>3</color>\"", screen);
        Assert.Contains("Text  \"作弊牌能力值达到<color=#C1405E>0</color>/200\"", screen);

        // A second step reaches nightmare, which needs 6 of item 2001 while the role holds 5.
        Click(c, "Mode1/AddBtn");
        Click(c, "Mode1/StartBtn");
        c.WaitFor("打开UI：[PopWindow]");
        c.ScreenShows("Content  \"道具[2001]数量为[5]，不足条件需要的数量[6]\"");
        Click(c, "Btns/OKBtn");

        // Back on hard the item rule is met, so the refusal now comes from the power rule.
        Click(c, "Mode1/SubBtn");
        Click(c, "Mode1/StartBtn");
        c.WaitFor("打开UI：[PopWindow]", times: 2);
        c.ScreenShows("Content  \"当前作弊牌分数不满足，请调整作弊牌后再进行当前难度\"");
        // Neither refused start created a team.
        Assert.DoesNotContain("C2L_TeamCreate", s.Server.Output);
    }

    [Fact]
    public void EquipCheatCards_AtMostThreeAMode_UnequipFrees_EnoughPowerLetsTheStartThrough()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "ned", "Ned001");
        OpenModes(c);
        Click(c, "Mode1/AddBtn");
        Click(c, "Mode1/EquipBtn");
        // Card1 carries 150 power, still below 200.
        c.Send("click Card1");
        s.Server.WaitFor("ned C2L_CheatEquipChange -> L2C_CheatEquipList Sys_MatchModelNotify(1002: 1 card(s))");
        c.Send("wait 0.3");
        string screen = c.ScreenShows("Text  \"作弊牌能力值达到<color=#C1405E>150</color>/200\"");
        Assert.Contains("Text  \"作弊牌能力值达到<color=#C1405E>150</color>/200\"", screen);
        Assert.Contains("Count3  \"<color=#D9EAFF>金币</color>: 金币收益提高50.00%\"", screen);
        // With only 150 power the start is refused with a pop-up, which OK closes.
        Click(c, "EquipPart/Frame/StartBtn");
        c.WaitFor("打开UI：[PopWindow]");
        Click(c, "Btns/OKBtn");

        // Card2 and Card3 are accepted, making 150+130+60 = 340. Card4 would be a fourth card, so
        // it is refused with a tip.
        foreach (string card in new[] { "Card2", "Card3", "Card4" })
            Click(c, card);
        s.Server.WaitFor("Sys_MatchModelNotify(1002: 3 card(s))");
        c.WaitFor("打开UI：[PopTips]");
        screen = c.ScreenShows("Content  \"最多选中3张作弊牌\"");
        Assert.Contains("Content  \"最多选中3张作弊牌\"", screen);
        Assert.Contains("Text  \"作弊牌能力值达到<color=#2AFFED>340</color>/200\"", screen);
        Assert.Contains("Slot3  image", screen); // the mode shows its three cards
        // Card4's refused click sent no request, so the server received exactly three equip
        // changes.
        Assert.Equal(3, s.Server.Count("C2L_CheatEquipChange"));

        // Clicking an equipped card unequips it, leaving 150+130 = 280, which still meets 200.
        c.Send("click Card3");
        s.Server.WaitFor("Sys_MatchModelNotify(1002: 2 card(s))");
        c.Send("wait 0.3");
        Assert.DoesNotContain("Slot3", c.Screen());
        Click(c, "EquipPart/Frame/StartBtn");
        s.Server.WaitFor("ned C2L_TeamCreate -> L2C_TeamCreate");
    }

    [Fact]
    public void StartMatch_TeamMatchHeroPick_FightLoginLoadsTheGame_ALaterLogInRejoinsFromTheHall()
    {
        using var s = new Stand();
        string dir = NewDir();
        Proc c = NewRoleInHall(s, dir, "ola", "Ola001");
        OpenModes(c);
        // Mode2 is treasure mode 2001, which has no cheat-power rule, so the start goes straight
        // to team creation and matching.
        Click(c, "Mode2/StartBtn");
        s.Server.WaitFor("ola C2L_TeamCreate -> L2C_TeamCreate(team ");
        s.Server.WaitFor("ola C2L_MatchStart -> L2C_MatchStart L2C_HeroSelectList(2001: 1 hero(es))");
        c.Send("wait 0.3");
        string screen = c.ScreenShows("Hero1  image  toggle=off");
        Assert.Contains("Hero1  image  toggle=off", screen);
        Assert.Contains("Text  \"剑士·初始\"", screen);
        Assert.Contains("Name  \"斩击\"", screen);
        Assert.DoesNotContain("SelectBtn", screen); // shown once a hero is picked

        Click(c, "RandomGroup/Hero1");
        Click(c, "RandomSelect/SelectBtn");
        // Picking the hero selects its skin 101, and the match then succeeds.
        s.Server.WaitFor("ola C2L_SelectSkin -> L2C_SelectSkin(101) L2C_MatchSuccess(match 2001)");
        s.Server.WaitFor("C2F_LoginFight -> F2C_LoginFight(ola)");
        c.WaitFor("场景加载完成：Game");
        // The client quits while the match is still running.
        c.Send("quit");

        // The match is not over: logging in again goes from the hall back into it.
        c = s.Client(dir);
        LogIn(c, "ola", "pw");
        // On login the server reports a running match for the role.
        s.Server.WaitFor("ola C2L_CheckReconnect -> L2C_CheckReconnect(match 2001)");
        // The client logs into the fight server a second time, and this second login loads the
        // game scene again.
        s.Server.WaitFor("C2F_LoginFight -> F2C_LoginFight(ola)", times: 2);
        c.WaitFor("场景加载完成：Game");
    }
}
