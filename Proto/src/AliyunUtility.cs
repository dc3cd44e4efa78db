/*
 * Uploads a file to object storage with one HTTP PUT to OssBaseUrl plus ossPath, reading the whole
 * file into memory and reporting through success or fail when the request completes; with no base
 * URL it fails at once.
 */
using System;
using System.IO;
using UnityEngine.Networking;

/// <summary>
/// 日志上传（阿里云OSS）。以 HTTP PUT 把文件传到 OssBaseUrl/ossPath。
/// </summary>
public static class AliyunUtility
{
    // OSS桶地址（启动参数 -OssBaseUrl）；为空则不上传，直接回调失败
    public static string OssBaseUrl = CommandLineUtility.GetCommandLineArg("-OssBaseUrl");

    public static void UploadLogFile(string ossPath, string filePath, Action<string> success, Action<string> fail)
    {
        if (string.IsNullOrEmpty(OssBaseUrl))
        {
            fail?.Invoke("未配置日志上传地址");
            return;
        }

        // TrimEnd keeps a base URL that already ends in a slash from doubling it.
        UnityWebRequest req = new UnityWebRequest(OssBaseUrl.TrimEnd('/') + "/" + ossPath, "PUT");
        req.uploadHandler = new UploadHandlerRaw(File.ReadAllBytes(filePath));
        req.SendWebRequest().completed += (op) =>
        {
            if (req.result == UnityWebRequest.Result.Success)
                success?.Invoke(ossPath);
            else
                fail?.Invoke(req.error);
            req.Dispose();
        };
    }
}
