// Stand-in for the OSS bucket the client uploads its log to: HTTP PUT {base}/{object path} stores the body under a folder.
using System;
using System.IO;

/// <summary>
/// -Oss PORT (0: off) serves http://127.0.0.1:PORT/; an object goes to -OssRoot FOLDER (default: temp/GameServer/oss)
/// by its URL path. The client's -OssBaseUrl setting points at it.
/// </summary>
public static class OssServer
{
    public static void Start()
    {
        int port = int.Parse(Program.Arg("-Oss", "0"));
        string root = Path.GetFullPath(Program.Arg("-OssRoot", Path.Combine(Path.GetTempPath(), "GameServer", "oss")));
        if (port == 0)
        {
            return;
        }
        HttpServers.Listen(port, ctx =>
        {
            string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/')));
            if (ctx.Request.HttpMethod != "PUT" || !file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                ctx.Response.StatusCode = 400;
            }
            else
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (FileStream f = File.Create(file))
                {
                    ctx.Request.InputStream.CopyTo(f);
                }
            }
            Program.Log($"[oss] {ctx.Request.HttpMethod} {ctx.Request.Url.AbsolutePath} -> {ctx.Response.StatusCode}{(ctx.Response.StatusCode == 200 ? " " + file : "")}");
        });
    }
}
