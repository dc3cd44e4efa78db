// The start: does the Unity player's part for the client. It builds the root objects of each scene that the scripts
// look up by name, loads the Logo scene and runs the frame loop (real time, targetFrameRate or 60 fps) until the client
// quits, printing the client's log. Command line (read through the client's CommandLineUtility):
//   -DataPath <StreamingAssets folder>  -PersistentPath <folder>  -BalanceServer <url>  -OssPath <url>  -OssBaseUrl <url>
// (NetMgr, VersionMgr and AliyunUtility read the last three themselves). Console, one command a line on stdin:
//   click PATH | type PATH TEXT | drag PATH PATH | key NAME | wait SECONDS | screen | quit      (end of input quits too)
// PATH names an active object under CanvasRoot (then under every root): its name, after any of its parents' names in
// order, e.g. LoginPanel/LoginBtn; PATH#N names the N-th such object (Content/Item(Clone)#2).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static string Arg(string name, string fallback)
    {
        string value = CommandLineUtility.GetCommandLineArg(name);
        return value != "" ? value : fallback;
    }

    static void Main()
    {
        Application.streamingAssetsPath = Path.GetFullPath(Arg("-DataPath", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")));
        Application.persistentDataPath = Path.GetFullPath(Arg("-PersistentPath", Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Proto")));
        Directory.CreateDirectory(Application.persistentDataPath);

        SceneManager.RegisterScene("Logo", BuildLogo);
        SceneManager.RegisterScene("Login", BuildLogin);
        SceneManager.RegisterScene("Hall", () => { });
        SceneManager.RegisterScene("Game", () => { });

        var commands = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
            commands.Enqueue(null);
        }) { IsBackground = true }.Start();

        SceneManager.LoadNow("Logo");
        var clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (!PlayerLoop.IsQuitting)
        {
            double now = clock.Elapsed.TotalSeconds;
            while (!PlayerLoop.IsQuitting && now >= waitUntil && commands.TryDequeue(out string command))
                waitUntil = now + Run(command);
            PlayerLoop.RunFrame((float)Math.Min(now - last, 1.0 / 3));
            last = now;
            double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            double rest = frame - (clock.Elapsed.TotalSeconds - now);
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }
        PlayerPrefs.Save();
        Thread.Sleep(200); // the client's log thread writes its file every 100 ms
    }

    static void BuildLogo()
    {
        var canvas = new GameObject("Canvas", typeof(Canvas));
        Child(canvas, "BG", typeof(CanvasGroup), typeof(Image));
        Child(canvas, "Ani", typeof(Image));
        Child(canvas, "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "Proto";
        new GameObject("LogoScene", typeof(LogoScene));
    }

    static void BuildLogin()
    {
        var canvas = new GameObject("CanvasRoot", typeof(Canvas), typeof(CanvasScaler));
        foreach (string layer in new[] { "Background", "Stable", "Dynamic", "Popup", "Tips", "Top" }) Child(canvas, layer);
        var bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "AssetBundles", "PC", "Release", "ui.prefab.bundle"));
        var initPanel = UnityEngine.Object.Instantiate(bundle.LoadAsset<GameObject>("InitPanel"), canvas.transform.Find("Popup"));
        initPanel.name = "InitPanel";
        new GameObject("EventRoot", typeof(EventSystem));
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        Child(camera, "SceneCam", typeof(Camera));
        Child(camera, "UICam", typeof(Camera));
        new GameObject("GameFrame", typeof(GameFrame));
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// Runs one console command; returns the seconds to run frames before the next one.
    static double Run(string line)
    {
        if (line == null) { Application.Quit(); return 0; }
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return 0;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                return double.Parse(arg, CultureInfo.InvariantCulture);
            case "quit":
                Application.Quit();
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(arg, true));
                break;
            case "screen":
                PrintScreen();
                break;
            case "click":
            case "type":
                var go = FindObject(arg);
                bool done = go != null && (words[0] == "click" ? UIInput.Click(go) : UIInput.Type(go, words.Length > 2 ? words[2] : ""));
                if (!done) Console.WriteLine($"[Console] {words[0]} {arg}: " + (go == null ? "no such object" : "nothing happened"));
                break;
            case "drag":
                var from = FindObject(arg);
                var to = words.Length > 2 ? FindObject(words[2]) : null;
                if (from == null || to == null || !UIInput.Drag(from, to)) Console.WriteLine($"[Console] drag {arg}: " + (from == null || to == null ? "no such object" : "nothing happened"));
                break;
            default:
                Console.WriteLine("[Console] commands: click PATH | type PATH TEXT | drag PATH PATH | key NAME | wait SECONDS | screen | quit");
                break;
        }
        return 0;
    }

    static IEnumerable<GameObject> Roots()
    {
        var canvas = GameObject.Find("/CanvasRoot");
        return canvas != null ? new[] { canvas } : PlayerLoop.RootObjects.Where(r => r.activeSelf);
    }

    /// The first active object named as PATH's last part whose parents include PATH's other parts, in order
    /// (PATH#N: the N-th such object, for lists of clones).
    static GameObject FindObject(string path)
    {
        int hash = path.LastIndexOf('#'), skip = hash > 0 && int.TryParse(path.Substring(hash + 1), out int n) ? n - 1 : 0;
        if (hash > 0 && skip >= 0) path = path.Substring(0, hash);
        string[] want = path.Replace("(Clone)", "").Split('/', StringSplitOptions.RemoveEmptyEntries);
        foreach (var roots in new[] { Roots(), PlayerLoop.RootObjects })
            foreach (var root in roots)
                foreach (var (go, objectPath, _) in Walk(root.transform, ""))
                {
                    string[] have = objectPath.Replace("(Clone)", "").Split('/');
                    int i = want.Length - 1;
                    if (i < 0 || have[^1] != want[i--]) continue;
                    for (int j = have.Length - 2; j >= 0 && i >= 0; j--) if (have[j] == want[i]) i--;
                    if (i < 0 && skip-- == 0) return go;
                }
        return null;
    }

    static IEnumerable<(GameObject go, string path, int depth)> Walk(Transform t, string parent, int depth = 0)
    {
        if (!t.gameObject.activeInHierarchy) yield break;
        string path = parent + t.name;
        yield return (t.gameObject, path, depth);
        for (int i = 0; i < t.childCount; i++)
            foreach (var c in Walk(t.GetChild(i), path + "/", depth + 1)) yield return c;
    }

    /// Prints the display and every active object under the canvas, one line each: name, then what it shows.
    static void PrintScreen()
    {
        Console.WriteLine($"[Screen] {UnityEngine.Screen.width}x{UnityEngine.Screen.height} {UnityEngine.Screen.fullScreenMode} fps={Application.targetFrameRate} scene={SceneManager.GetActiveScene().name}");
        foreach (var root in Roots())
            foreach (var (go, _, depth) in Walk(root.transform, ""))
                Console.WriteLine(new string(' ', 2 * depth) + go.name + Describe(go));
        Console.WriteLine("[Screen] end");
    }

    static string Describe(GameObject go)
    {
        var parts = new List<string>();
        foreach (var c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case CanvasGroup g: parts.Add("group alpha=" + g.alpha.ToString("0.##", CultureInfo.InvariantCulture)); break;
                case Button b: parts.Add(b.interactable ? "button" : "button(disabled)"); break;
                case Toggle t: parts.Add(t.isOn ? "toggle=on" : "toggle=off"); break;
                case InputField f: parts.Add($"input=\"{f.text}\""); break;
                case TMP_InputField f: parts.Add($"input=\"{f.text}\""); break;
                case Dropdown d: parts.Add($"dropdown=\"{(d.value < d.options.Count ? d.options[d.value].text : "")}\""); break;
                case TMP_Dropdown d: parts.Add($"dropdown=\"{(d.value < d.options.Count ? d.options[d.value].text : "")}\""); break;
                case Slider s: parts.Add("slider=" + s.value.ToString(CultureInfo.InvariantCulture)); break;
                case Image i: parts.Add("image" + (i.sprite != null ? "=" + i.sprite.name : "") + (i.color.a < 1 ? " alpha=" + i.color.a.ToString("0.##", CultureInfo.InvariantCulture) : "")); break;
                case Text t: parts.Add($"\"{t.text}\""); break;
                case TMP_Text t: parts.Add($"\"{t.text}\""); break;
                case XCharts.Runtime.BaseChart ch: parts.Add("chart " + string.Join(" ", ch.series.Select(x => x.serieName + "=[" + string.Join(",", x.data.Select(d => d.data[1])) + "]"))); break;
            }
        }
        return parts.Count == 0 ? "" : "  " + string.Join("  ", parts);
    }
}
