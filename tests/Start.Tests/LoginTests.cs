/*
 * Each test drives the login path end to end. It starts a Stand, which is the server process on
 * fresh loopback ports with the program and resource versions it should report. It then starts one
 * or more Start clients against it, types and clicks through their consoles, and checks both
 * processes' logs and the client's screen dumps. Commands are sent only after the matching
 * panel-open log line plus a short wait, since a panel acts a frame after opening. Most tests use
 * a fresh persistent directory from NewDir. The local-channel test instead runs VersionMgr inside
 * the test process, changing static state by reflection and restoring it in finally.
 */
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
using static Harness;

/// From the login screen into the hall.
public class LoginTests
{
    [Fact]
    public void LogIn_NewAccount_CreatesRoleByTheNameRules_ChoosesCountry_EntersHall()
    {
        // Versions 1.0.0 and 1 equal the client's own, as the mismatch logs in later tests show
        // ("本地1.0.0", "本地1"), so login goes on without an update prompt.
        using var s = new Stand("-ProgVersion", "1.0.0", "-ResVersion", "1");
        Proc c = s.Client(NewDir());
        LogIn(c, "alice", "pw");
        // auth list → the login server that answers the probe → Gate → no role yet
        c.WaitFor($"当前最优的服务器地址为：http://127.0.0.1:{s.Ports[1]}");
        // Alice has no role yet, so the client goes to role creation instead of the hall.
        c.WaitFor("当前无角色信息，将进入创角环节");
        Opened(c, "CreateRolePanel");
        // Server.Output is a separate buffer from the client's, so the Gate answer is checked on
        // the server side.
        s.Server.WaitFor("C2G_LoginGate -> G2C_LoginGate(alice, no role)");

        // "abc" has 3 characters, under the 4 to 12 rule in the tip, so the tip appears and OKBtn
        // is drawn at alpha 0.5.
        c.Send("type NameInput abc");
        string screen = c.ScreenShows("Tips  \"***昵称长度为4~12位***\"");
        Assert.Contains("Tips  \"***昵称长度为4~12位***\"", screen);
        Assert.Contains("OKBtn  image alpha=0.5  button", screen); // gray
        // "Alice1" has 6 characters, inside 4 to 12, so the next screen dump has no tip line at
        // all.
        c.Send("type NameInput Alice1");
        Assert.DoesNotContain("Tips  \"", c.Screen());
        c.Send("click Window/OKBtn");
        Opened(c, "SetCountryPanel");
        c.Send("click Countries/Country2");
        c.Send("click Window/OKBtn");
        // Country2 on the panel reaches the server as SetCountry(2).
        s.Server.WaitFor("alice C2L_SetCountry -> L2C_SetCountry(2)");
        c.WaitFor("关闭UI：[LoadStable]");
        // ScreenShows polls because the scene switch lands some frames after LoadStable closes.
        screen = c.ScreenShows("scene=Hall");
        Assert.Contains("scene=Hall", screen);
        Assert.Contains("HallStable(Clone)", screen);
        Assert.Contains("Name  \"Alice1\"", screen);
    }

    [Fact]
    public void LogIn_AccountWithRole_GoesToHall_WrongPasswordAndEmptyAccountAreRefused()
    {
        // The balance lists a login server that is down before the live one: the probe passes it over.
        using var s = new Stand("-ProgVersion", "1.0.0", "-ResVersion", "1", "-AuthFirst", "http://127.0.0.1:1");
        string dir = NewDir();
        // The first client quits after its role exists, leaving in dir what the second client
        // reads as the last account.
        NewRoleInHall(s, dir, "bob", "Bobby1").Send("quit");

        Proc c = s.Client(dir);
        c.ScreenShows("AccountInput  image  input=\"bob\""); // LAST_ACCOUNT
        // A null account skips typing, so the prefilled "bob" stays and only the wrong password is
        // entered.
        LogIn(c, null, "wrong");
        c.WaitFor("连接 http://127.0.0.1:1 失败");
        c.WaitFor("登录失败，错误码：");
        c.WaitFor("打开UI：[PopWindow]");
        c.ScreenShows("Content  \"登录失败，请检查账号和密码\"");
        c.Send("click Btns/OKBtn");
        c.Send("wait 1");
        // "type" with no text empties the account field.
        c.Send("type AccountInput");
        c.Send("click LoginBtn");
        c.WaitFor("打开UI：[PopTips]");
        c.ScreenShows("\"请输入账号\"");
        // Two version requests: one from NewRoleInHall's login and one from the wrong-password
        // try. The empty-account click added none.
        Assert.Equal(2, s.Server.Count("GET /GetProgVer")); // the empty account asked nothing

        c.Send("wait 1");
        LogIn(c, "bob", "pw");
        c.WaitFor("当前已存在角色信息，将进入大厅场景");
        s.Server.WaitFor("G2C_LoginGate(bob, role Bobby1)");
        c.WaitFor("关闭UI：[LoadStable]");
        c.ScreenShows("Name  \"Bobby1\"");
    }

    [Fact]
    public void EnterHall_EnterGame_TradeLogin_HallPushes_RankAndReconnectCheck()
    {
        using var s = new Stand("-ProgVersion", "1.0.0", "-ResVersion", "1");
        Proc c = NewRoleInHall(s, NewDir(), "carol", "Carol1");
        s.Server.WaitFor("carol C2G_EnterGame -> G2C_EnterGame L2C_PlayerIntoLogic");
        // The regex runs over the whole server output and requires these pushes in this order on
        // the line that follows carol's EnterGame.
        Assert.Matches(@"carol C2G_EnterGame -> .* Sys_MatchModels L2C_CheatBagList\(\d+\) L2C_ContainerInfo\(\d+\) L2C_CashChange\(\d+\) L2C_Friends", s.Server.Output);
        s.Server.WaitFor("C2T_LoginTrade -> T2C_LoginTrade(carol)");
        s.Server.WaitFor("carol C2L_PlayerIntoLogicFinish");
        s.Server.WaitFor("carol C2L_RankInfo -> L2C_RankInfo");
        s.Server.WaitFor("carol C2L_CheckReconnect -> L2C_CheckReconnect(no match)");
        c.WaitFor("登录Trade成功");
        // no errors but the loading screen's missing art (spine.monster is not shipped)
        Assert.Equal(c.Count("[Exception]"), c.Count("The Object you want to instantiate is null"));
        string screen = c.Screen();
        foreach (string part in new[] { "ModeBtn", "WarehouseBtn", "ShopBtn", "CollectBtn", "ExitBtn", "Page1  image  toggle=on" })
            Assert.Contains(part, screen);
        Assert.Contains("Self", screen);
    }

    [Fact]
    public void KeepConnection_PingsKeepTheWatchdogQuiet_ASilentServerMakesItReconnectToTheHall()
    {
        using var s = new Stand("-ProgVersion", "1.0.0", "-ResVersion", "1");
        Proc c = NewRoleInHall(s, NewDir(), "dave", "Dave01");
        // 12 s of normal running covers several ping rounds, and the reconnect log must still
        // appear once.
        Thread.Sleep(12000);
        Assert.Equal(1, c.Count("重连Gate服务器")); // the first connect only: pings every 2 s were answered

        // SIGSTOP freezes the server for 13 s, longer than the client's watchdog allows. After
        // SIGCONT the client logs its second Gate connect and enters the game again.
        s.Pause(true);
        Thread.Sleep(13000);
        s.Pause(false);
        c.WaitFor("重连Gate服务器", 20, 2);
        c.WaitFor("断线重连成功，将进入大厅场景", 30);
        c.WaitFor("关闭UI：[LoadStable]", 30, 2);
        // Two EnterGame requests: the first entry and the one after the reconnect.
        Assert.Equal(2, s.Server.Count("dave C2G_EnterGame"));
        c.ScreenShows("HallStable(Clone)");
    }

    [Fact]
    public void ServerNotices_MessageNotifyPopup_ServerCloseBannerThenDisconnectAndLogo()
    {
        using var s = new Stand("-ProgVersion", "1.0.0", "-ResVersion", "1");
        Proc c = NewRoleInHall(s, NewDir(), "erin", "Erin01");
        Thread.Sleep(2500); // a ping sets the server clock

        // Lines sent to the server's stdin are its commands; the notice text reaches the client
        // prefixed as a system notice.
        s.Server.Send("notify 1401002 hello");
        c.WaitFor("打开UI：[PopWindow]");
        c.ScreenShows("Content  \"系统公告：hello\"");
        c.Send("click Btns/OKBtn");

        s.Server.Send("close 4");                                  // the reason defaults to 1401001
        c.WaitFor("打开UI：[ToppingMessage]");
        // The countdown may have ticked before the dump is read, so any shown value from 00:00:04
        // down to 00:00:00 is accepted.
        Assert.Matches("Content  \"服务器将于00:00:0[0-4]后关闭维护\"", c.ScreenShows("后关闭维护"));
        c.Send("click Btns/OKBtn");
        c.WaitFor("断开Gate服务器", 15);
        c.WaitFor("关闭UI：[ToppingMessage]");
        c.ScreenShows("Content  \"服务器已关闭，详情请查看公告。\"");
        Assert.DoesNotContain("NullReferenceException", c.Output);
        c.Send("click Btns/OKBtn");
        c.WaitFor("开始加载场景：Logo");
        // times=2 because LoginPanel already opened once when the client started.
        c.WaitFor("打开UI：[LoginPanel]", 40, 2);
    }

    [Fact]
    public void ProgramUpdate_ComparesVersions_ANewerOneShowsThePrompt_DownloadQuits()
    {
        // Neither "0.9.9" nor "1.0" counts as newer than the local 1.0.0, so both reach role
        // creation. Each loop pass disposes its own Stand.
        foreach (string older in new[] { "0.9.9", "1.0" })
        {
            using var s = new Stand("-ProgVersion", older, "-ResVersion", "1");
            Proc c = s.Client(NewDir());
            LogIn(c, "frank", "pw");
            c.WaitFor("当前无角色信息，将进入创角环节");
        }
        using (var s = new Stand("-ProgVersion", "1.0.10", "-ResVersion", "1"))
        {
            Proc c = s.Client(NewDir());
            LogIn(c, "frank", "pw");
            // "1.0.10" is newer because its third part, 10, exceeds 0.
            c.WaitFor("程序版本过低，本地1.0.0，服务器1.0.10");
            c.WaitFor("打开UI：[PopWindow]");
            string screen = c.ScreenShows("Title  \"更新提示\"");
            Assert.Contains("Content  \"程序版本过低，是否前往下载最新程序。\"", screen);
            // The version check comes before the auth list, so the prompt stops login before any
            // auth request.
            Assert.DoesNotContain("GET /auth_list", s.Server.Output);
            c.Send("click Btns/OKBtn"); // 下载: outside the Local channel the client quits
            Assert.True(c.Exited(10000), "the client did not quit");
        }
    }

    /// The Local channel on PC (the start runs the Test channel): the updater is copied out of External/AutoUpdate and
    /// launched; "runas" can't start a process here, so the client falls back to opening the package URL and quits.
    [Fact]
    public void ProgramUpdate_LocalChannel_CopiesTheUpdater_LaunchesIt_ElseOpensThePackageUrl()
    {
        // The fake game root holds External/AutoUpdate with two files, and the persistent
        // AutoUpdate folder starts with a stale file.
        string root = NewDir(), persistent = NewDir(), external = Path.Combine(root, "External", "AutoUpdate");
        Directory.CreateDirectory(external);
        File.WriteAllText(Path.Combine(external, "AutoUpdate.exe"), "updater");
        File.WriteAllText(Path.Combine(external, "AutoUpdate.dll"), "updater library");
        Directory.CreateDirectory(Path.Combine(persistent, "AutoUpdate"));
        File.WriteAllText(Path.Combine(persistent, "AutoUpdate", "stale.txt"), "old");
        // dataPath is root/Game_Data, so the game root logged below is root plus a separator.
        UnityEngine.Application.dataPath = Path.Combine(root, "Game_Data");
        UnityEngine.Application.persistentDataPath = persistent;
        // The channel lives in a private static field; its value is saved here and put back in
        // finally so later tests keep the Test channel.
        var channel = typeof(Environment).GetField("m_Channel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        object was = channel.GetValue(null);
        TextWriter console = Console.Out;
        var output = new StringWriter();
        try
        {
            channel.SetValue(null, EChannel.Local);
            // Console output is captured in a synchronized writer so the log can be searched after
            // the call.
            Console.SetOut(TextWriter.Synchronized(output));
            var vm = new UnityEngine.GameObject("VersionMgr").AddComponent<VersionMgr>();
            // OssPath becomes the prefix of the package URL that the log check below expects.
            typeof(VersionMgr).GetField("OssPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(vm, "http://127.0.0.1:9");
            typeof(VersionMgr).GetField("DownloadProgVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(vm, "1.0.10");
            // Calling the private handler directly runs the program-update path without a server.
            typeof(VersionMgr).GetMethod("OnVersionFileBreak", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(vm, null);
        }
        finally
        {
            Console.SetOut(console);
            channel.SetValue(null, was);
        }
        string log = output.ToString();
        // Only the two copied files remain, so stale.txt was removed before the copy.
        Assert.Equal(new[] { "AutoUpdate.dll", "AutoUpdate.exe" }, Directory.GetFiles(Path.Combine(persistent, "AutoUpdate")).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Contains("游戏目录(gameRootPath): " + root + Path.DirectorySeparatorChar, log);
        Assert.Contains("更新工具路径(AutoUpdate.exe)：" + Path.Combine(persistent, "AutoUpdate", "AutoUpdate.exe"), log);
        Assert.Contains("Win32系统异常", log); // the launch was tried
        Assert.Matches(@"\[OpenURL\] http://127\.0\.0\.1:9/[^/\n]+_1\.0\.10\.zip", log);   // OssPath/<package>_<version>.zip
        // The fallback ends by asking the player loop to quit.
        Assert.True(UnityEngine.PlayerLoop.IsQuitting);
    }

    [Fact]
    public void ResourceUpdate_DownloadsVersionAndBundlesFromTheDownloadFolder_ThenRebootsThroughLogo()
    {
        // Resource version 2: every bundle of the install copy, each as one downloaded file (a zip of its folder).
        string cdn = NewDir(), ver = Path.Combine(cdn, "2"), dir = NewDir();
        Directory.CreateDirectory(ver);
        string install = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "AssetBundles", "PC", "Release");
        var infos = new List<string>();
        foreach (string bundle in Directory.GetDirectories(install).Select(Path.GetFileName))
        {
            System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(install, bundle), Path.Combine(ver, bundle));
            // The manifest CRC and the info CRC both use infos.Count before the Add, so bundle k
            // gets 70+k in both places (70, 71, …).
            File.WriteAllText(Path.Combine(ver, bundle + ".manifest"), $"ManifestFileVersion: 0\nCRC: {infos.Count + 70}\n");
            // Size is the byte length of the zip just written, which the client compares with what
            // it downloads.
            infos.Add($"{{\"BundleName\":\"{bundle}\",\"Version\":2,\"Size\":{new FileInfo(Path.Combine(ver, bundle)).Length},\"CRC\":\"{infos.Count + 70}\"}}");
        }
        // Version.json lists ResVersion 2 and every bundle, so the update fetches all of them.
        File.WriteAllText(Path.Combine(ver, "Version.json"), "{\"ProgVersion\":\"1.0.0\",\"ResVersion\":\"2\",\"Channel\":0,\"Platform\":0,\"Mode\":1,\"BundleVersionInfos\":[" + string.Join(",", infos) + "]}");

        // CdnRoot makes the server's CDN port serve files from cdn, so /2/... maps to the folder
        // built above.
        using var s = new Stand("-ProgVersion", "1.0.0", "-ResVersion", "2", "-CdnRoot", cdn);
        Proc c = s.Client(dir);
        LogIn(c, "gina", "pw");
        c.WaitFor("资源版本过低，本地1，服务器2");
        c.WaitFor("打开UI：[PopWindow]");
        c.ScreenShows("Content  \"资源版本过低，是否更新资源文件\"");
        c.Send("click Btns/OKBtn");
        c.WaitFor("打开UI：[DownloadStable]");
        c.WaitFor("文件下载完成：ui.prefab.bundle，");
        c.WaitFor("开始加载场景：Logo", 20);
        s.Server.WaitFor("[cdn] GET /2/Version.json");
        // After the update the persistent Version.json holds version 2, and the VersionTemp.json
        // used during download is gone.
        Assert.Contains("\"ResVersion\":\"2\"", File.ReadAllText(Path.Combine(dir, "Version.json")));
        Assert.False(File.Exists(Path.Combine(dir, "VersionTemp.json")));
        // the reboot loads the downloaded bundles and comes back to the login screen
        c.WaitFor("AssetBundles Root Path: " + Path.Combine(dir, "AssetBundles"), 30);
        c.WaitFor("打开UI：[LoginPanel]", 60, 2);
        // The update path never asks for the auth list, neither before nor after the reboot.
        Assert.DoesNotContain("GET /auth_list", s.Server.Output);
        // the log of the run before the reboot was drained and closed
        Assert.Contains(Directory.GetFiles(dir, "*_CatchLog.log"), f => File.ReadAllText(f).Contains("[FINISH]:日志结束"));
    }

    [Fact]
    public void Quit_FromTheHall_AsksTheServer_ThenQuits()
    {
        using var s = new Stand("-ProgVersion", "1.0.0", "-ResVersion", "1");
        Proc c = NewRoleInHall(s, NewDir(), "hank", "Hank01");
        c.Send("click ExitBtn");
        // ExitBtn first asks the server; the client quits only after the reply is logged.
        s.Server.WaitFor("hank C2L_ApplicationQuit -> L2C_ApplicationQuit");
        c.WaitFor("收到服务器返回可以退出");
        Assert.True(c.Exited(10000), "the client did not quit");
    }
}
