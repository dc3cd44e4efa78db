/*
 * Works out at startup which program and resource versions the client has, and updates resources
 * from the download root when the server reports a version. Start reads Version.json (next to the
 * bundle root, else from StreamingAssets) into the static ProgVersion and ResVersion, or sets both
 * to "-1" in the editor with local assets, and then reports that init has finished.
 * CheckProgVersion and CheckResVersion ask NetMgr for the server version. A program answer offers
 * a full-package download, while a resource answer fetches the remote Version.json, compares each
 * bundle's CRC with its local manifest and downloads missing or changed files with up to three
 * worker coroutines. VersionTemp.json holds a newer version's data until every download finishes,
 * and then becomes Version.json.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using MessagePack;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using FileMode = System.IO.FileMode;

/// <summary>
/// 客户端版本数据类，用于记录版本相关信息。
/// </summary>
public class VersionInfo
{
    /// <summary>
    /// Versions are stored as strings, and CheckRemoteVersionFileRun parses ResVersion with
    /// int.Parse, so it has to hold an integer.
    /// </summary>
    public string ProgVersion;
    public string ResVersion;
    public int Channel;
    public int Platform;
    public int Mode;
    /// <summary>
    /// One entry per bundle, which CheckRes walks to decide what to download.
    /// </summary>
    public List<BundleVersionInfo> BundleVersionInfos;
}

/// <summary>
/// Bundle版本信息数据
/// </summary>
public class BundleVersionInfo
{
    public string BundleName;
    public int Version;
    public string UpdateTime;
    public long Size;
    /// <summary>
    /// Compared as text against the "CRC: " line in the bundle's .manifest file.
    /// </summary>
    public string CRC;
}

/// <summary>
/// 版本管理类，用于检测、更新客户端版本资源。
/// </summary>
public class VersionMgr : MgrSingleton<VersionMgr>
{
    /// <summary>
    /// "-1" in both versions marks editor local-asset mode, which CheckRes treats as nothing to
    /// update.
    /// </summary>
    public static string ProgVersion = "";   //程序不需要更新情况下，保持为空。
    public static string ResVersion = "";    //资源不需要热更情况下，保持为空。

    /// <summary>
    /// Caps the number of worker coroutines. With fewer files than this, only one worker per file
    /// starts.
    /// </summary>
    private const int maxConcurrentDownloads = 3;

    /// <summary>
    /// Set by UpdateProgFile and read by OnVersionFileBreak to name the package to download.
    /// </summary>
    private string DownloadProgVersion = "";
    /// <summary>
    /// Root of all downloads. Versioned files sit under "{OssPath}/{version}/".
    /// </summary>
    private string OssPath = "";

    private void Awake()
    {
        //检查环境信息

            OssPath = $"https://dl.fenrilia.com/{Environment.Channel}/{Environment.RunMode}/{Environment.Platform}";
            // A non-empty "-OssPath" command-line argument replaces the default root.
            string arg = CommandLineUtility.GetCommandLineArg("-OssPath");
            if (arg != "") OssPath = arg;
        
    }

    private void Start()
    {
        //获取本地版本信息
        if ((Application.platform == RuntimePlatform.WindowsEditor)
            && MgrSingleton<GameFrame>.Instance.UseLocalAsset)
        {
            ProgVersion = "-1";
            ResVersion = "-1";
        }
        else
        {
            //检测临时版本文件
          
                if (File.Exists(Path.Combine(Application.persistentDataPath, "VersionTemp.json")))
                {
                    File.Delete(Path.Combine(Application.persistentDataPath, "VersionTemp.json"));
                }
            

            VersionInfo localVersionInfo = LoadLocalVersion();
            // Without version data, startup stops here: init is never reported finished, and
            // closing the message quits the app.
            if (localVersionInfo != null)
            {
                ProgVersion = localVersionInfo.ProgVersion;
                ResVersion = localVersionInfo.ResVersion;
                Log.Info("当前本地  程序版本: {0}, 资源版本: {1}", ProgVersion, ResVersion);
            }
            else
            {
                MgrSingleton<UIMgr>.Instance.PopMessage("读取本地版本信息失败。", () => { Application.Quit(); });
                return;
            }
        }

        MgrSingleton<GameFrame>.Instance.MgrInitFinished();
        FinishInit();
    }

    /// <summary>
    /// 获取远端和本端的程序版本，判断客户端是否需要整包更新。
    /// </summary>
    public void CheckProgVersion(string account)
    {
        MgrSingleton<NetMgr>.Instance.GetProgVersion(account, OnProgVersionCallback);
    }

    /// <summary>
    /// 获取远端和本端的资源版本，判断客户端是否需要更新资源。
    /// </summary>
    public void CheckResVersion(string account)
    {
        MgrSingleton<NetMgr>.Instance.GetResVersion(account, OnResVersionCallback);
    }

    /// <summary>
    /// 加载本地的版本信息。
    /// </summary>
    /// <returns>并序列化后的版本信息结构。</returns>
    private VersionInfo LoadLocalVersion()
    {
        // Backslashes are normalized and "/AssetBundles" is removed, so Version.json is looked for
        // beside the bundle folder. For example, a root of ".../data/AssetBundles" gives
        // ".../data/Version.json".
        string versionPath = MgrSingleton<ResMgr>.Instance.GetBundleRootPath().Replace(@"\", "/").Replace("/AssetBundles", "") + "/Version.json";
        if (File.Exists(versionPath))
        {
            var data = JsonConvert.DeserializeObject<VersionInfo>(File.ReadAllText(versionPath));
            Log.Info("读取版本文件： " + versionPath);
            return data;
        }
        else
        {
            // Falls back to the Version.json shipped in StreamingAssets.
            var data = JsonConvert.DeserializeObject<VersionInfo>(File.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "Version.json")));
            Log.Info("读取版本文件： " + System.IO.Path.Combine(Application.streamingAssetsPath, "Version.json"));

            return data;
        }
    }

    /// <summary>
    /// 获取 程序版本 回调函数。
    /// </summary>
    /// <param name="version">当前程序包最小支持版本。</param>
    private void OnProgVersionCallback(string version)
    {
        // A null or empty answer means the request failed. Any other value goes straight to the
        // update prompt.
        if (string.IsNullOrEmpty(version))
        {
            MgrSingleton<UIMgr>.Instance.PopMessage("获取程序版本失败。", () => { Application.Quit(); });
            return;
        }

        UpdateProgFile(version);
    }

    /// <summary>
    /// 获取 资源版本 回调函数。
    /// </summary>
    /// <param name="version">当前资源包最小支持版本。</param>
    private void OnResVersionCallback(string version)
    {
        if (string.IsNullOrEmpty(version))
        {
            MgrSingleton<UIMgr>.Instance.PopMessage("获取资源版本失败。", () => { Application.Quit(); });
            return;
        }

        UpdateResFiles(version);
    }

    /// <summary>
    /// 高版本文件不兼容，需要退出重新下载
    /// </summary>
    private void OnVersionFileBreak()
    {
        // The package URL is built from OssPath and the version stored by UpdateProgFile.
        string url = $"{OssPath}/Legend Glitcher_{DownloadProgVersion}.zip";

        //程序版本不兼容，调用更新工具进行覆盖更新，完成后启动新程序并退出
        if (Environment.Channel == EChannel.Local && Environment.Platform == EPlatform.PC)
        {
            try
            {
                string gameRootPath = Path.GetFullPath(Path.Combine(Application.dataPath, "../"));

                Log.Info("游戏目录(gameRootPath): " + gameRootPath);

                // The updater runs from a copy in persistent data, outside the game root that it
                // is given as its target.
                string sourcePath = Path.Combine(gameRootPath, "External/AutoUpdate/");
                string autoupdatePath = Path.Combine(Application.persistentDataPath, "AutoUpdate/");

                //清除缓存文件
                if (Directory.Exists(autoupdatePath))
                {
                    // The old copy is removed so File.Copy, which does not overwrite by default,
                    // cannot fail on files that already exist.
                    Directory.Delete(autoupdatePath, true);
                }

                Directory.CreateDirectory(autoupdatePath);

                //复制文件
                var files = Directory.GetFiles(sourcePath);
                foreach (var sourceFile in files)
                {
                    // Replace maps each source path into the destination folder. GetFiles does not
                    // recurse, so only top-level files are copied.
                    File.Copy(sourceFile, sourceFile.Replace(sourcePath, autoupdatePath));
                }


                string autoUpdatePath = Path.Combine(autoupdatePath, "AutoUpdate.exe");
                Log.Info("更新工具路径(AutoUpdate.exe)：" + autoUpdatePath);



                if (!File.Exists(autoUpdatePath))
                {
                    // A missing updater lands in the catch below, which opens the package URL in
                    // the browser.
                    throw new FileNotFoundException("更新工具不存在", autoUpdatePath);
                }



                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = "\"" + autoUpdatePath + "\"",
                    Arguments = "\"" + url.Replace("\"", "%22") + "\" \"" + gameRootPath.TrimEnd('\\', '/') + "\"",
                    WorkingDirectory = Path.GetDirectoryName(autoUpdatePath),
                    UseShellExecute = true,
                    CreateNoWindow = false,
                    WindowStyle = ProcessWindowStyle.Normal,
                    Verb = "runas"
                };

                Process process = Process.Start(startInfo);
                if (process == null)
                {
                    Log.Error("调用 " + autoUpdatePath + " 失败，process为空");
                    Log.Error("\"" + autoUpdatePath + "\" \"" + url + "\" \"" + gameRootPath + "\"");
                }

                Log.Info("已启动更新工具，即将退出游戏以释放文件占用...");
                // Quitting releases the game's files so the updater can replace them.
                Application.Quit();
            }
            catch (FileNotFoundException ex)
            {
                Log.Error("异常：更新工具不存在 ：" + ex.FileName);
                Application.OpenURL(url);
            }
            catch (System.ComponentModel.Win32Exception winEx)
            {
                Log.Error($"Win32系统异常 → 错误码：{winEx.NativeErrorCode}，描述：{winEx.Message}");
                Application.OpenURL(url);
            }
            catch (UnauthorizedAccessException uaex)
            {
                Log.Error("异常：权限不足 → " + uaex.Message);
                Application.OpenURL(url);
            }
            catch (Exception e)
            {
                Log.Error("启动失败：" + e.Message + "\n" + e.StackTrace);
                Application.OpenURL(url);
            }
        }

        // Every path ends by quitting, including the ones that open the browser.
        Application.Quit();
    }

    /// <summary>
    /// 更新程序版本。
    /// </summary>
    /// <param name="version">最小支持程序版本。</param>
    private void UpdateProgFile(string version)
    {
        DownloadProgVersion = version;
        Log.Error("程序版本过低，本地" + ProgVersion + "，服务器" + version);
        // "下载" runs OnVersionFileBreak, and the other button quits.
        MgrSingleton<UIMgr>.Instance.PopMessage("程序版本过低，是否前往下载最新程序。", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, OnVersionFileBreak, "下载", () => Application.Quit(), "退出", "更新提示");
    }

    /// <summary>
    /// 更新资源版本。
    /// </summary>
    /// <param name="version">最小支持资源版本。</param>
    private void UpdateResFiles(string version)
    {
        Log.Error("资源版本过低，本地" + ResVersion + "，服务器" + version);

        // "下载" starts fetching the remote Version.json for this version.
        MgrSingleton<UIMgr>.Instance.PopMessage("资源版本过低，是否更新资源文件", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () => { StartCoroutine(CheckRemoteVersionFileRun(version)); }, "下载", () => Application.Quit(), "退出", "更新提示");
    }

    private IEnumerator CheckRemoteVersionFileRun(string version)
    {
        // 1. 获取服务器端的Version.json内容

        string remoteUrl = $"{OssPath}/{version}/Version.json";

        var downVersionReq = UnityWebRequest.Get(remoteUrl);

        yield return downVersionReq.SendWebRequest();

        // 2. 检查请求结果
        if (downVersionReq.result != UnityWebRequest.Result.Success)
        {
            Log.Error("下载版本文件失败，错误信息：{0}", downVersionReq.error);
            // Retry restarts this coroutine with the same version.
            MgrSingleton<UIMgr>.Instance.PopMessage("版本校验失败，是否重试？", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () => StartCoroutine(CheckRemoteVersionFileRun(version)), "重试", () => Application.Quit(), "退出", "更新提示");
            yield break;
        }

        string remoteJson = downVersionReq.downloadHandler.text;

        // 解析服务器版本文件
        VersionInfo remoteInfo = JsonConvert.DeserializeObject<VersionInfo>(remoteJson);


        var localInfo = LoadLocalVersion();

        // Only a strictly newer integer ResVersion (for example remote "12" against local "11")
        // removes the persistent Version.json and stages the remote JSON as VersionTemp.json.
        // Equal or lower versions still go through the bundle check.
        if (int.Parse(remoteInfo.ResVersion) > int.Parse(localInfo.ResVersion))
        {
            if (File.Exists(Path.Combine(Application.persistentDataPath, "Version.json")))
            {
                File.Delete(Path.Combine(Application.persistentDataPath, "Version.json"));
            }
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "VersionTemp.json"), remoteJson);
        }


        // On a pass, the Logo scene is loaded.
        CheckRes(version, remoteInfo, new Action(() => { MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Logo); }));
    }

    /// <summary>
    /// 检查资源，存在更新时进行资源更新
    /// </summary>
    public void CheckRes(string version, VersionInfo newInfo, Action checkPassCallback)
    {
        // Editor local-asset mode skips every check.
        if (ProgVersion.Equals("-1") && ResVersion.Equals("-1"))
        {
            checkPassCallback?.Invoke();
            return;
        }

        List<string> bundleList = new List<string>();
        var localInfo = LoadLocalVersion();

        string filePath = "";
        string filePathManifest = "";
        // For each bundle, both the bundle and its .manifest must exist and the manifest must
        // contain the server CRC. Otherwise both files are deleted and queued as a pair.
        for (int i = 0; i < newInfo.BundleVersionInfos.Count; ++i)
        {
            // Names that resolve outside the AssetBundles folder are logged and skipped entirely.
            if (!TryGetBundlePath(newInfo.BundleVersionInfos[i].BundleName, out filePath)
                || !TryGetBundlePath(newInfo.BundleVersionInfos[i].BundleName + ".manifest", out filePathManifest))
            {
                Log.Error("资源名称无效：" + newInfo.BundleVersionInfos[i].BundleName);
                continue;
            }
            // A lone bundle or a lone manifest is deleted, so the pair is always downloaded
            // together.
            if (!File.Exists(filePath) || !File.Exists(filePathManifest))
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                if (File.Exists(filePathManifest))
                {
                    File.Delete(filePathManifest);
                }

                bundleList.Add(newInfo.BundleVersionInfos[i].BundleName);
                bundleList.Add(newInfo.BundleVersionInfos[i].BundleName + ".manifest");

            }
            else
            {
                //读取Manifest文件，对比CRC值，如果有不同则重新下载（但文件有同名检测，为了更新时看得见界面，就都更新检查一下）
                string manifestContent = File.ReadAllText(filePathManifest);
                // A plain substring search for "CRC: " followed by the server value.
                bool isSame = manifestContent.Contains("CRC: " + newInfo.BundleVersionInfos[i].CRC);
                if (!isSame)
                {
                    File.Delete(filePath);
                    File.Delete(filePathManifest);

                    bundleList.Add(newInfo.BundleVersionInfos[i].BundleName);
                    bundleList.Add(newInfo.BundleVersionInfos[i].BundleName + ".manifest");
                }
            }
            
        }

        // With nothing to download, the new info is written straight to the persistent
        // Version.json and the callback runs.
        if (bundleList.Count == 0)
        {
            if (File.Exists(Path.Combine(Application.persistentDataPath, "Version.json")))
            {
                File.Delete(Path.Combine(Application.persistentDataPath, "Version.json"));
            }
            var updatedJson = JsonConvert.SerializeObject(newInfo);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "Version.json"), updatedJson);
            checkPassCallback.Invoke();
        }
        else
        {
            for (int i = 0; i < bundleList.Count; i++)
            {
                Log.Info("需要下载资源：" + bundleList[i]);
            }
            // The callback is not passed on. DownloadResRun loads the Logo scene itself on
            // success.
            DownloadResFiles(bundleList, version);
            return;
        }


        return;
    }

    public void DownloadResFiles(List<string> bundleList, string version)
    {
        Log.Info("启动下载资源协程");
        StartCoroutine(DownloadResRun(bundleList, version));
    }

    /// <summary>
    /// 下载资源文件
    /// </summary>
    private IEnumerator DownloadResRun(List<string> bundleList, string version)
    {
        // 1. UI初始化
        LoadStable panel = null;
        // The panel is filled in by the OpenUI callback, so the coroutine waits until it is set.
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.DownloadStable, go => panel = go.GetComponent<LoadStable>());
        yield return new WaitUntil(() => panel != null);
        panel.SetDownloadProgress(0, $"正在准备资源清单...");

        // 2. 先删除本地已存在的文件
        for (int i = 0; i < bundleList.Count; ++i)
        {
            // Any queued file still on disk is removed before downloading.
            if (TryGetBundlePath(bundleList[i], out string existingPath) && File.Exists(existingPath))
            {
                File.Delete(existingPath);
            }
        }


        // 3. 批量获取文件大小
        long totalSize = 0;
        for (int i = 0; i < bundleList.Count; ++i)
        {
            string apiPath = $"{OssPath}/{version}/{bundleList[i]}";
            // HEAD requests run one at a time to sum Content-Length for the progress bar. A single
            // failure offers a retry of the whole run.
            using (UnityWebRequest headRequest = UnityWebRequest.Head(apiPath))
            {
                yield return headRequest.SendWebRequest();

                if (headRequest.result != UnityWebRequest.Result.Success)
                {
                    Log.Error($"获取包大小失败：" + headRequest.error + "\n" + headRequest.url);
                    MgrSingleton<UIMgr>.Instance.PopMessage("下载资源失败，是否重试？", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
                    {
                        StartCoroutine(DownloadResRun(bundleList, version));
                    }, "重试", () => Application.Quit(), "退出", "更新提示");
                    yield break;
                }

                // When the header is missing, that file adds 0 to the total.
                if (long.TryParse(headRequest.GetResponseHeader("Content-Length"), out long length))
                {
                    totalSize += length;
                    Log.Info($"AB包原始大小：{length} 字节");
                }
                else
                {
                    Log.Error($"无法解析文件大小（Content-Length不存在）");
                }
            }

            yield return null; // 避免UI卡顿
        }

        // Example: 3,145,728 bytes gives 3.00 MB.
        float totalMB = totalSize / (1024f * 1024f);

        Log.Info($"AB包大小：{totalMB:F2} MB");


        // 4. 保存路径准备
        if (!Directory.Exists(Path.Combine(Application.persistentDataPath, "AssetBundles")))
        {
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "AssetBundles"));
        }


        int totalFiles = bundleList.Count;

        // Shared by the workers and the progress loop. Coroutines all run on Unity's main thread,
        // so plain fields are enough.
        var ctx = new DownloadContext
        {
            downloadedBytes = new long[totalFiles],
            hasError = false,
            completedFileCount = 0,
            nextFileIndex = 0
        };

        // 5. 启动并发下载工作协程
        int workerCount = Mathf.Min(maxConcurrentDownloads, totalFiles);
        for (int w = 0; w < workerCount; w++)
        {
            StartCoroutine(DownloadWorkerRun(bundleList, version, ctx));
        }

        // 6. 进度更新循环
        while (ctx.completedFileCount < totalFiles && !ctx.hasError)
        {
            long totalDownloaded = 0;
            for (int i = 0; i < totalFiles; i++)
            {
                totalDownloaded += ctx.downloadedBytes[i];
            }

            panel.SetDownloadProgress((float)totalDownloaded / totalSize, "正在下载资源...");
            yield return null;
        }

        // The failing worker has already shown a retry prompt, and the panel stays open.
        if (ctx.hasError)
        {
            yield break;
        }

        //清除ResVersion
        if (File.Exists(Path.Combine(Application.persistentDataPath, "Version.json")))
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "Version.json"));
        }

        // 7.清除临时版本文件
        if (File.Exists(Path.Combine(Application.persistentDataPath, "VersionTemp.json")))
        {
            File.Copy(Path.Combine(Application.persistentDataPath, "VersionTemp.json"), Path.Combine(Application.persistentDataPath, "Version.json"));
            File.Delete(Path.Combine(Application.persistentDataPath, "VersionTemp.json"));
        }

        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.DownloadStable);
        MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Logo);
    }


    /// <summary>
    /// 下载单个文件的工作线程
    /// </summary>
    private IEnumerator DownloadWorkerRun(List<string> bundleList, string version, DownloadContext ctx)
    {
        while (!ctx.hasError)
        {
            //获取当前要下载的文件索引
            int fileIndex = ctx.nextFileIndex;
            ctx.nextFileIndex++;

            //如果文件索引超出范围，则退出循环
            if (fileIndex >= bundleList.Count) break;

            string bundleName = bundleList[fileIndex];
            // An invalid name is still counted complete, so the progress loop can reach the total.
            if (!TryGetBundlePath(bundleName, out string savePath))
            {
                Log.Error("资源名称无效：" + bundleName);
                ctx.completedFileCount++;
                continue;
            }
            string apiPath = $"{OssPath}/{version}/{bundleName}";

            UnityWebRequest req = UnityWebRequest.Get(apiPath);
            Log.Info("开始下载:" + req.url);
            req.SendWebRequest();

            // 进度更新辅助变量
            long downloaded = 0;

            // 等待下载完成
            while (!req.isDone)
            {
                // A failure in another worker aborts this download on its next frame.
                if (ctx.hasError)
                {
                    req.Abort();
                    req.Dispose();
                    yield break;
                }

                // 更新当前文件下载进度

                downloaded = (long)req.downloadedBytes;
                ctx.downloadedBytes[fileIndex] = downloaded;
                yield return null;
            }

            // 检查下载结果
            if (req.result != UnityWebRequest.Result.Success)
            {
                // The first failure sets the shared flag, which stops the other workers and the
                // progress loop.
                ctx.hasError = true;
                Log.Error("下载资源失败，错误信息：{0}", req.error);
                // 保存 bundleList 的副本用于重试
                var tempList = new List<string>(bundleList);
                MgrSingleton<UIMgr>.Instance.PopMessage("下载资源失败，是否重试？", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
                {
                    StartCoroutine(DownloadResRun(tempList, version));
                }, "重试", () => Application.Quit(), "退出", "更新提示");
                req.Dispose();
                yield break;
            }

            // 保存文件
            File.WriteAllBytes(savePath, req.downloadHandler.data);
            ctx.downloadedBytes[fileIndex] = (long)req.downloadedBytes; // 确保最后进度准确
            req.Dispose();

            // 更新完成计数
            ctx.completedFileCount++;
            Log.Info($"文件下载完成：{bundleName}，已完成 {ctx.completedFileCount}/{bundleList.Count}");
        }
    }

    /// <summary>
    /// Resolves a name under the persistent AssetBundles folder and rejects names that leave it.
    /// For example, "ui/main" gives ".../AssetBundles/ui/main" and returns true, while
    /// "../Version.json" resolves beside the folder and returns false. The appended separator stops
    /// a sibling such as "AssetBundlesX" from passing the prefix test.
    /// </summary>
    private static bool TryGetBundlePath(string bundleName, out string path)
    {
        string root = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "AssetBundles"))
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        path = Path.GetFullPath(Path.Combine(root, bundleName));
        return path.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Per-run state. Each DownloadResRun creates a new one, so a retry starts from zero.
    /// </summary>
    private class DownloadContext
    {
        public long[] downloadedBytes;
        public bool hasError;
        public int completedFileCount;
        public int nextFileIndex;
    }

}
