/*
 * Chooses where AssetBundles are read from, preloads every bundle listed in the manifest at
 * startup, and serves asynchronous asset loads from the resulting cache. Awake first fixes
 * BundleRootPath from the version files, then starts the preload coroutine. That coroutine loads
 * the manifest synchronously and then loads each bundle after its dependencies. LoadedBundleDic is
 * the shared cache: the preload, on-demand loads and dependency loads all add to it, and the
 * unload methods remove from it. IsPreloadComplete decides whether asset requests read the cache
 * first or open bundle files themselves, and completion is reported to GameFrame through
 * MgrInitFinished and FinishInit.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;


public class ResMgr : MgrSingleton<ResMgr>
{
    /// <summary>
    /// Either persistentDataPath/AssetBundles or the install copy under
    /// streamingAssetsPath/AssetBundles/&lt;platform&gt;/&lt;run mode&gt;. It is set once in Awake,
    /// and every bundle name is combined with it to form a file path.
    /// </summary>
    string BundleRootPath;
    /// <summary>
    /// Source of dependency information for LoadAllDependenciesAsync; while it is null,
    /// dependencies are skipped. UnloadAllBundles sets it back to null.
    /// </summary>
    AssetBundleManifest Mani;

    /// <summary>
    ///已加载的AB包
    /// </summary>
    private Dictionary<string, AssetBundle> LoadedBundleDic = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// AB包列表
    /// </summary>
    private List<string> AllBundleNames = new List<string>();
    
    /// <summary>
    /// Becomes true after the preload loop ends or finds no bundles. After that,
    /// PreloadAllBundlesAsync returns at once and LoadAssetAsyncRun tries the cache before opening
    /// files.
    /// </summary>
    private bool IsPreloadComplete = false; // 标记预加载是否完成

    private void Awake()
    {
        // Must run before the preload starts, because every load path is built from
        // BundleRootPath.
        InitLocalRootPath();
        // 开始异步预加载
        StartCoroutine(PreloadAllBundlesAsync());
    }

    /// <summary>
    /// 对比本地热更包版本于安装包版本
    /// </summary>
    private void InitLocalRootPath()
    {
        // The downloaded location is the default; any check below that fails switches to the
        // install copy.
        BundleRootPath = Path.Combine(Application.persistentDataPath, "AssetBundles");
        // Without a downloaded Version.json there is nothing to compare, so the install copy is
        // used.
        if (File.Exists(Path.Combine(Application.persistentDataPath, "Version.json")))
        {
            VersionInfo hotUpdateVersionInfo = JsonConvert.DeserializeObject<VersionInfo>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "Version.json")));
            VersionInfo localVersionInfo = JsonConvert.DeserializeObject<VersionInfo>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Version.json")));

            // Versions are dot-separated integers, compared part by part over as many parts as the
            // downloaded version has.
            string[] hotProgVersions = hotUpdateVersionInfo.ProgVersion.Split('.');
            string[] localProgVersions = localVersionInfo.ProgVersion.Split('.');
            bool use = false;

            // The first part that differs decides; if it is higher in the install copy, the install
            // bundles are chosen. For example, install 1.2.0 against downloaded 1.1.5 picks the
            // install copy because 2 > 1.
            for (int i = 0; i < hotProgVersions.Length; i++)
            {
                if (int.Parse(localProgVersions[i]) > int.Parse(hotProgVersions[i]))
                {
                    use = true;
                    break;
                }
                if (int.Parse(localProgVersions[i]) < int.Parse(hotProgVersions[i]))
                {
                    break;
                }
            }

            // ResVersion is a single integer; a higher install value also selects the install
            // copy, whatever the program version comparison decided.
            if (int.Parse(localVersionInfo.ResVersion) > int.Parse(hotUpdateVersionInfo.ResVersion))
            {
                use = true;
            }

            if (use)
            {
                BundleRootPath = Path.Combine(Application.streamingAssetsPath, "AssetBundles", $"{Environment.Platform.ToString()}", $"{Environment.RunMode.ToString()}");
                Log.Info("AssetBundles Root Path: " + BundleRootPath);
                return;
            }
            else
            {
                // Otherwise the downloaded copy is kept only if every bundle listed in its
                // Version.json has a bundle file, a .manifest file and a matching CRC. The first
                // failure switches all bundles to the install copy.
                for (int i = 0; i < hotUpdateVersionInfo.BundleVersionInfos.Count; i++)
                {
                    if (!File.Exists(Path.Combine(BundleRootPath, hotUpdateVersionInfo.BundleVersionInfos[i].BundleName)))
                    {
                        BundleRootPath = Path.Combine(Application.streamingAssetsPath, "AssetBundles", $"{Environment.Platform.ToString()}", $"{Environment.RunMode.ToString()}");
                        Log.Info("AssetBundles Root Path: " + BundleRootPath);
                        return;
                    }
                    // 确保文件夹中存在此资源对应的manifest文件
                    if (!File.Exists(Path.Combine(BundleRootPath, hotUpdateVersionInfo.BundleVersionInfos[i].BundleName + ".manifest")))
                    {
                        BundleRootPath = Path.Combine(Application.streamingAssetsPath, "AssetBundles", $"{Environment.Platform.ToString()}", $"{Environment.RunMode.ToString()}");
                        Log.Info("AssetBundles Root Path: " + BundleRootPath);
                        return;
                    }
                    // 热更包中AB资源CRC校验
                    if (File.ReadLines(Path.Combine(BundleRootPath, hotUpdateVersionInfo.BundleVersionInfos[i].BundleName + ".manifest")).ToList()[1].Replace("CRC: ", "") != hotUpdateVersionInfo.BundleVersionInfos[i].CRC)
                    {
                        // Reached when the manifest's second line, with the "CRC: " prefix
                        // removed, is not exactly the CRC string recorded in Version.json.
                        BundleRootPath = Path.Combine(Application.streamingAssetsPath, "AssetBundles", $"{Environment.Platform.ToString()}", $"{Environment.RunMode.ToString()}");
                        Log.Info("AssetBundles Root Path: " + BundleRootPath);
                        return;
                    }
                }
            }
        }
        else
        {
            BundleRootPath = Path.Combine(Application.streamingAssetsPath, "AssetBundles", $"{Environment.Platform.ToString()}", $"{Environment.RunMode.ToString()}");
        }

        // Reached when no downloaded version file exists, or when every downloaded bundle passed
        // its checks.
        Log.Info("AssetBundles Root Path: " + BundleRootPath);
    }

    /// <summary>
    /// 获取AB包的根路径
    /// </summary>
    public string GetBundleRootPath()
    {
        return BundleRootPath;
    }

    /// <summary>
    /// 异步预加载所有AB包（核心方法）
    /// </summary>
    public IEnumerator PreloadAllBundlesAsync()
    {
        // In local-asset mode no bundle is opened, and initialization is reported finished
        // immediately.
        if (GameFrame.Instance.UseLocalAsset)
        {
            Log.Info("启用编辑器模式，无需加载AB包");
            GameFrame.Instance.MgrInitFinished();
            FinishInit();
            yield break;
        }
        
        //已预加载完成，直接返回
        if (IsPreloadComplete)
        {
            Log.Warn("所有AB包已预加载完成，无需重复加载");
            yield break;
        }

        // 第一步：加载Manifest文件
        if (Mani == null)
        {
            LoadManifest();
            yield return null; // 等待Manifest加载完成,由于LoadManifest是同步方法，这里直接等待下一帧进行BUNDLE包加载
        }

        // 第二步：检查清单文件是否加载成功，获取待加载包列表
        if (AllBundleNames.Count == 0)
        {
            // This also happens when the manifest failed to load. It marks the preload complete
            // but returns before MgrInitFinished and FinishInit, which only the local-asset branch
            // and the end of this method call.
            Log.Error("未检测到任何AB包");
            IsPreloadComplete = true;
            yield break;
        }

        // 第三步：异步加载所有AB包
        int loadedCount = 0;
        int totalCount = AllBundleNames.Count;

        // Bundles load one at a time in manifest order. A bundle already cached because an earlier
        // bundle depended on it is counted as loaded without reopening its file.
        foreach (string bundleName in AllBundleNames)
        {
            float startTime = Time.time;
            // 3.1 先异步加载所有依赖的AB包（确保依赖优先加载）
            yield return LoadAllDependenciesAsync(bundleName);
            // 3.2 异步加载当前包并缓存
            if (!LoadedBundleDic.ContainsKey(bundleName))
            {
                // A failed load is logged but neither cached nor counted, so loadedCount can end
                // below totalCount.
                AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(
                    Path.Combine(BundleRootPath, bundleName));
                yield return request;

                AssetBundle loadedBundle = request.assetBundle;
                if (loadedBundle != null)
                {
                    Log.Info("AB包加载成功：" + Path.Combine(BundleRootPath, bundleName));
                    LoadedBundleDic.Add(bundleName, loadedBundle);
                    loadedCount++;
                }
                else
                {
                    Log.Error("异步预加载AB包失败：" + bundleName);
                }
            }
            else
            {
                Log.Info("AB包加载成功：" + Path.Combine(BundleRootPath, bundleName));
                loadedCount++;
            }

            yield return null; // 每加载1个包，等待下一帧, 分散CPU负载
            // For example, with 8 bundles and the third just loaded, progress is 3/8 = 0.375,
            // which the P0 format shows as a whole percentage, 38.
            float progress = (float)loadedCount / totalCount;
            Log.Info($"AB包 {bundleName} 预加载进度：{progress:P0} ({loadedCount}/{totalCount})  耗时：{(Time.time - startTime).ToString("F4")}");
        }

        // 第四步：预加载完成
        IsPreloadComplete = true;
        Log.Info($"AB包异步预加载完成，成功加载 {loadedCount}/{totalCount} 个包");
        GameFrame.Instance.MgrInitFinished();
        FinishInit();
    }

    /// <summary>
    /// 同步加载AssetBundleManifest文件，获取依赖关系（必须先加载）
    /// </summary>
    public void LoadManifest()
    {
        // Returns early while a manifest is held, so repeated calls do not reopen the file.
        if (Mani != null) return;

        // The manifest bundle sits at the root of BundleRootPath under this fixed file name.
        string manifestPath = Path.Combine(BundleRootPath, "AssetBundleManifest.bundle");
        AssetBundle manifestBundle = AssetBundle.LoadFromFile(manifestPath);
        if (manifestBundle != null)
        {
            // 获取清单文件
            Mani = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

            // It is cached under the manifest asset name rather than its file name, and
            // UnloadAllBundles unloads it with the rest.
            if (!LoadedBundleDic.ContainsKey("AssetBundleManifest"))
            {
                LoadedBundleDic.Add("AssetBundleManifest", manifestBundle); // 缓存清单文件包
            }

            // 获取所有需要预加载的AB包名
            AllBundleNames = Mani.GetAllAssetBundles().ToList();
        }
        else
        {
            // On failure Mani stays null and AllBundleNames keeps its previous content. That
            // content is empty on the first call, so the preload then stops.
            Debug.LogError("加载Manifest失败，路径：" + manifestPath);
        }
    }

    /// <summary>
    /// 异步加载AB包中的资源（对外暴露调用方法）
    /// </summary>
    public void LoadAssetAsync<T>(string bundleName, string assetName, System.Action<T> onComplete) where T : Object
    {
        if (GameFrame.Instance.UseLocalAsset)
        {
            LoadLocalAsset(assetName, onComplete);
            return;
        }
        
        // Names are normalized to the cached key form: "ui.shader" becomes "ui.shader.bundle",
        // while a name already containing ".bundle" anywhere is kept as it is.
        if (!bundleName.Contains(".bundle"))
        {
            bundleName = bundleName + ".bundle";
        }

        // Only the file name is used as the asset name, so "Assets/UI/Shader/UIGray" becomes
        // "UIGray".
        if (assetName.Contains("\\") || assetName.Contains("/"))
        {
            assetName = Path.GetFileName(assetName);
        }
        
        StartCoroutine(LoadAssetAsyncRun<T>(bundleName, assetName, onComplete));
    }

    private void LoadLocalAsset<T>(string assetName, System.Action<T> onComplete) where T : Object
    {
    }

    /// <summary>
    /// Before the preload finishes, or on a cache miss, this opens the bundle file, loads its
    /// dependencies, and caches the bundle if no entry exists yet. The callback receives null when
    /// the bundle fails to open, or a null asset when no asset of that name and type is found.
    /// </summary>
    private IEnumerator LoadAssetAsyncRun<T>(string bundleName, string assetName, System.Action<T> onComplete) where T : Object
    {
        // 场景1：预加载已完成，直接从缓存获取
        if (IsPreloadComplete)
        {
            if (LoadedBundleDic.TryGetValue(bundleName, out AssetBundle bundle))
            {
                AssetBundleRequest request = bundle.LoadAssetAsync<T>(assetName);
                yield return request;
                onComplete?.Invoke(request.asset as T);
                yield break;
            }
            else
            {
                Debug.LogWarning($"预加载包 {bundleName} 缓存丢失，尝试重新加载");
            }
        }

        // 场景2：未预加载或缓存丢失，实时加载（异步）
        AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(Path.Combine(BundleRootPath, bundleName));

        yield return bundleRequest;

        AssetBundle loadedBundle = bundleRequest.assetBundle;
        if (loadedBundle == null)
        {
            Debug.LogError("异步加载AB包失败：" + bundleName);
            onComplete?.Invoke(null);
            yield break;
        }

        // 加载依赖包（异步）
        yield return LoadAllDependenciesAsync(bundleName);
        // 缓存新加载的包
        if (!LoadedBundleDic.ContainsKey(bundleName))
        {
            LoadedBundleDic.Add(bundleName, loadedBundle);
        }

        // 加载资源
        AssetBundleRequest assetRequest = loadedBundle.LoadAssetAsync<T>(assetName);
        yield return assetRequest;
        onComplete?.Invoke(assetRequest.asset as T);
    }
    
    /// <summary>
    /// 异步加载包的所有依赖
    /// </summary>
    private IEnumerator LoadAllDependenciesAsync(string bundleName)
    {
        // Without a manifest the dependency graph is unknown, so nothing is loaded.
        if (Mani == null) yield break;

        // GetAllDependencies returns direct and indirect dependencies, so one pass covers the
        // whole chain; bundles already cached are skipped.
        string[] allDependencies = Mani.GetAllDependencies(bundleName);
        foreach (string depName in allDependencies)
        {
            if (!LoadedBundleDic.ContainsKey(depName))
            {
                AssetBundleCreateRequest depRequest = AssetBundle.LoadFromFileAsync(Path.Combine(BundleRootPath, depName));
                yield return depRequest;

                AssetBundle depBundle = depRequest.assetBundle;
                if (depBundle != null)
                {
                    LoadedBundleDic.Add(depName, depBundle);
                }
                else
                {
                    // A failed dependency is not cached, so a later call tries it again.
                    Debug.LogError("加载依赖包失败：" + depName);
                }
            }
        }
    }

    /// <summary>
    /// 卸载已加载的AB包
    /// </summary>
    public void UnloadBundle(string bundleName, bool unloadAllLoadedObjects = false)
    {
        // Unknown names are ignored. Passing true also destroys assets already loaded from the
        // bundle; false keeps them.
        if (LoadedBundleDic.TryGetValue(bundleName, out AssetBundle bundle))
        {
            bundle.Unload(unloadAllLoadedObjects);
            LoadedBundleDic.Remove(bundleName);
            Debug.Log("已卸载AB包：" + bundleName);
        }
    }

    /// <summary>
    /// 卸载所有已加载的AB包（慎用，会卸载预加载的资源）
    /// </summary>
    public void UnloadAllBundles(bool unloadAllLoadedObjects = false)
    {
        // This includes the manifest bundle cached by LoadManifest.
        foreach (AssetBundle bundle in LoadedBundleDic.Values)
        {
            bundle.Unload(unloadAllLoadedObjects);
        }

        LoadedBundleDic.Clear();
        // IsPreloadComplete and AllBundleNames keep their values, so a later
        // PreloadAllBundlesAsync returns early. Asset requests then miss the cache and reopen
        // bundle files, with no dependencies loaded because Mani is null.
        Mani = null;
        Debug.Log("已卸载所有AB包");
    }

    /// <summary>
    /// 卸载未使用的资源（优化内存）
    /// </summary>
    public void UnloadAsset(Object asset)
    {
        if (asset != null)
        {
            Resources.UnloadAsset(asset);
        }
    }

    /// <summary>
    /// 从缓存中获取已加载的AB包
    /// </summary>
    public AssetBundle GetBundle(string bundleName)
    {
        // Returns null for any name not in the cache, including bundles whose load failed.
        return LoadedBundleDic.ContainsKey(bundleName) ? LoadedBundleDic[bundleName] : null;
    }

    private void OnLevelWasLoaded(int level)
    {
        // Unity calls this after a scene finishes loading, and a full managed garbage collection
        // runs then.
        System.GC.Collect();
    }

    private void OnDestroy()
    {
        // Passing true also destroys every asset that was loaded from the bundles.
        UnloadAllBundles(true);
    }
}
