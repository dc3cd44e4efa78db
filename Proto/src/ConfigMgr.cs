/*
 * Loads the client configuration tables once at startup and answers typed lookups from them. On
 * Awake it sets MessagePack's default resolver and starts a coroutine. The coroutine reads a JSON
 * list of table names, then fetches each table's bytes one at a time through ResMgr and stores the
 * raw bytes by table name before signalling GameFrame and calling FinishInit. Each getter
 * deserializes its table from those bytes on first use into a per-table dictionary and reuses it
 * afterwards, so a getter only works once loading has finished. Most misses log an error and
 * return null; the language lookups return a message string instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MessagePack;
using Newtonsoft.Json;
using UnityEngine;

public class ConfigMgr : MgrSingleton<ConfigMgr>
{
    #region 数据字典

    /// <summary>
    /// Maps a text id to its Chinese and English strings. It starts empty, and the empty state is
    /// what makes GetStringByConfig build it on first call.
    /// </summary>
    private Dictionary<int, Dictionary<ELanguage, string>> LanguageTextConfigDic = new Dictionary<int, Dictionary<ELanguage, string>>();
    /// <summary>
    /// Maps a picture id to its Chinese and English sprite addresses. GetSpriteByConfig builds it
    /// on first call.
    /// </summary>
    private Dictionary<int, Dictionary<ELanguage, string>> LanguageSpriteConfigDic = new Dictionary<int, Dictionary<ELanguage, string>>();
    /// <summary>
    /// Maps an audio id to its Chinese and English audio paths. GetAudioByConfig builds it on first
    /// call.
    /// </summary>
    private Dictionary<int, Dictionary<ELanguage, string>> LanguageAudioConfigDic = new Dictionary<int, Dictionary<ELanguage, string>>();
    /// <summary>
    /// Table caches from here down start empty. Each getter replaces its cache with the
    /// deserialized table whenever the cache is null or has no entries, so a table that
    /// deserializes to zero rows is decoded again on every call.
    /// </summary>
    private Dictionary<int, Proto.SystemConfig> SystemConfigDic = new Dictionary<int, Proto.SystemConfig>();
    private Dictionary<int, Proto.ItemConfig> ItemConfigDic = new Dictionary<int, Proto.ItemConfig>();
    private Dictionary<int, Proto.ContainerConfig> ContainerConfigDic = new Dictionary<int, Proto.ContainerConfig>();
    private Dictionary<int, Proto.ContainerExpansionConfig> ContainerExpansionConfigDic = new Dictionary<int, Proto.ContainerExpansionConfig>();
    /// <summary>
    /// Unlike the other caches this one is public, so outside code can read or replace it directly.
    /// GetMatchModelConfig refills it only while it is null or empty.
    /// </summary>
    public Dictionary<int, Proto.MatchModelConfig> MatchModelConfig = new Dictionary<int, Proto.MatchModelConfig>();
    private Dictionary<int, Proto.PokerConfig> CardConfig = new Dictionary<int, Proto.PokerConfig>();
    private Dictionary<int, Proto.PokerEffectShowConfig> CardEffectShowConfig = new Dictionary<int, Proto.PokerEffectShowConfig>();
    private Dictionary<int, Proto.PokerScoreConfig> CardScoreConfig = new Dictionary<int, Proto.PokerScoreConfig>();
    private Dictionary<int, Proto.UnitConfig> UnitConfig = new Dictionary<int, Proto.UnitConfig>();
    private Dictionary<int, Proto.CheatingCardConfig> CheatCardConfig = new Dictionary<int, Proto.CheatingCardConfig>();
    private Dictionary<int, Proto.CheatingAttributeConfig> CheatAttrConfig = new Dictionary<int, Proto.CheatingAttributeConfig>();
    private Dictionary<int, Proto.CheatingCardSkinConfig> CheatSkinConfig = new Dictionary<int, Proto.CheatingCardSkinConfig>();
    private Dictionary<int, Proto.BoxConfig> BoxConfigDic = new Dictionary<int, Proto.BoxConfig>();
    private Dictionary<int, Proto.BoxConditionConfig> BoxConditionConfDic = new Dictionary<int, Proto.BoxConditionConfig>();
    private Dictionary<int, Proto.MallConfig> MallConfigDic = new Dictionary<int, Proto.MallConfig>();
    private Dictionary<int, Proto.MallLotteryConfig> MallLotteryConfigDic = new Dictionary<int, Proto.MallLotteryConfig>();
    private Dictionary<int, Proto.BuffConfig> BuffConfigDic = new Dictionary<int, Proto.BuffConfig>();
    private Dictionary<int, Proto.BuffRefreshConfig> BuffRefreshDic = new Dictionary<int, Proto.BuffRefreshConfig>();
    private Dictionary<int, Proto.HeroConfig> HeroConfigDic = new Dictionary<int, Proto.HeroConfig>();
    private Dictionary<int, Proto.HeroSkinConfig> HeroSkinConfigDic = new Dictionary<int, Proto.HeroSkinConfig>();
    private Dictionary<int, Proto.SkillConfig> HeroSkillConfigDic = new Dictionary<int, Proto.SkillConfig>();
    private Dictionary<int, Proto.AudioConfig> SoundConfigDic = new Dictionary<int, Proto.AudioConfig>();
    #endregion

    #region 加载配置表


    /// <summary>
    /// Handshake flag between the load callbacks and the coroutine. A callback sets it true on
    /// success and the shared WaitUntil resumes the coroutine; it is reset to false before each
    /// request.
    /// </summary>
    private bool CanNext;
    /// <summary>
    /// Table names read from ConfigList.json, in file order. Each name is both the key into
    /// ConfigDataDic and the prefix of the table's file name.
    /// </summary>
    private List<string> ConfigList;
    /// <summary>
    /// Raw MessagePack bytes per table name. It is null until the coroutine's second phase starts,
    /// and every getter indexes it by a fixed name, so a getter called earlier, or for a name
    /// absent from the list, throws.
    /// </summary>
    private Dictionary<string, byte[]> ConfigDataDic;

    /// <summary>
    /// Shape that ConfigList.json is deserialized into: an object whose "configs" member holds the
    /// table names.
    /// </summary>
    private class ConfigListWrapper
    {
        public List<string> configs;
    }

    /// <summary>
    /// The resolver has to be set before any getter deserializes a table, which is why it happens
    /// here ahead of starting the load.
    /// </summary>
    private void Awake()
    {
        // 注册配置表的MessagePack格式化器（GeneratedMessagePackResolver），其余类型用标准解析器
        MessagePackSerializer.DefaultOptions = MessagePackSerializerOptions.Standard.WithResolver(MessagePack.Resolvers.CompositeResolver.Create(GeneratedMessagePackResolver.Instance, MessagePack.Resolvers.StandardResolver.Instance));
        // Loading runs as a coroutine, so Awake returns at once and the tables become available
        // some frames later.
        StartCoroutine(InitConfigRun());
    }

    /// <summary>
    /// Runs in two phases, each gated on CanNext: first the list of table names, then each table in
    /// list order. A single request is in flight at any time, because each request waits for its
    /// callback before the next is issued.
    /// </summary>
    private IEnumerator InitConfigRun()
    {
        #region 加载配置表列表

        // Built once and reused for every wait; it re-checks CanNext each frame until it becomes
        // true.
        WaitUntil next = new WaitUntil(() => this.CanNext);
        //获取配置表列表
        ConfigList = new List<string>();
        // Reset before the request so the wait below cannot pass on a value left over from
        // earlier.
        CanNext = false;
        // If the asset is missing or empty, the callback returns without setting CanNext. The
        // coroutine then stays suspended at the wait, and GameFrame is never told that
        // initialization has finished.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<TextAsset>("config", "Assets/ET/Generate/Config/ClientBin/ConfigList.json", (data) =>
        {
            if (data == null || data.bytes == null || data.bytes.Length == 0)
            {
                Log.Error("配置文件列表[{0}]加载失败:", "Config/Client/ConfigList.json");
                return;
            }

            var zipBytes = data.bytes;
            // The asset is plain UTF-8 JSON text; it is not decompressed before decoding.
            var content = Encoding.UTF8.GetString(zipBytes);
            // Json.NET fills the wrapper's public "configs" field. A missing member leaves
            // ConfigList null, and the loop below would then throw on Count.
            var configList = JsonConvert.DeserializeObject<ConfigListWrapper>(content);
            ConfigList = configList.configs;
            CanNext = true;
            
        });
        yield return next;
        #endregion

        #region 加载配置表

        // Created only here, so ConfigDataDic stays null until the table list has loaded.
        ConfigDataDic = new Dictionary<string, byte[]>();
        float startTime;
        // Tables are fetched one by one. A list of N names takes at least N load round trips, and
        // each row of the Info log below shows progress as position/total.
        for (int i = 0; i < ConfigList.Count; i++)
        {
            // Time.time is the frame-start time, so the logged duration counts whole frames spent
            // waiting, not precise load time.
            startTime = Time.time;
            CanNext = false;
            // The file name is the table name plus "Category.bytes". For example, "ItemConfig"
            // loads ItemConfigCategory.bytes.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<TextAsset>("config", $"Assets/ET/Generate/Config/ClientBin/{ConfigList[i]}Category.bytes",(data)=>
            {
                if (data == null || data.bytes == null || data.bytes.Length == 0)
                {
                    Log.Error("配置文件加载失败: Config/Client/(ConfigName)Category.bytes");
                    return;
                }
                // The callback reads the shared loop variable i. That is correct only because the
                // coroutine waits for this callback before i advances. A name listed twice makes
                // Add throw inside the callback, CanNext stays false, and loading stops there.
                ConfigDataDic.Add(ConfigList[i], data.bytes);
                CanNext = true;
            });
            yield return next;
            // Logs after the wait, when the table is stored. The elapsed time is shown with four
            // decimals.
            Log.Info("已加载配置[{0}]--{1}/{2}，耗费时长：{3}", ConfigList[i], (i + 1).ToString(), ConfigList.Count, (Time.time - startTime).ToString("F4"));
        }
        // Reached only after every listed table has loaded; a failed table stops the coroutine
        // earlier at its wait.
        MgrSingleton<GameFrame>.Instance.MgrInitFinished();
        #endregion 加载配置表
        FinishInit();
    }
    #endregion 加载配置表


    #region 反序列化方法

    #region 多语言文本配置

    ///<summary>
    ///获取文本文案
    ///</summary>
    public string GetStringByConfig(int id, params object[] paras)
    {
        // The text table is built lazily on first call. If deserialization yields null, the
        // dictionary stays empty and the next call tries again.
        if (LanguageTextConfigDic == null || LanguageTextConfigDic.Count == 0)
        {
            Log.Info("正在初始化多语言文本配置");
            LanguageTextConfigDic = new Dictionary<int, Dictionary<ELanguage, string>>();
            // Needs the "LanuagesText" entry in ConfigDataDic; the spelling must match the table
            // name in ConfigList.json exactly.
            Dictionary<int, Proto.LanuagesText> configMap = MessagePackSerializer.Deserialize<Dictionary<int, Proto.LanuagesText>>(ConfigDataDic["LanuagesText"]);
            if (configMap == null)
            {
                Log.Error("多语言文本配置加载失败");
                return null;
            }

            // Indexes by each row's own Id field rather than by the map key. A repeated Id is
            // logged and its first row kept.
            foreach (var config in configMap)
            {
                if (!LanguageTextConfigDic.ContainsKey(config.Value.Id))
                {
                    LanguageTextConfigDic.Add(config.Value.Id, new Dictionary<ELanguage, string>());
                    LanguageTextConfigDic[config.Value.Id].Add(ELanguage.Chinese, config.Value.CN);
                    LanguageTextConfigDic[config.Value.Id].Add(ELanguage.English, config.Value.EN);
                }
                else
                {
                    Log.Error("多语言文本配置中存在相同ID[{0}]", config.Value.Id);
                }
            }
        }

        // A missing id or language returns an explanatory string instead of null, so callers that
        // show the result display that message in place of text.
        if (LanguageTextConfigDic.ContainsKey(id))
        {
            if (LanguageTextConfigDic[id].ContainsKey(Environment.Language))
            {
                // The arguments go to TextUtility.CombineText together with the template for the
                // current Environment.Language.
                return TextUtility.CombineText(LanguageTextConfigDic[id][Environment.Language], paras);
            }
            else
            {
                return "多语言文本配置中不存在语言：" + Environment.Language.ToString();
            }
        }
        else
        {
            return "多语言文本配置中不存在ID：" + id.ToString();
        }
    }

    /// <summary>
    /// Spreads up to five ints into the params overload, where they are boxed as objects. An empty
    /// list, or one with more than five entries, falls through to the call with no arguments. A
    /// null list throws on Count.
    /// </summary>
    public string GetStringByConfig(int id, List<int> paras)
    {
        switch (paras.Count)
        {
            case 1:
                return GetStringByConfig(id, paras[0]);
            case 2:
                return GetStringByConfig(id, paras[0], paras[1]);
            case 3:
                return GetStringByConfig(id, paras[0], paras[1], paras[2]);
            case 4:
                return GetStringByConfig(id, paras[0], paras[1], paras[2], paras[3]);
            case 5:
                return GetStringByConfig(id, paras[0], paras[1], paras[2], paras[3], paras[4]);
        }

        return GetStringByConfig(id);
    }
    /// <summary>
    /// Formats each float with TextUtility.FormatNumber using digit before passing it on. For
    /// example, {1.5f, 2f} with digit 1 becomes two formatted strings, which fill the template's
    /// two arguments.
    /// </summary>
    public string GetStringByConfig(int id, List<float> paras, int digit = 0)
    {
        switch (paras.Count)
        {
            case 1:
                return GetStringByConfig(id, TextUtility.FormatNumber(paras[0], digit));
            case 2:
                return GetStringByConfig(id, TextUtility.FormatNumber(paras[0], digit), TextUtility.FormatNumber(paras[1], digit));
            case 3:
                return GetStringByConfig(id, TextUtility.FormatNumber(paras[0], digit), TextUtility.FormatNumber(paras[1], digit), TextUtility.FormatNumber(paras[2], digit));
            case 4:
                return GetStringByConfig(id, TextUtility.FormatNumber(paras[0], digit), TextUtility.FormatNumber(paras[1], digit), TextUtility.FormatNumber(paras[2], digit), TextUtility.FormatNumber(paras[3], digit));
            case 5:
                return GetStringByConfig(id, TextUtility.FormatNumber(paras[0], digit), TextUtility.FormatNumber(paras[1], digit), TextUtility.FormatNumber(paras[2], digit), TextUtility.FormatNumber(paras[3], digit), TextUtility.FormatNumber(paras[4], digit));
        }

        // Reached for zero entries or more than five; those values are not passed on.
        return GetStringByConfig(id);
    }

    /// <summary>
    /// Same dispatch as the int version, but the strings are passed through unchanged.
    /// </summary>
    public string GetStringByConfig(int id, List<string> paras)
    {
        switch (paras.Count)
        {
            case 1:
                return GetStringByConfig(id, paras[0]);
            case 2:
                return GetStringByConfig(id, paras[0], paras[1]);
            case 3:
                return GetStringByConfig(id, paras[0], paras[1], paras[2]);
            case 4:
                return GetStringByConfig(id, paras[0], paras[1], paras[2], paras[3]);
            case 5:
                return GetStringByConfig(id, paras[0], paras[1], paras[2], paras[3], paras[4]);
        }

        return GetStringByConfig(id);
    }
    #endregion

    #region 多语言图片配置


    ///<summary>
    ///获取图片地址
    ///</summary>
    public string GetSpriteByConfig(int id)
    {
        // Builds the sprite table on first call, in the same way as the text table. It reads the
        // "LanuagesPicture" bytes and fills the CNPic and ENPic columns.
        if (LanguageSpriteConfigDic == null || LanguageSpriteConfigDic.Count == 0)
        {
            Log.Info("正在初始化多语言图片配置");
            LanguageSpriteConfigDic = new Dictionary<int, Dictionary<ELanguage, string>>();
            Dictionary<int, Proto.LanuagesPicture> configMap = MessagePackSerializer.Deserialize<Dictionary<int, Proto.LanuagesPicture>>(ConfigDataDic["LanuagesPicture"]);
            if (configMap == null)
            {
                Log.Error("多语言图片配置加载失败");
                return null;
            }
            foreach (var config in configMap)
            {
                // A duplicate Id keeps the first row's paths and logs the repeated Id.
                if (!LanguageSpriteConfigDic.ContainsKey(config.Value.Id))
                {
                    LanguageSpriteConfigDic.Add(config.Value.Id, new Dictionary<ELanguage, string>());
                    LanguageSpriteConfigDic[config.Value.Id].Add(ELanguage.Chinese, config.Value.CNPic);
                    LanguageSpriteConfigDic[config.Value.Id].Add(ELanguage.English, config.Value.ENPic);
                }
                else
                {
                    Log.Error("多语言图片配置中存在相同ID[{0}]", config.Value.Id);
                }
            }
        }
        // Returns the address for the current language. A miss returns a message string, which
        // callers would treat as an address if they do not check it.
        if (LanguageSpriteConfigDic.ContainsKey(id))
        {
            if (LanguageSpriteConfigDic[id].ContainsKey(Environment.Language))
            {
                return LanguageSpriteConfigDic[id][Environment.Language];
            }
            else
            {
                return "多语言图片配置中不存在语言：" + Environment.Language.ToString();
            }
        }
        else
        {
            return "多语言图片配置中不存在ID：" + id.ToString();
        }
    }

    #endregion

    #region 多语言音频配置


    ///<summary>
    ///获取音频路径
    ///</summary>
    ///<param name="id">音频ID</param>
    public string GetAudioByConfig(int id, List<string> paras = null)
    {
        // Builds the audio table on first call from "LanuagesAudio", taking the CNAudio and
        // ENAudio columns.
        if (LanguageAudioConfigDic == null || LanguageAudioConfigDic.Count == 0)
        {
            Log.Info("正在初始化多语言音频配置");
            LanguageAudioConfigDic = new Dictionary<int, Dictionary<ELanguage, string>>();
            Dictionary<int, Proto.LanuagesAudio> configMap = MessagePackSerializer.Deserialize<Dictionary<int, Proto.LanuagesAudio>>(ConfigDataDic["LanuagesAudio"]);
            if (configMap == null)
            {
                Log.Error("多语言音频配置加载失败");
                return null;
            }
            foreach (var config in configMap)
            {
                if (!LanguageAudioConfigDic.ContainsKey(config.Value.Id))
                {
                    LanguageAudioConfigDic.Add(config.Value.Id, new Dictionary<ELanguage, string>());

                    LanguageAudioConfigDic[config.Value.Id].Add(ELanguage.Chinese, config.Value.CNAudio);
                    LanguageAudioConfigDic[config.Value.Id].Add(ELanguage.English, config.Value.ENAudio);
                }
                else
                {
                    Log.Error("多语言音频配置中存在相同ID[{0}]", config.Value.Id);
                }
            }
        }
        // Misses return a descriptive string rather than null, like the other language lookups.
        if (LanguageAudioConfigDic.ContainsKey(id))
        {
            if (LanguageAudioConfigDic[id].ContainsKey(Environment.Language))
            {
                return LanguageAudioConfigDic[id][Environment.Language];
            }
            else
            {
                return "多语言音频配置中不存在语言：" + Environment.Language.ToString();
            }
        }
        else
        {
            return "多语言音频配置中不存在ID：" + id.ToString();
        }
    }

    #endregion
    #region 系统配置


    /// <summary>
    /// Lazily deserializes the system table, then looks up by id. A missing id logs and returns
    /// null, so callers must check the result.
    /// </summary>
    public Proto.SystemConfig GetSystemConfig(int id)
    {
        // The Count check means the table is decoded again on each call for as long as it has no
        // rows.
        if (SystemConfigDic == null || SystemConfigDic.Count == 0)
        {
            SystemConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.SystemConfig>>(ConfigDataDic["SystemConfig"]);
        }
        if (SystemConfigDic == null)
        {
            Log.Error("没有系统配置");
            return null;
        }
        if (SystemConfigDic.ContainsKey(id))
        {
            return SystemConfigDic[id];
        }
        else
        {
            Log.Error("系统配置中不存在ID[{0}]", id);
            return null;
        }
    }

    #endregion


    #region 物品配置


    /// <summary>
    /// Item lookups all share ItemConfigDic, so whichever item getter runs first decodes the table
    /// for the rest.
    /// </summary>
    public Proto.ItemConfig GetItemConfigByID(int id)
    {
        if (ItemConfigDic == null || ItemConfigDic.Count == 0)
        {
            ItemConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.ItemConfig>>(ConfigDataDic["ItemConfig"]);
        }
        if (ItemConfigDic == null)
        {
            Log.Error("没有道具配置");
            return null;
        }
        if (ItemConfigDic.ContainsKey(id))
        {
            return ItemConfigDic[id];
        }
        else
        {
            Log.Error("道具配置中不存在ID[{0}]", id);
            return null;
        }
    }


    /// <summary>
    /// A sub of -1 (the default) or any negative value matches every subtype; 0 and above also
    /// filter on SubType. For example, type 2 with sub 0 returns only rows with Type 2 and SubType
    /// 0. Results follow dictionary enumeration order, not id order.
    /// </summary>
    public List<Proto.ItemConfig> GetItemConfigByType(int type, int sub = -1)
    {
        if (ItemConfigDic == null || ItemConfigDic.Count == 0)
        {
            ItemConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.ItemConfig>>(ConfigDataDic["ItemConfig"]);
        }
        if (ItemConfigDic == null)
        {
            Log.Error("没有道具配置");
            return null;
        }

        List<Proto.ItemConfig> items = new List<Proto.ItemConfig>();
        if (sub > -1)
        {
            foreach (var config in ItemConfigDic)
            {
                if (config.Value.Type == type && config.Value.SubType == sub)
                {
                    items.Add(config.Value);
                }
            }
        }
        else
        {
            foreach (var config in ItemConfigDic)
            {
                if (config.Value.Type == type)
                {
                    items.Add(config.Value);
                }
            }
        }

        return items;
    }
    /// <summary>
    /// Returns every item whose Quality equals the argument, or an empty list if none match.
    /// </summary>
    public List<Proto.ItemConfig> GetItemConfigByQuality(int quality)
    {
        if (ItemConfigDic == null || ItemConfigDic.Count == 0)
        {
            ItemConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.ItemConfig>>(ConfigDataDic["ItemConfig"]);
        }
        if (ItemConfigDic == null)
        {
            Log.Error("没有道具配置");
            return null;
        }

        List<Proto.ItemConfig> items = new List<Proto.ItemConfig>();
        foreach (var config in ItemConfigDic)
        {
            if (config.Value.Quality == quality)
            {
                items.Add(config.Value);
            }
        }
        return items;
    }
    /// <summary>
    /// Returns the cached dictionary itself, not a copy, so changes a caller makes show up in every
    /// later item lookup.
    /// </summary>
    public Dictionary<int, Proto.ItemConfig> GetAllItemConfig()
    {
        if (ItemConfigDic == null || ItemConfigDic.Count == 0)
        {
            ItemConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.ItemConfig>>(ConfigDataDic["ItemConfig"]);
        }
        if (ItemConfigDic == null)
        {
            Log.Error("没有道具配置");
            return null;
        }
        // Gives direct access to the same cache that the id, type and quality lookups read.
        return ItemConfigDic;
    }
    #endregion

    #region 容器配置
    /// <summary>
    /// Lazily decodes the container table and returns the row for id, or logs and returns null.
    /// </summary>
    public Proto.ContainerConfig GetContainerConfig(int id)
    {
        if (ContainerConfigDic == null || ContainerConfigDic.Count == 0)
        {
            ContainerConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.ContainerConfig>>(ConfigDataDic["ContainerConfig"]);
        }
        if (ContainerConfigDic == null)
        {
            Log.Error("没有容器配置");
            return null;
        }
        if (ContainerConfigDic.ContainsKey(id))
        {
            return ContainerConfigDic[id];
        }
        else
        {
            Log.Error("容器配置中不存在ID[{0}]", id);
            return null;
        }
    }

    /// <summary>
    /// Keeps rows of the given Type. A storage of -1 accepts any StorageType; any other value must
    /// match exactly.
    /// </summary>
    public List<Proto.ContainerConfig> GetContainerConfigsByType(int type, int storage = -1)
    {
        if (ContainerConfigDic == null || ContainerConfigDic.Count == 0)
        {
            ContainerConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.ContainerConfig>>(ConfigDataDic["ContainerConfig"]);
        }
        if (ContainerConfigDic == null)
        {
            Log.Error("没有容器配置");
            return null;
        }
        List<Proto.ContainerConfig> containerConfigs = new List<Proto.ContainerConfig>();
        foreach (var config in ContainerConfigDic)
        {
            if (config.Value.Type == type)
            {
                if ((storage == -1 || config.Value.StorageType == storage))
                {
                    containerConfigs.Add(config.Value);
                }
            }
        }
        // Sorts ascending by Level, with Id breaking ties. For example, (Level 2, Id 5), (Level 1,
        // Id 9) and (Level 1, Id 3) come out as Id 3, Id 9, then Id 5.
        containerConfigs.Sort((a, b) =>
        {
            if (a.Level != b.Level)
            {
                return a.Level.CompareTo(b.Level);
            }
            return a.Id.CompareTo(b.Id);
        });
        return containerConfigs;
    }
    /// <summary>
    /// Unlike the other single-row getters, a missing id returns null without logging.
    /// </summary>
    public Proto.ContainerExpansionConfig GetContainerExpansionConfig(int id)
    {
        if (ContainerExpansionConfigDic == null || ContainerExpansionConfigDic.Count == 0)
        {
            ContainerExpansionConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.ContainerExpansionConfig>>(ConfigDataDic["ContainerExpansionConfig"]);
        }
        if (ContainerExpansionConfigDic == null)
        {
            Log.Error("没有容器扩展配置");
            return null;
        }
        if (ContainerExpansionConfigDic.ContainsKey(id))
        {
            return ContainerExpansionConfigDic[id];
        }
        return null;
    }
    #endregion

    #region 房间配置

    /// <summary>
    /// Reads and refills the public MatchModelConfig field. A missing id logs that the client does
    /// not have that play mode.
    /// </summary>
    public Proto.MatchModelConfig GetMatchModelConfig(int id)
    {
        if (MatchModelConfig == null || MatchModelConfig.Count == 0)
        {
            MatchModelConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.MatchModelConfig>>(ConfigDataDic["MatchModelConfig"]);
        }

        if (MatchModelConfig == null)
        {
            Log.Error("没有房间配置");
            return null;
        }
        if (MatchModelConfig.ContainsKey(id))
        {
            return MatchModelConfig[id];
        }

        Log.Error("客户端不存在玩法[{0}]", id);
        return null;
    }

    #endregion

    #region 卡牌配置   

    /// <summary>
    /// 根据ID查配置
    /// </summary>
    public Proto.PokerConfig GetCardConfig(int id)
    {
        if (CardConfig == null || CardConfig.Count == 0)
        {
            // PokerConfig rows are cached as CardConfig; both card getters share this cache.
            CardConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.PokerConfig>>(ConfigDataDic["PokerConfig"]);
        }
        if (CardConfig == null)
        {
            Log.Error("没有卡牌配置");
            return null;
        }
        if (CardConfig.ContainsKey(id))
        {
            return CardConfig[id];
        }
        else
        {
            Log.Error("卡牌配置中不存在ID[{0}]", id);
            return null;
        }
    }
    /// <summary>
    /// 根据卡牌类型查所有的配置
    /// </summary>
    public List<Proto.PokerConfig> GetCardConfigByType(int type, int subType = 0)
    {
        if (CardConfig == null || CardConfig.Count == 0)
        {
            CardConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.PokerConfig>>(ConfigDataDic["PokerConfig"]);
        }
        if (CardConfig == null)
        {
            Log.Error("没有卡牌配置");
            return null;
        }
        List<Proto.PokerConfig> cardConfigs = new List<Proto.PokerConfig>();
        foreach (var config in CardConfig)
        {
            if (subType > 0)
            {
                if (config.Value.Type == type && config.Value.SubType == subType)
                    cardConfigs.Add(config.Value);
            }
            else
            {
                if (config.Value.Type == type)
                    cardConfigs.Add(config.Value);
            }
        }
        return cardConfigs;
    }
    #endregion

    #region 增强配置

    /// <summary>
    /// Looks up one enhanced-card display row by id, decoding PokerEffectShowConfig on first use.
    /// </summary>
    public Proto.PokerEffectShowConfig GetCardEffectShowConfig(int id)
    {
        if (CardEffectShowConfig == null || CardEffectShowConfig.Count == 0)
        {
            CardEffectShowConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.PokerEffectShowConfig>>(ConfigDataDic["PokerEffectShowConfig"]);
        }
        if (CardEffectShowConfig == null)
        {
            Log.Error("没有增强牌配置");
            return null;
        }
        if (CardEffectShowConfig.ContainsKey(id))
        {
            return CardEffectShowConfig[id];
        }
        else
        {
            Log.Error("增强牌配置中不存在ID[{0}]", id);
            return null;
        }
    }

    public List<Proto.PokerEffectShowConfig> GetCardEffectShowConfigList()
    {
        if (CardEffectShowConfig == null || CardEffectShowConfig.Count == 0)
        {
            CardEffectShowConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.PokerEffectShowConfig>>(ConfigDataDic["PokerEffectShowConfig"]);
        }
        if (CardEffectShowConfig == null)
        {
            Log.Error("没有增强牌配置");
            return null;
        }

        // Builds a new list ordered by Id ascending, so callers can reorder it without touching
        // the cache.
        return CardEffectShowConfig.Values.ToList().OrderBy(x => x.Id).ToList();
    }

    #endregion

    #region 牌型分数

    /// <summary>
    /// Rows are keyed by type * 100 + level. For example, type 3 at level 5 reads key 305. This
    /// assumes level stays below 100, or keys would overlap with the next type.
    /// </summary>
    public Proto.PokerScoreConfig GetCardScoreConfig(int type, int level)
    {
        if (CardScoreConfig == null || CardScoreConfig.Count == 0)
        {
            CardScoreConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.PokerScoreConfig>>(ConfigDataDic["PokerScoreConfig"]);
        }
        if (CardScoreConfig == null)
        {
            Log.Error("没有牌型分数配置");
            return null;
        }
        if (CardScoreConfig.ContainsKey(type * 100 + level))
        {
            return CardScoreConfig[type * 100 + level];
        }
        else
        {
            Log.Error("牌型分数配置中不存在 Type[{0}] Level[{1}]", type, level);
            return null;
        }
    }

    /// <summary>
    /// Counts the rows whose Type matches. That count equals the highest level only if that type's
    /// levels run from 1 without gaps. For example, three rows of type 2 give 3. It returns 0 when
    /// no rows match or the table is missing.
    /// </summary>
    public int GetCardScoreMaxLevel(int type)
    {
        if (CardScoreConfig == null || CardScoreConfig.Count == 0)
        {
            CardScoreConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.PokerScoreConfig>>(ConfigDataDic["PokerScoreConfig"]);
        }
        if (CardScoreConfig == null)
        {
            Log.Error("没有牌型分数配置");
            return 0;
        }

        return CardScoreConfig.Count(x => x.Value.Type == type);
    }

    #endregion

    #region 怪物配置

    /// <summary>
    /// Lazily decodes the unit table and returns the row for id, or logs and returns null.
    /// </summary>
    public Proto.UnitConfig GetUnitConfig(int id)
    {
        if (UnitConfig == null || UnitConfig.Count == 0)
        {
            UnitConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.UnitConfig>>(ConfigDataDic["UnitConfig"]);
        }
        if (UnitConfig == null)
        {
            Log.Error("没有怪物配置");
            return null;
        }
        if (UnitConfig.ContainsKey(id))
        {
            return UnitConfig[id];
        }
        else
        {
            Log.Error("怪物配置中不存在ID[{0}]", id);
            return null;
        }
    }
    /// <summary>
    /// Collects distinct ResId values. For monsters it takes Type from 1 to 99; otherwise it takes
    /// Type above 100. Type 100 and Type 0 or below appear in neither list.
    /// </summary>
    public List<string> GetUnitResIDByType(bool isMonster)
    {
        if (UnitConfig == null || UnitConfig.Count == 0)
        {
            UnitConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.UnitConfig>>(ConfigDataDic["UnitConfig"]);
        }
        if (UnitConfig == null)
        {
            Log.Error("没有怪物配置");
            return null;
        }

        List<string> resIds = new List<string>();
        foreach (var config in UnitConfig)
        {
            if (isMonster && config.Value.Type > 0 && config.Value.Type < 100)
            {
                // List.Contains keeps each ResId once, at the cost of a linear scan per row; order
                // follows dictionary enumeration.
                if (!resIds.Contains(config.Value.ResId)) resIds.Add(config.Value.ResId);
            }
            else if (!isMonster && config.Value.Type > 100 && !resIds.Contains(config.Value.ResId))
            {
                resIds.Add(config.Value.ResId);
            }
        }

        return resIds;
    }

    #endregion

    #region 作弊卡牌配置
    /// <summary>
    /// Looks up one cheat card row by id, decoding CheatingCardConfig on first use.
    /// </summary>
    public Proto.CheatingCardConfig GetCheatCardConfig(int id)
    {
        if (CheatCardConfig == null || CheatCardConfig.Count == 0)
        {
            CheatCardConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.CheatingCardConfig>>(ConfigDataDic["CheatingCardConfig"]);
        }
        if (CheatCardConfig == null)
        {
            Log.Error("没有作弊卡牌配置");
            return null;
        }
        if (CheatCardConfig.ContainsKey(id))
        {
            return CheatCardConfig[id];
        }
        else
        {
            Log.Error("作弊卡牌配置中不存在ID[{0}]", id);
            return null;
        }
    }
    /// <summary>
    /// Returns the cached dictionary itself, so edits by the caller change what GetCheatCardConfig
    /// returns.
    /// </summary>
    public Dictionary<int, Proto.CheatingCardConfig> GetAllCheatCardConfig()
    {
        if (CheatCardConfig == null || CheatCardConfig.Count == 0)
        {
            CheatCardConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.CheatingCardConfig>>(ConfigDataDic["CheatingCardConfig"]);
        }

        if (CheatCardConfig == null)
        {
            Log.Error("GetAllCheatCardConfig failed");
            return null;
        }

        return CheatCardConfig;
    }

    #endregion

    #region 作弊属性配置

    /// <summary>
    /// Looks up one cheat attribute row by id, decoding CheatingAttributeConfig on first use.
    /// </summary>
    public Proto.CheatingAttributeConfig GetCheatAttrConfig(int id)
    {
        if (CheatAttrConfig == null || CheatAttrConfig.Count == 0)
        {
            CheatAttrConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.CheatingAttributeConfig>>(ConfigDataDic["CheatingAttributeConfig"]);
        }
        if (CheatAttrConfig == null)
        {
            Log.Error("没有作弊属性配置");
            return null;
        }
        if (CheatAttrConfig.ContainsKey(id))
        {
            return CheatAttrConfig[id];
        }
        else
        {
            Log.Error("作弊属性配置中不存在ID[{0}]", id);
            return null;
        }
    }
    /// <summary>
    /// Returns the shared cache of cheat attribute rows, not a copy.
    /// </summary>
    public Dictionary<int, Proto.CheatingAttributeConfig> GetAllCheatAttrConfig()
    {
        if (CheatAttrConfig == null || CheatAttrConfig.Count == 0)
        {
            CheatAttrConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.CheatingAttributeConfig>>(ConfigDataDic["CheatingAttributeConfig"]);
        }

        if (CheatAttrConfig == null)
        {
            Log.Error("GetAllCheatAttrConfig failed");
            return null;
        }

        return CheatAttrConfig;
    }

    #endregion

    #region 作弊卡牌皮肤配置

    /// <summary>
    /// Looks up one cheat card skin row by id, decoding CheatingCardSkinConfig on first use.
    /// </summary>
    public Proto.CheatingCardSkinConfig GetCheatSkinConfig(int id)
    {
        if (CheatSkinConfig == null || CheatSkinConfig.Count == 0)
        {
            CheatSkinConfig = MessagePackSerializer.Deserialize<Dictionary<int, Proto.CheatingCardSkinConfig>>(ConfigDataDic["CheatingCardSkinConfig"]);
        }
        if (CheatSkinConfig == null)
        {
            Log.Error("没有作弊卡牌皮肤配置");
            return null;
        }
        if (CheatSkinConfig.ContainsKey(id))
        {
            return CheatSkinConfig[id];
        }
        else
        {
            Log.Error("作弊卡牌皮肤配置中不存在ID[{0}]", id);
            return null;
        }
    }

    /// <summary>
    /// Maps level 1 to 4 onto grade letters C, B, A and S; any other level gives an empty string.
    /// It uses no table.
    /// </summary>
    public string GetCheatSkinLevelStr(int level)
    {
        switch (level)
        {
            case 1:
                return "C";
            case 2:
                return "B";
            case 3:
                return "A";
            case 4:
                return "S";
        }
        return "";
    }
    #endregion

    #region 宝箱配置

    /// <summary>
    /// Looks up one box row by id, decoding BoxConfig on first use.
    /// </summary>
    public Proto.BoxConfig GetBoxConfig(int id)
    {
        if (BoxConfigDic == null || BoxConfigDic.Count == 0)
        {
            BoxConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.BoxConfig>>(ConfigDataDic["BoxConfig"]);
        }
        if (BoxConfigDic == null)
        {
            Log.Error("没有宝箱配置");
            return null;
        }
        if (BoxConfigDic.ContainsKey(id))
        {
            return BoxConfigDic[id];
        }
        else
        {
            Log.Error("宝箱配置中不存在ID[{0}]", id);
            return null;
        }
    }

    /// <summary>
    /// Box conditions have their own table and cache, separate from the box rows.
    /// </summary>
    public Proto.BoxConditionConfig GetBoxConditionConfig(int id)
    {
        if (BoxConditionConfDic == null || BoxConditionConfDic.Count == 0)
        {
            BoxConditionConfDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.BoxConditionConfig>>(ConfigDataDic["BoxConditionConfig"]);
        }
        if (BoxConditionConfDic == null)
        {
            Log.Error("没有宝箱条件配置");
            return null;
        }
        if (BoxConditionConfDic.ContainsKey(id))
        {
            return BoxConditionConfDic[id];
        }
        else
        {
            Log.Error("宝箱条件配置中不存在ID[{0}]", id);
            return null;
        }
    }

    #endregion
    #region 商城配置

    /// <summary>
    /// Looks up one mall row by id, decoding MallConfig on first use.
    /// </summary>
    public Proto.MallConfig GetMallConfig(int id)
    {
        if (MallConfigDic == null || MallConfigDic.Count == 0)
        {
            MallConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.MallConfig>>(ConfigDataDic["MallConfig"]);
        }
        if (MallConfigDic == null)
        {
            Log.Error("没有商城配置");
            return null;
        }
        if (MallConfigDic.ContainsKey(id))
        {
            return MallConfigDic[id];
        }
        else
        {
            Log.Error("商城配置中不存在ID[{0}]", id);
            return null;
        }
    }

    /// <summary>
    /// Filters mall rows by ProductTab, returning an empty list if none match. Order is dictionary
    /// enumeration order.
    /// </summary>
    public List<Proto.MallConfig> GetMallConfigByType(int type)
    {
        if (MallConfigDic == null || MallConfigDic.Count == 0)
        {
            MallConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.MallConfig>>(ConfigDataDic["MallConfig"]);
        }
        if (MallConfigDic == null)
        {
            Log.Error("没有商城配置");
            return null;
        }
        List<Proto.MallConfig> mallConfigs = new List<Proto.MallConfig>();

        foreach (var config in MallConfigDic)
        {
            if (config.Value.ProductTab == type)
            {
                mallConfigs.Add(config.Value);
            }
        }

        return mallConfigs;
    }

    /// <summary>
    /// Looks up one lottery row by id, decoding MallLotteryConfig on first use; a miss logs and
    /// returns null.
    /// </summary>
    public Proto.MallLotteryConfig GetMallLotteryConfig(int id)
    {
        if (MallLotteryConfigDic == null || MallLotteryConfigDic.Count == 0)
        {
            MallLotteryConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.MallLotteryConfig>>(ConfigDataDic["MallLotteryConfig"]);
        }
        if (MallLotteryConfigDic == null)
        {
            Log.Error("没有商城抽奖配置");
            return null;
        }
        if (MallLotteryConfigDic.ContainsKey(id))
        {
            return MallLotteryConfigDic[id];
        }
        else
        {
            Log.Error("商城抽奖配置中不存在ID[{0}]", id);
            return null;
        }
    }

    #endregion

    #region Buff配置

    /// <summary>
    /// Looks up one buff row by id, decoding BuffConfig on first use.
    /// </summary>
    public Proto.BuffConfig GetBuffConfig(int id)
    {
        if (BuffConfigDic == null || BuffConfigDic.Count == 0)
        {
            BuffConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.BuffConfig>>(ConfigDataDic["BuffConfig"]);
        }

        if (BuffConfigDic == null)
        {
            Log.Error("没有Buff配置");
            return null;
        }
        if (BuffConfigDic.ContainsKey(id))
        {
            return BuffConfigDic[id];
        }
        else
        {
            Log.Error("Buff配置中不存在ID[{0}]", id);
            return null;
        }
    }

    /// <summary>
    /// Returns only the Desc field of the BuffRefreshConfig row. A missing table or id yields 0, so
    /// a real Desc of 0 cannot be told apart from a miss.
    /// </summary>
    public int GetBuffPoolDesc(int id)
    {
        if (BuffRefreshDic == null || BuffRefreshDic.Count == 0)
        {
            BuffRefreshDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.BuffRefreshConfig>>(ConfigDataDic["BuffRefreshConfig"]);
        }

        if (BuffRefreshDic == null)
        {
            Log.Error("没有BuffPool配置");
            return 0;
        }
        if (BuffRefreshDic.ContainsKey(id))
        {
            return BuffRefreshDic[id].Desc;
        }
        else
        {
            Log.Error("BuffPool配置中不存在ID[{0}]", id);
            return 0;
        }
    }
    #endregion

    #region 英雄配置

    /// <summary>
    /// Looks up one hero row by hero id, decoding HeroConfig on first use.
    /// </summary>
    public Proto.HeroConfig GetHeroConfig(int id)
    {
        if (HeroConfigDic == null || HeroConfigDic.Count == 0)
        {
            HeroConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.HeroConfig>>(ConfigDataDic["HeroConfig"]);
        }

        if (HeroConfigDic == null)
        {
            Log.Error("没有英雄配置");
            return null;
        }
        if (HeroConfigDic.ContainsKey(id))
        {
            return HeroConfigDic[id];
        }
        else
        {
            Log.Error("英雄配置中不存在ID[{0}]", id);
            return null;
        }
    }

    /// <summary>
    /// Derives the hero id from a skin id by integer division by 100. For example, skin 10203
    /// resolves to hero 102. The error message reports the skin id, not the derived hero id.
    /// </summary>
    public Proto.HeroConfig GetHeroConfigBySkinID(int id)
    {
        if (HeroConfigDic == null || HeroConfigDic.Count == 0)
        {
            HeroConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.HeroConfig>>(ConfigDataDic["HeroConfig"]);
        }

        if (HeroConfigDic == null)
        {
            Log.Error("没有英雄配置");
            return null;
        }
        if (HeroConfigDic.ContainsKey(id / 100))
        {
            return HeroConfigDic[id / 100];
        }
        else
        {
            Log.Error("英雄配置中不存在皮肤ID[{0}]", id);
            return null;
        }
    }

    /// <summary>
    /// Returns the shared hero cache itself, not a copy.
    /// </summary>
    public Dictionary<int, Proto.HeroConfig> GetAllHeroConfig()
    {
        if (HeroConfigDic == null || HeroConfigDic.Count == 0)
        {
            HeroConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.HeroConfig>>(ConfigDataDic["HeroConfig"]);
        }
        if (HeroConfigDic == null)
        {
            Log.Error("没有英雄配置");
            return null;
        }
        return HeroConfigDic;
    }
    #endregion


    #region 英雄皮肤配置

    /// <summary>
    /// Looks up one skin row by skin id, decoding HeroSkinConfig on first use.
    /// </summary>
    public Proto.HeroSkinConfig GetHeroSkinConfig(int id)
    {
        if (HeroSkinConfigDic == null || HeroSkinConfigDic.Count == 0)
        {
            HeroSkinConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.HeroSkinConfig>>(ConfigDataDic["HeroSkinConfig"]);
        }

        if (HeroSkinConfigDic == null)
        {
            Log.Error("没有英雄皮肤配置");
            return null;
        }
        if (HeroSkinConfigDic.ContainsKey(id))
        {
            return HeroSkinConfigDic[id];
        }
        else
        {
            Log.Error("英雄皮肤配置中不存在ID[{0}]", id);
            return null;
        }
    }

    /// <summary>
    /// Returns the shared skin cache itself, so edits by the caller affect later skin lookups.
    /// </summary>
    public Dictionary<int, Proto.HeroSkinConfig> GetAllHeroSkinConfig()
    {
        if (HeroSkinConfigDic == null || HeroSkinConfigDic.Count == 0)
        {
            HeroSkinConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.HeroSkinConfig>>(ConfigDataDic["HeroSkinConfig"]);
        }
        if (HeroSkinConfigDic == null)
        {
            Log.Error("没有英雄皮肤配置");
            return null;
        }
        return HeroSkinConfigDic;
    }

    /// <summary>
    /// Lists skin ids whose Id divided by 100 equals heroId, using the same rule as
    /// GetHeroConfigBySkinID. For example, heroId 102 collects 10201 and 10202 but not 10301.
    /// </summary>
    public List<int> GetHeroSkinListByHeroID(int heroId)
    {
        // The list is created before the null check, but a missing table still returns null rather
        // than this empty list.
        List<int> skinList = new List<int>();
        if (HeroSkinConfigDic == null || HeroSkinConfigDic.Count == 0)
        {
            HeroSkinConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.HeroSkinConfig>>(ConfigDataDic["HeroSkinConfig"]);
        }

        if (HeroSkinConfigDic == null)
        {
            Log.Error("没有英雄皮肤配置");
            return null;
        }

        foreach (var v in HeroSkinConfigDic)
        {
            if (v.Value.Id / 100 == heroId)
            {
                skinList.Add(v.Value.Id);
            }
        }

        return skinList;
    }


    #endregion

    #region 英雄技能配置     
    /// <summary>
    /// Skill rows come from the "SkillConfig" table, so the cache name and the table name differ.
    /// </summary>
    public Proto.SkillConfig GetHeroSkillConfig(int skillId)
    {
        if (HeroSkillConfigDic == null || HeroSkillConfigDic.Count == 0)
        {
            HeroSkillConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.SkillConfig>>(ConfigDataDic["SkillConfig"]);
        }
        if (HeroSkillConfigDic == null)
        {
            Log.Error("没有英雄技能配置");
            return null;
        }
        if (HeroSkillConfigDic.ContainsKey(skillId))
        {
            return HeroSkillConfigDic[skillId];
        }
        else
        {
            Log.Error("英雄技能配置中不存在ID[{0}]", skillId);
            return null;
        }

    }
    #endregion


    #region 音频配置
    /// <summary>
    /// Returns only the AudioPath of the row, unlike GetAudioByConfig, which chooses a path per
    /// language. A miss logs and returns null.
    /// </summary>
    public string GetSoundPathByID(int id)
    {
        if (SoundConfigDic == null || SoundConfigDic.Count == 0)
        {
            SoundConfigDic = MessagePackSerializer.Deserialize<Dictionary<int, Proto.AudioConfig>>(ConfigDataDic["AudioConfig"]);
        }
        if (SoundConfigDic == null)
        {
            Log.Error("没有音频配置");
            return null;
        }
        if (SoundConfigDic.ContainsKey(id))
        {
            return SoundConfigDic[id].AudioPath;
        }
        else
        {
            Log.Error("音频配置中不存在ID[{0}]", id);
            return null;
        }
    }


    #endregion


    #endregion

}
