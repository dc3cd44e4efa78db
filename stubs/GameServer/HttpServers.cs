// Stand-in for the game's HTTP servers: balance (/auth_list, /GetProgVer, /GetResVer, /feedback), login, download folder.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Proto;

public static class HttpServers
{
    public static void Start()
    {
        Listen(Program.BalancePort, Balance);
        Listen(Program.LoginPort, Login);
        Listen(Program.CdnPort, Cdn);
    }

    public static void Listen(int port, Action<HttpListenerContext> handle)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        handle(ctx);
                    }
                    catch (Exception e)
                    {
                        Program.Log($"[http {port}] {ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} failed: {e.Message}");
                        ctx.Response.StatusCode = 500;
                    }
                    finally
                    {
                        ctx.Response.Close();
                    }
                });
            }
        }) { IsBackground = true }.Start();
    }

    private static void Balance(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        string path = req.Url.AbsolutePath;
        if (path == "/auth_list")
        {
            HttpAuthListResponse rsp = new HttpAuthListResponse { Token = GameState.BalanceToken };
            if (Program.AuthFirst != "") rsp.Auths.Add(Program.AuthFirst);
            rsp.Auths.Add($"http://127.0.0.1:{Program.LoginPort}");
            Program.Log($"[balance] GET /auth_list -> {string.Join(" ", rsp.Auths)}");
            Write(ctx, JsonConvert.SerializeObject(rsp));
        }
        else if (path == "/GetProgVer" || path == "/GetResVer")
        {
            // The version the client must have; the client compares it with its own (an empty reply would be dropped).
            string version = path == "/GetProgVer" ? Program.ProgVersion : Program.ResVersion;
            Program.Log($"[balance] GET {req.Url.PathAndQuery} -> '{version}'");
            Write(ctx, version);
        }
        else if (path == "/feedback" && req.HttpMethod == "POST")
        {
            string json = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            HttpJsonUtility.SubmitPlayerFeedbackResponse rsp = new HttpJsonUtility.SubmitPlayerFeedbackResponse();
            HttpJsonUtility.SubmitPlayerFeedbackRequest fb = null;
            try
            {
                fb = JsonConvert.DeserializeObject<HttpJsonUtility.SubmitPlayerFeedbackRequest>(json);
            }
            catch (JsonException)
            {
            }
            if (fb == null || string.IsNullOrEmpty(fb.Account))
            {
                rsp.Error = GameState.ErrAccount;
                rsp.Message = "not a feedback with an account";
            }
            else
            {
                Directory.CreateDirectory(Program.FeedbackDir);
                string file = Path.Combine(Program.FeedbackDir, $"{DateTime.Now:yyyyMMdd_HHmmss_fff}_{fb.AccountId}.json");
                File.WriteAllText(file, json);
                rsp.Message = "ok";
            }
            Program.Log($"[balance] POST /feedback {json} -> {rsp.Error} {rsp.Message}");
            Write(ctx, JsonConvert.SerializeObject(rsp));
        }
        else
        {
            Program.Log($"[balance] {req.HttpMethod} {req.Url.PathAndQuery} -> 404");
            ctx.Response.StatusCode = 404;
        }
    }

    /// <summary>
    /// HEAD (the client's latency probe) answers 200; a POST carries one frame: ushort code + MemoryPack body.
    /// </summary>
    private static void Login(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        if (req.HttpMethod != "POST")
        {
            Program.Log($"[login] {req.HttpMethod} {req.Url.AbsolutePath} -> 200");
            return;
        }
        MemoryStream body = new MemoryStream();
        req.InputStream.CopyTo(body);
        ProtoObject msg = Frames.Read(body.ToArray(), out OuterMessage code);
        if (msg is not C2A_Login login)
        {
            Program.Log($"[login] POST {code} -> 400");
            ctx.Response.StatusCode = 400;
            return;
        }
        A2C_Login rsp = new A2C_Login();
        lock (GameState.Lock)
        {
            Account account = null;
            if (req.Headers["Authorization"] != GameState.BalanceToken.ToString())
            {
                rsp.Error = GameState.ErrToken;
                rsp.Message = "unknown token: ask /auth_list first";
            }
            else
            {
                rsp.Message = GameState.Login(login, out account, out int error);
                rsp.Error = error;
            }
            if (account != null)
            {
                rsp.Address = $"127.0.0.1:{Program.GatePort}";
                rsp.Token = account.Token;
                rsp.GateId = GameState.GateId;
            }
        }
        Program.Log($"[login] C2A_Login '{login.Account}' -> A2C_Login " + (rsp.Error == 0 ? $"gate {rsp.Address}" : $"error {rsp.Error} {rsp.Message}"));
        Write(ctx, Frames.Make(rsp));
    }

    /// <summary>
    /// Files under CdnRoot, by URL path: {OssPath}/{ver}/Version.json, bundles and .manifest, the update zip.
    /// </summary>
    private static void Cdn(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        string root = Program.CdnRoot.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/')));
        if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file) || req.HttpMethod != "GET" && req.HttpMethod != "HEAD")
        {
            Program.Log($"[cdn] {req.HttpMethod} {req.Url.AbsolutePath} -> 404");
            ctx.Response.StatusCode = 404;
            return;
        }
        byte[] data = File.ReadAllBytes(file);
        Program.Log($"[cdn] {req.HttpMethod} {req.Url.AbsolutePath} -> {data.Length} bytes");
        ctx.Response.ContentType = "application/octet-stream";
        ctx.Response.ContentLength64 = data.Length;
        if (req.HttpMethod == "GET")
        {
            ctx.Response.OutputStream.Write(data, 0, data.Length);
        }
    }

    private static void Write(HttpListenerContext ctx, string text)
    {
        ctx.Response.ContentType = "text/plain; charset=utf-8";
        Write(ctx, Encoding.UTF8.GetBytes(text));
    }

    private static void Write(HttpListenerContext ctx, byte[] data)
    {
        ctx.Response.ContentLength64 = data.Length;
        ctx.Response.OutputStream.Write(data, 0, data.Length);
    }
}
