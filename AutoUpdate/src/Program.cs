/*
 * Updates an installation from the command line: it takes a download URL and an install folder,
 * downloads a ZIP into the current user's Downloads folder, and checks it by reading every entry.
 * It then empties the install folder except for one reserved subfolder, extracts the archive over
 * it, deletes the ZIP and launches the first matching executable at the top of the folder. Main
 * runs these steps in strict order and stops at the first one that fails, printing a message and
 * waiting for Enter. The download, extract and launch helpers report failure by returning false;
 * cleanup rethrows, so Main's outer catch handles it.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO.Compression;

namespace AutoUpdate
{
    internal class Program
    {

        /// <summary>
        /// Minimum gap between progress lines during download; a line is also printed as soon as
        /// the byte count equals the reported total.
        /// </summary>
        private const int ProgressIntervalMs = 500;

        /// <summary>
        /// Fixed name, so each run reuses the same path; the download deletes any leftover file
        /// with this name first.
        /// </summary>
        private const string TempZipName = "update_package.zip";

        /// <summary>
        /// Compared case-insensitively against immediate subfolder names only; a top-level file
        /// with this name is still deleted.
        /// </summary>
        private const string ReservedFolder = "External";

        /// <summary>
        /// Wildcard passed to Directory.GetFiles, so names such as PokerBattle.exe or
        /// PokerBattle-v1.0.exe both match.
        /// </summary>
        private const string TargetExePattern = "PokerBattle*.exe";

        /// <summary>
        /// Expects args[0] as the URL and args[1] as the install path; any further arguments are
        /// ignored.
        /// </summary>
        static async Task Main(string[] args)
        {
            try
            {
                // 第一步：校验参数
                if (args.Length == 0 || string.IsNullOrWhiteSpace(args[0]))
                {
                    Console.WriteLine("错误：未传入DownloadURL参数！");
                    Console.WriteLine("使用方式：AutoUpdate.exe <下载地址URL> <项目安装路径>");
                    // Waits for Enter so the message stays readable before the console window
                    // closes; every early exit does the same.
                    Console.ReadLine();
                    return;
                }

                string downloadUrl = args[0];
                if (args.Length < 2 || string.IsNullOrWhiteSpace(args[1]))
                {
                    Console.WriteLine("错误：未传入RootPath参数！");
                    Console.WriteLine("使用方式：AutoUpdate.exe <下载地址URL> <项目安装路径>");
                    Console.ReadLine();
                    return;
                }
                string rootPath = args[1];

                Console.WriteLine($"[第一步] 解析参数完成  下载地址：{downloadUrl}  项目安装路径：{rootPath}");

                // 自动创建项目根目录（防止不存在）
                if (!Directory.Exists(rootPath))
                {
                    // CreateDirectory also creates missing parent folders; the cleanup step then
                    // finds nothing to delete.
                    Directory.CreateDirectory(rootPath);
                    Console.WriteLine($"[第二步] 根目录不存在，已创建：{rootPath}");
                }

                // 获取电脑当前登录账户的Downloads文件夹路径
                string downloadsPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                    "Downloads"
                );
                // ZIP临时存储路径（下载到Downloads文件夹）
                string zipSavePath = Path.Combine(downloadsPath, TempZipName);

                Console.WriteLine($"[第二步] 下载文件将保存至：{zipSavePath}");

                // 第三步：带进度的文件下载
                Console.WriteLine("[第三步] 开始下载文件...");
                // Every download failure, including exceptions, arrives here as false, so nothing
                // in the install folder has been touched yet.
                bool isDownloadSuccess = await DownloadFileWithProgress(downloadUrl, zipSavePath);
                if (!isDownloadSuccess)
                {
                    Console.WriteLine("[第三步] 文件下载失败！");
                    Console.ReadLine();
                    return;
                }
                Console.WriteLine("[第三步] 文件下载完成！");

                // 清理根目录前先确认ZIP文件可完整读取
                try
                {
                    // Decompressing every entry to its end makes a truncated or malformed archive
                    // fail here, before the install folder is emptied. Only InvalidDataException
                    // is handled locally; other errors reach the outer catch.
                    using (var archive = ZipFile.OpenRead(zipSavePath))
                    {
                        foreach (var entry in archive.Entries)
                        {
                            using var entryStream = entry.Open();
                            entryStream.CopyTo(Stream.Null);
                        }
                    }
                }
                catch (InvalidDataException ex)
                {
                    Console.WriteLine($"[第三步] ZIP文件损坏或格式错误 → {ex.Message}");
                    Console.ReadLine();
                    return;
                }

                // 第四步：清理根目录（删文件+删除文件夹，保留External）
                Console.WriteLine("[第四步] 开始清理根目录（保留External文件夹）...");
                // An exception here propagates to the outer catch, leaving the folder partly
                // cleaned and skipping extraction.
                CleanRootDirectory(rootPath);
                Console.WriteLine("[第四步] 根目录清理完成！");

                // 第五步：解压ZIP至根目录
                Console.WriteLine("[第五步] 开始解压文件至根目录...");
                // Files from the archive that land in the reserved folder replace existing files
                // with the same path, because extraction overwrites.
                bool isExtractSuccess = ExtractZip(zipSavePath, rootPath);
                if (!isExtractSuccess)
                {
                    Console.WriteLine("[第五步] 文件解压失败！");
                    Console.ReadLine();
                    return;
                }
                Console.WriteLine("[第五步] 文件解压完成！");

                // 解压完成后删除下载的ZIP临时文件
                if (File.Exists(zipSavePath))
                {
                    // The ZIP is removed only after a successful extraction; every earlier exit
                    // leaves it in Downloads.
                    File.Delete(zipSavePath);
                    Console.WriteLine($"[第六步] 临时ZIP文件已从Downloads文件夹删除");
                }

                // 第七步：启动PokerBattle.exe
                Console.WriteLine("[第七步] 开始查找并启动PokerBattle*.exe...");
                bool isStartSuccess = StartPokerBattleExe(rootPath);
                if (!isStartSuccess)
                {
                    Console.WriteLine("[第七步] PokerBattle*.exe启动失败！");
                    Console.ReadLine();
                    return;
                }
                Console.WriteLine("[第七步] PokerBattle*.exe启动成功！");

                Console.WriteLine("\n===== 自动更新流程全部完成！=====");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"\n执行出错：{ex.Message}");
                // Reached by exceptions that no helper catches, such as those from cleanup,
                // directory creation or the pre-check's non-data errors.
                Console.WriteLine($"错误详情：{ex.StackTrace}");
                Console.ReadLine();
            }
        }


        /// <summary>
        /// 带进度打印的文件下载
        /// </summary>
        private static async Task<bool> DownloadFileWithProgress(string url, string savePath)
        {
            // Removes a file left from an earlier run, so a failed request leaves no stale package
            // at this path.
            if (File.Exists(savePath)) File.Delete(savePath);

            // The client lives until the method returns; the long timeout allows large packages on
            // slow links.
            using var client = new HttpClient { Timeout = TimeSpan.FromMinutes(30) };
            {
                try
                {
                    // 开始下载
                    using var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                    // Any non-success status ends the download without creating the file.
                    if (!response.IsSuccessStatusCode)
                    {
                        Console.WriteLine($"下载请求失败，状态码：{response.StatusCode}");
                        return false;
                    }

                    // 获取文件总大小
                    long totalBytes = response.Content.Headers.ContentLength ?? -1;
                    // A missing Content-Length becomes -1, which turns off both the percentage and
                    // the final size check.
                    Console.WriteLine(totalBytes > 0 ? $"文件总大小：{FormatFileSize(totalBytes)}" : "文件大小：未知");

                    // 流式下载+进度打印
                    long downloadedBytes = 0;
                    // Starts at the request time, so the first progress line appears once 500 ms
                    // have passed or the total is reached.
                    DateTime lastProgressTime = DateTime.Now;
                    byte[] buffer = new byte[8192];

                    using (var stream = await response.Content.ReadAsStreamAsync())
                    using (var fileStream = new FileStream(savePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        int bytesRead;
                        // ReadAsync returns 0 only at end of stream, which ends the loop; each
                        // pass writes exactly the bytes just read.
                        while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await fileStream.WriteAsync(buffer, 0, bytesRead);
                            downloadedBytes += bytesRead;

                            // 限流打印进度
                            if ((DateTime.Now - lastProgressTime).TotalMilliseconds >= ProgressIntervalMs || downloadedBytes == totalBytes)
                            {
                                // Example: 3,145,728 of 10,485,760 bytes gives 30.00%; with an
                                // unknown total the percentage stays 0.00%.
                                double progress = totalBytes > 0 ? (double)downloadedBytes / totalBytes * 100 : 0;
                                Console.WriteLine($"进度：{progress:F2}% | 已下载：{FormatFileSize(downloadedBytes)} / {(totalBytes > 0 ? FormatFileSize(totalBytes) : "未知")}");
                                lastProgressTime = DateTime.Now;
                            }
                        }
                    }

                    // 校验文件完整性
                    if (totalBytes > 0 && new FileInfo(savePath).Length != totalBytes)
                    {
                        // The length is read after the file stream's using block has closed it, so
                        // it counts every byte written.
                        Console.WriteLine("文件下载不完整（大小不符）");
                        return false;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // Network errors, timeouts and disk errors all end up here; a partly written
                    // file may remain at savePath.
                    Console.WriteLine("下载异常：" + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// 清理根目录：删除所有文件+所有文件夹（保留External文件夹）
        /// </summary>
        private static void CleanRootDirectory(string rootPath)
        {
            // Only top-level entries are listed: files are deleted one by one, and subfolders are
            // removed together with their contents.
            try
            {
                // 1. 删除根目录下的所有文件
                foreach (var file in Directory.GetFiles(rootPath))
                {
                    var fileInfo = new FileInfo(file);
                    // File.Delete refuses read-only files, so the attribute is cleared first.
                    if (fileInfo.IsReadOnly) fileInfo.IsReadOnly = false;
                    File.Delete(file);
                    Console.WriteLine($"已删除文件：{file}");
                }

                // 2. 删除根目录下的所有文件夹（跳过External）
                foreach (var dir in Directory.GetDirectories(rootPath))
                {
                    // GetFileName on a directory path yields its last segment, e.g. "External" for
                    // C:\Game\External.
                    string dirName = Path.GetFileName(dir);
                    if (dirName.Equals(ReservedFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        // 保留External文件夹
                        Console.WriteLine($"保留文件夹：{dir}");
                    }
                    else
                    {
                        // 递归删除其他文件夹
                        Directory.Delete(dir, recursive: true);
                        Console.WriteLine($"已删除文件夹：{dir}");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("清理目录异常：" + ex.Message);
                // A bare throw keeps the original stack trace for Main's outer handler.
                throw;
            }
        }

        /// <summary>
        /// 解压ZIP文件
        /// </summary>
        private static bool ExtractZip(string zipPath, string extractPath)
        {
            // Guards against the ZIP having vanished between the pre-check and extraction.
            if (!File.Exists(zipPath))
            {
                Console.WriteLine($"ZIP文件不存在：{zipPath}");
                return false;
            }

            try
            {
                // Without overwriteFiles: true, any entry whose target already exists, such as one
                // inside the kept folder, would throw IOException.
                ZipFile.ExtractToDirectory(zipPath, extractPath, overwriteFiles: true);
                Console.WriteLine($"成功将ZIP解压至：{extractPath}");
                return true;
            }
            catch (InvalidDataException ex)
            {
                Console.WriteLine($"解压失败：ZIP文件损坏或格式错误 → {ex.Message}");
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.WriteLine($"解压失败：权限不足 → {ex.Message}");
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"解压异常：{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 查找并启动根目录下的PokerBattle*.exe（如PokerBattle.exe/PokerBattle-v1.0.exe）
        /// </summary>
        private static bool StartPokerBattleExe(string rootPath)
        {
            try
            {
                // 1. 仅在根目录下查找文件（SearchOption.TopDirectoryOnly 确保不搜索子目录）
                string[] targetFiles = Directory.GetFiles(
                    rootPath,
                    TargetExePattern, // 匹配规则：PokerBattle开头的任意exe
                    SearchOption.TopDirectoryOnly // 关键：仅根目录，不进入任何子文件夹
                );

                // 2. 处理查找结果
                if (targetFiles.Length == 0)
                {
                    Console.WriteLine($"未找到匹配的文件：{Path.Combine(rootPath, TargetExePattern)}");
                    return false;
                }

                // 启动第一个匹配的文件
                string exePath = targetFiles[0];
                // GetFiles does not guarantee sorted results, so which match counts as first
                // depends on the file system's order.
                if (targetFiles.Length > 1)
                {
                    Console.WriteLine($"找到多个匹配的PokerBattle.exe文件：");
                    for (int i = 0; i < targetFiles.Length; i++)
                    {
                        Console.WriteLine($"{i + 1}. {targetFiles[i]}");
                    }
                    Console.WriteLine($"将启动第一个文件：{exePath}");
                }

                // 启动找到的exe程序
                Console.WriteLine($"准备启动：{exePath}");

                // UseShellExecute lets the operating system shell open the file, and the working
                // directory makes relative paths in the launched program resolve inside the
                // install folder.
                var startInfo = new ProcessStartInfo
                {
                    FileName = exePath,
                    WorkingDirectory = rootPath,
                    UseShellExecute = true,
                    CreateNoWindow = false
                };

                // The updater does not wait for the program; success means only that the start
                // request went through.
                Process.Start(startInfo);
                return true;
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine($"启动失败：文件不存在 → {ex.Message}");
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.WriteLine($"启动失败：权限不足（无执行权限）→ {ex.Message}");
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"启动异常：{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 格式化文件大小（B/KB/MB/GB/TB）
        /// </summary>
        private static string FormatFileSize(long bytes)
        {
            // Divides by 1024 until the value drops below 1024 or the unit reaches TB; e.g.
            // 1,572,864 becomes 1536 then 1.5, giving "1.50 MB".
            string[] sizes = ["B", "KB", "MB", "GB", "TB"];
            double len = bytes;
            int order = 0;
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }
            return $"{len:F2} {sizes[order]}";
        }
    }
}
