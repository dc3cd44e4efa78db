// Stand-in for the matching requests on the Gate (team, match start, hero pick, cheat-card equip).
using System;
using System.Collections.Generic;
using System.Linq;
using Proto;

public sealed partial class Role
{
    /// <summary>The mode whose hero pick is open (the match is found, the role has not picked yet); 0: none.</summary>
    public int PickModel;
    /// <summary>The hero skin picked for the match of FightToken.</summary>
    public int FightSkin;
}

public static partial class GameState
{
    public const int ErrNoMode = 20, ErrNoCard = 21, ErrCheatFull = 22, ErrNoPick = 23, ErrNoSkin = 24;
    /// <summary>Cheat cards a mode takes (ModeSelectPanel shows three slots).</summary>
    public const int MaxCheatCards = 3;
    private static long nextTeamId = 30000;

    public static long NewTeamId()
    {
        return ++nextTeamId;
    }

    /// <summary>
    /// Four cards of CheatingCardConfig 1, each with the three effects of CheatingAttributeConfig 1-3 (params out of 50).
    /// </summary>
    private static IEnumerable<CheatDetail> StarterCheatCards()
    {
        int[][] cards = { new[] { 20, 20, 30 }, new[] { 15, 15, 10 }, new[] { 10, 15, 50 }, new[] { 5, 5, 5 } };
        return cards.Select(p => new CheatDetail
        {
            Guid = ++nextGuid, CardId = 1, EffectMax = 3,
            ExEffectConfId1 = 1, ExEffectId1 = 1, ExEffectParams1 = new List<float> { p[0] }, PowerValue1 = p[0] * 2,
            ExEffectConfId2 = 2, ExEffectId2 = 2, ExEffectParams2 = new List<float> { p[1] }, PowerValue2 = p[1] * 2,
            ExEffectConfId3 = 3, ExEffectId3 = 3, ExEffectParams3 = new List<float> { p[2] }, PowerValue3 = p[2] * 2,
        });
    }
}

public sealed partial class LogicServers
{
    /// <summary>False when the message is not one of these.</summary>
    private bool OnMatch(uint conn, Account a, ProtoObject msg, Request log)
    {
        Role r = a.Role;
        switch (msg)
        {
            case C2L_CheatEquipChange req:
                // Flag 0 equips the card on the mode, 1 takes it off; the mode's new list comes as Sys_MatchModelNotify.
                MatchModelInfo mode = r.MatchModels.Find(x => x.MatchId == req.MatchId);
                CheatDetail card = r.CheatCards.Find(x => x.Guid == req.Guid);
                bool on = mode != null && mode.CheatInfo.Any(x => x.Guid == req.Guid);
                int error = mode == null ? GameState.ErrNoMode
                    : card == null || (req.Flag == 1) != on ? GameState.ErrNoCard
                    : req.Flag == 0 && mode.CheatInfo.Count >= GameState.MaxCheatCards ? GameState.ErrCheatFull : 0;
                log.Send(new L2C_CheatEquipList { Error = error }, error == 0 ? "" : "error " + error);
                if (error == 0)
                {
                    if (req.Flag == 0)
                    {
                        mode.CheatInfo.Add(card);
                    }
                    else
                    {
                        mode.CheatInfo.RemoveAll(x => x.Guid == req.Guid);
                    }
                    log.Send(new Sys_MatchModelNotify { MatchModel = mode }, $"{req.MatchId}: {mode.CheatInfo.Count} card(s)");
                }
                return true;
            case C2L_TeamCreate req:
                if (r.FightToken != 0)
                {
                    // An unfinished match: back into it instead of a new one.
                    log.Send(new L2C_SaveReconnect { Address = FightAddress, Token = r.FightToken, MatchModel = r.FightMatchModel }, "match " + r.FightMatchModel);
                    return true;
                }
                if (!r.MatchModels.Any(x => x.MatchId == req.MatchModel))
                {
                    log.Send(new L2C_TeamCreate { Error = GameState.ErrNoMode, Message = "no such mode", MatchModel = req.MatchModel }, "no mode " + req.MatchModel);
                    return true;
                }
                // A one-person team; a new one replaces the role's earlier team that never got to a match.
                r.TeamId = GameState.NewTeamId();
                r.PickModel = 0;
                r.CurrentModel = req.MatchModel;
                log.Send(new L2C_TeamCreate { MatchModel = req.MatchModel }, "team " + r.TeamId);
                log.Send(new L2C_TeamInfo
                {
                    TeamId = r.TeamId, LeaderId = r.RoleId, MatchModel = req.MatchModel,
                    Members = new List<TeamMemberInfo> { new TeamMemberInfo { roleInfo = GameState.Info(a), CurrentSkin = CurrentSkin(r) } },
                });
                return true;
            case C2L_MatchStart:
                if (r.TeamId == 0 || r.FightToken != 0)
                {
                    log.Note("ignored: no team");
                    return true;
                }
                // Every mode takes one person a team, so the team is a match at once: the hero pick opens.
                r.PickModel = r.CurrentModel;
                log.Send(new L2C_MatchStart { ServerTime = Now });
                log.Send(new L2C_HeroSelectList { MatchId = r.PickModel, Heros = r.Heroes }, $"{r.PickModel}: {r.Heroes.Count} hero(es)");
                return true;
            case C2L_SelectSkin req when r.PickModel != 0:
                HeroInfo hero = r.Heroes.Find(x => x.HeroSkins.Contains(req.SkinId));
                if (hero == null)
                {
                    log.Send(new L2C_SelectSkin { Error = GameState.ErrNoSkin, Message = "skin not owned", SkinId = req.SkinId }, "not owned");
                    return true;
                }
                // The pick ends the matching: the fight room of FightToken takes the team.
                r.MatchModels.Find(x => x.MatchId == r.PickModel).CurrentHero = hero.HeroId;
                r.FightSkin = req.SkinId;
                r.FightMatchModel = r.PickModel;
                r.FightToken = Random.Shared.NextInt64(1, long.MaxValue);
                r.PickModel = 0;
                r.TeamId = 0;
                log.Send(new L2C_SelectSkin { SkinId = req.SkinId }, req.SkinId.ToString());
                log.Send(new L2C_MatchSuccess { Address = FightAddress, Token = r.FightToken }, "match " + r.FightMatchModel);
                return true;
        }
        return false;
    }

    private static string FightAddress => $"127.0.0.1:{Program.FightPort}";

    private static int CurrentSkin(Role r)
    {
        int hero = r.MatchModels.Find(x => x.MatchId == r.CurrentModel).CurrentHero;
        return r.Heroes.Find(x => x.HeroId == hero)?.CurrentSkin ?? 0;
    }
}
