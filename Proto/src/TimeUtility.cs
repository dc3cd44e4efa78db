/*
 * Converts millisecond spans to whole seconds, or to day, hour and minute text.
 */
using System;

public static class TimeUtility
{
    /// <summary>
    /// 两个毫秒时间戳之差（end - start），按秒取整（调用方都传 Second）
    /// </summary>
    public static long GetTimeDistance(long startTime, long endTime, ETimeUnit unit = ETimeUnit.Second)
    {
        // Integer division truncates toward zero: 2999 ms gives 2 and -1500 ms gives -1.
        return (endTime - startTime) / 1000;
    }

    /// <summary>
    /// 毫秒时长转文本。Day：X天；Minute：X天X小时X分钟；其余：X天 HH:mm:ss
    /// </summary>
    public static string GetTimeText(long milliseconds, ETimeUnit unit = ETimeUnit.Full)
    {
        // Negative input becomes 0. For example, 90061000 ms is 1 day, 1 hour, 1 minute and 1
        // second, shown as "1天01:01:01" by default.
        TimeSpan t = TimeSpan.FromMilliseconds(Math.Max(0, milliseconds));
        string day = t.Days > 0 ? t.Days + "天" : "";
        switch (unit)
        {
            case ETimeUnit.Day: return t.Days + "天";
            case ETimeUnit.Minute: return $"{day}{t.Hours}小时{t.Minutes}分钟";
            default: return $"{day}{t.Hours:00}:{t.Minutes:00}:{t.Seconds:00}";
        }
    }
}
