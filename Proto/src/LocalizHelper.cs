/*
 * Sets the text, sprite or audio clip on its own GameObject to the entry ConfigMgr returns for
 * ConfigID, chosen by LocalizationType. Start adds the helper to the shared
 * Environment.m_LocalizationList, caches the component its type needs and does a first load; the
 * helper removes itself when that component is missing. OnDestroy takes the helper back out of the
 * list. OnLanguageChanged passes control to one of three loaders: text is assigned directly, while
 * sprites and clips come through ResMgr.LoadAssetAsync and are assigned in its callback.
 */
using UnityEngine; using UnityEngine.UI; using TMPro;

/// <summary>
/// 多语言助手类，支持文本、图片、音频三种类型多语言切换
/// 核心功能：挂载到UI/音频对象后，自动根据配置表和当前语言加载对应资源/文本
/// 依赖：UnityEngine.UI、TMPro（Text I18N）、Unity音频系统
/// </summary>
public class LocalizHelper : MonoBehaviour
{
    /// <summary> 多语言类型枚举，对应三种资源类型 </summary>
    public enum ELocalizationType
    {
        /// <summary> 文本类型（UI.Text / TMP_Text）</summary>
        Text,
        /// <summary> 精灵图片类型（UI.Image）</summary>
        Sprite,
        /// <summary> 音频类型（AudioSource）</summary>
        Audio
    }

    /// <summary> 当前本地化类型（Unity检查器可直接配置）</summary>
    public ELocalizationType LocalizationType;

    /// <summary> 配置表关联ID - 根据该ID从配置表(ConfigMgr)获取对应语言资源</summary>
    public int ConfigID;

    #region 私有成员变量
    /// <summary> 缓存UI.Text组件引用，避免重复GetComponent </summary>
    private Text m_Text;
    /// <summary> 缓存TMP文本组件引用</summary>
    private TextMeshProUGUI m_TextMeshPro;
    /// <summary> 缓存UI.Image组件引用</summary>
    private Image m_Image;
    /// <summary> 缓存AudioSource组件引用</summary>
    private AudioSource m_Audio;
    #endregion

    /// <summary>
    /// Unity生命周期：初始化组件 + 注册语言切换监听
    /// </summary>
    void Start()
    {
        // 将当前物体添加到全局多语言管理列表
        Environment.m_LocalizationList.Add(this);

        // 根据配置类型，缓存并校验对应组件
        switch (LocalizationType)
        {
            case ELocalizationType.Text:
                // A Text-type helper needs a UI.Text or TextMeshProUGUI on this object; without one
                // the component removes itself.
                if (GetComponent<Text>() == null && GetComponent<TextMeshProUGUI>() == null)
                {
                    Destroy(this);
                    break;
                }
                // Both references are cached even when only one exists; if an object has both a
                // UI.Text and a TextMeshProUGUI, GetLocalizationText writes only to the UI.Text.
                m_Text = GetComponent<Text>();
                m_TextMeshPro = GetComponent<TextMeshProUGUI>();
                break;
            case ELocalizationType.Sprite:
                // The Sprite and Audio branches keep the same rule as Text, because their loaders
                // later write to m_Image or m_Audio.
                if (GetComponent<Image>() == null)
                {
                    Destroy(this);
                    break;
                }
                m_Image = GetComponent<Image>();
                break;
            case ELocalizationType.Audio:
                if (GetComponent<AudioSource>() == null)
                {
                    Destroy(this);
                    break;
                }
                m_Audio = GetComponent<AudioSource>();
                break;
            // An enum value outside the three handled types also removes the helper.
            default:
                Destroy(this);
                break;
        }
        // 初始化加载当前语言资源
        OnLanguageChanged();
    }

    /// <summary>
    /// Unity生命周期：销毁时移除监听，防止内存泄漏
    /// </summary>
    void OnDestroy()
    {
        // A helper destroyed before its Start never joined the list, and the Contains check covers
        // that case.
        if (Environment.m_LocalizationList.Contains(this))
            Environment.m_LocalizationList.Remove(this);
    }

    /// <summary>
    /// 语言切换核心方法：触发后按当前语言重新加载资源
    /// 调用时机：初始化时 / 全局语言切换时
    /// </summary>
    public void OnLanguageChanged()
    {
        // 校验配置ID合法性
        if (ConfigID <= 0) return;

        // 根据类型分发加载逻辑
        switch (LocalizationType)
        {
            // Each case calls exactly one loader, and there is no default, so any other type does
            // nothing here.
            case ELocalizationType.Text:
                GetLocalizationText(); break;
            case ELocalizationType.Sprite:
                GetLocalizationSprite(); break;
            case ELocalizationType.Audio:
                GetLocalizationAudio(); break;
        }
    }

    /// <summary>
    /// 加载多语言文本 - 支持UI.Text和TMP_Text双组件
    /// </summary>
    void GetLocalizationText()
    {
        // When the ConfigMgr singleton is not available the load is skipped without any log,
        // unlike a missing entry.
        if (MgrSingleton<ConfigMgr>.Instance == null) return;
        // 从配置表获取当前语言的文本内容
        string text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(ConfigID);
        // A null or empty string counts as a missing entry; the log records ConfigID and
        // Environment.Language, and the component keeps its current text.
        if (string.IsNullOrEmpty(text))
        {
            Log.Error("配置表缺失多语言文本[{0}]({1})", ConfigID, Environment.Language);
            return;
        }
        // 赋值到对应文本组件
        if (m_Text != null) m_Text.text = text;
        else if (m_TextMeshPro != null) m_TextMeshPro.text = text;
    }

    /// <summary>
    /// 加载多语言图片 - 根据配置表加载对应语言的精灵资源
    /// </summary>
    void GetLocalizationSprite()
    {
        if (MgrSingleton<ConfigMgr>.Instance == null) return;
        // 获取当前语言对应的图片资源名
        string spriteRes = MgrSingleton<ConfigMgr>.Instance.GetSpriteByConfig(ConfigID);
        // Only a non-empty resource name starts a load from the "ui.sprite" group; the Image keeps
        // its old sprite until the callback assigns the loaded one.
        if (string.IsNullOrEmpty(spriteRes))
        {
            Log.Error("配置表缺失多语言图片[{0}]({1})", ConfigID, Environment.Language);
            return;
        }
        // 异步加载精灵，加载完成后赋值给Image组件
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", spriteRes, (sp) => { m_Image.sprite = sp; });
    }

    /// <summary>
    /// 加载多语言音频 - 根据配置表加载对应语言音频剪辑
    /// </summary>
    void GetLocalizationAudio()
    {
        if (MgrSingleton<ConfigMgr>.Instance == null) return;
        string audioRes = MgrSingleton<ConfigMgr>.Instance.GetAudioByConfig(ConfigID, null);
        // The audio loader follows the sprite loader's pattern, but its name comes from
        // GetAudioByConfig and the clip is loaded from the "sound" group into m_Audio.clip.
        if (string.IsNullOrEmpty(audioRes))
        {
            Log.Error("配置表缺失多语言音频[{0}]({1})", ConfigID, Environment.Language);
            return;
        }
        // 异步加载音频剪辑，赋值给AudioSource组件
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<AudioClip>("sound", audioRes, (clip) => { m_Audio.clip = clip; });
    }
}
