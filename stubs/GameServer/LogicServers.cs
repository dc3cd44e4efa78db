// Stand-in for the game's Gate, Trade and Fight servers: the client's frames over its KCP protocol (KcpServer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Proto;

/// <summary>
/// A frame: ushort code (little-endian) + MemoryPack body of the message class named like the code.
/// </summary>
public static class Frames
{
    public static byte[] Make(ProtoObject msg)
    {
        MemoryBuffer buf = new MemoryBuffer();
        MessageSerializeHelper.MessageToStream(Enum.Parse<OuterMessage>(msg.GetType().Name), buf, msg);
        return buf.ToArray();
    }

    /// <summary>
    /// Null when the frame is too short or its code names no message class.
    /// </summary>
    public static ProtoObject Read(byte[] frame, out OuterMessage code)
    {
        code = frame.Length < 2 ? 0 : (OuterMessage)BitConverter.ToUInt16(frame, 0);
        Type type = frame.Length < 2 ? null : typeof(ProtoObject).Assembly.GetType("Proto." + code);
        if (type == null)
        {
            return null;
        }
        MemoryBuffer buf = new MemoryBuffer();
        buf.Write(frame, 0, frame.Length);
        buf.Seek(2, SeekOrigin.Begin);
        return (ProtoObject)MessageSerializeHelper.Deserialize(type, buf);
    }
}

public sealed partial class LogicServers
{
    private readonly KcpServer gate = new KcpServer(Program.GatePort);
    private readonly KcpServer trade = new KcpServer(Program.TradePort);
    private readonly KcpServer fight = new KcpServer(Program.FightPort);
    /// <summary>Connection id -> its account once logged in (null before), per server. Guarded by GameState.Lock.</summary>
    private readonly Dictionary<uint, Account> gateConns = new Dictionary<uint, Account>();
    private readonly Dictionary<uint, Account> tradeConns = new Dictionary<uint, Account>();
    private readonly Dictionary<uint, Account> fightConns = new Dictionary<uint, Account>();

    public LogicServers()
    {
        Wire(gate, gateConns, "gate", OnGate);
        Wire(trade, tradeConns, "trade", OnTrade);
        Wire(fight, fightConns, "fight", OnFight);
    }

    private static void Wire(KcpServer server, Dictionary<uint, Account> conns, string name, Action<uint, Account, ProtoObject, Request> handle)
    {
        server.Connected += conn =>
        {
            lock (GameState.Lock)
            {
                conns[conn] = null;
            }
            Program.Log($"[{name} {conn}] connected");
        };
        server.Disconnected += conn =>
        {
            lock (GameState.Lock)
            {
                conns.Remove(conn);
            }
            Program.Log($"[{name} {conn}] disconnected");
        };
        server.Received += (conn, frame) =>
        {
            ProtoObject msg = null;
            OuterMessage code = 0;
            try
            {
                msg = Frames.Read(frame, out code);
            }
            catch (MemoryPack.MemoryPackSerializationException)
            {
            }
            if (msg == null)
            {
                Program.Log($"[{name} {conn}] unreadable frame, code {(ushort)code}");
                return;
            }
            lock (GameState.Lock)
            {
                conns.TryGetValue(conn, out Account a);
                Request log = new Request(server, conn, $"[{name} {conn}] {(a == null ? "" : a.Name + " ")}{msg.GetType().Name} ->");
                handle(conn, a, msg, log);
                log.Print();
            }
        };
    }

    /// <summary>
    /// Sends the replies of one request and prints one line for it (pings print nothing).
    /// </summary>
    private sealed class Request
    {
        private readonly KcpServer server;
        private readonly uint conn;
        private string line;
        private bool quiet;

        public Request(KcpServer server, uint conn, string head)
        {
            this.server = server;
            this.conn = conn;
            line = head;
        }

        public void Send(ProtoObject msg, string note = "")
        {
            server.Send(conn, Frames.Make(msg));
            line += $" {msg.GetType().Name}{(note == "" ? "" : "(" + note + ")")}";
        }

        public void Note(string note)
        {
            line += " " + note;
        }

        public void Quiet()
        {
            quiet = true;
        }

        public void Print()
        {
            if (!quiet)
            {
                Program.Log(line);
            }
        }
    }

    private static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    private void OnGate(uint conn, Account a, ProtoObject msg, Request log)
    {
        switch (msg)
        {
            case C2G_Ping:
                log.Quiet();
                log.Send(new G2C_Ping { Time = Now });
                return;
            case C2G_LoginGate req:
                Account found = req.GateId == GameState.GateId ? GameState.ByToken(req.Token) : null;
                if (found == null)
                {
                    log.Send(new G2C_LoginGate { Error = GameState.ErrToken, Message = "unknown gate or token" }, "error");
                    return;
                }
                gateConns[conn] = found;
                log.Send(new G2C_LoginGate { roleInfo = GameState.Info(found) }, $"{found.Name}, {(found.Role == null ? "no role" : "role " + found.Role.Name)}");
                return;
        }
        if (a == null)
        {
            log.Note("ignored: not logged in");
            return;
        }
        Role r = a.Role;
        switch (msg)
        {
            case C2G_CreateRole req:
                string error = GameState.CreateRole(a, req.RoleName, out int code);
                if (error != null)
                {
                    log.Send(new G2C_CreateRole { Error = code, Message = error }, error);
                    return;
                }
                log.Send(new G2C_CreateRole { roleInfo = GameState.Info(a) }, a.Role.Name);
                log.Send(new L2C_SetCountry { Code = a.Role.Country });
                return;
        }
        if (r == null)
        {
            if (msg is C2G_EnterGame)
            {
                log.Send(new G2C_EnterGame { Error = GameState.ErrNoRole, Message = "no role" }, "no role");
            }
            else
            {
                log.Note("ignored: no role");
            }
            return;
        }
        switch (msg)
        {
            case C2L_SetCountry req:
                // A country code must be positive; the reply carries the role's country either way.
                if (req.Code > 0)
                {
                    r.Country = req.Code;
                }
                log.Send(new L2C_SetCountry { Code = r.Country }, r.Country.ToString());
                break;
            case C2G_EnterGame:
                log.Send(new G2C_EnterGame());
                log.Send(new L2C_PlayerIntoLogic { TradeAddress = $"127.0.0.1:{Program.TradePort}", ChatAddress = "" });
                log.Send(new Sys_MatchModels { MatchModels = r.MatchModels, CurrentModel = r.CurrentModel, CurrentLevel = r.CurrentLevel });
                log.Send(new L2C_CheatBagList { CheatInfos = r.CheatCards }, r.CheatCards.Count.ToString());
                log.Send(new L2C_ContainerInfo { Containers = r.Containers, RemovedContainerGuids = new List<string>() }, r.Containers.Count.ToString());
                log.Send(new L2C_CashChange { Change = new List<long> { 0 }, CurrentCash = new List<long> { r.Cash } }, r.Cash.ToString());
                log.Send(new L2C_Friends { friends = new List<RoleInfo>(), applys = new List<RoleInfo>(), blackList = new List<RoleInfo>() });
                log.Send(new L2C_TeamInfo { TeamId = r.TeamId, Members = new List<TeamMemberInfo>(), MatchModel = r.CurrentModel }, "team " + r.TeamId);
                break;
            case C2L_PlayerIntoLogicFinish:
                break;
            case C2L_RankInfo req:
                List<Role> ranking = GameState.Ranking();
                List<RankInfo> rows = ranking.Select((x, i) => Row(x, i + 1)).ToList();
                int page = Math.Max(req.Page, 1);
                log.Send(new L2C_RankInfo
                {
                    RankType = req.RankType, Page = req.Page,
                    Ranks = rows.Skip((page - 1) * GameState.RankPageSize).Take(GameState.RankPageSize).ToList(),
                    Self = rows.First(x => x.RoleId == r.RoleId),
                }, $"page {req.Page} of {rows.Count} roles");
                break;
            case C2L_CheckReconnect:
                log.Send(new L2C_CheckReconnect
                {
                    Address = r.FightToken == 0 ? "" : $"127.0.0.1:{Program.FightPort}", Token = r.FightToken, MatchModel = r.FightMatchModel,
                }, r.FightToken == 0 ? "no match" : "match " + r.FightMatchModel);
                break;
            case C2L_ApplicationQuit:
                log.Send(new L2C_ApplicationQuit());
                break;
            default:
                if (!OnHall(conn, a, msg, log) && !OnMatch(conn, a, msg, log))
                {
                    log.Note("not handled");
                }
                break;
        }
    }

    private static RankInfo Row(Role r, int rank)
    {
        return new RankInfo { Rank = rank, Name = r.Name, Country = r.Country, Param = r.Rating, RoleId = r.RoleId };
    }

    private void OnTrade(uint conn, Account a, ProtoObject msg, Request log)
    {
        switch (msg)
        {
            case C2T_Ping:
                log.Quiet();
                log.Send(new T2C_Ping());
                break;
            case C2T_LoginTrade req:
                Account found = GameState.ByToken(req.Token);
                if (found == null || found.Role == null)
                {
                    log.Send(new T2C_LoginTrade { Error = GameState.ErrToken, Message = "unknown token" }, "error");
                    break;
                }
                tradeConns[conn] = found;
                log.Send(new T2C_LoginTrade(), found.Name);
                break;
            default:
                if (a == null || !OnTradePlace(conn, a, msg, log))
                {
                    log.Note(a == null ? "ignored: not logged in" : "not handled");
                }
                break;
        }
    }

    private void OnFight(uint conn, Account a, ProtoObject msg, Request log)
    {
        switch (msg)
        {
            case C2F_Ping:
                log.Quiet();
                log.Send(new F2C_Ping { Time = Now });
                break;
            case C2F_LoginFight req:
                Account found = GameState.ByFightToken(req.Token);
                if (found == null)
                {
                    log.Send(new F2C_LoginFight { Error = GameState.ErrNoMatch, Message = "no match for this token" }, "error");
                    break;
                }
                fightConns[conn] = found;
                log.Send(new F2C_LoginFight { PlayerId = found.Role.RoleId, GameModel = found.Role.FightMatchModel, ServerNow = Now }, found.Name);
                OnFightLogin(found, log);
                break;
            default:
                if (a == null || !OnGame(conn, a, msg, log))
                {
                    log.Note(a == null ? "ignored: not logged in" : "not handled");
                }
                break;
        }
    }

    /// <summary>
    /// Console: SYS_MessageNotify to every Gate connection.
    /// </summary>
    public void Notify(int id, string[] args)
    {
        SendAll(new SYS_MessageNotify { Id = id, Params = args.ToList() }, gate, gateConns);
    }

    /// <summary>
    /// Console: MSG_ServerClose (closing in `seconds`, text `reason` of the language table) to every Gate and Fight connection.
    /// </summary>
    public void ServerClose(int seconds, int reason)
    {
        MSG_ServerClose msg = new MSG_ServerClose { CloseTime = Now + seconds * 1000L, Reason = reason };
        SendAll(msg, gate, gateConns);
        SendAll(msg, fight, fightConns);
    }

    private static void SendAll(ProtoObject msg, KcpServer server, Dictionary<uint, Account> conns)
    {
        byte[] frame = Frames.Make(msg);
        List<uint> list;
        lock (GameState.Lock)
        {
            list = conns.Keys.ToList();
        }
        // Sent outside GameState.Lock: a KcpServer thread takes its own lock first, then GameState.Lock.
        foreach (uint conn in list)
        {
            server.Send(conn, frame);
        }
        Program.Log($"[console] {msg.GetType().Name} -> {list.Count} connection(s) on port {server.Port}");
    }
}
