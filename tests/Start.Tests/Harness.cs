using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// Runs the jobs as a person does: the server stand-in (GameServer.dll) and the start (Start.dll) as processes on
/// 127.0.0.1, the start driven through its console while the test reads what both print.
public static class Harness
{
    static readonly string Base = AppContext.BaseDirectory;

    /// A process whose output is collected as it comes; WaitFor blocks until a text shows up.
    public sealed class Proc : IDisposable
    {
        readonly Process p;
        readonly StringBuilder output = new StringBuilder();

        public Proc(string dll, params string[] args)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(Base, dll));
            foreach (string a in args) psi.ArgumentList.Add(a);
            p = Process.Start(psi);
            p.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
            p.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
        }

        public int Pid => p.Id;
        public bool Exited(int ms) => p.WaitForExit(ms);

        public string Output { get { lock (output) return output.ToString(); } }

        public int Count(string text) { string o = Output; int n = 0; for (int i = o.IndexOf(text); i >= 0; i = o.IndexOf(text, i + 1)) n++; return n; }

        public void Send(string line) { p.StandardInput.WriteLine(line); p.StandardInput.Flush(); }

        /// Waits until text shows up `times` times; returns the output from the first of them on.
        public string WaitFor(string text, int seconds = 40, int times = 1)
        {
            var clock = Stopwatch.StartNew();
            while (Count(text) < times)
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, $"no '{text}' after {seconds} s:\n{Output}");
                Thread.Sleep(100);
            }
            return Output.Substring(Output.IndexOf(text));
        }

        /// Prints the screen and returns it.
        public string Screen()
        {
            int n = Count("[Screen] end");
            Send("screen");
            WaitFor("[Screen] end", 20, n + 1);
            string o = Output;
            int end = o.LastIndexOf("[Screen] end");
            return o.Substring(o.LastIndexOf("[Screen] ", end - 1), end - o.LastIndexOf("[Screen] ", end - 1));
        }

        /// The screen once it shows text (what a request opens appears a frame or two later).
        public string ScreenShows(string text, int seconds = 10)
        {
            var clock = Stopwatch.StartNew();
            string screen;
            while (!(screen = Screen()).Contains(text))
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, $"the screen shows no '{text}':\n{screen}");
                Thread.Sleep(200);
            }
            return screen;
        }

        public void Dispose()
        {
            if (!p.HasExited) p.Kill(true);
            p.Dispose();
        }
    }

    /// The server stand-in on free ports, and the start pointed at it.
    public sealed class Stand : IDisposable
    {
        public readonly int[] Ports = FreePorts(6);
        public readonly Proc Server;
        readonly List<Proc> clients = new List<Proc>();

        public Stand(params string[] args)
        {
            string[] names = { "-Balance", "-Login", "-Gate", "-Trade", "-Fight", "-Cdn" };
            Server = new Proc("GameServer.dll", names.SelectMany((n, i) => new[] { n, Ports[i].ToString() }).Concat(args).ToArray());
            Server.WaitFor("GameServer ready");
        }

        public Proc Client(string persistent)
        {
            var c = new Proc("Start.dll", "-PersistentPath", persistent, "-DataPath", Path.Combine(Base, "StreamingAssets"),
                "-BalanceServer", $"http://127.0.0.1:{Ports[0]}", "-OssPath", $"http://127.0.0.1:{Ports[5]}");
            clients.Add(c);
            c.WaitFor("打开UI：[LoginPanel]", 60);
            c.Send("wait 0.5");
            return c;
        }

        /// SIGSTOP / SIGCONT: the server stops answering and resumes.
        public void Pause(bool stop) => Process.Start("kill", $"-{(stop ? "STOP" : "CONT")} {Server.Pid}").WaitForExit();

        public void Dispose()
        {
            foreach (var c in clients) c.Dispose();
            Server.Dispose();
        }

        /// n ports free for both UDP (Gate/Trade/Fight) and TCP (the HTTP servers), tried until a set binds.
        static int[] FreePorts(int n)
        {
            while (true)
            {
                var sockets = new List<Socket>();
                try
                {
                    for (int i = 0; i < n; i++)
                    {
                        var udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                        sockets.Add(udp);
                        udp.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                        var tcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        sockets.Add(tcp);
                        tcp.Bind(new IPEndPoint(IPAddress.Loopback, ((IPEndPoint)udp.LocalEndPoint).Port));
                    }
                    return sockets.Where(x => x.SocketType == SocketType.Dgram).Select(x => ((IPEndPoint)x.LocalEndPoint).Port).ToArray();
                }
                catch (SocketException)
                {
                }
                finally
                {
                    foreach (var x in sockets) x.Dispose();
                }
            }
        }
    }

    public static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "start-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// A panel opened; its Start runs in the next frame, so a person acts a moment later.
    public static void Opened(Proc c, string ui)
    {
        c.WaitFor($"打开UI：[{ui}]");
        c.Send("wait 0.5");
    }

    public static void LogIn(Proc c, string account, string password)
    {
        if (account != null) c.Send($"type AccountInput {account}");
        c.Send($"type PasswordInput {password}");
        c.Send("click LoginBtn");
    }

    /// A new account through role creation and country choice into the hall.
    public static Proc NewRoleInHall(Stand s, string dir, string account, string role)
    {
        Proc c = s.Client(dir);
        LogIn(c, account, "pw");
        Opened(c, "CreateRolePanel");
        c.Send($"type NameInput {role}");
        c.Send("click Window/OKBtn");
        Opened(c, "SetCountryPanel");
        c.Send("click Countries/Country2");
        c.Send("click Window/OKBtn");
        c.WaitFor("关闭UI：[LoadStable]");
        return c;
    }
}
