/*
 * Converts hex color strings into Unity Color values and maps item, text and progress tiers onto
 * fixed palettes. GetCheatColor turns a progress value into a tier from 1 to 6 and passes it to
 * GetQualityColor, which picks a hex string and parses it through StringToColor and IntToColor.
 */
using System;
using UnityEngine;

public static class ColorUtility
{
    public static Color COLOR_HP_ADD = new Color(255/255f,0/255f,0/255f,255/255f);
    public static Color COLOR_HP_SUB = new Color(103/255f,190/255f,25/255f,255/255f);
    /// <summary>
    /// Expression-bodied, so each read parses the hex string again and returns a new Color, while
    /// the two fields above are computed once when the type loads.
    /// </summary>
    public static Color COLOR_STR_ADD => StringToColor("C1405E");
    public static Color COLOR_STR_SUB => StringToColor("2AFFED");
    public static Color COLOR_CHIP => StringToColor("478cea");
    public static Color COLOR_MULPTY => StringToColor("c55b83");

    /// <summary>
    /// These carry a leading '#', so they fit rich-text color tags but cannot be passed to
    /// StringToColor, whose hex parse rejects the '#'.
    /// </summary>
    public static String STR_ADD = "#C1405E";
    public static String STR_SUB = "#2AFFED";

    /// <summary>
    /// Quality 1 to 6 selects a palette entry; any other quality, or a type not listed, yields
    /// Color.clear. The ItemColor and CheatColor tables hold the same strings.
    /// </summary>
    public static Color GetQualityColor(EColorQualityType type, int quality)
    {
        switch(type)
        {
            case EColorQualityType.ItemColor:
                switch (quality)
                {
                    case 1:
                        return StringToColor("FFFFFF");
                    case 2:
                        return StringToColor("ACDB8A");
                    case 3:
                        return StringToColor("5BA1EF");
                    case 4:
                        return StringToColor("948CFF");
                    case 5:
                        return StringToColor("FFC960");
                    case 6:
                        return StringToColor("FF7283");
                    default:
                        return Color.clear;
                }
            case EColorQualityType.TextColor:
                switch (quality)
                {
                    case 1:
                        return StringToColor("E4ECFF");
                    case 2:
                        return StringToColor("66AD68");
                    case 3:
                        return StringToColor("3C90CB");
                    case 4:
                        return StringToColor("9B57C6");
                    case 5:
                        return StringToColor("C67C57");
                    case 6:
                        return StringToColor("C65764");
                    default:
                        return Color.clear;
                }
            case EColorQualityType.CheatColor:
                switch (quality)
                {
                    case 1:
                        return StringToColor("FFFFFF");
                    case 2:
                        return StringToColor("ACDB8A");
                    case 3:
                        return StringToColor("5BA1EF");
                    case 4:
                        return StringToColor("948CFF");
                    case 5:
                        return StringToColor("FFC960");
                    case 6:
                        return StringToColor("FF7283");
                    default:
                        return Color.clear;
                }
            default:
                return Color.clear;
        }
    }

    /// <summary>
    /// Only the magnitude of progress counts, so -0.6 and 0.6 both fall below 0.7 and give tier 3.
    /// A boundary value belongs to the higher tier: 0.3 gives tier 2, and anything from 0.95 up
    /// gives tier 6, as does NaN, which fails every comparison.
    /// </summary>
    public static Color GetCheatColor(float progress)
    {
        float cheat = Mathf.Abs(progress);
        if (cheat < 0.3f)
        {
            return GetQualityColor(EColorQualityType.CheatColor, 1);
        }
        if (cheat < 0.5f)
        {
            return GetQualityColor(EColorQualityType.CheatColor, 2);
        }
        if (cheat < 0.7f)
        {
            return GetQualityColor(EColorQualityType.CheatColor, 3);
        }
        if (cheat < 0.85f)
        {
            return GetQualityColor(EColorQualityType.CheatColor, 4);
        }
        if (cheat < 0.95f)
        {
            return GetQualityColor(EColorQualityType.CheatColor, 5);
        }
        else
        {
            return GetQualityColor(EColorQualityType.CheatColor, 6);
        }
    }

    /// <summary>
    /// Null or empty input returns new Color(), with every channel zero and alpha ignored. Any
    /// other string must be bare hex digits; a non-hex character makes Int32.Parse throw.
    /// </summary>
    public static Color StringToColor(this string colorStr, float alpha = 1.0f)
    {
        if (String.IsNullOrEmpty(colorStr))
        {
            return new Color();
        }

        int colorInt = Int32.Parse(colorStr, System.Globalization.NumberStyles.AllowHexSpecifier);
        return IntToColor(colorInt, alpha);
    }

    /// <summary>
    /// Only the low 24 bits are read, as RRGGBB, so the top byte of an eight-digit string is
    /// dropped. For 0xFF8000, red (bits 16 to 23) is 255 and gives 1.0, green is 128 and gives
    /// about 0.502, and blue is 0.
    /// </summary>
    static Color IntToColor(int colorInt, float alpha = 1.0f)
    {
        float divisor = 255f; //决定除数

        int blue = (255) & colorInt;//取最后两位数值 255的二进制是 0000 0000  1111 1111 做与运算  
        int green = (65280) & colorInt; //65280二进制为  0000 0000 1111 1111  0000 0000 做与运算取出中间两位的数字   
        green = green >> 8;//右移八位 去掉绿色数值最后面的那两位0  又取出八位
                           //原理是取出红绿蓝的二进制，转换为十进制  
        return new Color(((16711680 & colorInt) >> 16) / divisor, green / divisor, blue / divisor, alpha);
    }
}
