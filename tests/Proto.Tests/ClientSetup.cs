using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MessagePack;
using UnityEngine;

/// The client's managers as the rule tests use them: ConfigMgr holding the shipped tables as its own loader leaves
/// them (raw bytes per name), and a new DataMgr for each test. The tests that use them share the "Engine" collection.
public static class ClientSetup
{
    static ClientSetup()
    {
        Directory.CreateDirectory(Application.persistentDataPath);   // Log writes its file there
        string bundle = Path.Combine(Path.GetDirectoryName(SourceFile()), "../../Proto/StreamingAssets/AssetBundles/PC/Release/config.bundle");
        var generated = (IFormatterResolver)typeof(ConfigMgr).Assembly.GetType("MessagePack.GeneratedMessagePackResolver").GetField("Instance").GetValue(null);
        MessagePackSerializer.DefaultOptions = MessagePackSerializerOptions.Standard.WithResolver(MessagePack.Resolvers.CompositeResolver.Create(
            generated, MessagePack.Resolvers.StandardResolver.Instance));   // as ConfigMgr.Awake
        var tables = Directory.GetFiles(bundle, "*Category.bytes").ToDictionary(f => Path.GetFileName(f).Replace("Category.bytes", ""), File.ReadAllBytes);
        typeof(ConfigMgr).GetField("ConfigDataDic", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Manager<ConfigMgr>(), tables);
    }

    static string SourceFile([CallerFilePath] string path = null) => path;

    /// A new DataMgr, made the singleton (ConfigMgr is loaded by then).
    public static DataMgr NewDataMgr() => Manager<DataMgr>();

    /// The manager on an inactive object (no Awake, so no loading through ResMgr), made the singleton as its init does.
    static T Manager<T>() where T : MgrSingleton<T>
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T mgr = go.AddComponent<T>();
        typeof(MgrSingleton<T>).GetMethod("FinishInit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mgr, null);
        return mgr;
    }
}
