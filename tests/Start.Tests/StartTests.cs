/*
 * Launches Start.dll with `dotnet` as its own process, passing -PersistentPath and -DataPath, and
 * writes a console script to its stdin. It collects everything printed to stdout and asserts on
 * those lines and on files the start leaves in the persistent directory. xUnit builds a new
 * instance for each test, so each test gets its own temp root; NewDir hands out folders beneath
 * it, and Dispose removes the whole tree. CopyInstall clones the install data so a test can break
 * one piece of it. Several tests start Run from parallel Tasks, each with its own directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// Runs the start as a person does: its own process, a console script on stdin, then reads what it printed and wrote.
public class StartTests : IDisposable
{
    /// <summary>
    /// Unique per test instance, so parallel tests never share persistent or install directories.
    /// </summary>
    readonly string Temp = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Deletes recursively, which also removes every folder made by NewDir and CopyInstall.
    /// </summary>
    public void Dispose() => Directory.Delete(Temp, true);

    /// <summary>
    /// Install data copied next to the test assembly; Run uses it as -DataPath unless given
    /// another.
    /// </summary>
    static readonly string Install = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    /// <summary>
    /// The bundle root the start prints when it falls back to the installed bundles.
    /// </summary>
    static readonly string InstallRoot = Path.Combine(Install, "AssetBundles", "PC", "Release");

    string NewDir()
    {
        string dir = Path.Combine(Temp, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// The default script waits 7 seconds, dumps the screen, then quits.
    /// </summary>
    static string Run(string persistent, string script = "wait 7\nscreen\nquit\n", string dataPath = null)
    {
        var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Start.dll"), "-PersistentPath", persistent, "-DataPath", dataPath ?? Install })
            psi.ArgumentList.Add(a);
        using var p = Process.Start(psi);
        // Stdout is read asynchronously before anything is written, so a full output pipe cannot
        // stall the child while the test still writes the script or waits for exit.
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.Write(script);
        // Closing stdin marks the end of the script.
        p.StandardInput.Close();
        // A 60-second limit, after which the test fails.
        Assert.True(p.WaitForExit(60000), "the start did not quit");
        return output.Result;
    }

    /// A copy of the install data, changed by edit.
    string CopyInstall(Action<string> edit)
    {
        string dir = NewDir();
        foreach (string f in Directory.GetFiles(Install, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, Path.GetRelativePath(Install, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        // The edit gets the PC/Release bundle root inside the copy, while the caller gets the
        // copy's top folder to pass as -DataPath.
        edit(Path.Combine(dir, "AssetBundles", "PC", "Release"));
        return dir;
    }

    [Fact]
    public void Logo_AppliesSavedDisplaySettings_WritesConfIniOnce_LocalSettingKeptAcrossRuns()
    {
        string dir = NewDir();
        // The first run has an empty persistent directory, so these are the defaults, and Conf.ini
        // is created with the test binaries' folder as the install path.
        Assert.Contains("[Screen] 1920x1080 ExclusiveFullScreen fps=-1 scene=Login", Run(dir));
        Assert.Equal("InstallPath:" + AppContext.BaseDirectory, File.ReadAllText(Path.Combine(dir, "Conf.ini")).Trim());

        // the settings window's choice: windowed at the size the first run saved, 30 fps
        string prefs = Path.Combine(dir, "PlayerPrefs.txt");
        // PlayerPrefs lines are key, type and value separated by tabs. Changing SCREEN_FULL from 0
        // to 2 switches the run from ExclusiveFullScreen to Windowed, and the appended SCREEN_FPS
        // line sets 30.
        File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("SCREEN_FULL\ti\t0", "SCREEN_FULL\ti\t2") + "SCREEN_FPS\ti\t30\n");
        // A marker value, so that the next assertion shows Conf.ini is not rewritten once it
        // exists.
        File.WriteAllText(Path.Combine(dir, "Conf.ini"), "InstallPath:first run");
        Assert.Contains("[Screen] 1920x1080 Windowed fps=30 scene=Login", Run(dir));
        Assert.Equal("InstallPath:first run", File.ReadAllText(Path.Combine(dir, "Conf.ini")));
        // The key added by hand is still there after the second run saves its prefs.
        Assert.Contains("SCREEN_FPS\ti\t30", File.ReadAllText(prefs));
    }

    [Fact]
    public void Boot_AddsEveryManager_LoadsEveryTable_OpensLoginScreen_WritesLog()
    {
        string dir = NewDir();
        string output = Run(dir);
        Assert.Contains("AssetBundles Root Path: " + InstallRoot, output);
        foreach (string mgr in new[] { "ResMgr", "FontMgr", "ShaderMgr", "UIMgr", "DataMgr", "NetMgr", "VersionMgr", "ConfigMgr", "SceneMgr", "SoundMgr", "CameraMgr", "HotKeyMgr" })
            Assert.Contains($"完成加载[{mgr}]系统", output);
        // Table names come from the files themselves, for example ItemConfigCategory.bytes gives
        // ItemConfig.
        string[] tables = Directory.GetFiles(Path.Combine(InstallRoot, "config.bundle"), "*Category.bytes").Select(f => Path.GetFileName(f).Replace("Category.bytes", "")).ToArray();
        // Pinning the count makes lost table files fail here instead of shrinking the loop below.
        Assert.Equal(26, tables.Length);
        foreach (string table in tables) Assert.Contains($"已加载配置[{table}]", output);
        Assert.Contains("SoundMgr常驻音效预加载完成，共3个", output);
        Assert.Contains("打开UI：[LoginPanel]", output);
        // Everything from the first screen dump onward; indentation gives depth, so
        // LoginPanel(Clone) sits two levels below the root and Popup one.
        string screen = output.Substring(output.IndexOf("[Screen] "));
        Assert.Contains("    LoginPanel(Clone)", screen);
        Assert.Contains("  Popup", screen);
        Assert.DoesNotContain("InitPanel", screen);
        // Single requires exactly one catch log in the persistent directory.
        string log = File.ReadAllText(Directory.GetFiles(dir, "*_CatchLog.log").Single());
        Assert.Contains("[INFO]:完成加载[HotKeyMgr]系统", log);
    }

    [Fact]
    public void ResMgr_UsesDownloadedBundlesOnlyWhenVersionBundlesManifestsAndCrcCheckOut()
    {
        // persistent Version.json listing one downloaded bundle, edited per case
        string Case(string progVersion, bool bundle, bool manifest, string crc)
        {
            string dir = NewDir(), root = Path.Combine(dir, "AssetBundles");
            Directory.CreateDirectory(root);
            // Version.json lists config.bundle with CRC 123; the bundle file and its manifest are
            // written only when the case asks for them.
            File.WriteAllText(Path.Combine(dir, "Version.json"), $"{{\"ProgVersion\":\"{progVersion}\",\"ResVersion\":\"1\",\"BundleVersionInfos\":[{{\"BundleName\":\"config.bundle\",\"CRC\":\"123\"}}]}}");
            if (bundle) File.WriteAllText(Path.Combine(root, "config.bundle"), "");
            if (manifest) File.WriteAllText(Path.Combine(root, "config.bundle.manifest"), $"ManifestFileVersion: 0\nCRC: {crc}\n");
            // No screen dump is needed; only the printed bundle root matters.
            string output = Run(dir, "wait 6\nquit\n");
            // Returns the whole output when neither root is printed, so a failure shows what the
            // start did.
            return output.Contains("AssetBundles Root Path: " + InstallRoot) ? "install" : output.Contains("AssetBundles Root Path: " + root) ? "downloaded" : output;
        }
        var cases = new[]
        {
            Task.Run(() => Case("1.0.0", true, true, "123")),
            Task.Run(() => Case("0.9.0", true, true, "123")),
            Task.Run(() => Case("1.0.0", false, true, "123")),
            Task.Run(() => Case("1.0.0", true, false, "123")),
            Task.Run(() => Case("1.0.0", true, true, "999")),
        };
        // Only ProgVersion 1.0.0 with the bundle present and a manifest CRC equal to the listed
        // 123 selects the downloaded root. ProgVersion 0.9.0, a missing bundle, a missing manifest
        // or CRC 999 each fall back to the install.
        Assert.Equal(new[] { "downloaded", "install", "install", "install", "install" }, cases.Select(c => c.Result));
    }

    [Fact]
    public void MissingManifestOrTable_IsReportedAndStopsTheBoot()
    {
        // AssetBundleManifest.bundle is a directory in the install data, hence Directory.Delete.
        var noManifest = Task.Run(() => Run(NewDir(), "wait 6\nquit\n", CopyInstall(root => Directory.Delete(Path.Combine(root, "AssetBundleManifest.bundle"), true))));
        var noTable = Task.Run(() => Run(NewDir(), "wait 6\nquit\n", CopyInstall(root => File.Delete(Path.Combine(root, "config.bundle", "ItemConfigCategory.bytes")))));
        Assert.Contains("[Error] 加载Manifest失败，路径：", noManifest.Result);
        Assert.Contains("[Error] 未检测到任何AB包", noManifest.Result);
        // The boot stops before ResMgr reports success.
        Assert.DoesNotContain("完成加载[ResMgr]系统", noManifest.Result);
        Assert.Contains("[Error] 配置文件加载失败: Config/Client/(ConfigName)Category.bytes", noTable.Result);
        Assert.DoesNotContain("完成加载[ConfigMgr]系统", noTable.Result);
    }
}
