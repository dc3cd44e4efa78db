// Stand-in for the game's servers: balance, login, Gate/Trade/Fight and the download folder (CDN), all on 127.0.0.1.
using System;
using System.IO;
using System.Threading;

/// <summary>
/// GameServer [-Balance 5080] [-Login 5081] [-Gate 5082] [-Trade 5083] [-Fight 5084] [-Cdn 5090] [-CdnRoot folder]
///            [-FeedbackDir folder] [-ProgVersion x.y.z] [-ResVersion n] [-Oss PORT] [-OssRoot folder] [-AuthFirst URL]
/// Standard input: notify ID [PARAMS...] | close [SECONDS] [REASON_ID] | quit. One line is printed per request.
/// </summary>
public static class Program
{
    public static int BalancePort, LoginPort, GatePort, TradePort, FightPort, CdnPort;
    public static string CdnRoot, FeedbackDir, ProgVersion, ResVersion, AuthFirst;

    public static void Main()
    {
        BalancePort = int.Parse(Arg("-Balance", "5080"));
        LoginPort = int.Parse(Arg("-Login", "5081"));
        GatePort = int.Parse(Arg("-Gate", "5082"));
        TradePort = int.Parse(Arg("-Trade", "5083"));
        FightPort = int.Parse(Arg("-Fight", "5084"));
        CdnPort = int.Parse(Arg("-Cdn", "5090"));
        string temp = Path.Combine(Path.GetTempPath(), "GameServer");
        CdnRoot = Path.GetFullPath(Arg("-CdnRoot", Path.Combine(temp, "cdn")));
        FeedbackDir = Path.GetFullPath(Arg("-FeedbackDir", Path.Combine(temp, "feedback")));
        // The versions the client must have (LoginPanel updates when the server's is newer); defaults: the shipped ones.
        ProgVersion = Arg("-ProgVersion", "1.0.0");
        ResVersion = Arg("-ResVersion", "1");
        // Another login server that /auth_list names before this one (the client probes each and takes the fastest).
        AuthFirst = Arg("-AuthFirst", "");

        HttpServers.Start();
        OssServer.Start();
        LogicServers logic = new LogicServers();
        Log($"GameServer ready: balance {BalancePort}, login {LoginPort}, gate {GatePort}, trade {TradePort}, fight {FightPort}, " +
            $"cdn {CdnPort} ({CdnRoot}), prog version '{ProgVersion}', res version '{ResVersion}'");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            try
            {
                switch (words[0])
                {
                    case "notify":
                        logic.Notify(int.Parse(words[1]), words[2..]);
                        break;
                    case "close":
                        // The reason by default: LanuagesText 1401001, closing for maintenance in {0}.
                        logic.ServerClose(words.Length > 1 ? int.Parse(words[1]) : 60, words.Length > 2 ? int.Parse(words[2]) : 1401001);
                        break;
                    case "quit":
                        Log("quit");
                        return;
                    default:
                        Log("commands: notify ID [PARAMS...] | close [SECONDS] [REASON_ID] | quit");
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Log("bad command: " + line);
            }
        }
        // Standard input closed (started in the background): serve until killed.
        Thread.Sleep(Timeout.Infinite);
    }

    public static string Arg(string name, string def)
    {
        string v = CommandLineUtility.GetCommandLineArg(name);
        return v == "" ? def : v;
    }

    public static void Log(string text)
    {
        Console.WriteLine(text);
    }
}
