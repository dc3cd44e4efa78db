/*
 * End-to-end tests that launch AutoUpdate.dll through dotnet and judge it by its console output
 * and by the files left in a temporary root. Each test instance gets its own temporary home (with
 * a Downloads folder, handed over as HOME) and root, plus an HttpListener on a free loopback port,
 * and Dispose removes them all. Serve answers /pkg.zip with an executable shell script plus
 * Data/new.txt, /noexe.zip with the data entry only, /bad.zip with eight bytes that are not a zip,
 * and any other path with 404.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// Runs the updater as its users do, `AutoUpdate <url> <root>`, against packages served on 127.0.0.1.
public class UpdaterTests : IDisposable
{
    private readonly string home = Directory.CreateTempSubdirectory("au-home").FullName;
    private readonly string root = Directory.CreateTempSubdirectory("au-root").FullName;
    private readonly HttpListener listener = new HttpListener();
    private readonly string baseUrl;

    public UpdaterTests()
    {
        Directory.CreateDirectory(Path.Combine(home, "Downloads"));
        int port = FreePort();
        baseUrl = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        // Serve runs in the background until Dispose closes the listener; that makes
        // GetContextAsync throw, which ends the loop.
        Task.Run(Serve);
    }

    public void Dispose()
    {
        listener.Close();
        Directory.Delete(home, true);
        Directory.Delete(root, true);
    }

    /// <summary>
    /// Binds port 0 so the OS picks an unused loopback port, then releases it and returns the
    /// number; one test uses this to build a URL where no server answers.
    /// </summary>
    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private static byte[] Zip(bool withExe)
    {
        var ms = new MemoryStream();
        // leaveOpen is true so that ms stays readable after the archive is disposed, which is when
        // the zip is finished, before ToArray runs.
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            if (withExe)
            {
                var exe = zip.CreateEntry("PokerBattle.exe");
                // Octal 100755 (a regular file, rwxr-xr-x) goes into the upper 16 bits, where zip
                // keeps Unix modes, so the extracted script can be executed; it writes
                // started.mark, which the first test looks for in root.
                exe.ExternalAttributes = Convert.ToInt32("100755", 8) << 16;
                using var w = new StreamWriter(exe.Open());
                w.Write("#!/bin/sh\necho started > started.mark\n");
            }
            using var d = new StreamWriter(zip.CreateEntry("Data/new.txt").Open());
            d.Write("new");
        }
        return ms.ToArray();
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); } catch { return; }
            byte[] body = ctx.Request.Url.AbsolutePath switch
            {
                "/pkg.zip" => Zip(true),
                "/noexe.zip" => Zip(false),
                "/bad.zip" => new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 },
                _ => null,
            };
            if (body == null) ctx.Response.StatusCode = 404;
            else await ctx.Response.OutputStream.WriteAsync(body);
            ctx.Response.Close();
        }
    }

    private string Run(params string[] args)
    {
        // Standard input is redirected and closed at once, so any read of input by the updater
        // returns immediately instead of blocking the test.
        var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardInput = true };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AutoUpdate.dll"));
        foreach (var a in args) psi.ArgumentList.Add(a);
        // The updater's Downloads folder is expected under this temporary home.
        psi.Environment["HOME"] = home;
        using var p = Process.Start(psi);
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        // Output is read to the end before waiting; the updater must then exit within 60 s or the
        // test fails.
        Assert.True(p.WaitForExit(60000));
        return output;
    }

    private void SeedRoot()
    {
        File.WriteAllText(Path.Combine(root, "old.txt"), "old");
        Directory.CreateDirectory(Path.Combine(root, "OldData"));
        Directory.CreateDirectory(Path.Combine(root, "External"));
        File.WriteAllText(Path.Combine(root, "External", "keep.txt"), "keep");
    }

    [Fact]
    public void UpdatesRootAndStartsTheGame()
    {
        SeedRoot();
        string output = Run(baseUrl + "pkg.zip", root);

        Assert.Contains("自动更新流程全部完成", output);
        // Everything in root except External is replaced by the package contents, and External
        // keeps its file.
        Assert.False(File.Exists(Path.Combine(root, "old.txt")));
        Assert.False(Directory.Exists(Path.Combine(root, "OldData")));
        Assert.True(File.Exists(Path.Combine(root, "External", "keep.txt")));
        Assert.Equal("new", File.ReadAllText(Path.Combine(root, "Data", "new.txt")));
        Assert.False(File.Exists(Path.Combine(home, "Downloads", "update_package.zip")));
        string mark = Path.Combine(root, "started.mark");
        // The game may start after the updater exits, so the mark is polled for up to 100 × 100 ms
        // = 10 s.
        for (int i = 0; i < 100 && !File.Exists(mark); i++) Thread.Sleep(100);
        Assert.True(File.Exists(mark));
    }

    [Fact]
    public void MissingArgumentsAreReported()
    {
        Assert.Contains("未传入DownloadURL参数", Run());
        Assert.Contains("未传入RootPath参数", Run(baseUrl + "pkg.zip"));
    }

    [Fact]
    public void FailedDownloadLeavesRootAsItWas()
    {
        SeedRoot();
        Assert.Contains("状态码：NotFound", Run(baseUrl + "missing.zip", root));
        // Nothing listens on a freshly freed port, so the connection itself fails and a download
        // error is reported instead of a status code.
        Assert.Contains("下载异常", Run("http://127.0.0.1:" + FreePort() + "/pkg.zip", root));
        Assert.True(File.Exists(Path.Combine(root, "old.txt")));
        Assert.True(Directory.Exists(Path.Combine(root, "OldData")));
    }

    [Fact]
    public void DamagedZipIsReported()
    {
        SeedRoot();
        Assert.Contains("ZIP文件损坏或格式错误", Run(baseUrl + "bad.zip", root));
        Assert.True(File.Exists(Path.Combine(root, "old.txt")));   // checked before the root is cleaned
    }

    [Fact]
    public void PackageWithoutGameIsReported()
    {
        // Without SeedRoot, and with no PokerBattle.exe in the package, both messages come from
        // the step that looks for the game and starts it.
        string output = Run(baseUrl + "noexe.zip", root);
        Assert.Contains("未找到匹配的文件", output);
        Assert.Contains("启动失败", output);
    }
}
