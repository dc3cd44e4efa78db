/*
 * Loads four fonts from Resources in Awake into a table keyed by FontName, then tells GameFrame
 * this manager has finished initializing. Callers fetch fonts through GetFont, which returns null
 * for any name whose load failed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontMgr : MgrSingleton<FontMgr>
{
    Dictionary<FontName, Font> loadedFontDic = new Dictionary<FontName, Font>();

    void Awake()
    {
        Add(FontName.Text_Normal, Resources.Load<Font>("Font/TextFont/AlibabaPuHuiTi-3-65-Medium"));
        Add(FontName.Text_Bold, Resources.Load<Font>("Font/TextFont/AlibabaPuHuiTi-3-85-Bold"));

        Add(FontName.Hero_HP, Resources.Load<Font>("Font/ArtFont/Hero/artfont_juese_diaoxue"));
        Add(FontName.Monster_HP, Resources.Load<Font>("Font/ArtFont/Monster/artfont_guai_diaoxue"));

        MgrSingleton<GameFrame>.Instance.MgrInitFinished ();
        FinishInit();
    }

    void Add(FontName name, Font font)
    {
        // A missing resource is only logged and is kept out of the table, so GetFont later warns
        // and returns null for that name.
        if (font == null)
        {
            Log.Warn($"字体加载失败，资源为空：{name}");
            return;
        }
        loadedFontDic[name] = font;
    }

    public Font GetFont(FontName name)
    {
        if (loadedFontDic.TryGetValue(name,out Font font))
        {
            return font;
        }
        Log.Warn($"未找到字体：{name}");
        return null;
    }

    void ClearAllFonts()
    {
        loadedFontDic.Clear();
    }

    void OnDestroy()
    {
        ClearAllFonts();
    }
}
