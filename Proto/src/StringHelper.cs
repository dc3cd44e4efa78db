/*
 * Builds scientific text from the decimal digit string, so the mantissa is cut, not rounded.
 */
using System.Numerics;

public static class StringHelper
{
    /// <summary>
    /// 大数显示：不足7位原样显示，否则为科学计数法（保留digit位小数），如 1.23e10
    /// </summary>
    public static string NumberToString(BigInteger value, int digit)
    {
        string s = BigInteger.Abs(value).ToString();
        if (s.Length < 7)
            return value.ToString();
        // For example, 1299999 with digit 1 gives "1.2e6".
        string mantissa = s.Substring(0, 1) + (digit > 0 ? "." + s.Substring(1, digit) : "");
        return (value.Sign < 0 ? "-" : "") + mantissa + "e" + (s.Length - 1);
    }
}
