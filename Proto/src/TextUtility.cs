/*
 * Small text helpers for filling {0}-style placeholders, printing fixed-decimal numbers, reading
 * item type names from ConfigMgr and shortening strings.
 */
using System.Collections.Generic;
using System.Linq;

public static class TextUtility
{
    /// <summary>
    /// 用参数填充文本中的 {0}{1}…，无参数时原样返回
    /// </summary>
    public static string CombineText(string str, params object[] paras)
    {
        if (str == null || paras == null || paras.Length == 0)
            return str;
        // Formatting goes through string.Format, so a stray brace or an index past the arguments
        // throws FormatException.
        return string.Format(str, paras);
    }

    public static string CombineText(string str, List<string> paras)
    {
        return CombineText(str, paras?.ToArray<object>());
    }

    public static string FormatNumber(float value, int digit)
    {
        // Uses the current culture, so digit 2 turns 3.14159 into 3.14 or 3,14.
        return value.ToString("F" + digit);
    }

    /// <summary>
    /// 道具大类/小类名（与交易行分类下拉框同一组文案）
    /// </summary>
    public static string GetItemTypeName(int type, int subType)
    {
        int id = 0;
        if (type == 1 && (subType == 1 || subType == 2))
            id = 1000106 + subType;
        else if (type == 2 && (subType == 1 || subType == 2))
            id = 1000109 + subType;
        return id == 0 ? "" : MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(id);
    }

    /// <summary>
    /// 超过长度的文本截断并加省略号
    /// </summary>
    public static string GetSimpleString(string str, int length)
    {
        if (string.IsNullOrEmpty(str) || str.Length <= length)
            return str;
        // The result can be 3 characters longer than length: ("abcdef", 3) gives "abc...".
        return str.Substring(0, length) + "...";
    }
}
