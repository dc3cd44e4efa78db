/*
 * Runs the client's network layer as one singleton component. It picks a balance server, fetches
 * version data and the login-server list over HTTP, and keeps KCP socket sessions to three back
 * ends: Gate, Trade and Fight. Each session follows the same pattern: parse "host:port", start a
 * connect coroutine that builds a socket, registers per-message receive handlers, connects and
 * sends a login request, whose reply handler unsubscribes itself and starts a 2-second ping loop.
 * Incoming messages are deserialized by type, often written into DataMgr, then passed to a public
 * Action hook. FixedUpdate pumps every socket, advances the locally kept server clocks and
 * reconnects the current Gate or Fight session when ping replies stop for over ten seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Proto;
using UnityEngine;
using UnityEngine.Networking;
using AddressFamily = System.Net.Sockets.AddressFamily;

/// <summary>
/// Every asynchronous step here, from HTTP requests and latency probes to connect attempts and
/// heartbeats, runs as a coroutine started on this object. Stopping those coroutines or destroying
/// the object halts whatever is pending. Callbacks and hooks therefore run on Unity's main thread,
/// in the frame where the coroutine resumes or the socket delivers a message.
/// </summary>
public class NetMgr : MgrSingleton<NetMgr>
{
    /// <summary>
    /// Names the session that FixedUpdate's heartbeat watchdog and Reconnect act on. Awake sets it
    /// to NotLogin, and it stays there until a Gate or Fight login succeeds. OnLoginGateCallback
    /// then sets Gate and OnLoginFightCallback sets Fight, so it follows whichever login succeeded
    /// last.
    /// </summary>
    private ENetConnectType CurrentConnect;

    private float SpaceLineTime = 0;
    /// <summary>
    /// Seconds of fixed time since the last Gate or Fight ping reply. FixedUpdate adds each step's
    /// duration and triggers Reconnect once the value passes 10. G2C_Ping_Recv and F2C_Ping_Recv
    /// set it back to 0.
    /// </summary>
    private float LossHeartPopTime = 0;
    
    #region -> 登录服务器相关

    public enum EBalanceServerType
    {
        InsideDev = 0,
        InsideRun = 1,
        OutsideTest = 2,
        OutsideRun = 3,
    }
    
    private const string TEST_INSIDE_SERVER = "http://192.168.1.121:5080";
    private const string TEST_OUTSIDE_SERVER = "http://203.0.113.10:5080";
    
    /// <summary>
    /// Chosen login server address. GetLoginServer clears it. OnRspBalanceServer then fills it,
    /// with a random pick in Debug, or the latency probes fill it with the fastest successful
    /// reply. It stays empty until one of these completes, so readers must allow for an empty
    /// string.
    /// </summary>
    public string Login_Server = "";
    /// <summary>
    /// Token from the auth_list reply, sent with every HttpPost call. It is 0 from GetLoginServer
    /// until that reply has been parsed, so posts made earlier carry 0.
    /// </summary>
    private long Balance_Token = 0;
    /// <summary>
    /// Fastest successful probe time so far, in milliseconds. A probe replaces Login_Server only
    /// when Login_Server is empty or its own time is below this value. GetLoginServer resets it to
    /// 10 before new probes start.
    /// </summary>
    private float BestPing = 10f;
    /// <summary>
    /// Override for Balance_Server, shared by all instances because it is static. The empty string
    /// means no override is set, so the getter falls through to the channel and run-mode rules.
    /// </summary>
    private static string m_BalanceServer = "";
    /// <summary>
    /// A value set through the setter (the start's -BalanceServer) overrides the rule below.
    /// The PC, Android and iOS branches apply the same rule. The Test channel uses the inside
    /// server in Debug and the outside server otherwise. Origin always uses the outside server. Any
    /// other channel or platform falls back to the inside server.
    /// </summary>
    public static string Balance_Server
    {
        get
        {
            if (m_BalanceServer != "") return m_BalanceServer;
            // The PC, Android and iOS branches hold identical switches. A change to the channel
            // rules has to be made in all three branches to keep the platforms in step.
            if (Environment.Platform == EPlatform.PC)
            {
                switch (Environment.Channel)
                {
                    case EChannel.Test:
                        switch (Environment.RunMode)
                        {
                            case ERunMode.Debug:
                                return TEST_INSIDE_SERVER;
                            default:
                                return TEST_OUTSIDE_SERVER;
                        }
                    case EChannel.Origin:
                        return TEST_OUTSIDE_SERVER;
                    default:
                        return TEST_INSIDE_SERVER;
                }
            }
            else if (Environment.Platform == EPlatform.Android)
            {
                switch (Environment.Channel)
                {
                    case EChannel.Test:
                        switch (Environment.RunMode)
                        {
                            case ERunMode.Debug:
                                return TEST_INSIDE_SERVER;
                            default:
                                return TEST_OUTSIDE_SERVER;
                        }
                    case EChannel.Origin:
                        return TEST_OUTSIDE_SERVER;
                    default:
                        return TEST_INSIDE_SERVER;
                }
            }
            else if (Environment.Platform == EPlatform.IOS)
            {
                switch (Environment.Channel)
                {
                    case EChannel.Test:
                        switch (Environment.RunMode)
                        {
                            case ERunMode.Debug:
                                return TEST_INSIDE_SERVER;
                            default:
                                return TEST_OUTSIDE_SERVER;
                        }
                    case EChannel.Origin:
                        return TEST_OUTSIDE_SERVER;
                    default:
                        return TEST_INSIDE_SERVER;
                }
            }

            return TEST_INSIDE_SERVER;
        }
        set { m_BalanceServer = value; }
    }

    /// <summary>
    /// Builds the GetProgVer query from the integer values of the Channel, Platform and RunMode
    /// enums plus the account text as given, then hands it to HttpGet. The callback receives the
    /// raw response body only when it is non-empty; on failure nothing is called and the error is
    /// only logged.
    /// </summary>
    public void GetProgVersion(string account, Action<string> callback)
    {
        var getProgVerUrl = Balance_Server + $@"/GetProgVer?Channel={(int)Environment.Channel}&Platform={(int)Environment.Platform}&Mode={(int)Environment.RunMode}&Account={account}";
        Log.Info($"获取服务器程序版本: {getProgVerUrl}");
        HttpGet(getProgVerUrl, callback);
    }

    /// <summary>
    /// Same query shape as GetProgVersion, sent to GetResVer. Both go through HttpGet, so the
    /// NetWaitStable overlay is shown while the request runs, and an empty reply never reaches the
    /// callback.
    /// </summary>
    public void GetResVersion(string account, Action<string> callback)
    {
        var getResVerUrl = Balance_Server + $@"/GetResVer?Channel={(int)Environment.Channel}&Platform={(int)Environment.Platform}&Mode={(int)Environment.RunMode}&Account={account}";
        Log.Info($"获取服务器资源版本: {getResVerUrl}");
        HttpGet(getResVerUrl, callback);
    }

    /// <summary>
    /// Clears the previous selection first, so the probes started by OnRspBalanceServer compare
    /// against a fresh state rather than an earlier session's best time. The reply is handled
    /// asynchronously, so Login_Server and Balance_Token are not ready when this method returns;
    /// callers must wait for the probes before reading Login_Server.
    /// </summary>
    public void GetLoginServer()
    {
        Login_Server = "";
        BestPing = 10f;
        Balance_Token = 0;
        HttpGet(Balance_Server + $@"/auth_list", OnRspBalanceServer);
    }

    /// <summary>
    /// Parses the auth_list JSON into HttpAuthListResponse. The body only reaches here when it is
    /// non-empty, because HttpGetRun filters empty replies. Debug builds pick one address at
    /// random. Other builds start one latency probe per address and let them compete for
    /// Login_Server. The token is stored right after the coroutines are started, before any probe
    /// has finished.
    /// </summary>
    private void OnRspBalanceServer(string result)
    {
        HttpAuthListResponse rsp = JsonConvert.DeserializeObject<HttpAuthListResponse>(result);
        if (Environment.RunMode == ERunMode.Debug)
        {
            // Random.Range with int arguments excludes the upper bound. With three addresses the
            // index is 0, 1 or 2, each equally likely.
            Login_Server = rsp.Auths[UnityEngine.Random.Range(0, rsp.Auths.Count)];
        }
        else
        {
            for (int i = 0; i < rsp.Auths.Count; i++)
            {
                // All probes run at the same time. Each one writes Login_Server and BestPing
                // directly when it beats the current best, so the final choice depends on which
                // replies arrive and how fast. Login_Server can change several times while the
                // probes finish.
                StartCoroutine(TestLoginServerTime(rsp.Auths[i]));
            }
        }
        Balance_Token = rsp.Token;
    }

    // 检测延迟时间
    private IEnumerator TestLoginServerTime(string address)
    {
        // 记录开始时间
        float startTime = Time.time;
    
        // 发送请求（例如访问服务器根路径）
        using (UnityWebRequest req = UnityWebRequest.Head(address))
        {
            // 开始异步请求
            var ao = req.SendWebRequest();
        
            // 等待请求完成或超时
            float timeout = 10f; // 超时时间10秒
            // The loop checks once per frame. Time.time is Unity's scaled game time at the start
            // of the frame, so the measured delay is rounded to frame boundaries and scales with
            // Time.timeScale.
            while (!ao.isDone && Time.time - startTime < timeout)
            {
                yield return null;
            }
        
            // 计算总耗时
            float elapsedTime = Time.time - startTime;
            // The timeout is judged on the same clock as the loop. A request that finishes on the
            // frame where 10 seconds is crossed is therefore counted as a timeout, not as a
            // success.
            bool isTimeout = Time.time - startTime >= timeout;
        
            // 转换为毫秒
            float milliseconds = elapsedTime * 1000f;
        
            // 输出结果
            if (isTimeout)
            {
                Debug.LogError($"连接 {address} 超时，耗时: {milliseconds:F0}ms");
            }
            else if (req.result == UnityWebRequest.Result.ConnectionError)
            {
                // Only ConnectionError counts as a failed probe here. Any other non-timeout
                // result, including an HTTP error status, falls through to the success branch and
                // competes for Login_Server.
                Debug.LogError($"连接 {address} 失败：{req.error}");
            }
            else
            {
                Debug.Log($"连接 {address} 成功，响应时间: {milliseconds:F0}ms");
                
                // Worked example: BestPing starts at 10. The first success, say 120 ms, is taken
                // because Login_Server is still empty, and BestPing becomes 120. A later 80 ms
                // reply then replaces it because 80 is below 120, while a 150 ms reply leaves it
                // unchanged.
                if (string.IsNullOrEmpty(Login_Server) || milliseconds < BestPing)
                {
                    Login_Server = address;
                    BestPing = milliseconds;
                    Log.Info("当前最优的服务器地址为：{0}", Login_Server);
                }
            }
        }
    }
    
    #endregion
    #region -> HTTP

    /// <summary>
    /// Returns at once. The callback, if given, runs later from the coroutine once
    /// HttpClientHelper.Get's task has finished and the body is non-empty.
    /// </summary>
    public void HttpGet(string url, Action<string> callback = null)
    {
        StartCoroutine(HttpGetRun(url, callback));
    }

    // 协程方法
    private IEnumerator HttpGetRun(string url, Action<string> callback = null)
    {
        // The overlay is opened and then polled until UIMgr can return it. This keeps the request
        // from starting before the overlay exists.
        MgrSingleton<UIMgr>.Instance?.OpenUI(EUI.NetWaitStable);
        yield return new WaitUntil(() =>
        {
            return MgrSingleton<UIMgr>.Instance.GetUI(EUI.NetWaitStable) != null;
        });
        
        // 启动异步任务
        Task<string> task = HttpClientHelper.Get(url);
        
        // 等待任务完成
        yield return new WaitForHttpTask<string>(task);
        
        try
        {
            // Reading Result on a faulted task throws, with the cause wrapped in an
            // AggregateException. The catch below logs it, so the coroutine reaches its finally
            // block and the callback is skipped.
            string result = task.Result;
            
            // A null or empty body counts as failure. It is logged and the callback is not called,
            // so callers get no notice of a failed request and must not wait on the callback
            // indefinitely.
            if (!string.IsNullOrEmpty(result))
            {
                // 处理成功响应
                callback?.Invoke(result); // 成功回调
            }
            else
            {
                // 处理失败响应
                Log.NetError("GET请求失败: " + url);
            }
        }
        catch (Exception ex)
        {
            Log.NetError("GET请求异常: " + url + ", 错误: " + ex.Message);
        }
        finally
        {
            // The finally block runs on success, failure and exception alike, so the overlay
            // opened above is closed whatever the outcome of the request.
            MgrSingleton<UIMgr>.Instance?.CloseUI(EUI.NetWaitStable);
        }
    }

    /// <summary>
    /// Posts text content together with Balance_Token. As with HttpGet, the callback runs only for
    /// a non-empty reply, and failures and exceptions are only logged.
    /// </summary>
    public void HttpPost(string url, string content, Action<string> callback = null)
    {
        StartCoroutine(HttpPostRun(url, content, callback));
    }

    private IEnumerator HttpPostRun(string url, string content, Action<string> callback = null)
    {
        // StartCoroutine runs this coroutine up to its first yield at once. Balance_Token is
        // therefore read when HttpPost is called, and a post made before GetLoginServer's reply
        // has been parsed sends 0.
        Task<string> task = HttpClientHelper.Post(url, content, Balance_Token);
        
        // 等待任务完成
        yield return new WaitForHttpTask<string>(task);
        
        try
        {
            string result = task.Result;
            
            if (!string.IsNullOrEmpty(result))
            {
                // 处理成功响应
                callback?.Invoke(result); // 成功回调
            }
            else
            {
                // 处理失败响应
                Log.NetError("POST请求失败: " + url);
            }
        }
        catch (Exception ex)
        {
            Log.NetError("POST请求异常: " + url + ", 错误: " + ex.Message);
        }
        finally
        {
            MgrSingleton<UIMgr>.Instance?.CloseUI(EUI.NetWaitStable);
        }
    }

    /// <summary>
    /// Variant that sends a protocol message. T1 is serialized with its message code, and T2 is the
    /// type the reply is decoded into. The callback receives the decoded T2 only when the reply
    /// holds at least one byte; exceptions are logged and also shown to the user.
    /// </summary>
    public void HttpPost<T1,T2>(string url, Proto.OuterMessage code, T1 data, Action<T2> callback) where T1 : ProtoObject where T2:ProtoObject
    {
        StartCoroutine(HttpPostRun(url, code, data, callback));
    }

    private IEnumerator HttpPostRun<T1,T2>(string url, Proto.OuterMessage code, T1 data, Action<T2> callback) where T1 : ProtoObject where T2:ProtoObject
    {
        MgrSingleton<UIMgr>.Instance?.OpenUI(EUI.NetWaitStable);

        // MessageToStream writes the message code and the serialized data into this buffer. The
        // same buffer object is then reused below to hold the reply, so its contents change after
        // the await.
        MemoryBuffer buf = new MemoryBuffer();
        MessageSerializeHelper.MessageToStream(code, buf, data);
        
        // Sends the request bytes with their length and Balance_Token. The task yields a byte
        // array and a count, and only the first count bytes of the array are treated as the reply.
        Task<(byte[],int)> task = HttpClientHelper.Post(url, buf.ToArray(), (int)buf.Length, Balance_Token);
        
        // 等待任务完成
        yield return new WaitForHttpTask<byte[],int>(task);
        
        try
        {
            var result = task.Result;
            
            // A null array or a count of 0 is treated as a failed request. It is only logged, no
            // callback is made and no popup is shown.
            if (result.Item1 != null && result.Item2 > 0)
            {
                // The response is copied into the same buffer that held the request, starting at
                // offset 0, and the buffer is cut to the response's length.
                buf.Seek(0, SeekOrigin.Begin);
                buf.Write(result.Item1, 0, result.Item2);
                buf.SetLength(result.Item2);
                buf.Seek(0, SeekOrigin.Begin);
                // The read position is left at offset 2, so Deserialize starts after the first two
                // bytes. Those two bytes are read directly from the underlying array at offset 0
                // as a ushort, in the machine's byte order.
                buf.Seek(2, SeekOrigin.Begin);
                ushort rpcid = BitConverter.ToUInt16(buf.GetBuffer(), 0);
                
                // The cast assumes Deserialize returns a T2. If the reply decodes to another type,
                // the cast throws InvalidCastException, which the catch below logs before showing
                // the network popup.
                T2 rsp = (T2)MessageSerializeHelper.Deserialize(typeof(T2), buf);
             
                // 处理成功响应
                callback?.Invoke(rsp); // 成功回调
            }
            else
            {
                // 处理失败响应
                Log.NetError("POST请求失败: " + url);
            }
        }
        catch (Exception ex)
        {
            Log.NetError("POST请求异常: " + url + ", 错误: " + ex.Message);
            // Unlike the text HTTP methods, this variant also tells the user about an exception,
            // with a popup asking them to check their network and retry.
            MgrSingleton<UIMgr>.Instance.PopMessage("网络异常，请检查网络环境后重试");
        }
        finally
        {
            MgrSingleton<UIMgr>.Instance?.CloseUI(EUI.NetWaitStable);
        }
    }
    
    /// <summary>
    /// Plain UnityWebRequest GET that bypasses HttpClientHelper and Balance_Token. The callback is
    /// called on every completion: it gets the download handler on Success and null on any other
    /// result.
    /// </summary>
    public void OriginHttpGet(string url, Dictionary<string, string> headers, Action<DownloadHandler> callback = null)
    {
        StartCoroutine(OriginHttpGetRun(url, headers, callback));
    }

    // 协程方法
    private IEnumerator OriginHttpGetRun(string url, Dictionary<string, string> headers, Action<DownloadHandler> callback = null)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            // Null headers are allowed and mean no extra headers. Otherwise each pair is set on
            // the request before it is sent.
            if (headers != null)
            {
                // 设置请求头
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.SetRequestHeader(header.Key, header.Value);
                }
            }

            // 设置超时时间
            request.timeout = 10; // 10 seconds

            // The overlay is opened only after the request has been configured. It is closed after
            // the callback has returned, so it stays up while the callback runs.
            MgrSingleton<UIMgr>.Instance?.OpenUI(EUI.NetWaitStable);
            // 发送请求并等待响应
            UnityWebRequestAsyncOperation asyncOperation = request.SendWebRequest();
            yield return asyncOperation;
            
            // The 10-second request timeout ends the wait with a non-Success result, which takes
            // the null-callback branch just like a connection error does.
            if (request.result == UnityWebRequest.Result.Success)
            {
                // 处理成功响应
                callback?.Invoke(request.downloadHandler); // 成功回调
            }
            else
            {
                // Callers must handle null, because it is passed for connection errors, timeouts
                // and HTTP error statuses alike. The handler passed on success belongs to a
                // request that is disposed when the using block ends, so its data should be read
                // inside the callback.
                callback?.Invoke(null);
                // 处理失败响应
                Log.NetError("GET请求失败: " + url + ", 错误: " + request.error);
            }

            MgrSingleton<UIMgr>.Instance?.CloseUI(EUI.NetWaitStable);
        }
    }

    /// <summary>
    /// POST variant for raw bytes. contentType defaults to application/x-protobuf and is set both
    /// on the upload handler and as an explicit header. The caller's headers are applied after that
    /// and may replace it.
    /// </summary>
    public void OriginHttpPost(string url, byte[] data, string contentType = "application/x-protobuf", Dictionary<string, string> headers = null, Action<DownloadHandler> callback = null)
    {
        StartCoroutine(OriginHttpPostRun(url, data, contentType, headers, callback));
    }

    // 协程方法
    private IEnumerator OriginHttpPostRun(string url, byte[] data, string contentType, Dictionary<string, string> headers = null, Action<DownloadHandler> callback = null)
    {
        using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
        {
            // 设置请求体
            UploadHandler uploadHandler = new UploadHandlerRaw(data);
            uploadHandler.contentType = contentType;
            request.uploadHandler = uploadHandler;

            MgrSingleton<UIMgr>.Instance?.OpenUI(EUI.NetWaitStable);
            
            // 默认的Content-Type设置
            request.SetRequestHeader("Content-Type", contentType);
            
            // Caller headers are set after the default Content-Type, so a Content-Type entry in
            // headers is applied last.
            if (headers != null)
            {
                // 设置请求头
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.SetRequestHeader(header.Key, header.Value);
                }
            }

            // 设置超时时间
            request.timeout = 10; // 10 seconds

            // 发送请求并等待响应
            UnityWebRequestAsyncOperation asyncOperation = request.SendWebRequest();
            yield return asyncOperation;
            
            // As in the GET variant, a non-Success result passes null to the callback before the
            // error is logged. The overlay is closed only after the callback has returned.
            if (request.result == UnityWebRequest.Result.Success)
            {
                // 处理成功响应
                callback?.Invoke(request.downloadHandler); // 成功回调
            }
            else
            {
                callback?.Invoke(null);
                // 处理失败响应
                Log.NetError("POST请求失败: " + url + ", 错误: " + request.error);
            }

            MgrSingleton<UIMgr>.Instance?.CloseUI(EUI.NetWaitStable);
        }
    }

    #endregion
    #region -> Gate

    private string GateIP = "";         // 地址
    private int GatePort = 0;           // 端口
    /// <summary>
    /// Token and id sent in C2G_LoginGate on every connect attempt. L2C_PlayerIntoLogic also reuses
    /// them for the Trade login.
    /// </summary>
    private long GateToken = 0;         // 网关token
    private long GateId = 0;            // 网关id
    /// <summary>
    /// GateSocket is replaced with a new socket on each connect attempt and set to null by
    /// DisconnectGate. GateSend, FixedUpdate and Reconnect all depend on whether it is null.
    /// </summary>
    private KCPSocket GateSocket;       // 套接字
    /// <summary>
    /// Handle of the running ConnectGateRun coroutine. ReconnectGate, DisconnectGate and the
    /// watchdog in FixedUpdate use it to stop an attempt before another one starts.
    /// </summary>
    private Coroutine ConnectGateLive;    // 协程
    /// <summary>
    /// Handle of the Gate ping loop. ConnectGateKeep stops any older loop before starting a new
    /// one, and DisconnectGate stops it.
    /// </summary>
    private Coroutine ConnectGateKeepLive;    // 协程
    /// <summary>
    /// Server clock in the units of G2C_Ping.Time. It is 0 until first set, and FixedUpdate only
    /// starts advancing it once it is above 0.
    /// </summary>
    private long GateServerTime = 0;    // 服务器时间。
    private bool GateLogin = false;
    
    /// <summary>
    /// 连接Gate服务器
    /// </summary>
    public void ConnectGate(string address, long token, long id)
    {
        // address must be "host:port" with an IP literal as host, because IPAddress.Parse is
        // applied to it later. GateIP is assigned before the port is parsed, so a missing colon
        // throws IndexOutOfRangeException and a non-numeric port throws FormatException with
        // GateIP already changed.
        GateIP = address.Split(":")[0];
        GatePort = Int32.Parse(address.Split(":")[1]);
        GateToken = token;
        GateId = id;
        // Starts the connect coroutine. ReconnectGate first stops any attempt that is already
        // running.
        ReconnectGate();
    }

    private IEnumerator ConnectGateRun()
    {
        Log.Net("开始连接Gate服务器[{0}:{1}]", GateIP, GatePort);
        // The overlay is opened on every attempt, retries included. Only a successful login or a
        // G2C_Ping reply closes it again.
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.NetWaitStable);
        GateSocket = new KCPSocket(AddressFamily.InterNetwork);
        // Handlers are registered before connecting, so the login reply cannot arrive while
        // nothing is bound to handle it.
        RegisterGateCallback();   // 网络接收消息注册
        
        var connectTask = GateSocket.ConnectAsync(new IPEndPoint(IPAddress.Parse(GateIP), GatePort));
        // Yields frame by frame until the connect task has completed. Result is read only after
        // that, so reading it does not block the main thread.
        yield return new WaitForKcpTask<bool>(connectTask);
        
        if(connectTask.Result)
        {
            Log.Net("连接Gate服务器[{0}:{1}]成功，开始登录服务器", GateIP, GatePort);
            // The login handler is subscribed on each successful connect. OnLoginGateCallback
            // removes itself on both success and error, so each attempt handles one login reply.
            G2C_LoginGate_Callback += OnLoginGateCallback;
            C2G_LoginGate req = new C2G_LoginGate();
            req.GateId = GateId;
            req.Token = GateToken;
            GateSend(Proto.OuterMessage.C2G_LoginGate, req);
        }
        else
        {
            Log.NetError("连接Gate服务器[{0}:{1}]失败", GateIP, GatePort);
            // A failed connect starts the next attempt at once through ReconnectGate, with no
            // delay between attempts, and the overlay stays open.
            ReconnectGate();
        }
    }

    /// <summary>
    /// Called after a successful Gate login. Calling it again replaces the earlier ping loop rather
    /// than adding a second one.
    /// </summary>
    private void ConnectGateKeep()
    {
        if (ConnectGateKeepLive != null)
        {
            StopCoroutine(ConnectGateKeepLive);
        }
        ConnectGateKeepLive = StartCoroutine(ConnectGateKeepRun());
    }

    /// <summary>
    /// Sends C2G_Ping every 2 seconds. G2C_Ping replies reset LossHeartPopTime, which keeps
    /// FixedUpdate from reconnecting. The loop ends by itself once the socket reports
    /// NeedDisconnect, and clears its own handle when it does.
    /// </summary>
    private IEnumerator ConnectGateKeepRun()
    {
        // A single WaitForSeconds instance is reused on every pass of the loop.
        WaitForSeconds wait = new WaitForSeconds(2f);
        while (true)
        {
            if (GateSocket.NeedDisconnect)
            {
                Log.Info("服务器主动断开，结束心跳协程");
                ConnectGateKeepLive = null;
                yield break;
            }
            if (GateSocket != null)
            {
                yield return wait;
                C2G_Ping req = new C2G_Ping();
                GateSend(Proto.OuterMessage.C2G_Ping, req);
            }
        }
    }

    /// <summary>
    /// Stops both Gate coroutines, closes Trade if it is open, disconnects the socket and
    /// unregisters handlers before dropping it. Unregistering needs GateSocket, so it must come
    /// before the null assignment. GateSocket must be non-null here, because it is dereferenced
    /// without a check.
    /// </summary>
    public void DisconnectGate()
    {
        Log.Net("断开Gate服务器");
        if (ConnectGateKeepLive != null)
        {
            StopCoroutine(ConnectGateKeepLive);
            ConnectGateKeepLive = null;
        }
        if (ConnectGateLive != null)
        {
            StopCoroutine(ConnectGateLive);
            ConnectGateLive = null;
        }
        if (TradeSocket != null)
        {
            // The Trade session is opened from a Gate message, so it is closed together with the
            // Gate session.
            DisconnectTrade();
        }
        GateSocket.Disconnect(GateSocket.LocalConn, GateSocket.RemoteConn, 0, new IPEndPoint(IPAddress.Parse(GateIP), GatePort));
        UnRegisterGateCallback();
        GateSocket = null;
        GateLogin = false;
    }

    /// <summary>
    /// Reuses the stored GateIP, GatePort, GateToken and GateId, so ConnectGate must have run at
    /// least once before this is called.
    /// </summary>
    public void ReconnectGate()
    {
        if (ConnectGateLive != null)
        {
            StopCoroutine(ConnectGateLive);
        }
        Log.Net("重连Gate服务器");
        ConnectGateLive = StartCoroutine(ConnectGateRun());
    }

    /// <summary>
    /// Serializes one message and sends it. A null socket means the session is gone: the user is
    /// told and the app quits when the message is confirmed. A socket flagged NeedDisconnect is
    /// torn down and the message is dropped without being sent.
    /// </summary>
    public void GateSend(Proto.OuterMessage code, ProtoObject data)
    {
        if (GateSocket == null)
        {
            Log.Error("GateSocket已被清空，发送协议错误[{0}]{1}", (ushort)code, code);
            MgrSingleton<UIMgr>.Instance.PopMessage("服务器已断开，请重新登录", () =>
            {
                Application.Quit();
            });
            return;
        }

        if (GateSocket.NeedDisconnect)
        {
            DisconnectGate();
            return;
        }

        MemoryBuffer buf = new MemoryBuffer();
        // 添加协议类型
        MessageSerializeHelper.MessageToStream(code, buf, data);
        GateSocket.Send(buf);
        if (code != Proto.OuterMessage.C2G_Ping)   // 因为心跳数量太多，不打印
        {
            Log.Net("发送协议[{0}]{1}", (ushort)code, code);
        }
    }

    /// <summary>
    /// Binds each incoming message code to its _Recv method on the current GateSocket. A new socket
    /// starts with no bindings, so this runs on every connect attempt. A code added here needs a
    /// matching line in UnRegisterGateCallback.
    /// </summary>
    private void RegisterGateCallback()
    {
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.G2C_LoginGate, G2C_LoginGate_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.G2C_Ping, G2C_Ping_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.G2C_EnterGame, G2C_EnterGame_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_PlayerIntoLogic, L2C_PlayerIntoLogic_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_CheckReconnect, L2C_CheckReconnect_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_SaveReconnect, L2C_SaveReconnect_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_ApplicationQuit, L2C_ApplicationQuit_Recv);
        
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.G2C_CreateRole, G2C_CreateRole_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_SetCountry, L2C_SetCountry_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_CashChange, L2C_CashChange_Recv);
        
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_CheatBagList, L2C_CheatBagList_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_CheatBagChange, L2C_CheatBagChange_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_CheatEquipList, L2C_CheatEquipList_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_CheatAttrRefresh, L2C_CheatAttrRefresh_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_CheatCardSkinList, L2C_CheatCardSkinList_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_CheatCardSkinEquip, L2C_CheatCardSkinEquip_Recv);
        // SYS_MessageNotify and MSG_ServerClose are bound here to the Gate handlers.
        // RegisterFightCallback binds the same codes on FightSocket to separate Fight handlers.
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.SYS_MessageNotify, SYS_GateMessageNotify_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.Sys_MatchModels, Sys_MatchModels_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.Sys_MatchModelNotify, Sys_MatchModelNotify_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.MSG_ServerClose, MSG_GateServerClose_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_RankInfo, L2C_RankInfo_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_RankAward, L2C_RankAward_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_TeamCreate, L2C_TeamCreate_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_TeamInfo, L2C_TeamInfo_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_TeamJoin, L2C_TeamJoin_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_TeamQuit, L2C_TeamQuit_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_TeamInvite, L2C_TeamInvite_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_TeamKickMember, L2C_TeamKickMember_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_MatchStart, L2C_MatchStart_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_MatchCancel, L2C_MatchCancel_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_MatchSuccess, L2C_MatchSuccess_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_HeroSelectList, L2C_HeroSelectList_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_SelectSkin, L2C_SelectSkin_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_Friends, L2C_Friends_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_FriendStatusSync, L2C_FriendStatusSync_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_FriendRemoveSync, L2C_FriendRemoveSync_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_SearchRole, L2C_SearchRole_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_AddFriend, L2C_AddFriend_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_DelFriend, L2C_DelFriend_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_FriendApplyNotify, L2C_FriendApplyNotify_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_FriendApplyProcNotify, L2C_FriendApplyProcNotify_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_ShopItemList, L2C_ShopItemList_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_ShopBuyItem, L2C_ShopBuyItem_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_LotteryInfo, L2C_LotteryInfo_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_Lottery, L2C_Lottery_Recv);
                
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_HeroList, L2C_HeroList_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_ChangeHero, L2C_ChangeHero_Recv);
        
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_ContainerOperate, L2C_ContainerOperate_Recv);
        GateSocket.RigisterMsgRecv(Proto.OuterMessage.L2C_ContainerInfo, L2C_ContainerInfo_Recv);
    }

    /// <summary>
    /// Removes the handlers from the current socket. DisconnectGate calls it just before GateSocket
    /// is set to null.
    /// </summary>
    private void UnRegisterGateCallback()
    {
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.G2C_LoginGate);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.G2C_Ping);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.G2C_EnterGame);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_PlayerIntoLogic);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_CheckReconnect);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_SaveReconnect);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_ApplicationQuit);
        
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.G2C_CreateRole);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_SetCountry);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_CashChange);
        
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_CheatBagList);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_CheatEquipList);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_CheatAttrRefresh);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_CheatCardSkinList);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_CheatCardSkinEquip);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.SYS_MessageNotify);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.Sys_MatchModels);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.Sys_MatchModelNotify);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.MSG_ServerClose);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_RankInfo);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_RankAward);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_TeamCreate);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_TeamInfo);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_TeamJoin);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_TeamQuit);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_TeamInvite);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_TeamKickMember);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_MatchStart);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_MatchCancel);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_MatchSuccess);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_HeroSelectList);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_SelectSkin);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_Friends);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_FriendStatusSync);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_FriendRemoveSync);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_SearchRole);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_AddFriend);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_DelFriend);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_FriendApplyNotify);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_FriendApplyProcNotify);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_ShopItemList);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_ShopBuyItem);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_LotteryInfo);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_Lottery);
        
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_ContainerOperate);
        GateSocket.UnRigisterMsgRecv(Proto.OuterMessage.L2C_ContainerInfo);
    }
    
    /// <summary>
    /// Returns the Gate clock as set by pings and L2C_MatchStart and advanced by FixedUpdate. It is
    /// 0 before the first sync.
    /// </summary>
    public long GetGateServerTime()
    {
        return GateServerTime;
    }

    /// <summary>
    /// Public hook for the Gate login reply. ConnectGateRun adds OnLoginGateCallback on each
    /// attempt, and other listeners may add their own.
    /// </summary>
    public Action<G2C_LoginGate> G2C_LoginGate_Callback;
    
    // 这里接收到服务器下发的结果，正常返回应该是将角色信息返回到客户端
    private void G2C_LoginGate_Recv(MemoryBuffer buf)
    {
        G2C_LoginGate recv = (G2C_LoginGate)MessageSerializeHelper.Deserialize(typeof(G2C_LoginGate), buf);
        G2C_LoginGate_Callback?.Invoke(recv);
    }

    /// <summary>
    /// Handles the Gate login reply. An error shows a popup that returns to the Logo scene. On
    /// success, Gate becomes the current connection, which arms FixedUpdate's watchdog, and the
    /// local player data decides the route. With no PlayerData or a RoleId of 0 this is a fresh
    /// login that leads to role creation or the Hall. Otherwise it is a reconnect that refreshes
    /// the data and reloads the Hall.
    /// </summary>
    private void OnLoginGateCallback(G2C_LoginGate data)
    {
        if (data.Error != 0)
        {
            Log.NetError("登录Gate失败，错误码：{0}，错误信息：{1}", data.Error, data.Message);
            MgrSingleton<UIMgr>.Instance.PopMessage("网络连接错误，请重新登录。", 
                PopWindow.EWindowSize.Small, PopWindow.EBtnType.OK, null, () =>
                {
                    MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Logo);
                }, "确定");
            
            // The handler is removed on this error path as well as on success, so the next
            // attempt's subscription does not stack on top of this one.
            G2C_LoginGate_Callback -= OnLoginGateCallback;
            return;
        }
        
        CurrentConnect = ENetConnectType.Gate;
        
        Log.Net("登录Gate成功");
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.NetWaitStable);
        
        // 刚登录数据未初始化完成且玩家没有角色信息时认为是新号
        if (MgrSingleton<DataMgr>.Instance.PlayerData == null ||
            MgrSingleton<DataMgr>.Instance.PlayerData.RoleId == 0)
        {
            // The login panel is closed only on the fresh-login path; a reconnect never reaches
            // this call.
            MgrSingleton<UIMgr>.Instance.GetUI<LoginPanel>(EUI.LoginPanel).Close();

            // 如果没有玩家信息那么进入创角环节
            if (data.roleInfo == null)
            {
                Log.Info("当前无角色信息，将进入创角环节");
                MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CreateRolePanel);
            }
            // 已经创角则进入大厅
            else
            {
                Log.Info("当前已存在角色信息，将进入大厅场景");
                MgrSingleton<DataMgr>.Instance.InitPlayerData(data.roleInfo);
                MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Hall);
            }
        }
        else
        {
            Log.Info("断线重连成功，将进入大厅场景");
            // On a reconnect, the server's roleInfo replaces the local player data before the Hall
            // scene is reloaded.
            MgrSingleton<DataMgr>.Instance.InitPlayerData(data.roleInfo);
            MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Hall);
        }

        GateLogin = true;
        G2C_LoginGate_Callback -= OnLoginGateCallback;
        // The ping loop is started here, after login and the scene change have been handled. Its
        // replies are what keep the watchdog from reconnecting.
        ConnectGateKeep();
    }
    
    public Action<G2C_EnterGame> G2C_EnterGame_Callback;
    
    private void G2C_EnterGame_Recv(MemoryBuffer buf)
    {
        G2C_EnterGame recv = (G2C_EnterGame)MessageSerializeHelper.Deserialize(typeof(G2C_EnterGame), buf);

        G2C_EnterGame_Callback?.Invoke(recv);
    }

    public Action<L2C_PlayerIntoLogic> L2C_PlayerIntoLogic_Callback;
    
    /// <summary>
    /// Opens the Trade session as soon as this message arrives, reusing the Gate token and id.
    /// Listeners are told right after the connect has been started, not after it has completed.
    /// </summary>
    private void L2C_PlayerIntoLogic_Recv(MemoryBuffer buf)
    {
        L2C_PlayerIntoLogic recv = (L2C_PlayerIntoLogic)MessageSerializeHelper.Deserialize(typeof(L2C_PlayerIntoLogic), buf);

        ConnectTrade(recv.TradeAddress, GateToken, GateId);
        L2C_PlayerIntoLogic_Callback?.Invoke(recv);
    }

    public Action<G2C_Ping> G2C_Ping_Callback;
    
    /// <summary>
    /// A Gate ping reply resynchronizes the clock when the drift is large, clears the watchdog
    /// counter and closes the wait overlay. The overlay shown during a reconnect therefore closes
    /// once the new session's pings start coming back.
    /// </summary>
    private void G2C_Ping_Recv(MemoryBuffer buf)
    {
        G2C_Ping recv = (G2C_Ping)MessageSerializeHelper.Deserialize(typeof(G2C_Ping), buf);
        // Example: a local value of 50000 and a server value of 50800 differ by 800, so the local
        // value is kept. A server value of 51200 differs by 1200 and replaces it. Small jitter
        // therefore does not make the clock jump.
        if (Math.Abs(recv.Time - GateServerTime) > 1000)
        {
            GateServerTime = recv.Time;
        }
        LossHeartPopTime = 0;
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.NetWaitStable);
        G2C_Ping_Callback?.Invoke(recv);
    }

    /// <summary>
    /// Announces a scheduled Gate shutdown. A popup shows the configured text for recv.Reason
    /// filled with the remaining time. A pinned ToppingMessage is then opened with
    /// OnGateServerCloseUpdate as its refresh handler and CloseTime as its argument. Nothing
    /// happens when UIMgr is absent.
    /// </summary>
    private void MSG_GateServerClose_Recv(MemoryBuffer buf)
    {
        MSG_ServerClose recv = (MSG_ServerClose)MessageSerializeHelper.Deserialize(typeof(MSG_ServerClose), buf);
        if (MgrSingleton<UIMgr>.Instance != null)
        {
            MgrSingleton<UIMgr>.Instance.PopMessage(
                MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(
                    recv.Reason, 
                    TimeUtility.GetTimeText(TimeUtility.GetTimeDistance(GetGateServerTime(), recv.CloseTime) * 1000)));
            
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ToppingMessage, (obj) =>
            {
                obj.GetComponent<ToppingMessage>().Init(recv.Reason, 
                    OnGateServerCloseUpdate, recv.CloseTime);
            });
        }
    }

    /// <summary>
    /// Refresh handler for the pinned message. obj[0] is the CloseTime passed to Init above, and
    /// the unboxing cast needs it to be a boxed long. The handler rewrites the text with the
    /// remaining time. Once less than 1 unit is left, it drops the Gate session and sends the user
    /// to the Logo scene after a popup.
    /// </summary>
    private void OnGateServerCloseUpdate(ToppingMessage topping, int id, object[] obj)
    {
        topping.SetTopping(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(
            id,
            TimeUtility.GetTimeText(TimeUtility.GetTimeDistance(GetGateServerTime(), (long)obj[0]) * 1000)));
        if (TimeUtility.GetTimeDistance(GetGateServerTime(), (long)obj[0]) < 1)
        {
            DisconnectGate();
            MgrSingleton<UIMgr>.Instance.CloseUI(EUI.ToppingMessage, false);
            MgrSingleton<UIMgr>.Instance.PopMessage("服务器已关闭，详情请查看公告。", () =>
            {
                MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Logo);
            });
        }
    }

    /// <summary>
    /// Public hooks filled in by UI or game code. Most _Recv methods below raise their hook after
    /// any DataMgr update, so listeners see the updated data, and a null hook is simply skipped.
    /// </summary>
    public Action<L2C_CheckReconnect> L2C_CheckReconnect_Callback;
    public Action<L2C_SaveReconnect> L2C_SaveReconnect_Callback;
    public Action<L2C_ApplicationQuit> L2C_ApplicationQuit_Callback;
    public Action<G2C_CreateRole> G2C_CreateRole_Callback;
    public Action<L2C_SetCountry> L2C_SetCountry_Callback;

    public Action<L2C_CheatBagList> L2C_CheatBagList_Callback;
    public Action<L2C_CheatBagChange> L2C_CheatBagChange_Callback;
    public Action<L2C_CheatEquipList> L2C_CheatEquipList_Callback;
    public Action<L2C_CheatAttrRefresh> L2C_CheatAttrRefresh_Callback;
    public Action<L2C_CheatCardSkinList> L2C_CheatCardSkinList_Callback;
    public Action<L2C_CheatCardSkinEquip> L2C_CheatCardSkinEquip_Callback;
    public Action<L2C_CashChange> L2C_CashChange_Callback;
    
    public Action<SYS_MessageNotify> SYS_GateMessageNotify_Callback;
    
    public Action<Sys_MatchModels> Sys_MatchModels_Callback;
    public Action<Sys_MatchModelNotify> Sys_MatchModelNotify_Callback;

    public Action<L2C_RankInfo> L2C_RankInfo_Callback;
    public Action<L2C_RankAward> L2C_RankAward_Callback;
    public Action<L2C_TeamCreate> L2C_TeamCreate_Callback;
    public Action<L2C_TeamInfo> L2C_TeamInfo_Callback;
    public Action<L2C_TeamJoin> L2C_TeamJoin_Callback;
    public Action<L2C_TeamQuit> L2C_TeamQuit_Callback;
    public Action<L2C_TeamInvite> L2C_TeamInvite_Callback;
    public Action<L2C_TeamKickMember> L2C_TeamKickMember_Callback;

    public Action<L2C_MatchStart> L2C_MatchStart_Callback;
    public Action<L2C_MatchCancel> L2C_MatchCancel_Callback;
    public Action<L2C_MatchSuccess> L2C_MatchSuccess_Callback;
    public Action<L2C_HeroSelectList> L2C_HeroSelectList_Callback;
    public Action<L2C_SelectSkin> L2C_SelectSkin_Callback;

    public Action<L2C_SearchRole> L2C_SearchRole_Callback;
    public Action<L2C_AddFriend> L2C_AddFriend_Callback;
    public Action<L2C_DelFriend> L2C_DelFriend_Callback;
    public Action<L2C_FriendApplyNotify> L2C_FriendApplyNotify_Callback;
    public Action<L2C_FriendApplyProcNotify> L2C_FriendApplyProcNotify_Callback;
    
    public Action<L2C_ShopItemList> L2C_ShopItemList_Callback;
    public Action<L2C_ShopBuyItem> L2C_ShopBuyItem_Callback;
    
    public Action<L2C_LotteryInfo> L2C_LotteryInfo_Callback;
    public Action<L2C_Lottery> L2C_Lottery_Callback;
    
    public Action<L2C_HeroList> L2C_HeroList_Callback;
    public Action<L2C_ChangeHero> L2C_ChangeHero_Callback;
    
    private void L2C_CheckReconnect_Recv(MemoryBuffer buf)
    {
        L2C_CheckReconnect recv = (L2C_CheckReconnect)MessageSerializeHelper.Deserialize(typeof(L2C_CheckReconnect), buf);
        
        L2C_CheckReconnect_Callback?.Invoke(recv);
    }
    
    private void L2C_SaveReconnect_Recv(MemoryBuffer buf)
    {
        L2C_SaveReconnect recv = (L2C_SaveReconnect)MessageSerializeHelper.Deserialize(typeof(L2C_SaveReconnect), buf);
        
        L2C_SaveReconnect_Callback?.Invoke(recv);
    }
    
    private void L2C_ApplicationQuit_Recv(MemoryBuffer buf)
    {
        L2C_ApplicationQuit recv = (L2C_ApplicationQuit)MessageSerializeHelper.Deserialize(typeof(L2C_ApplicationQuit), buf);
        
        L2C_ApplicationQuit_Callback?.Invoke(recv);
    }
    
    private void G2C_CreateRole_Recv(MemoryBuffer buf)
    {
        G2C_CreateRole recv = (G2C_CreateRole)MessageSerializeHelper.Deserialize(typeof(G2C_CreateRole), buf);
        
        G2C_CreateRole_Callback?.Invoke(recv);
    }
    
    private void L2C_SetCountry_Recv(MemoryBuffer buf)
    {
        L2C_SetCountry recv = (L2C_SetCountry)MessageSerializeHelper.Deserialize(typeof(L2C_SetCountry), buf);
        
        L2C_SetCountry_Callback?.Invoke(recv);
    }
    
    /// <summary>
    /// A full list replaces the card data through InitCheatCardData, while L2C_CheatBagChange below
    /// applies a single change through ModifyCheatCardData. Both run before listeners are notified.
    /// </summary>
    private void L2C_CheatBagList_Recv(MemoryBuffer buf)
    {
        L2C_CheatBagList recv = (L2C_CheatBagList)MessageSerializeHelper.Deserialize(typeof(L2C_CheatBagList), buf);

        MgrSingleton<DataMgr>.Instance.InitCheatCardData(recv);
        
        L2C_CheatBagList_Callback?.Invoke(recv);
    }

    private void L2C_CheatBagChange_Recv(MemoryBuffer buf)
    {
        L2C_CheatBagChange recv = (L2C_CheatBagChange)MessageSerializeHelper.Deserialize(typeof(L2C_CheatBagChange), buf);

        MgrSingleton<DataMgr>.Instance.ModifyCheatCardData(recv);
        
        L2C_CheatBagChange_Callback?.Invoke(recv);
    }
    
    private void L2C_CheatEquipList_Recv(MemoryBuffer buf)
    {
        L2C_CheatEquipList recv = (L2C_CheatEquipList)MessageSerializeHelper.Deserialize(typeof(L2C_CheatEquipList), buf);

        L2C_CheatEquipList_Callback?.Invoke(recv);
    }

    private void L2C_CheatAttrRefresh_Recv(MemoryBuffer buf)
    {
        L2C_CheatAttrRefresh recv = (L2C_CheatAttrRefresh)MessageSerializeHelper.Deserialize(typeof(L2C_CheatAttrRefresh), buf);
        
        // Only the info list carried by the message is passed on, through the same
        // ModifyCheatCardData entry point used for bag changes.
        MgrSingleton<DataMgr>.Instance.ModifyCheatCardData(recv.CheatInfos);
        
        L2C_CheatAttrRefresh_Callback?.Invoke(recv);
    }
    
    private void L2C_CheatCardSkinList_Recv(MemoryBuffer buf)
    {
        L2C_CheatCardSkinList recv = (L2C_CheatCardSkinList)MessageSerializeHelper.Deserialize(typeof(L2C_CheatCardSkinList), buf);

        L2C_CheatCardSkinList_Callback?.Invoke(recv);
    }

    private void L2C_CheatCardSkinEquip_Recv(MemoryBuffer buf)
    {
        L2C_CheatCardSkinEquip recv = (L2C_CheatCardSkinEquip)MessageSerializeHelper.Deserialize(typeof(L2C_CheatCardSkinEquip), buf);
        
        // The skin change is written to DataMgr first, so listeners read the new equipped skin.
        MgrSingleton<DataMgr>.Instance.ModifyCheatSkin(recv);
        
        L2C_CheatCardSkinEquip_Callback?.Invoke(recv);
    }

    private void L2C_CashChange_Recv(MemoryBuffer buf)
    {
        L2C_CashChange recv = (L2C_CashChange)MessageSerializeHelper.Deserialize(typeof(L2C_CashChange), buf);
        
        // recv.CurrentCash is stored as the new Cash value instead of being added as a delta, so a
        // repeated message leaves the same result.
        MgrSingleton<DataMgr>.Instance.ModifyPlayerAttrLong(ERoleLongAttribute.Cash, recv.CurrentCash);
        
        L2C_CashChange_Callback?.Invoke(recv);
    }
    
    private void SYS_GateMessageNotify_Recv(MemoryBuffer buf)
    {
        SYS_MessageNotify recv = (SYS_MessageNotify)MessageSerializeHelper.Deserialize(typeof(SYS_MessageNotify), buf);

        SYS_GateMessageNotify_Callback?.Invoke(recv);
    }

    private void Sys_MatchModels_Recv(MemoryBuffer buf)
    {
        Sys_MatchModels recv = (Sys_MatchModels)MessageSerializeHelper.Deserialize(typeof(Sys_MatchModels), buf);
        
        // Full match-model list with the current model and level. Sys_MatchModelNotify below
        // carries a single model, and both go to ModifyMatchModelData overloads.
        MgrSingleton<DataMgr>.Instance.ModifyMatchModelData(recv.MatchModels, recv.CurrentModel, recv.CurrentLevel);
        
        Sys_MatchModels_Callback?.Invoke(recv);
    }

    private void Sys_MatchModelNotify_Recv(MemoryBuffer buf)
    {
        Sys_MatchModelNotify recv = (Sys_MatchModelNotify)MessageSerializeHelper.Deserialize(typeof(Sys_MatchModelNotify), buf);
        
        MgrSingleton<DataMgr>.Instance.ModifyMatchModelData(recv.MatchModel);
        
        Sys_MatchModelNotify_Callback?.Invoke(recv);
    }

    private void L2C_RankInfo_Recv(MemoryBuffer buf)
    {
        L2C_RankInfo recv = (L2C_RankInfo)MessageSerializeHelper.Deserialize(typeof(L2C_RankInfo), buf);
        
        L2C_RankInfo_Callback?.Invoke(recv);
    }
    
    private void L2C_RankAward_Recv(MemoryBuffer buf)
    {
        L2C_RankAward recv = (L2C_RankAward)MessageSerializeHelper.Deserialize(typeof(L2C_RankAward), buf);
        
        L2C_RankAward_Callback?.Invoke(recv);
    }

    private void L2C_TeamCreate_Recv(MemoryBuffer buf)
    {
        L2C_TeamCreate recv = (L2C_TeamCreate)MessageSerializeHelper.Deserialize(typeof(L2C_TeamCreate), buf);
        
        L2C_TeamCreate_Callback?.Invoke(recv);
    }

    private void L2C_TeamInfo_Recv(MemoryBuffer buf)
    {
        L2C_TeamInfo recv = (L2C_TeamInfo)MessageSerializeHelper.Deserialize(typeof(L2C_TeamInfo), buf);
        
        // The team info replaces the stored team. L2C_TeamQuit below clears it by passing null.
        MgrSingleton<DataMgr>.Instance.ModifyTeam(recv);
        
        L2C_TeamInfo_Callback?.Invoke(recv);
    }
    
    private void L2C_TeamJoin_Recv(MemoryBuffer buf)
    {
        L2C_TeamJoin recv = (L2C_TeamJoin)MessageSerializeHelper.Deserialize(typeof(L2C_TeamJoin), buf);
        
        L2C_TeamJoin_Callback?.Invoke(recv);
    }
    
    private void L2C_TeamQuit_Recv(MemoryBuffer buf)
    {
        L2C_TeamQuit recv = (L2C_TeamQuit)MessageSerializeHelper.Deserialize(typeof(L2C_TeamQuit), buf);
        
        MgrSingleton<DataMgr>.Instance.ModifyTeam(null);
        
        L2C_TeamQuit_Callback?.Invoke(recv);
    }
    
    private void L2C_TeamInvite_Recv(MemoryBuffer buf)
    {
        L2C_TeamInvite recv = (L2C_TeamInvite)MessageSerializeHelper.Deserialize(typeof(L2C_TeamInvite), buf);
        
        L2C_TeamInvite_Callback?.Invoke(recv);
    }
    
    private void L2C_TeamKickMember_Recv(MemoryBuffer buf)
    {
        L2C_TeamKickMember recv = (L2C_TeamKickMember)MessageSerializeHelper.Deserialize(typeof(L2C_TeamKickMember), buf);
        
        L2C_TeamKickMember_Callback?.Invoke(recv);
    }

    private void L2C_MatchStart_Recv(MemoryBuffer buf)
    {
        L2C_MatchStart recv = (L2C_MatchStart)MessageSerializeHelper.Deserialize(typeof(L2C_MatchStart), buf);

        // Match start sets GateServerTime to the server's value outright, without the 1000 drift
        // check that the ping reply applies.
        GateServerTime = recv.ServerTime;
        
        L2C_MatchStart_Callback?.Invoke(recv);
    }

    private void L2C_MatchCancel_Recv(MemoryBuffer buf)
    {
        L2C_MatchCancel recv = (L2C_MatchCancel)MessageSerializeHelper.Deserialize(typeof(L2C_MatchCancel), buf);
        
        L2C_MatchCancel_Callback?.Invoke(recv);
    }

    private void L2C_MatchSuccess_Recv(MemoryBuffer buf)
    {
        L2C_MatchSuccess recv = (L2C_MatchSuccess)MessageSerializeHelper.Deserialize(typeof(L2C_MatchSuccess), buf);
        
        L2C_MatchSuccess_Callback?.Invoke(recv);
    }
    
    private void L2C_HeroSelectList_Recv(MemoryBuffer buf)
    {
        L2C_HeroSelectList recv = (L2C_HeroSelectList)MessageSerializeHelper.Deserialize(typeof(L2C_HeroSelectList), buf);
        
        L2C_HeroSelectList_Callback?.Invoke(recv);
    }
    
    private void L2C_SelectSkin_Recv(MemoryBuffer buf)
    {
        L2C_SelectSkin recv = (L2C_SelectSkin)MessageSerializeHelper.Deserialize(typeof(L2C_SelectSkin), buf);
        
        L2C_SelectSkin_Callback?.Invoke(recv);
    }

    /// <summary>
    /// Friend snapshot: the friend list, pending applications and block list are each replaced in
    /// DataMgr. No public hook is raised for this message.
    /// </summary>
    private void L2C_Friends_Recv(MemoryBuffer buf)
    {
        L2C_Friends recv = (L2C_Friends)MessageSerializeHelper.Deserialize(typeof(L2C_Friends), buf);
        
        MgrSingleton<DataMgr>.Instance.ModifyFriendList(recv.friends);
        MgrSingleton<DataMgr>.Instance.ModifyFriendApplyList(recv.applys);
        MgrSingleton<DataMgr>.Instance.ModifyBlackList(recv.blackList);
    }
    
    private void L2C_FriendStatusSync_Recv(MemoryBuffer buf)
    {
        L2C_FriendStatusSync recv = (L2C_FriendStatusSync)MessageSerializeHelper.Deserialize(typeof(L2C_FriendStatusSync), buf);
    }
    
    private void L2C_FriendRemoveSync_Recv(MemoryBuffer buf)
    {
        L2C_FriendRemoveSync recv = (L2C_FriendRemoveSync)MessageSerializeHelper.Deserialize(typeof(L2C_FriendRemoveSync), buf);
    }
    
    private void L2C_SearchRole_Recv(MemoryBuffer buf)
    {
        L2C_SearchRole recv = (L2C_SearchRole)MessageSerializeHelper.Deserialize(typeof(L2C_SearchRole), buf);
        
        L2C_SearchRole_Callback?.Invoke(recv);
    }

    private void L2C_AddFriend_Recv(MemoryBuffer buf)
    {
        L2C_AddFriend recv = (L2C_AddFriend)MessageSerializeHelper.Deserialize(typeof(L2C_AddFriend), buf);
        
        L2C_AddFriend_Callback?.Invoke(recv);
    }
    
    private void L2C_DelFriend_Recv(MemoryBuffer buf)
    {
        L2C_DelFriend recv = (L2C_DelFriend)MessageSerializeHelper.Deserialize(typeof(L2C_DelFriend), buf);
        
        L2C_DelFriend_Callback?.Invoke(recv);
    }
    
    private void L2C_FriendApplyNotify_Recv(MemoryBuffer buf)
    {
        L2C_FriendApplyNotify recv = (L2C_FriendApplyNotify)MessageSerializeHelper.Deserialize(typeof(L2C_FriendApplyNotify), buf);
        
        L2C_FriendApplyNotify_Callback?.Invoke(recv);
    }
    
    private void L2C_FriendApplyProcNotify_Recv(MemoryBuffer buf)
    {
        L2C_FriendApplyProcNotify recv = (L2C_FriendApplyProcNotify)MessageSerializeHelper.Deserialize(typeof(L2C_FriendApplyProcNotify), buf);
        
        L2C_FriendApplyProcNotify_Callback?.Invoke(recv);
    }

    private void L2C_ShopItemList_Recv(MemoryBuffer buf)
    {
        L2C_ShopItemList recv = (L2C_ShopItemList)MessageSerializeHelper.Deserialize(typeof(L2C_ShopItemList), buf);
        
        L2C_ShopItemList_Callback?.Invoke(recv);
    }
    
    private void L2C_ShopBuyItem_Recv(MemoryBuffer buf)
    {
        L2C_ShopBuyItem recv = (L2C_ShopBuyItem)MessageSerializeHelper.Deserialize(typeof(L2C_ShopBuyItem), buf);
        
        L2C_ShopBuyItem_Callback?.Invoke(recv);
    }
    
    private void L2C_LotteryInfo_Recv(MemoryBuffer buf)
    {
        L2C_LotteryInfo recv = (L2C_LotteryInfo)MessageSerializeHelper.Deserialize(typeof(L2C_LotteryInfo), buf);
        
        L2C_LotteryInfo_Callback?.Invoke(recv);
    }
    
    private void L2C_Lottery_Recv(MemoryBuffer buf)
    {
        L2C_Lottery recv = (L2C_Lottery)MessageSerializeHelper.Deserialize(typeof(L2C_Lottery), buf);
        
        L2C_Lottery_Callback?.Invoke(recv);
    }

    private void L2C_HeroList_Recv(MemoryBuffer buffer)
    {
        L2C_HeroList recv = (L2C_HeroList)MessageSerializeHelper.Deserialize(typeof(L2C_HeroList), buffer);
        
        L2C_HeroList_Callback?.Invoke(recv);
    }

    private void L2C_ChangeHero_Recv(MemoryBuffer buffer)
    {
        L2C_ChangeHero recv = (L2C_ChangeHero)MessageSerializeHelper.Deserialize(typeof(L2C_ChangeHero), buffer);
        
        L2C_ChangeHero_Callback?.Invoke(recv);
    }

    public Action<L2C_ContainerOperate> L2C_ContainerOperate_Callback;
    public Action<L2C_ContainerInfo> L2C_ContainerInfo_Callback;

    /// <summary>
    /// An Error of 0 applies the move locally. Any other error re-broadcasts both the source and
    /// destination containers from DataMgr instead. The hook is raised in both cases, unlike the
    /// Fight variant, which raises it only on success.
    /// </summary>
    private void L2C_ContainerOperate_Recv(MemoryBuffer buf) 
    {
        L2C_ContainerOperate recv = (L2C_ContainerOperate)MessageSerializeHelper.Deserialize(typeof(L2C_ContainerOperate), buf);
        
        if (recv.Error == 0)
        {
            MgrSingleton<DataMgr>.Instance.OperateContainer(recv.SRC_ContainerGuid, recv.DST_ContainerGuid, recv.SRC_ItemGuid, recv.DST_Grid);
        }
        else
        {
            Log.NetError("容器操作失败，错误码：{0}，错误信息：{1}", recv.Error, recv.Message);
            MgrSingleton<DataMgr>.Instance.BroadcastContainer(recv.SRC_ContainerGuid);
            MgrSingleton<DataMgr>.Instance.BroadcastContainer(recv.DST_ContainerGuid);
        }
        
        L2C_ContainerOperate_Callback?.Invoke(recv);
    }
    
    /// <summary>
    /// Stores each container under its own Guid. An empty list changes nothing but still raises the
    /// hook.
    /// </summary>
    private void L2C_ContainerInfo_Recv(MemoryBuffer buf) 
    {
        L2C_ContainerInfo recv = (L2C_ContainerInfo)MessageSerializeHelper.Deserialize(typeof(L2C_ContainerInfo), buf);
        
        for (int i=0; i<recv.Containers.Count; i++)
        {
            MgrSingleton<DataMgr>.Instance.ModifyContainer(recv.Containers[i].Guid, recv.Containers[i]);
        }
        
        L2C_ContainerInfo_Callback?.Invoke(recv);
    }

    #endregion
    #region -> Trade

    private string TradeIP = "";         // 地址
    private int TradePort = 0;           // 端口
    /// <summary>
    /// Set from the Gate token when L2C_PlayerIntoLogic arrives, and sent in C2T_LoginTrade.
    /// </summary>
    private long TradeToken = 0;         // 交易token
    private long TradeId = 0;            // 交易id
    
    /// <summary>
    /// Null whenever no Trade session exists. DisconnectGate checks it to decide whether Trade has
    /// to be closed as well.
    /// </summary>
    private KCPSocket TradeSocket;       // 套接字
    private Coroutine ConnectTradeLive;    // 协程
    private Coroutine ConnectTradeKeepLive;    // 协程
    private long TradeServerTime = 0;    // 服务器时间
    private static long ClientSeq = 0;
    /// <summary>
    /// Backed by a static counter shared across instances. The counter is incremented before the
    /// value is returned, so the first read gives 1, the next 2, and each read gives a new number.
    /// </summary>
    public static long TradeSeq => ++ClientSeq;
    
    /// <summary>
    /// 连接Trade服务器
    /// </summary>
    public void ConnectTrade(string address, long token, long id)
    {
        // Same "host:port" parsing as ConnectGate, with the same exceptions on malformed input.
        TradeIP = address.Split(":")[0];
        TradePort = Int32.Parse(address.Split(":")[1]);
        TradeToken = token;
        TradeId = id;
        ReconnectTrade();
    }

    /// <summary>
    /// Works like the Gate connect but without the wait overlay. A failed connect is only logged,
    /// and no new attempt is started here.
    /// </summary>
    private IEnumerator ConnectTradeRun()
    {
        Log.Net("开始连接Trade服务器[{0}:{1}]", TradeIP, TradePort);
        TradeSocket = new KCPSocket(AddressFamily.InterNetwork);
        RegisterTradeCallback();   // 网络接收消息注册
        var connectTask = TradeSocket.ConnectAsync(new IPEndPoint(IPAddress.Parse(TradeIP), TradePort));
        yield return new WaitForKcpTask<bool>(connectTask);
        if(connectTask.Result)
        {
            Log.Net("连接Trade服务器[{0}:{1}]成功，开始登录服务器", TradeIP, TradePort);
            // OnLoginTradeCallback removes itself after the reply, whatever its error code.
            T2C_LoginTrade_Callback += OnLoginTradeCallback;  
            C2T_LoginTrade req = new C2T_LoginTrade();
            req.Token = TradeToken;
            TradeSend(Proto.OuterMessage.C2T_LoginTrade, req);
        }
        else
        {
            Log.NetError("连接Trade服务器[{0}:{1}]失败", TradeIP, TradePort);
        }
    }

    private void ConnectTradeKeep()
    {
        if (ConnectTradeKeepLive != null)
        {
            StopCoroutine(ConnectTradeKeepLive);
        }
        ConnectTradeKeepLive = StartCoroutine(ConnectTradeKeepRun());
    }
    
    /// <summary>
    /// Pings every 2 seconds and has no exit condition of its own. It stops only through
    /// StopCoroutine in DisconnectTrade or ConnectTradeKeep. A flagged socket is handled inside
    /// TradeSend instead.
    /// </summary>
    private IEnumerator ConnectTradeKeepRun()
    {
        WaitForSeconds wait = new WaitForSeconds(2f);
        while (true)
        {
            yield return wait;
            C2T_Ping req = new C2T_Ping();
            TradeSend(Proto.OuterMessage.C2T_Ping, req);
        }
    }
    
    /// <summary>
    /// Same teardown order as DisconnectGate, and TradeSocket must be non-null. It leaves
    /// CurrentConnect as it is, so the watchdog keeps following Gate or Fight.
    /// </summary>
    public void DisconnectTrade()
    {
        if (ConnectTradeKeepLive != null)
        {
            StopCoroutine(ConnectTradeKeepLive);
            ConnectTradeKeepLive = null;
        }
        if (ConnectTradeLive != null)
        {
            StopCoroutine(ConnectTradeLive);
            ConnectTradeLive = null;
        }
        TradeSocket.Disconnect(TradeSocket.LocalConn, TradeSocket.RemoteConn, 0, new IPEndPoint(IPAddress.Parse(TradeIP), TradePort));
        UnRegisterTradeCallback();
        TradeSocket = null;
    }
    
    /// <summary>
    /// Reuses the stored TradeIP and TradePort, so ConnectTrade must have run at least once before
    /// this is called.
    /// </summary>
    public void ReconnectTrade()
    {
        if (ConnectTradeLive != null)
        {
            StopCoroutine(ConnectTradeLive);
        }
        ConnectTradeLive = StartCoroutine(ConnectTradeRun());
    }
    
    /// <summary>
    /// A null socket is only logged here, whereas Gate and Fight sends also quit the app. A flagged
    /// socket closes the Trade session and the message is dropped.
    /// </summary>
    public void TradeSend(Proto.OuterMessage code, ProtoObject data)
    {
        if (TradeSocket == null)
        {
            Log.Error("TradeSocket已被清空");
            return;
        }

        if (TradeSocket.NeedDisconnect)
        {
            DisconnectTrade();
            return;
        }
        
        MemoryBuffer buf = new MemoryBuffer();
        // 添加协议类型
        MessageSerializeHelper.MessageToStream(code, buf, data);
        TradeSocket.Send(buf);
        if (code != Proto.OuterMessage.C2T_Ping)   // 因为心跳数量太多，不打印
        {
            Log.Net("发送协议[{0}]{1}", (ushort)code, code);
        }
    }

    /// <summary>
    /// Binds the Trade reply codes on the current TradeSocket. A new socket starts empty, so this
    /// runs on every connect attempt and must stay in step with UnRegisterTradeCallback.
    /// </summary>
    private void RegisterTradeCallback()
    {
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_LoginTrade, T2C_LoginTrade_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_Ping, T2C_Ping_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeCompleteRecord, T2C_TradeCompleteRecord_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeGetItemPrice, T2C_TradeGetItemPrice_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeGetItemList, T2C_TradeGetItemList_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeGetItemDetail, T2C_TradeGetItemDetail_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeGetSelfOrderList, T2C_TradeGetSelfOrderList_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeBuy, T2C_TradeBuy_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeSale, T2C_TradeSale_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeOrderCancel, T2C_TradeOrderCancel_Recv);
        TradeSocket.RigisterMsgRecv(Proto.OuterMessage.T2C_TradeBuyBatch, T2C_TradeBuyBatch_Recv);
    }
    
    private void UnRegisterTradeCallback()
    {
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_LoginTrade);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_Ping);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeCompleteRecord);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeGetItemPrice);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeGetItemList);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeGetItemDetail);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeGetSelfOrderList);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeBuy);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeSale);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeOrderCancel);
        TradeSocket.UnRigisterMsgRecv(Proto.OuterMessage.T2C_TradeBuyBatch);
    }
    
    public long GetTradeServerTime()
    {
        return TradeServerTime;
    }
    
    public Action<T2C_LoginTrade> T2C_LoginTrade_Callback;
    
    private void T2C_LoginTrade_Recv(MemoryBuffer buffer)
    {
        T2C_LoginTrade recv = (T2C_LoginTrade)MessageSerializeHelper.Deserialize(typeof(T2C_LoginTrade), buffer);
        T2C_LoginTrade_Callback?.Invoke(recv);
    }
    
    /// <summary>
    /// The ping loop starts even after a login error, which is only logged. A Trade login failure
    /// does not affect the Gate session.
    /// </summary>
    private void OnLoginTradeCallback(T2C_LoginTrade data)
    {
        if (data.Error != 0)
        {
            Log.NetError("登录Trade失败，错误码：{0}，错误信息：{1}", data.Error, data.Message);
        }
        else
        {
            Log.Net("登录Trade成功");
        }
        
        T2C_LoginTrade_Callback -= OnLoginTradeCallback;
        ConnectTradeKeep();
    }
    
    public Action<T2C_Ping> T2C_Ping_Callback;
    
    /// <summary>
    /// Trade ping replies do not reset LossHeartPopTime. Only Gate and Fight replies keep the
    /// watchdog from firing.
    /// </summary>
    private void T2C_Ping_Recv(MemoryBuffer buf)
    {
        T2C_Ping recv = (T2C_Ping)MessageSerializeHelper.Deserialize(typeof(T2C_Ping), buf);
        T2C_Ping_Callback?.Invoke(recv);
    }
    
    public Action<T2C_TradeCompleteRecord> T2C_TradeCompleteRecord_Callback;
    
    private void T2C_TradeCompleteRecord_Recv(MemoryBuffer buf)
    {
        T2C_TradeCompleteRecord recv = (T2C_TradeCompleteRecord)MessageSerializeHelper.Deserialize(typeof(T2C_TradeCompleteRecord), buf);
        T2C_TradeCompleteRecord_Callback?.Invoke(recv);
    }
    
    public Action<T2C_TradeGetItemPrice> T2C_TradeGetItemPrice_Callback;
    
    private void T2C_TradeGetItemPrice_Recv(MemoryBuffer buf)
    {
        T2C_TradeGetItemPrice recv = (T2C_TradeGetItemPrice)MessageSerializeHelper.Deserialize(typeof(T2C_TradeGetItemPrice), buf);
        T2C_TradeGetItemPrice_Callback?.Invoke(recv);
    }
    
    public Action<T2C_TradeGetItemList> T2C_TradeGetItemList_Callback;

    private void T2C_TradeGetItemList_Recv(MemoryBuffer buf)
    {
        T2C_TradeGetItemList recv = (T2C_TradeGetItemList)MessageSerializeHelper.Deserialize(typeof(T2C_TradeGetItemList), buf);
        T2C_TradeGetItemList_Callback?.Invoke(recv);
    }
    
    public Action<T2C_TradeGetItemDetail> T2C_TradeGetItemDetail_Callback;
    
    private void T2C_TradeGetItemDetail_Recv(MemoryBuffer buf)
    {
        T2C_TradeGetItemDetail recv = (T2C_TradeGetItemDetail)MessageSerializeHelper.Deserialize(typeof(T2C_TradeGetItemDetail), buf);
        T2C_TradeGetItemDetail_Callback?.Invoke(recv);
    }

    public Action<T2C_TradeGetSelfOrderList> T2C_TradeGetSelfOrderList_Callback;
    
    private void T2C_TradeGetSelfOrderList_Recv(MemoryBuffer buf)
    {
        T2C_TradeGetSelfOrderList recv = (T2C_TradeGetSelfOrderList)MessageSerializeHelper.Deserialize(typeof(T2C_TradeGetSelfOrderList), buf);
        T2C_TradeGetSelfOrderList_Callback?.Invoke(recv);
    }

    public Action<T2C_TradeBuy> T2C_TradeBuy_Callback;
    
    private void T2C_TradeBuy_Recv(MemoryBuffer buf)
    {
        T2C_TradeBuy recv = (T2C_TradeBuy)MessageSerializeHelper.Deserialize(typeof(T2C_TradeBuy), buf);
        T2C_TradeBuy_Callback?.Invoke(recv);
    }

    public Action<T2C_TradeSale> T2C_TradeSale_Callback;

    private void T2C_TradeSale_Recv(MemoryBuffer buf)
    {
        T2C_TradeSale recv = (T2C_TradeSale)MessageSerializeHelper.Deserialize(typeof(T2C_TradeSale), buf);
        T2C_TradeSale_Callback?.Invoke(recv);
    }
    
    public Action<T2C_TradeOrderCancel> T2C_TradeOrderCancel_Callback;

    private void T2C_TradeOrderCancel_Recv(MemoryBuffer buf)
    {
        T2C_TradeOrderCancel recv = (T2C_TradeOrderCancel)MessageSerializeHelper.Deserialize(typeof(T2C_TradeOrderCancel), buf);
        T2C_TradeOrderCancel_Callback?.Invoke(recv);
    }
    
    public Action<T2C_TradeBuyBatch> T2C_TradeBuyBatch_Callback;
    
    private void T2C_TradeBuyBatch_Recv(MemoryBuffer buf)
    {
        T2C_TradeBuyBatch recv = (T2C_TradeBuyBatch)MessageSerializeHelper.Deserialize(typeof(T2C_TradeBuyBatch), buf);
        T2C_TradeBuyBatch_Callback?.Invoke(recv);
    }
    
    #endregion
    #region -> Fight

    private string FightIP = "";         // 地址
    private int FightPort = 0;           // 端口
    
    /// <summary>
    /// Sent in C2F_LoginFight on every Fight connect attempt.
    /// </summary>
    private long FightToken = 0;         // 游戏token
    
    private KCPSocket FightSocket;       // 套接字
    private Coroutine ConnectFightLive;    // 协程
    private Coroutine ConnectFightKeepLive;    // 协程
    private long FightServerTime = 0;    // 服务器时间。
    /// <summary>
    /// Set true after a successful Fight login and false in DisconnectFight.
    /// </summary>
    private bool FightLogin = false;
    
    /// <summary>
    /// 连接Fight服务器
    /// </summary>
    public void ConnectFight(string address, long token)
    {
        // Same "host:port" parsing as ConnectGate. An address without a colon or with a
        // non-numeric port throws before the connect starts.
        FightIP = address.Split(":")[0];
        FightPort = Int32.Parse(address.Split(":")[1]);
        FightToken = token;
        // Restarts the connect coroutine directly, doing the same as ReconnectFight without its
        // log line.
        if (ConnectFightLive != null)
        {
            StopCoroutine(ConnectFightLive);
        }
        ConnectFightLive = StartCoroutine(ConnectFightRun());
    }

    /// <summary>
    /// Mirrors the Gate connect: the overlay is opened, a fresh socket is created, handlers are
    /// registered before connecting and the login is sent on success. A failed connect retries at
    /// once through ReconnectFight.
    /// </summary>
    private IEnumerator ConnectFightRun()
    {
        Log.Net("开始连接Fight服务器[{0}:{1}]", FightIP, FightPort);
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.NetWaitStable);
        FightSocket = new KCPSocket(AddressFamily.InterNetwork);
        RegisterFightCallback();   // 网络接收消息注册
        var connectTask = FightSocket.ConnectAsync(new IPEndPoint(IPAddress.Parse(FightIP), FightPort));
        yield return new WaitForKcpTask<bool>(connectTask);
        if(connectTask.Result)
        {
            Log.Net("连接Fight服务器[{0}:{1}]成功，开始登录服务器", FightIP, FightPort);
            F2C_LoginFight_Callback += OnLoginFightCallback;
            C2F_LoginFight req = new C2F_LoginFight();
            req.Token = FightToken;
            FightSend(Proto.OuterMessage.C2F_LoginFight, req);
        }
        else
        {
            Log.NetError("连接Fight服务器[{0}:{1}]失败", FightIP, FightPort);
            ReconnectFight();
        }
    }
    
    private void ConnectFightKeep()
    {
        if (ConnectFightKeepLive != null)
        {
            StopCoroutine(ConnectFightKeepLive);
        }
        ConnectFightKeepLive = StartCoroutine(ConnectFightKeepRun());
    }

    /// <summary>
    /// Sends C2F_Ping every 2 seconds. F2C_Ping replies reset the same watchdog counter as Gate
    /// replies. The loop ends by itself once the socket reports NeedDisconnect.
    /// </summary>
    private IEnumerator ConnectFightKeepRun()
    {
        WaitForSeconds wait = new WaitForSeconds(2f);
        while (true)
        {
            if (FightSocket.NeedDisconnect)
            {
                Log.Info("服务器主动断开，结束心跳协程");
                ConnectFightKeepLive = null;
                yield break;
            }
            if (FightSocket != null)
            {
                yield return wait;
                C2F_Ping req = new C2F_Ping();
                FightSend(Proto.OuterMessage.C2F_Ping, req);
            }
        }
    }
    
    /// <summary>
    /// Closes only the Fight session and leaves Gate and Trade untouched. FightSocket must be
    /// non-null, and the handlers are unregistered before it is cleared.
    /// </summary>
    public void DisconnectFight()
    {
        Log.Net("断开Fight服务器");
        if (ConnectFightKeepLive != null)
        {
            StopCoroutine(ConnectFightKeepLive);
            ConnectFightKeepLive = null;
        }
        if (ConnectFightLive != null)
        {
            StopCoroutine(ConnectFightLive);
            ConnectFightLive = null;
        }
        FightSocket.Disconnect(FightSocket.LocalConn, FightSocket.RemoteConn, 0, new IPEndPoint(IPAddress.Parse(FightIP), FightPort));
        UnRegisterFightCallback();
        FightSocket = null;
        FightLogin = false;
    }

    public void ReconnectFight()
    {
        if (ConnectFightLive != null)
        {
            StopCoroutine(ConnectFightLive);
        }
        Log.Net("重连Fight服务器");
        ConnectFightLive = StartCoroutine(ConnectFightRun());
    }

    /// <summary>
    /// Same rules as GateSend. A null socket leads to a popup that quits the app, and a flagged
    /// socket closes the Fight session and drops the message.
    /// </summary>
    public void FightSend(Proto.OuterMessage code, ProtoObject data)
    {
        if (FightSocket == null)
        {
            Log.Error("FightSocket已被清空，发送协议错误[{0}]{1}", (ushort)code, code);
            MgrSingleton<UIMgr>.Instance.PopMessage("服务器已断开，请重新登录", () =>
            {
                Application.Quit();
            });
            return;
        }

        if (FightSocket.NeedDisconnect)
        {
            DisconnectFight();
            return;
        }
        
        MemoryBuffer buf = new MemoryBuffer();
        // 添加协议类型
        MessageSerializeHelper.MessageToStream(code, buf, data);
        FightSocket.Send(buf);
        if (code != Proto.OuterMessage.C2F_Ping)   // 因为心跳数量太多，不打印
        {
            Log.Net("发送协议[{0}]{1}", (ushort)code, code);
        }
    }

    /// <summary>
    /// Binds every Fight reply code on the current FightSocket. It runs on every connect attempt
    /// and must stay in step with UnRegisterFightCallback.
    /// </summary>
    private void RegisterFightCallback()
    {
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_LoginFight, F2C_LoginFight_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_Ping, F2C_Ping_Recv);
        // On this socket, MSG_ServerClose and SYS_MessageNotify go to Fight-specific handlers,
        // which read FightServerTime and raise hooks separate from the Gate ones.
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.MSG_ServerClose, MSG_FightServerClose_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.SYS_MessageNotify, SYS_FightMessageNotify_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_ExitGame, F2C_ExitGame_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_SetAutoSale, F2C_SetAutoSale_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_ReadyExitGame, F2C_ReadyExitGame_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_ContainerInfo, F2C_ContainerInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_ContainerOperate, F2C_ContainerOperate_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_RoomInit, F2C_RoomInit_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_RoomStatueSync, F2C_RoomStatueSync_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_RoundSelttlement, F2C_RoundSelttlement_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_RoundSelttlementTower, F2C_RoundSelttlementTower_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_Selttlement, F2C_Selttlement_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_SelttlementTower, F2C_SelttlementTower_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_GameFinish, F2C_GameFinish_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BattleStart, F2C_BattleStart_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BattleRound, F2C_BattleRound_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BattleFinish, F2C_BattleFinish_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BuffInfo, F2C_BuffInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_SelfInfo, F2C_SelfInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_MaxHandCardChange, F2C_MaxHandCardChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_MoneyChange, F2C_MoneyChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_HealthChange, F2C_HealthChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_ConsumeChange, F2C_ConsumeChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_OperateCountChange, F2C_OperateCountChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_CardChange, F2C_CardChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_MonsterChange, F2C_MonsterChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_MonsterInfoChange, F2C_MonsterInfoChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_CardModelInfo, F2C_CardModelInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_StoreInfo, F2C_StoreInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_StoreBuyCard, F2C_StoreBuyCard_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_CardSelect, F2C_CardSelect_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BoxTaskInfo, F2C_BoxTaskInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BoxTaskSelect, F2C_BoxTaskSelect_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BoxList, F2C_BoxList_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_EffectTargetCardSelect, F2C_EffectTargetCardSelect_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_CardPoolChange, F2C_CardPoolChange_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_CardPoolInfo, F2C_CardPoolInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BuffSelect, F2C_BuffSelect_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_NotifyBuffList, F2C_NotifyBuffList_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BuffEffected, F2C_BuffEffected_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_BuffRemoved, F2C_BuffRemoved_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_LevelRouteInfo, F2C_LevelRouteInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_LevelRouteSelect, F2C_LevelRouteSelect_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_NotifyRank, F2C_NotifyRank_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_StoreBuyFZCard, F2C_StoreBuyFZCard_Recv);
        
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_SkillInfo, F2C_SkillInfo_Recv);
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_UseSkill, F2C_UseSkill_Recv);
        
        FightSocket.RigisterMsgRecv(Proto.OuterMessage.F2C_PositionInfo, F2C_PositionInfo_Recv);
    }
    
    private void UnRegisterFightCallback()
    {
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_LoginFight);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_Ping);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.MSG_ServerClose);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.SYS_MessageNotify);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_ExitGame);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_SetAutoSale);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_ReadyExitGame);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_ContainerInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_ContainerOperate);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_RoomInit);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_RoomStatueSync);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_RoundSelttlement);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_RoundSelttlementTower);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_Selttlement);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_SelttlementTower);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_GameFinish);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BattleStart);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BattleRound);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BattleFinish);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BuffInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_SelfInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_MaxHandCardChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_MoneyChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_HealthChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_ConsumeChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_OperateCountChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_CardChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_MonsterChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_MonsterInfoChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_CardModelInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_StoreInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_StoreBuyCard);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_CardSelect);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BoxTaskInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BoxTaskSelect);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BoxList);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_EffectTargetCardSelect);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_CardPoolChange);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_CardPoolInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BuffSelect);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_NotifyBuffList);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BuffEffected);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_BuffRemoved);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_LevelRouteInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_LevelRouteSelect);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_NotifyRank);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_StoreBuyFZCard);
        
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_SkillInfo);
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_UseSkill);
        
        FightSocket.UnRigisterMsgRecv(Proto.OuterMessage.F2C_PositionInfo);
    }
    
    public long GetFightServerTime()
    {
        return FightServerTime;
    }

    public Action<F2C_LoginFight> F2C_LoginFight_Callback;
    
    private void F2C_LoginFight_Recv(MemoryBuffer buf)
    {
        F2C_LoginFight recv = (F2C_LoginFight)MessageSerializeHelper.Deserialize(typeof(F2C_LoginFight), buf);
        F2C_LoginFight_Callback?.Invoke(recv);
    }

    /// <summary>
    /// On success, Fight becomes the current connection, so the watchdog and Reconnect now follow
    /// the Fight socket. The handler then loads the Game scene, seeds FightServerTime from
    /// data.ServerNow and records whether this is the player's first game. On error it returns to
    /// the Logo scene after a popup.
    /// </summary>
    private void OnLoginFightCallback(F2C_LoginFight data)
    {
        if (data.Error != 0)
        {
            Log.NetError("登录Fight失败，错误码：{0}，错误信息：{1}", data.Error, data.Message);
            MgrSingleton<UIMgr>.Instance.PopMessage("网络连接错误，请重新登录。", 
                PopWindow.EWindowSize.Small, PopWindow.EBtnType.OK, null, () =>
                {
                    MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Logo);
                }, "确定");
            
            F2C_LoginFight_Callback -= OnLoginFightCallback;
            return;
        }
        
        CurrentConnect = ENetConnectType.Fight;
        
        Log.Net("登录Fight成功");
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.NetWaitStable);
        MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Game);
        FightLogin = true;
        // Seeding the clock with a non-zero value is what lets FixedUpdate start advancing
        // FightServerTime.
        FightServerTime = data.ServerNow;
        MgrSingleton<DataMgr>.Instance.SetFirstGameState(data.bFirstGame);
        F2C_LoginFight_Callback -= OnLoginFightCallback;
        ConnectFightKeep();
    }
    
    public Action<F2C_Ping> F2C_Ping_Callback;
    
    /// <summary>
    /// Same drift rule as the Gate ping: the clock is replaced only when it differs by more than
    /// 1000, and the watchdog counter is cleared.
    /// </summary>
    private void F2C_Ping_Recv(MemoryBuffer buf)
    {
        F2C_Ping recv = (F2C_Ping)MessageSerializeHelper.Deserialize(typeof(F2C_Ping), buf);
        if (Math.Abs(recv.Time - FightServerTime) > 1000)
        {
            FightServerTime = recv.Time;
        }
        
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.NetWaitStable);
        LossHeartPopTime = 0;
        F2C_Ping_Callback?.Invoke(recv);
    }
    
    /// <summary>
    /// Fight-session counterpart of the Gate shutdown notice. The remaining time is measured
    /// against FightServerTime, and OnFightServerCloseUpdate drives the countdown.
    /// </summary>
    private void MSG_FightServerClose_Recv(MemoryBuffer buf)
    {
        MSG_ServerClose recv = (MSG_ServerClose)MessageSerializeHelper.Deserialize(typeof(MSG_ServerClose), buf);
        if (MgrSingleton<UIMgr>.Instance != null)
        {
            MgrSingleton<UIMgr>.Instance.PopMessage(
                MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(
                    recv.Reason, 
                    TimeUtility.GetTimeText(TimeUtility.GetTimeDistance(GetFightServerTime(), recv.CloseTime) * 1000)));
            
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ToppingMessage, (obj) =>
            {
                obj.GetComponent<ToppingMessage>().Init(
                    recv.Reason, 
                    OnFightServerCloseUpdate, recv.CloseTime);
            });
        }
    }

    /// <summary>
    /// Same countdown as the Gate version, but when less than 1 unit remains it ends the Fight
    /// session. obj[0] must be the boxed long CloseTime given to Init.
    /// </summary>
    private void OnFightServerCloseUpdate(ToppingMessage topping, int id, object[] obj)
    {
        topping.SetTopping(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(
            id, 
            TimeUtility.GetTimeText(TimeUtility.GetTimeDistance(GetFightServerTime(), (long)obj[0]) * 1000)));
        if (TimeUtility.GetTimeDistance(GetFightServerTime(), (long)obj[0]) < 1)
        {
            DisconnectFight();
            MgrSingleton<UIMgr>.Instance.CloseUI(EUI.ToppingMessage, false);
            MgrSingleton<UIMgr>.Instance.PopMessage("服务器已关闭，详情请查看公告。", () =>
            {
                MgrSingleton<SceneMgr>.Instance.LoadScene(EScene.Logo);
            });
        }
    }
    
    public Action<SYS_MessageNotify> SYS_FightMessageNotify_Callback;
    private void SYS_FightMessageNotify_Recv(MemoryBuffer buf)
    {
        SYS_MessageNotify recv = (SYS_MessageNotify)MessageSerializeHelper.Deserialize(typeof(SYS_MessageNotify), buf);
        
        SYS_FightMessageNotify_Callback?.Invoke(recv);
    }
    public Action<F2C_ExitGame> F2C_ExitGame_Callback;
    private void F2C_ExitGame_Recv(MemoryBuffer buf)
    {
        F2C_ExitGame recv = (F2C_ExitGame)MessageSerializeHelper.Deserialize(typeof(F2C_ExitGame), buf);
        
        F2C_ExitGame_Callback?.Invoke(recv);
    }
    
    public Action<F2C_SetAutoSale> F2C_SetAutoSale_Callback;
    private void F2C_SetAutoSale_Recv(MemoryBuffer buf)
    {
        F2C_SetAutoSale recv = (F2C_SetAutoSale)MessageSerializeHelper.Deserialize(typeof(F2C_SetAutoSale), buf);
        
        F2C_SetAutoSale_Callback?.Invoke(recv);
    }
    
    public Action<F2C_ReadyExitGame> F2C_ReadyExitGame_Callback;
    private void F2C_ReadyExitGame_Recv(MemoryBuffer buf)
    {
        F2C_ReadyExitGame recv = (F2C_ReadyExitGame)MessageSerializeHelper.Deserialize(typeof(F2C_ReadyExitGame), buf);
        
        F2C_ReadyExitGame_Callback?.Invoke(recv);
    }

    /// <summary>
    /// Stores the Guid of the first container whose config Type is 3, 2 or 4 as the pack, safe or
    /// temp container Guid. A type with no match leaves its stored Guid unchanged. Example: config
    /// types [1, 3, 3, 2] set the pack Guid to the second container and the safe Guid to the
    /// fourth, and leave temp alone. Every container is then stored in DataMgr.
    /// </summary>
    public Action<F2C_ContainerInfo> F2C_ContainerInfo_Callback;
    private void F2C_ContainerInfo_Recv(MemoryBuffer buf)
    {
        F2C_ContainerInfo recv = (F2C_ContainerInfo)MessageSerializeHelper.Deserialize(typeof(F2C_ContainerInfo), buf);

        // GetContainerConfig is called for each container on every scan, up to six passes over the
        // list. It must return a config for every ConfigId, or reading Type throws.
        if (recv.Containers.FindIndex(x =>
            {
                return MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId).Type == 3;
            }) > -1)
        {
            MgrSingleton<DataMgr>.Instance.GamePackContainerGuid =
                recv.Containers.Find(x =>
                {
                    return MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId).Type == 3;
                }).Guid;
        }
        if (recv.Containers.FindIndex(x =>
            {
                return MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId).Type == 2;
            }) > -1)
        {
            MgrSingleton<DataMgr>.Instance.GameSafeContainerGuid =
                recv.Containers.Find(x =>
                {
                    return MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId).Type == 2;
                }).Guid;
        }
        if (recv.Containers.FindIndex(x =>
            {
                return MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId).Type == 4;
            }) > -1)
        {
            MgrSingleton<DataMgr>.Instance.GameTempContainerGuid =
                recv.Containers.Find(x =>
                {
                    return MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(x.ConfigId).Type == 4;
                }).Guid;
        }
        
        for (int i = 0; i < recv.Containers.Count; i++)
        {
            MgrSingleton<DataMgr>.Instance.ModifyContainer(recv.Containers[i].Guid, recv.Containers[i]);
        }
        
        F2C_ContainerInfo_Callback?.Invoke(recv);
    }

    public Action<F2C_ContainerOperate> F2C_ContainerOperate_Callback;
    /// <summary>
    /// The hook is raised only when Error is 0. On an error, both containers are re-broadcast from
    /// DataMgr and listeners are not told.
    /// </summary>
    private void F2C_ContainerOperate_Recv(MemoryBuffer buf)
    {
        F2C_ContainerOperate recv = (F2C_ContainerOperate)MessageSerializeHelper.Deserialize(typeof(F2C_ContainerOperate), buf);
        
        if (recv.Error == 0)
        {
            MgrSingleton<DataMgr>.Instance.OperateContainer(recv.SRC_ContainerGuid, recv.DST_ContainerGuid, recv.SRC_ItemGuid, recv.DST_Grid);
            F2C_ContainerOperate_Callback?.Invoke(recv);
        }
        else
        {
            Log.NetError("对局容器操作失败，错误码：{0}", recv.Error);
            MgrSingleton<DataMgr>.Instance.BroadcastContainer(recv.SRC_ContainerGuid);
            MgrSingleton<DataMgr>.Instance.BroadcastContainer(recv.DST_ContainerGuid);
        }
    }
    
    public Action<F2C_RoomInit> F2C_RoomInit_Callback;
    /// <summary>
    /// InitGameData runs on the message first. Consume, operate count, card level and buff state
    /// are then initialized, all before listeners run.
    /// </summary>
    private void F2C_RoomInit_Recv(MemoryBuffer buf)
    {
        F2C_RoomInit recv = (F2C_RoomInit)MessageSerializeHelper.Deserialize(typeof(F2C_RoomInit), buf);

        MgrSingleton<DataMgr>.Instance.InitGameData(recv);
        MgrSingleton<DataMgr>.Instance.InitGameConsume();
        MgrSingleton<DataMgr>.Instance.InitGameOperateCount();
        MgrSingleton<DataMgr>.Instance.InitGameCardLevel();
        MgrSingleton<DataMgr>.Instance.InitGameBuff();
        
        F2C_RoomInit_Callback?.Invoke(recv);
    }
    public Action<F2C_RoomStatueSync> F2C_RoomStatueSync_Callback;
    private void F2C_RoomStatueSync_Recv(MemoryBuffer buf)
    {
        F2C_RoomStatueSync recv = (F2C_RoomStatueSync)MessageSerializeHelper.Deserialize(typeof(F2C_RoomStatueSync), buf);

        // The room status is written to DataMgr before the hook, so listeners read the synced
        // state.
        MgrSingleton<DataMgr>.Instance.ModifyRoomStatu(recv);
        
        F2C_RoomStatueSync_Callback?.Invoke(recv);
    }
    public Action<F2C_RoundSelttlement> F2C_RoundSelttlement_Callback;
    private void F2C_RoundSelttlement_Recv(MemoryBuffer buf)
    {
        F2C_RoundSelttlement recv = (F2C_RoundSelttlement)MessageSerializeHelper.Deserialize(typeof(F2C_RoundSelttlement), buf);
        
        F2C_RoundSelttlement_Callback?.Invoke(recv);
    }
    public Action<F2C_RoundSelttlementTower> F2C_RoundSelttlementTower_Callback;
    private void F2C_RoundSelttlementTower_Recv(MemoryBuffer buf)
    {
        F2C_RoundSelttlementTower recv = (F2C_RoundSelttlementTower)MessageSerializeHelper.Deserialize(typeof(F2C_RoundSelttlementTower), buf);
        
        F2C_RoundSelttlementTower_Callback?.Invoke(recv);
    }
    public Action<F2C_Selttlement> F2C_Selttlement_Callback;
    private void F2C_Selttlement_Recv(MemoryBuffer buf)
    {
        F2C_Selttlement recv = (F2C_Selttlement)MessageSerializeHelper.Deserialize(typeof(F2C_Selttlement), buf);
        
        F2C_Selttlement_Callback?.Invoke(recv);
    }
    public Action<F2C_SelttlementTower> F2C_SelttlementTower_Callback;
    private void F2C_SelttlementTower_Recv(MemoryBuffer buf)
    {
        F2C_SelttlementTower recv = (F2C_SelttlementTower)MessageSerializeHelper.Deserialize(typeof(F2C_SelttlementTower), buf);
        
        F2C_SelttlementTower_Callback?.Invoke(recv);
    }
    public Action<F2C_GameFinish> F2C_GameFinish_Callback;
    private void F2C_GameFinish_Recv(MemoryBuffer buf)
    {
        F2C_GameFinish recv = (F2C_GameFinish)MessageSerializeHelper.Deserialize(typeof(F2C_GameFinish), buf);
        
        F2C_GameFinish_Callback?.Invoke(recv);
    }
    public Action<F2C_BattleStart> F2C_BattleStart_Callback;
    private void F2C_BattleStart_Recv(MemoryBuffer buf)
    {
        F2C_BattleStart recv = (F2C_BattleStart)MessageSerializeHelper.Deserialize(typeof(F2C_BattleStart), buf);
        
        F2C_BattleStart_Callback?.Invoke(recv);
    }
    public Action<F2C_BattleRound> F2C_BattleRound_Callback;
    private void F2C_BattleRound_Recv(MemoryBuffer buf)
    {
        F2C_BattleRound recv = (F2C_BattleRound)MessageSerializeHelper.Deserialize(typeof(F2C_BattleRound), buf);
        
        F2C_BattleRound_Callback?.Invoke(recv);
    }
    public Action<F2C_BattleFinish> F2C_BattleFinish_Callback;
    /// <summary>
    /// Unlike the other handlers this one is public, so other code can call it directly. It is also
    /// registered on FightSocket.
    /// </summary>
    public void F2C_BattleFinish_Recv(MemoryBuffer buf)
    {
        F2C_BattleFinish recv = (F2C_BattleFinish)MessageSerializeHelper.Deserialize(typeof(F2C_BattleFinish), buf);
        
        F2C_BattleFinish_Callback?.Invoke(recv);
    }
    public Action<F2C_BuffInfo> F2C_BuffInfo_Callback;
    private void F2C_BuffInfo_Recv(MemoryBuffer buf)
    {
        F2C_BuffInfo recv = (F2C_BuffInfo)MessageSerializeHelper.Deserialize(typeof(F2C_BuffInfo), buf);
        
        F2C_BuffInfo_Callback?.Invoke(recv);
    }
    public Action<F2C_SelfInfo> F2C_SelfInfo_Callback;
    private void F2C_SelfInfo_Recv(MemoryBuffer buf)
    {
        F2C_SelfInfo recv = (F2C_SelfInfo)MessageSerializeHelper.Deserialize(typeof(F2C_SelfInfo), buf);
        
        // Only the money value of the self info is written to DataMgr, through the same
        // ModifyGameMoney that F2C_MoneyChange uses.
        MgrSingleton<DataMgr>.Instance.ModifyGameMoney(recv.Money);
        
        F2C_SelfInfo_Callback?.Invoke(recv);
    }
    public Action<F2C_MaxHandCardChange> F2C_MaxHandCardChange_Callback;
    private void F2C_MaxHandCardChange_Recv(MemoryBuffer buf)
    {
        F2C_MaxHandCardChange recv = (F2C_MaxHandCardChange)MessageSerializeHelper.Deserialize(typeof(F2C_MaxHandCardChange), buf);
        
        F2C_MaxHandCardChange_Callback?.Invoke(recv);
    }
    public Action<F2C_MoneyChange> F2C_MoneyChange_Callback;
    private void F2C_MoneyChange_Recv(MemoryBuffer buf)
    {
        F2C_MoneyChange recv = (F2C_MoneyChange)MessageSerializeHelper.Deserialize(typeof(F2C_MoneyChange), buf);

        MgrSingleton<DataMgr>.Instance.ModifyGameMoney(recv.Money);
        
        F2C_MoneyChange_Callback?.Invoke(recv);
    }
    public Action<F2C_HealthChange> F2C_HealthChange_Callback;
    private void F2C_HealthChange_Recv(MemoryBuffer buf)
    {
        F2C_HealthChange recv = (F2C_HealthChange)MessageSerializeHelper.Deserialize(typeof(F2C_HealthChange), buf);
        
        // The whole message goes to ModifyGameHealth before listeners are told.
        MgrSingleton<DataMgr>.Instance.ModifyGameHealth(recv);
        
        F2C_HealthChange_Callback?.Invoke(recv);
    }
    public Action<F2C_ConsumeChange> F2C_ConsumeChange_Callback;
    private void F2C_ConsumeChange_Recv(MemoryBuffer buf)
    {
        F2C_ConsumeChange recv = (F2C_ConsumeChange)MessageSerializeHelper.Deserialize(typeof(F2C_ConsumeChange), buf);
        
        // Consume state starts from InitGameConsume at room init and is updated here before the
        // hook runs.
        MgrSingleton<DataMgr>.Instance.ModifyGameConsume(recv);
        
        F2C_ConsumeChange_Callback?.Invoke(recv);
    }
    public Action<F2C_OperateCountChange> F2C_OperateCountChange_Callback;
    private void F2C_OperateCountChange_Recv(MemoryBuffer buf)
    {
        F2C_OperateCountChange recv = (F2C_OperateCountChange)MessageSerializeHelper.Deserialize(typeof(F2C_OperateCountChange), buf);
        
        // Operate counts start from InitGameOperateCount at room init and change here before the
        // hook.
        MgrSingleton<DataMgr>.Instance.ModifyGameOperateCount(recv);
        
        F2C_OperateCountChange_Callback?.Invoke(recv);
    }
    public Action<F2C_CardChange> F2C_CardChange_Callback;
    private void F2C_CardChange_Recv(MemoryBuffer buf)
    {
        F2C_CardChange recv = (F2C_CardChange)MessageSerializeHelper.Deserialize(typeof(F2C_CardChange), buf);
        
        F2C_CardChange_Callback?.Invoke(recv);
    }
    public Action<F2C_MonsterChange> F2C_MonsterChange_Callback;
    private void F2C_MonsterChange_Recv(MemoryBuffer buf)
    {
        F2C_MonsterChange recv = (F2C_MonsterChange)MessageSerializeHelper.Deserialize(typeof(F2C_MonsterChange), buf);
        
        F2C_MonsterChange_Callback?.Invoke(recv);
    }
    public Action<F2C_MonsterInfoChange> F2C_MonsterInfoChange_Callback;
    private void F2C_MonsterInfoChange_Recv(MemoryBuffer buf)
    {
        F2C_MonsterInfoChange recv = (F2C_MonsterInfoChange)MessageSerializeHelper.Deserialize(typeof(F2C_MonsterInfoChange), buf);
        
        F2C_MonsterInfoChange_Callback?.Invoke(recv);
    }
    public Action<F2C_CardModelInfo> F2C_CardModelInfo_Callback;
    private void F2C_CardModelInfo_Recv(MemoryBuffer buf)
    {
        F2C_CardModelInfo recv = (F2C_CardModelInfo)MessageSerializeHelper.Deserialize(typeof(F2C_CardModelInfo), buf);
        
        // Card levels start from InitGameCardLevel at room init and are updated from this message.
        MgrSingleton<DataMgr>.Instance.ModifyGameCardLevel(recv);
        
        F2C_CardModelInfo_Callback?.Invoke(recv);
    }
    public Action<F2C_StoreInfo> F2C_StoreInfo_Callback;
    private void F2C_StoreInfo_Recv(MemoryBuffer buf)
    {
        F2C_StoreInfo recv = (F2C_StoreInfo)MessageSerializeHelper.Deserialize(typeof(F2C_StoreInfo), buf);
        
        // The store contents are replaced in DataMgr before the hook runs.
        MgrSingleton<DataMgr>.Instance.ModifyGameStore(recv);
        
        F2C_StoreInfo_Callback?.Invoke(recv);
    }
    public Action<F2C_StoreBuyCard> F2C_StoreBuyCard_Callback;
    private void F2C_StoreBuyCard_Recv(MemoryBuffer buf)
    {
        F2C_StoreBuyCard recv = (F2C_StoreBuyCard)MessageSerializeHelper.Deserialize(typeof(F2C_StoreBuyCard), buf);
        
        F2C_StoreBuyCard_Callback?.Invoke(recv);
    }
    public Action<F2C_CardSelect> F2C_CardSelect_Callback;
    private void F2C_CardSelect_Recv(MemoryBuffer buf)
    {
        F2C_CardSelect recv = (F2C_CardSelect)MessageSerializeHelper.Deserialize(typeof(F2C_CardSelect), buf);
        
        F2C_CardSelect_Callback?.Invoke(recv);
    }
    public Action<F2C_BoxTaskInfo> F2C_BoxTaskInfo_Callback;
    /// <summary>
    /// Opens GameBoxWindow and fills it with this message inside OpenUI's callback, then raises the
    /// hook.
    /// </summary>
    private void F2C_BoxTaskInfo_Recv(MemoryBuffer buf)
    {
        F2C_BoxTaskInfo recv = (F2C_BoxTaskInfo)MessageSerializeHelper.Deserialize(typeof(F2C_BoxTaskInfo), buf);
        
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBoxWindow, o =>
        {
            o.GetComponent<GameBoxWindow>().SetInfo(recv);
        });
        
        F2C_BoxTaskInfo_Callback?.Invoke(recv);
    }
    public Action<F2C_BoxTaskSelect> F2C_BoxTaskSelect_Callback;
    private void F2C_BoxTaskSelect_Recv(MemoryBuffer buf)
    {
        F2C_BoxTaskSelect recv = (F2C_BoxTaskSelect)MessageSerializeHelper.Deserialize(typeof(F2C_BoxTaskSelect), buf);
        
        F2C_BoxTaskSelect_Callback?.Invoke(recv);
    }
    public Action<F2C_BoxList> F2C_BoxList_Callback;
    private void F2C_BoxList_Recv(MemoryBuffer buf)
    {
        F2C_BoxList recv = (F2C_BoxList)MessageSerializeHelper.Deserialize(typeof(F2C_BoxList), buf);
        
        F2C_BoxList_Callback?.Invoke(recv);
    }
    public Action<F2C_EffectTargetCardSelect> F2C_EffectTargetCardSelect_Callback;
    private void F2C_EffectTargetCardSelect_Recv(MemoryBuffer buf)
    {
        F2C_EffectTargetCardSelect recv = (F2C_EffectTargetCardSelect)MessageSerializeHelper.Deserialize(typeof(F2C_EffectTargetCardSelect), buf);
        
        F2C_EffectTargetCardSelect_Callback?.Invoke(recv);
    }
    public Action<F2C_CardPoolChange> F2C_CardPoolChange_Callback;
    private void F2C_CardPoolChange_Recv(MemoryBuffer buf)
    {
        F2C_CardPoolChange recv = (F2C_CardPoolChange)MessageSerializeHelper.Deserialize(typeof(F2C_CardPoolChange), buf);
        
        F2C_CardPoolChange_Callback?.Invoke(recv);
    }
    public Action<F2C_CardPoolInfo> F2C_CardPoolInfo_Callback;
    private void F2C_CardPoolInfo_Recv(MemoryBuffer buf)
    {
        F2C_CardPoolInfo recv = (F2C_CardPoolInfo)MessageSerializeHelper.Deserialize(typeof(F2C_CardPoolInfo), buf);
        
        F2C_CardPoolInfo_Callback?.Invoke(recv);
    }
    public Action<F2C_BuffSelect> F2C_BuffSelect_Callback;
    private void F2C_BuffSelect_Recv(MemoryBuffer buffer)
    {
        F2C_BuffSelect recv = (F2C_BuffSelect)MessageSerializeHelper.Deserialize(typeof(F2C_BuffSelect), buffer);
        
        F2C_BuffSelect_Callback?.Invoke(recv);
    }
    public Action<F2C_NotifyBuffList> F2C_NotifyBuffList_Callback;
    private void F2C_NotifyBuffList_Recv(MemoryBuffer buffer)
    {
        F2C_NotifyBuffList recv = (F2C_NotifyBuffList)MessageSerializeHelper.Deserialize(typeof(F2C_NotifyBuffList), buffer);
        
        // The buff list starts from InitGameBuff at room init and is updated here; F2C_BuffRemoved
        // below removes buffs through RemoveGameBuff.
        MgrSingleton<DataMgr>.Instance.ModifyGameBuff(recv);
        
        F2C_NotifyBuffList_Callback?.Invoke(recv);
    }
    public Action<F2C_BuffEffected> F2C_BuffEffected_Callback;
    private void F2C_BuffEffected_Recv(MemoryBuffer buffer)
    {
        F2C_BuffEffected recv = (F2C_BuffEffected)MessageSerializeHelper.Deserialize(typeof(F2C_BuffEffected), buffer);
     
        F2C_BuffEffected_Callback?.Invoke(recv);
    }
    public Action<F2C_BuffRemoved> F2C_BuffRemoved_Callback;
    private void F2C_BuffRemoved_Recv(MemoryBuffer buffer)
    {
        F2C_BuffRemoved recv = (F2C_BuffRemoved)MessageSerializeHelper.Deserialize(typeof(F2C_BuffRemoved), buffer);
        
        MgrSingleton<DataMgr>.Instance.RemoveGameBuff(recv);
        
        F2C_BuffRemoved_Callback?.Invoke(recv);
    }
    public Action<F2C_LevelRouteInfo> F2C_LevelRouteInfo_Callback;
    private void F2C_LevelRouteInfo_Recv(MemoryBuffer buffer)
    {
        F2C_LevelRouteInfo recv = (F2C_LevelRouteInfo)MessageSerializeHelper.Deserialize(typeof(F2C_LevelRouteInfo), buffer);

        F2C_LevelRouteInfo_Callback?.Invoke(recv);
    }
    public Action<F2C_LevelRouteSelect> F2C_LevelRouteSelect_Callback;
    private void F2C_LevelRouteSelect_Recv(MemoryBuffer buffer)
    {
        F2C_LevelRouteSelect recv = (F2C_LevelRouteSelect)MessageSerializeHelper.Deserialize(typeof(F2C_LevelRouteSelect), buffer);

        F2C_LevelRouteSelect_Callback?.Invoke(recv);
    }
    public Action<F2C_NotifyRank> F2C_NotifyRank_Callback;
    private void F2C_NotifyRank_Recv(MemoryBuffer buffer)
    {
        F2C_NotifyRank recv = (F2C_NotifyRank)MessageSerializeHelper.Deserialize(typeof(F2C_NotifyRank), buffer);
        
        // Only the team rank part of the message is stored before the hook runs.
        MgrSingleton<DataMgr>.Instance.ModifyGameRank(recv.GameTeamRank);
        
        F2C_NotifyRank_Callback?.Invoke(recv);
    }
    public Action<F2C_StoreBuyFZCard> F2C_StoreBuyFZCard_Callback;
    private void F2C_StoreBuyFZCard_Recv(MemoryBuffer buffer)
    {
        F2C_StoreBuyFZCard recv = (F2C_StoreBuyFZCard)MessageSerializeHelper.Deserialize(typeof(F2C_StoreBuyFZCard), buffer);

        F2C_StoreBuyFZCard_Callback?.Invoke(recv);
    }
    
    public Action<F2C_SkillInfo> F2C_SkillInfo_Callback;
    private void F2C_SkillInfo_Recv(MemoryBuffer buffer)
    {
        F2C_SkillInfo recv = (F2C_SkillInfo)MessageSerializeHelper.Deserialize(typeof(F2C_SkillInfo), buffer);
        
        F2C_SkillInfo_Callback?.Invoke(recv);
    }
    
    public Action<F2C_UseSkill> F2C_UseSkill_Callback;
    private void F2C_UseSkill_Recv(MemoryBuffer buffer)
    {
        F2C_UseSkill recv = (F2C_UseSkill)MessageSerializeHelper.Deserialize(typeof(F2C_UseSkill), buffer);
        
        F2C_UseSkill_Callback?.Invoke(recv);
    }
    public Action<F2C_PositionInfo> F2C_PositionInfo_Callback;

    private void F2C_PositionInfo_Recv(MemoryBuffer buffer)
    {
        F2C_PositionInfo recv = (F2C_PositionInfo)MessageSerializeHelper.Deserialize(typeof(F2C_PositionInfo), buffer);
        
        F2C_PositionInfo_Callback?.Invoke(recv);
    }
    #endregion
    #region -> 网络结果

    /// <summary>
    /// Applies the -BalanceServer command-line override and reports to GameFrame that this manager
    /// has initialized. It then sets the connection state to NotLogin and clears the timers, so the
    /// watchdog stays idle until a login succeeds.
    /// </summary>
    private void Awake()
    {
        string arg = CommandLineUtility.GetCommandLineArg("-BalanceServer");
        // An empty string from GetCommandLineArg means the flag is absent, and the channel rules
        // stay in force.
        if (arg != "") Balance_Server = arg;
        MgrSingleton<GameFrame>.Instance.MgrInitFinished();
        CurrentConnect = ENetConnectType.NotLogin;
        SpaceLineTime = 0;
        LossHeartPopTime = 0;
        FinishInit();
    }

    /// <summary>
    /// Runs on Unity's fixed timestep. It checks network reachability, pumps each existing socket,
    /// advances the three locally kept server clocks, then runs the heartbeat watchdog.
    /// </summary>
    private void FixedUpdate()
    {
        // Reachability is checked on every fixed step. With no network, a popup is shown whose OK
        // button quits the app.
        if (GetNetworkType() == ENetworkType.None)
        {
            MgrSingleton<UIMgr>.Instance.PopMessage("当前设备无网络连接，请检查后重新进入游戏。",
                PopWindow.EWindowSize.Small, PopWindow.EBtnType.OK, null, () =>
                {
                    Application.Quit();
                }, "确定");
        }
        
        if (GateSocket != null)
        {
            // Each socket that exists is pumped every fixed step through UpdateLive, in the order
            // Gate, Trade, Fight.
            GateSocket.UpdateLive();
            if (GateServerTime > 0)
            {
                // Example: with a fixedDeltaTime of 0.02 s, each step adds (int)20.0 = 20. At
                // about 0.0167 s it adds 16, because the cast truncates. The local clock then runs
                // slightly slow until a ping drifts it past 1000 and resets it.
                GateServerTime += (int)(Time.fixedDeltaTime * 1000);
            }
        }
        if (TradeSocket != null)
        {
            TradeSocket.UpdateLive();
            if (TradeServerTime > 0)
            {
                TradeServerTime += (int)(Time.fixedDeltaTime * 1000);
            }
        }
        if (FightSocket != null)
        {
            FightSocket.UpdateLive();
            if (FightServerTime > 0)
            {
                FightServerTime += (int)(Time.fixedDeltaTime * 1000);
            }
        }
        // The watchdog runs only after a Gate or Fight login, and only while a Gate or Fight
        // socket exists.
        if (CurrentConnect != ENetConnectType.NotLogin)
        {
            if (GateSocket != null || FightSocket != null)
            {
                LossHeartPopTime += Time.fixedDeltaTime;
                // Fires after more than 10 seconds with no ping reply, which is about 500 steps at
                // 0.02 s each. The counter is then parked at a large negative value, so this
                // branch cannot fire again until a ping reply sets it back to 0.
                if (LossHeartPopTime > 10)
                {
                    LossHeartPopTime = -9999999;
                    // Pending connect coroutines are stopped first, so the attempt started by
                    // Reconnect is the only one running.
                    if (ConnectGateLive != null)
                    {
                        StopCoroutine(ConnectGateLive);
                    }
                    if (ConnectFightLive != null)
                    {
                        StopCoroutine(ConnectFightLive);
                    }
                    Reconnect();
                }
            }
        }
    }

    /// <summary>
    /// Shows the wait overlay once, then tears down and reopens whichever session CurrentConnect
    /// names. For NotLogin or None it only shows the overlay. Tearing down the Gate also closes
    /// Trade, which reopens only when L2C_PlayerIntoLogic arrives again.
    /// </summary>
    private void Reconnect()
    {
        if (MgrSingleton<UIMgr>.Instance.GetUI(EUI.NetWaitStable) == null)
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.NetWaitStable);
        }
        if (CurrentConnect == ENetConnectType.Gate)
        {
            DisconnectGate();
            ReconnectGate();
        }
        else if(CurrentConnect == ENetConnectType.Fight)
        {
            DisconnectFight();
            ReconnectFight();
        }
    }

    public enum ENetConnectType
    {
        NotLogin,
        None,
        Gate,
        Fight
    }
    
    #endregion

    #region -> 工具

    /// <summary>
    /// Maps Unity's reachability to the local enum: reachable via local area network becomes Wifi,
    /// carrier data becomes Mobile, and anything else becomes None.
    /// </summary>
    public ENetworkType GetNetworkType()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)  //Wifi
        {
            return ENetworkType.Wifi;
        }
        else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)   //流量
        {
            return ENetworkType.Mobile;
        }
        else  //没网络
        {
            return ENetworkType.None;
        }
    }

    public enum ENetworkType
    {
        None,
        Wifi,
        Mobile,
        Other
    }
    
    #endregion

    # region -> 自定义等待类

    /// <summary>
    /// Lets a coroutine yield on a Task. Unity reads keepWaiting every frame and resumes the
    /// coroutine once the task has completed, including faulted and canceled tasks, so callers read
    /// the task's Result inside a try.
    /// </summary>
    public class WaitForHttpTask<T> : CustomYieldInstruction
    {
        private readonly Task<T> _task;
        public override bool keepWaiting => !_task.IsCompleted;
        public T Result => _task.Result;
        
        public WaitForHttpTask(Task<T> task)
        {
            _task = task;
        }
    }
    
    /// <summary>
    /// Variant for tasks that return a pair, such as HttpClientHelper.Post returning the byte array
    /// and its length.
    /// </summary>
    public class WaitForHttpTask<T1, T2> : CustomYieldInstruction
    {
        private readonly Task<(T1, T2)> _task;
        public override bool keepWaiting => !_task.IsCompleted;
        public (T1, T2) Result => _task.Result;
        
        public WaitForHttpTask(Task<(T1, T2)> task)
        {
            _task = task;
        }
    }

    /// <summary>
    /// Same wait as WaitForHttpTask, used for KCPSocket.ConnectAsync. The connect coroutines read
    /// Result outside any try, so a faulted connect task ends that coroutine with an exception.
    /// </summary>
    public class WaitForKcpTask<T> : CustomYieldInstruction
    {
        private readonly Task<T> _task;
        public override bool keepWaiting => !_task.IsCompleted;
        public T Result => _task.Result;
        
        public WaitForKcpTask(Task<T> task)
        {
            _task = task;
        }
    }
    
    /// <summary>
    /// Pair-returning counterpart of WaitForKcpTask, with the same completion rule.
    /// </summary>
    public class WaitForKcpTask<T1, T2> : CustomYieldInstruction
    {
        private readonly Task<(T1, T2)> _task;
        public override bool keepWaiting => !_task.IsCompleted;
        public (T1, T2) Result => _task.Result;
        
        public WaitForKcpTask(Task<(T1, T2)> task)
        {
            _task = task;
        }
    }
    
    #endregion
}
