/*
 * Runs one client connection over UDP. ConnectAsync starts a background receive loop and resends
 * SYN until that loop sees an ACCEPT, which creates the Kcp engine. The loop only filters DATA and
 * FIN datagrams and copies them into a concurrent queue. Kcp input, liveness checks, flushing and
 * dispatch by 2-byte message code all happen when the main thread calls UpdateLive. Failures, FIN,
 * timeouts and a dead link only set NeedDisconnect, which callers poll.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Proto;

/// <summary>
/// KCP 客户端连接（协议见 Kcp.cs）。收包在后台接收循环中进行（握手也在其中完成，无需外部驱动），
/// KCP 更新与消息分发在主线程的 UpdateLive 中进行。
/// </summary>
public class KCPSocket
{
    /// <summary>
    /// All values are in milliseconds: 5000 / 250 allows at most 20 SYN sends, and DeadTimeout is
    /// the silence after which UpdateLive gives up.
    /// </summary>
    private const int ConnectTimeout = 5000, SynInterval = 250, DeadTimeout = 10000;

    private readonly Socket socket;
    private readonly ConcurrentQueue<byte[]> recvQueue = new ConcurrentQueue<byte[]>();   // DATA / FIN datagrams
    private readonly Dictionary<ushort, Action<MemoryBuffer>> handlers = new Dictionary<ushort, Action<MemoryBuffer>>();
    /// <summary>
    /// Continuations run asynchronously, so TrySetResult in the receive loop does not resume
    /// ConnectAsync inline on that loop.
    /// </summary>
    private readonly TaskCompletionSource<bool> accepted = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    private Kcp kcp;
    private volatile bool needDisconnect;
    private volatile int lastRecv;

    public uint LocalConn { get; private set; }
    public uint RemoteConn { get; private set; }
    /// <summary>对端关闭、出错或超时后为 true。</summary>
    public bool NeedDisconnect => needDisconnect;

    public KCPSocket(AddressFamily family)
    {
        socket = new Socket(family, SocketType.Dgram, ProtocolType.Udp);
        LocalConn = (uint)Random.Shared.Next(1, int.MaxValue);
    }

    /// <summary>握手：重发 SYN 直到收到 ACCEPT；超时或被拒绝时返回 false，不抛异常。</summary>
    public async Task<bool> ConnectAsync(IPEndPoint remote)
    {
        try
        {
            socket.Connect(remote);
            // Started before the first SYN so an early ACCEPT is not lost; the task is not awaited
            // and runs until a receive throws.
            _ = ReceiveLoop();
            byte[] syn = new byte[Kcp.HEAD];
            Kcp.Header(syn, Kcp.SYN, 0, LocalConn);
            for (int t = 0; t < ConnectTimeout && !accepted.Task.IsCompleted; t += SynInterval)
            {
                socket.Send(syn);
                await Task.WhenAny(accepted.Task, Task.Delay(SynInterval)).ConfigureAwait(false);
            }
            // Result is false when the receive loop failed before any ACCEPT; a timeout leaves the
            // task incomplete.
            if (accepted.Task.IsCompleted && accepted.Task.Result)
            {
                return true;
            }
        }
        catch (Exception)
        {
        }
        needDisconnect = true;
        socket.Close();
        return false;
    }

    private async Task ReceiveLoop()
    {
        byte[] buf = new byte[Kcp.MTU];
        try
        {
            while (true)
            {
                int n = await socket.ReceiveAsync(new ArraySegment<byte>(buf), SocketFlags.None).ConfigureAwait(false);
                // Offset 5 is the peer field, so datagrams addressed to another client id, or
                // shorter than the 9-byte header, are skipped.
                if (n < Kcp.HEAD || Kcp.Get32(buf, 5) != LocalConn)
                {
                    continue;
                }
                uint conv = Kcp.Get32(buf, 1);
                // Only the first ACCEPT builds the Kcp; repeated ACCEPTs that answer resent SYNs
                // are ignored.
                if (buf[0] == Kcp.ACCEPT && kcp == null)
                {
                    RemoteConn = conv;
                    lastRecv = System.Environment.TickCount;
                    kcp = new Kcp(conv, LocalConn, Output);
                    accepted.TrySetResult(true);
                }
                else if (kcp != null && conv == RemoteConn && (buf[0] == Kcp.DATA || buf[0] == Kcp.FIN))
                {
                    lastRecv = System.Environment.TickCount;
                    // Copied because buf is overwritten by the next receive.
                    recvQueue.Enqueue(buf.AsSpan(0, n).ToArray());
                }
            }
        }
        catch (Exception)
        {
            // refused, closed or failed
            accepted.TrySetResult(false);
            needDisconnect = true;
        }
    }

    private void Output(byte[] buf, int len)
    {
        try
        {
            socket.Send(buf, 0, len, SocketFlags.None);
        }
        catch (Exception)
        {
            needDisconnect = true;
        }
    }

    /// <summary>发送一帧（buffer 的 0..Length）。已标记断开时丢弃。</summary>
    public void Send(MemoryBuffer buffer)
    {
        if (needDisconnect || kcp == null)
        {
            return;
        }
        kcp.Send(buffer.ToArray());
        kcp.Flush();
    }

    public void RigisterMsgRecv(OuterMessage code, Action<MemoryBuffer> handler)
    {
        // Each code has one handler; registering again replaces the earlier one.
        handlers[(ushort)code] = handler;
    }

    public void UnRigisterMsgRecv(OuterMessage code)
    {
        handlers.Remove((ushort)code);
    }

    /// <summary>通知对端（FIN）并关闭。</summary>
    public void Disconnect(uint local, uint remote, int error, IPEndPoint endPoint)
    {
        needDisconnect = true;
        try
        {
            byte[] fin = new byte[Kcp.HEAD + 4];
            // Header takes conv then peer, so the server's id goes in conv and this client's id in
            // peer.
            Kcp.Header(fin, Kcp.FIN, remote, local);
            Kcp.Put32(fin, Kcp.HEAD, (uint)error);
            socket.SendTo(fin, endPoint);
        }
        catch (Exception)
        {
        }
        socket.Close();
    }

    /// <summary>主线程调用：KCP 更新，收包，按协议号分发完整消息（MemoryBuffer 位置在 2）。</summary>
    public void UpdateLive()
    {
        if (kcp == null)
        {
            return;
        }
        while (recvQueue.TryDequeue(out byte[] d))
        {
            // After a FIN, further queued DATA is dropped, but frames Kcp has already assembled
            // are still dispatched below.
            if (d[0] == Kcp.FIN)
            {
                needDisconnect = true;
            }
            else if (!needDisconnect)
            {
                kcp.Input(d, Kcp.HEAD, d.Length - Kcp.HEAD);
            }
        }
        if (!needDisconnect)
        {
            // TickCount differences stay correct across its wraparound.
            if (kcp.Dead || System.Environment.TickCount - lastRecv > DeadTimeout)
            {
                needDisconnect = true;
            }
            else
            {
                kcp.Flush();
            }
        }
        while (kcp.Recv(out byte[] frame))
        {
            // The code is the first two bytes, little-endian; frames without a registered handler
            // are dropped.
            if (frame.Length < 2 || !handlers.TryGetValue((ushort)(frame[0] | frame[1] << 8), out Action<MemoryBuffer> handler))
            {
                continue;
            }
            MemoryBuffer buffer = new MemoryBuffer();
            buffer.Write(frame, 0, frame.Length);
            // Write leaves the position at the end, so seeking to 2 lets the handler start reading
            // just past the code.
            buffer.Seek(2, SeekOrigin.Begin);
            handler(buffer);
        }
    }
}
