/*
 * Sends formatted messages to the Unity console and, when file logging is on, queues a
 * timestamped, tagged copy for a log file. The first queued entry calls InitLogFile, which renames
 * the previous run's file, queues device details and up to 1000 lines of that older log, then
 * starts a background thread running DoWrite to drain the queue into the file. StopLogWrite ends
 * that thread and writes what is left. UpdateLog uploads a copy of the file and reports the
 * outcome through the feedback UI.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System.Threading;
using Proto;

public static class Log
{
    /// <summary>
    /// Private and set to true with no setter here, so every call that passes its own checks also
    /// reaches the file queue.
    /// </summary>
    private static bool UseLogFile = true;
    public static bool UseNetLog = true;
    private static string NET_NORMAL = "<color=#A7D9FF>[NET]</color>";
    private static string NET_ERROR = "<color=#FF9494>[NET ERROR]</color>";

    private static int OldLogLineLimit = 1000;
    private static ConcurrentQueue<string> LogQueue;
    private static Thread WriteLogThread;
    private static bool RunLogWrite = false;
    static System.IO.StreamWriter Writer;

    private static int TimeStamp = 0;
    private static string FilePath;
    private static string OldPath;

    /// <summary>
    /// The message always goes through string.Format, so any literal brace in str must be doubled
    /// even when no args are passed, or Format throws.
    /// </summary>
    public static void Info(string str, params object[] args)
    {
        str = string.Format(str, args);
        Debug.Log(str);
        if (UseLogFile)
            AddInfo(str);
    }
    public static void Info(string str, UnityEngine.Object content, params object[] args)
    {
        str = string.Format(str, args);
        Debug.Log(str, content);
        if (UseLogFile)
            AddInfo(str);
    }
    public static void Warn(string str, params object[] args)
    {
        str = string.Format(str, args);
        Debug.LogWarning(str);
        if (UseLogFile)
            AddWarn(str);
    }
    public static void Warn(string str, UnityEngine.Object content, params object[] args)
    {
        str = string.Format(str, args);
        Debug.LogWarning(str, content);
        if (UseLogFile)
            AddWarn(str);
    }
    public static void Error(string str, params object[] args)
    {
        str = string.Format(str, args);
        Debug.LogError(str);
        if (UseLogFile)
            AddError(str);
    }
    public static void Error(string str, UnityEngine.Object content, params object[] args)
    {
        str = string.Format(str, args);
        Debug.LogError(str, content);
        if (UseLogFile)
            AddError(str);
    }
    public static void Exception(string str, params object[] args)
    {
        str = string.Format(str, args);
        Debug.LogException(new System.Exception(str));
        if (UseLogFile)
            AddException(str);
    }
    public static void Exception(string str, UnityEngine.Object content, params object[] args)
    {
        str = string.Format(str, args);
        Debug.LogException(new System.Exception(str), content);
        if (UseLogFile)
            AddException(str);
    }
    /// <summary>
    /// When UseNetLog is false the message is dropped from both the console and the file.
    /// </summary>
    public static void Net(string str, params object[] args)
    {
        if (UseNetLog)
        {
            str = string.Format(str, args);
            Debug.Log(NET_NORMAL + str);
            if (UseLogFile)
                AddNet(str);
        }
    }
    public static void NetError(string str, params object[] args)
    {
        if (UseNetLog)
        {
            str = string.Format(str, args);
            Debug.LogError(NET_ERROR + str);
            if (UseLogFile)
                AddNetError(str);
        }
    }

    public static void InitLogFile()
    {
        // In the Test channel both file names carry a hash of the UTC+8 time, so a run normally
        // finds no earlier file with its own name to rotate. Other channels use fixed names, so
        // the last run's CatchLog.log becomes OldCatchLog.log here.
        if (Environment.Channel == EChannel.Test)
        {
            DateTime timeZone = DateTime.UtcNow;
            timeZone = timeZone.AddHours(8);//转换为东八区时间
            TimeStamp = timeZone.GetHashCode();
            FilePath = Application.persistentDataPath + "/" + TimeStamp + "_" + "CatchLog.log";
            OldPath = Application.persistentDataPath + "/" + TimeStamp + "_" + "OldCatchLog.log";
        }
        else
        {
            FilePath = Application.persistentDataPath + "/" + "CatchLog.log";
            OldPath = Application.persistentDataPath + "/" + "OldCatchLog.log";
        }

        if (File.Exists(FilePath))
        {
            File.Move(FilePath, OldPath);
        }
        // The queue is created before the old log is read, so an error logged while cleaning that
        // file is queued directly instead of re-entering InitLogFile.
        LogQueue = new ConcurrentQueue<string>();
        LogQueue.Enqueue(string.Format("平台类型：" + Application.platform.ToString()));
        LogQueue.Enqueue(string.Format("系统版本：" + SystemInfo.operatingSystem));
        LogQueue.Enqueue(string.Format("系统语言：" + Application.systemLanguage.ToString()));
        LogQueue.Enqueue(string.Format("程序版本：" + Application.version));
        LogQueue.Enqueue(string.Format("设备型号：{0}({1})", SystemInfo.deviceModel, SystemInfo.deviceName));
        LogQueue.Enqueue(string.Format("显卡型号：{0}({1})", SystemInfo.graphicsDeviceName, Enum.GetName(typeof(UnityEngine.Rendering.GraphicsDeviceType), SystemInfo.graphicsDeviceType)));
        LogQueue.Enqueue(string.Format("显卡内存：{0}MB", SystemInfo.graphicsMemorySize));
        LogQueue.Enqueue(string.Format("纹理尺寸：{0}", SystemInfo.maxTextureSize));
        LogQueue.Enqueue(string.Format("运行内存：{0}", SystemInfo.systemMemorySize));
        LogQueue.Enqueue(string.Format("CPU型号 ：{0}({1}Ghz)", SystemInfo.processorType, SystemInfo.processorFrequency));
        LogQueue.Enqueue("\n\n\n\n");
        // 尝试读取旧日志文件
        if (File.Exists(OldPath))
        {
            // The older file is merged into the new log between the start and end markers and then
            // deleted, so only one previous run is carried forward.
            List<string> oldLogFile = ReadOldLogFile();
            if (oldLogFile.Count > 0)
            {
                LogQueue.Enqueue("----------------------前日志开始-------------------------");
                for (int i = 0; i < oldLogFile.Count; ++i)
                {
                    LogQueue.Enqueue(oldLogFile[i]);
                }
                LogQueue.Enqueue("----------------------前日志结束-------------------------");
                LogQueue.Enqueue("\n\n\n\n");
            }
            // 删除原旧日志文件
            File.Delete(OldPath);
        }
        LogQueue.Enqueue(string.Format("{0:yyyy-MM-dd-HH-mm-ss}:[START]:日志开始", DateTime.Now));
        // Runs as a background thread so it does not keep the process alive on exit.
        WriteLogThread = new Thread(new ThreadStart(DoWrite));
        WriteLogThread.IsBackground = true;
        WriteLogThread.Start();
    }

    /// <summary>
    /// First strips the block the older run had itself merged in, then keeps at most
    /// OldLogLineLimit lines. Once the file ends, ReadLine returns null and the remaining passes
    /// add nothing.
    /// </summary>
    private static List<string> ReadOldLogFile()
    {
        List<string> logs = new List<string>();
        CleanOldLogFile();
        using (StreamReader reader = new StreamReader(OldPath))
        {
            for (int i = 0; i < OldLogLineLimit; ++i)
            {
                string line = reader.ReadLine();
                if (null != line)
                {
                    logs.Add(line);
                }
            }
        }
        return logs;
    }

    /// <summary>
    /// Removes everything from the first start marker through the first end marker after it,
    /// markers included: A S x E B becomes A  B. Without both markers the file is left as it is,
    /// and an I/O failure is logged instead of thrown.
    /// </summary>
    private static void CleanOldLogFile()
    {
        string START_MARKER = "----------------------前日志开始-------------------------";
        string END_MARKER = "----------------------前日志结束-------------------------";

        if (false == File.Exists(OldPath))
        {
            return;
        }

        try
        {
            // 读取文件内容
            string content = File.ReadAllText(OldPath, Encoding.UTF8);

            // 查找标记的位置
            int startIndex = content.IndexOf(START_MARKER);
            if (startIndex == -1) return; // 没找到开始标记

            int endIndex = content.IndexOf(END_MARKER, startIndex);
            if (endIndex == -1) return; // 没找到结束标记

            // 计算需要删除的长度
            int deleteLength = (endIndex + END_MARKER.Length) - startIndex;

            // 直接删除标记之间的内容（包括标记本身）
            string newContent = content.Remove(startIndex, deleteLength);

            // 将修改后的内容写回文件
            File.WriteAllText(OldPath, newContent, Encoding.UTF8);
        }
        catch (Exception ex)
        {
            Error("处理文件时发生错误: " + ex.Message);
        }
    }

    /// <summary>
    /// Each Add method calls InitLogFile on first use, so whichever log call comes first sets up
    /// the file.
    /// </summary>
    private static void AddInfo(string str)
    {
        if (LogQueue == null)
        {
            InitLogFile();
        }
        LogQueue.Enqueue(string.Format("{0:yyyy-MM-dd-HH-mm-ss}:[INFO]:{1}", DateTime.Now, str));
    }

    private static void AddWarn(string str)
    {
        if (LogQueue == null)
        {
            InitLogFile();
        }
        LogQueue.Enqueue(string.Format("{0:yyyy-MM-dd-HH-mm-ss}:[WARN]:{1}", DateTime.Now, str));
    }

    private static void AddError(string str)
    {
        if (LogQueue == null)
        {
            InitLogFile();
        }
        LogQueue.Enqueue(string.Format("{0:yyyy-MM-dd-HH-mm-ss}:[ERROR]:{1}", DateTime.Now, str));
    }
    private static void AddException(string str)
    {
        if (LogQueue == null)
        {
            InitLogFile();
        }
        LogQueue.Enqueue(string.Format("{0:yyyy-MM-dd-HH-mm-ss}:[EXCEPTION]:{1}", DateTime.Now, str));
    }

    private static void AddNet(string str)
    {
        if (LogQueue == null)
        {
            InitLogFile();
        }
        LogQueue.Enqueue(string.Format("{0:yyyy-MM-dd-HH-mm-ss}:[NET]:{1}", DateTime.Now, str));
    }

    private static void AddNetError(string str)
    {
        if (LogQueue == null)
        {
            InitLogFile();
        }
        LogQueue.Enqueue(string.Format("{0:yyyy-MM-dd-HH-mm-ss}:[NET ERROR]:{1}", DateTime.Now, str));
    }

    /// <summary>
    /// Recreates FilePath empty, then loops: each pass writes up to 100 queued lines, flushes and
    /// sleeps 100 ms, so at most roughly 1000 lines a second reach the file. A write that fails is
    /// dropped without notice.
    /// </summary>
    static void DoWrite()
    {
        Writer = System.IO.File.CreateText(FilePath);

        string log = "";
        RunLogWrite = true;
        int num = 100;
        while (RunLogWrite)
        {
            if (LogQueue.Count > 0)
            {
                num = Math.Min(100, LogQueue.Count);
                for (int i = 0; i < num; ++i)
                {
                    if (LogQueue.TryDequeue(out log))
                    {
                        try
                        {
                            Writer.WriteLine(log);
                        }
                        catch (Exception e)
                        {
                        }
                    }
                }
            }
            Writer.Flush();
            Thread.Sleep(100);
        }
    }

    /// <summary>
    /// Ends the thread's loop and waits for it, then drains what remains on the caller's thread and appends the FINISH
    /// line. Writer is null if DoWrite never ran. Entries logged after this call are only queued.
    /// </summary>
    public static void StopLogWrite()
    {
        RunLogWrite = false;
        // The thread is joined before draining, so this thread is the only one writing to Writer.
        WriteLogThread?.Join();
        if (LogQueue != null)
        {
            string log = "";
            while (LogQueue.TryDequeue(out log))
            {
                try
                {
                    // When Writer is null, each entry throws here, is reported to the Unity
                    // console and is dropped.
                    Writer.WriteLine(log);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        if (Writer != null)
        {
            Writer.WriteLine(string.Format("{0:yyyy-MM-dd-HH-mm-ss}:[FINISH]:日志结束", DateTime.Now));
            Writer.Flush();
            Writer.Close();
        }
    }



    /// <summary>
    /// Logs an error and stops if the file is missing. This is also the case when logging never
    /// started, because FilePath is then null.
    /// </summary>
    public static void UpdateLog(string accountID)
    {
        if (!File.Exists(FilePath))
        {
            Error("没有日志文件，无法上传。");
            return;
        }
        // 取得日志文件复制到原文件同目录下temp.log
        string tempFilePath = Path.Combine(Application.persistentDataPath, "temp.log");
        if (File.Exists(tempFilePath))
            File.Delete(tempFilePath);
        File.Copy(FilePath, tempFilePath, true);

        DateTime timeZone = DateTime.UtcNow;
        timeZone = timeZone.AddHours(8);//转换为东八区时间
                                        // 拼接oss存储路径
        string ossPath = Environment.Channel.ToString() + "/" + Environment.RunMode.ToString() + "/" + Environment.Platform.ToString() + "/";
        ossPath += timeZone.ToString("yyyy-MM-dd") + "/";
        ossPath += accountID;
        ossPath += "_" + timeZone.Hour.ToString("00") + timeZone.Minute.ToString("00") + timeZone.Second.ToString("00");
        ossPath += ".log";
        AliyunUtility.UploadLogFile(ossPath, tempFilePath, UploadLogSuccess, UploadLogFail);
    }

    /// <summary>
    /// On success the feedback panel receives the remote path; without a UIMgr instance only the
    /// log line is written.
    /// </summary>
    static void UploadLogSuccess(string ossPath)
    {
        Log.Info("日志上传成功: " + ossPath);
        if (MgrSingleton<UIMgr>.Instance != null)
        {
            MgrSingleton<UIMgr>.Instance.GetUI<FeedbackPanel>(EUI.FeedbackPanel).UploadLogFinish(ossPath);
        }
    }

    /// <summary>
    /// The failure reason goes to the log at Info level; the player only sees a generic retry
    /// message.
    /// </summary>
    static void UploadLogFail(string msg)
    {
        Log.Info("日志上传失败: " + msg);
        if (MgrSingleton<UIMgr>.Instance != null)
        {
            MgrSingleton<UIMgr>.Instance.PopMessage("反馈失败，请稍后重试", null);
        }
    }
}
