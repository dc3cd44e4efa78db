// Stand-in for UnityEngine.Networking: UnityWebRequest and its handlers over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal readonly MemoryStream m_buffer = new MemoryStream();
        public byte[] data => m_buffer.ToArray();
        public string text => Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// Runs on a worker task; the operation completes (isDone) at the start of the frame after the answer arrived.
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient s_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        Dictionary<string, string> m_responseHeaders;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_op;
        volatile bool m_finished;
        long m_received, m_length = -1;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => m_op != null && m_op.isDone;
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref m_received);
        public float downloadProgress
        {
            get
            {
                if (isDone) return 1f;
                long len = Interlocked.Read(ref m_length);
                return len > 0 ? (float)Interlocked.Read(ref m_received) / len : 0f;
            }
        }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD");

        public void SetRequestHeader(string name, string value) => m_headers[name] = value;
        public string GetResponseHeader(string name)
        {
            if (m_responseHeaders == null) return null;
            foreach (var h in m_responseHeaders) if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)) return h.Value;
            return null;
        }

        /// <summary>
        /// A second call replaces the operation and starts another request, whereas Unity throws
        /// InvalidOperationException for a request already sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_op = new UnityWebRequestAsyncOperation { webRequest = this };
            PlayerLoop.CompleteNextFrame(m_op, () => m_finished);
            Task.Run(Run);
            return m_op;
        }

        async Task Run()
        {
            try
            {
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(m_cancel.Token);
                if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                using var req = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.data != null)
                {
                    req.Content = new ByteArrayContent(uploadHandler.data);
                    if (uploadHandler.contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (var h in m_headers)
                {
                    if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        if (req.Content == null) continue;
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using var resp = await s_client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cts.Token);
                responseCode = (long)resp.StatusCode;
                var headers = new Dictionary<string, string>();
                foreach (var h in resp.Headers) headers[h.Key] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                m_responseHeaders = headers;
                Interlocked.Exchange(ref m_length, resp.Content.Headers.ContentLength ?? -1);
                using (var body = await resp.Content.ReadAsStreamAsync(cts.Token))
                {
                    var buf = new byte[81920];
                    int n;
                    while ((n = await body.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0)
                    {
                        downloadHandler?.m_buffer.Write(buf, 0, n);
                        Interlocked.Add(ref m_received, n);
                    }
                }
                if (responseCode >= 400)
                {
                    result = Result.ProtocolError;
                    error = $"HTTP/1.1 {responseCode} {resp.ReasonPhrase}";
                }
                else result = Result.Success;
            }
            catch (OperationCanceledException)
            {
                result = Result.ConnectionError;
                error = m_cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            m_finished = true;
        }

        public void Abort() => m_cancel.Cancel();
        /// <summary>
        /// Only cancels a request still running; unlike Unity, which by default also disposes the
        /// download and upload handlers, the handlers are left as they are and their data stays
        /// readable.
        /// </summary>
        public void Dispose() { if (!m_finished) m_cancel.Cancel(); }
    }
}
