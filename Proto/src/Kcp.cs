using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// KCP 协议核心（可靠 UDP），客户端 KCPSocket 与服务器替身 KcpServer 共用。
///
/// Datagram (one UDP payload, at most MTU bytes, little-endian), 9-byte header:
///   kind u8 | conv u32 (the server's id of the connection = KCPSocket.RemoteConn, 0 in SYN)
///           | peer u32 (the client's id = KCPSocket.LocalConn)
///   kind 1 SYN     client -> server, no body. Resent every 250 ms until ACCEPT; the connect gives up after 5 s.
///   kind 2 ACCEPT  server -> client, no body; conv = the new connection's id. A repeated SYN gets the same answer.
///   kind 3 FIN     either way, body: error i32. The receiver closes the connection; it is not acknowledged.
///   kind 4 DATA    body: zero or more KCP segments (zero = keep-alive, sent after 1 s without output).
/// KCP segment, 16-byte header followed by len bytes:
///   cmd u8 (81 PUSH, 82 ACK) | frg u8 | len u16 | sn u32 | una u32 | ts u32
///   PUSH carries one fragment of a frame, frg 1 = more fragments of the frame follow, 0 = last one.
///   ACK acknowledges sn and echoes the ts of that PUSH (round-trip time). una on every segment is the
///   sender's next expected sn (cumulative acknowledgement).
/// A PUSH is retransmitted when its rto passes without acknowledgement (rto from the measured RTT, times 1.5 per
/// retry). There is no receive window: whole frames are handed over as soon as they complete, so the receiver only
/// holds out-of-order segments, which the sender's fixed window WND already bounds.
/// </summary>
public sealed class Kcp
{
    public const int MTU = 1200, HEAD = 9, SEG_HEAD = 16, MSS = MTU - HEAD - SEG_HEAD;
    public const byte SYN = 1, ACCEPT = 2, FIN = 3, DATA = 4;
    private const byte PUSH = 81, ACK = 82;
    private const int WND = 64, DEAD_LINK = 20, RTO_MIN = 30, RTO_MAX = 5000, INTERVAL = 10, KEEP_ALIVE = 1000;

    private sealed class Seg
    {
        public byte Frg;
        public uint Sn, Ts;
        public int ResendTs, Rto, Xmit;
        public byte[] Data;
    }

    private readonly Action<byte[], int> output;
    private readonly byte[] buf = new byte[MTU];
    private readonly Queue<Seg> sndQueue = new Queue<Seg>();
    private readonly List<Seg> sndBuf = new List<Seg>();
    private readonly Dictionary<uint, Seg> rcvBuf = new Dictionary<uint, Seg>();
    private readonly List<uint> acks = new List<uint>();       // sn, ts pairs
    private readonly MemoryStream partial = new MemoryStream();
    private readonly Queue<byte[]> frames = new Queue<byte[]>();
    private uint sndUna, sndNxt, rcvNxt;
    private int srtt, rttVar, rto = 200, lastOut = System.Environment.TickCount;

    /// <summary>A segment went unacknowledged DEAD_LINK times.</summary>
    public bool Dead { get; private set; }
    /// <summary>Everything sent has been acknowledged.</summary>
    public bool Idle => sndQueue.Count == 0 && sndBuf.Count == 0;

    /// <param name="output">sends one datagram (buffer, length); the buffer is reused afterwards</param>
    public Kcp(uint conv, uint peer, Action<byte[], int> output)
    {
        this.output = output;
        Header(buf, DATA, conv, peer);
    }

    public static void Header(byte[] b, byte kind, uint conv, uint peer)
    {
        b[0] = kind;
        Put32(b, 1, conv);
        Put32(b, 5, peer);
    }

    public static void Put32(byte[] b, int i, uint v)
    {
        b[i] = (byte)v; b[i + 1] = (byte)(v >> 8); b[i + 2] = (byte)(v >> 16); b[i + 3] = (byte)(v >> 24);
    }

    public static uint Get32(byte[] b, int i)
    {
        return (uint)(b[i] | b[i + 1] << 8 | b[i + 2] << 16 | b[i + 3] << 24);
    }

    /// <summary>Queues one whole frame, cut into MSS-sized fragments.</summary>
    public void Send(byte[] frame)
    {
        int off = 0;
        do
        {
            int n = Math.Min(MSS, frame.Length - off);
            Seg s = new Seg { Data = new byte[n], Frg = (byte)(off + n < frame.Length ? 1 : 0) };
            Buffer.BlockCopy(frame, off, s.Data, 0, n);
            sndQueue.Enqueue(s);
            off += n;
        } while (off < frame.Length);
    }

    /// <summary>Takes the next whole received frame, in order.</summary>
    public bool Recv(out byte[] frame)
    {
        return frames.TryDequeue(out frame);
    }

    /// <summary>Reads the segments of a DATA datagram's body.</summary>
    public void Input(byte[] d, int p, int len)
    {
        int end = p + len;
        while (end - p >= SEG_HEAD)
        {
            byte cmd = d[p], frg = d[p + 1];
            int n = d[p + 2] | d[p + 3] << 8;
            uint sn = Get32(d, p + 4), una = Get32(d, p + 8), ts = Get32(d, p + 12);
            p += SEG_HEAD;
            if (end - p < n)
            {
                break;
            }
            while (sndBuf.Count > 0 && (int)(sndBuf[0].Sn - una) < 0)
            {
                sndBuf.RemoveAt(0);
            }
            if (cmd == ACK)
            {
                int i = sndBuf.FindIndex(s => s.Sn == sn);
                if (i >= 0)
                {
                    UpdateRto(System.Environment.TickCount - (int)ts);
                    sndBuf.RemoveAt(i);
                }
            }
            else if (cmd == PUSH && (int)(sn - (rcvNxt + WND)) < 0)
            {
                acks.Add(sn);
                acks.Add(ts);
                if ((int)(sn - rcvNxt) >= 0 && !rcvBuf.ContainsKey(sn))
                {
                    byte[] data = new byte[n];
                    Buffer.BlockCopy(d, p, data, 0, n);
                    rcvBuf[sn] = new Seg { Frg = frg, Data = data };
                }
            }
            p += n;
        }
        sndUna = sndBuf.Count > 0 ? sndBuf[0].Sn : sndNxt;
        while (rcvBuf.Remove(rcvNxt, out Seg seg))
        {
            rcvNxt++;
            partial.Write(seg.Data, 0, seg.Data.Length);
            if (seg.Frg == 0)
            {
                frames.Enqueue(partial.ToArray());
                partial.SetLength(0);
            }
        }
    }

    private void UpdateRto(int rtt)
    {
        if (rtt < 0)
        {
            return;
        }
        if (srtt == 0)
        {
            srtt = Math.Max(rtt, 1);
            rttVar = rtt / 2;
        }
        else
        {
            rttVar = (3 * rttVar + Math.Abs(rtt - srtt)) / 4;
            srtt = Math.Max((7 * srtt + rtt) / 8, 1);
        }
        rto = Math.Clamp(srtt + Math.Max(INTERVAL, 4 * rttVar), RTO_MIN, RTO_MAX);
    }

    /// <summary>Sends pending acknowledgements, new fragments within the window, due retransmissions and keep-alives.</summary>
    public void Flush()
    {
        int now = System.Environment.TickCount, n = HEAD;
        for (int i = 0; i < acks.Count; i += 2)
        {
            n = Put(n, ACK, 0, acks[i], acks[i + 1], null);
        }
        acks.Clear();
        while (sndQueue.Count > 0 && (int)(sndNxt - (sndUna + WND)) < 0)
        {
            Seg s = sndQueue.Dequeue();
            s.Sn = sndNxt++;
            sndBuf.Add(s);
        }
        foreach (Seg s in sndBuf)
        {
            if (s.Xmit == 0)
            {
                s.Rto = rto;
            }
            else if (now - s.ResendTs >= 0)
            {
                s.Rto = Math.Min(s.Rto + s.Rto / 2, RTO_MAX);
            }
            else
            {
                continue;
            }
            if (++s.Xmit > DEAD_LINK)
            {
                Dead = true;
            }
            s.Ts = (uint)now;
            s.ResendTs = now + s.Rto;
            n = Put(n, PUSH, s.Frg, s.Sn, s.Ts, s.Data);
        }
        if (n > HEAD || now - lastOut >= KEEP_ALIVE)
        {
            Out(n);
        }
    }

    private int Put(int n, byte cmd, byte frg, uint sn, uint ts, byte[] data)
    {
        int len = data == null ? 0 : data.Length;
        if (n + SEG_HEAD + len > MTU)
        {
            Out(n);
            n = HEAD;
        }
        buf[n] = cmd;
        buf[n + 1] = frg;
        buf[n + 2] = (byte)len;
        buf[n + 3] = (byte)(len >> 8);
        Put32(buf, n + 4, sn);
        Put32(buf, n + 8, rcvNxt);
        Put32(buf, n + 12, ts);
        if (len > 0)
        {
            Buffer.BlockCopy(data, 0, buf, n + SEG_HEAD, len);
        }
        return n + SEG_HEAD + len;
    }

    private void Out(int n)
    {
        lastOut = System.Environment.TickCount;
        output(buf, n);
    }
}
