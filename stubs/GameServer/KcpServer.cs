// Stand-in for the game servers' KCP listener (Gate/Trade/Fight): the server side of the protocol in Proto/src/Kcp.cs.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Listens on 127.0.0.1:port. Events run on the server's own thread; Send and Close may be called from any thread.
/// </summary>
public sealed class KcpServer : IDisposable
{
    private const int DeadTimeout = 10000, CloseTimeout = 3000;

    private sealed class Conn
    {
        public uint Id, Peer;
        public IPEndPoint EndPoint;
        public Kcp Kcp;
        public int LastRecv, CloseAt, Error;
        public bool Closing;
    }

    /// <summary>A client connected (connection id).</summary>
    public event Action<uint> Connected;
    /// <summary>A whole frame from a connection: ushort code (little-endian) + body.</summary>
    public event Action<uint, byte[]> Received;
    /// <summary>A connection ended: peer FIN, 10 s without datagrams, or after Close.</summary>
    public event Action<uint> Disconnected;
    public int Port { get; }

    /// <summary>Test hook: drop the Nth outgoing / incoming datagram that carries segments (1-based, 0 = none).</summary>
    internal int DropOutgoing, DropIncoming;
    private int outCount, inCount;

    private readonly Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
    private readonly Dictionary<uint, Conn> conns = new Dictionary<uint, Conn>();
    private readonly Thread thread;
    private uint nextId = (uint)Random.Shared.Next(1, 1 << 30);
    private volatile bool disposed;

    /// <param name="port">0 picks a free port (see Port)</param>
    public KcpServer(int port = 0)
    {
        socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
        Port = ((IPEndPoint)socket.LocalEndPoint).Port;
        thread = new Thread(Run) { IsBackground = true, Name = "KcpServer:" + Port };
        thread.Start();
    }

    /// <summary>Sends one whole frame to a connection (ignored if it is gone or closing).</summary>
    public void Send(uint conn, byte[] frame)
    {
        lock (conns)
        {
            if (conns.TryGetValue(conn, out Conn c) && !c.Closing)
            {
                c.Kcp.Send(frame);
            }
        }
    }

    /// <summary>Closes a connection once what was sent to it is acknowledged (at most 3 s), then sends FIN.</summary>
    public void Close(uint conn, int error = 0)
    {
        lock (conns)
        {
            if (conns.TryGetValue(conn, out Conn c) && !c.Closing)
            {
                c.Closing = true;
                c.Error = error;
                c.CloseAt = System.Environment.TickCount + CloseTimeout;
            }
        }
    }

    public void Dispose()
    {
        lock (conns)
        {
            disposed = true;
            foreach (Conn c in conns.Values)
            {
                SendFin(c);
            }
            conns.Clear();
        }
        socket.Close();
        thread.Join(1000);
    }

    private void Run()
    {
        byte[] buf = new byte[Kcp.MTU];
        EndPoint from = new IPEndPoint(IPAddress.Any, 0);
        while (!disposed)
        {
            try
            {
                if (socket.Poll(10000, SelectMode.SelectRead))
                {
                    while (socket.Available > 0)
                    {
                        int n = socket.ReceiveFrom(buf, ref from);
                        lock (conns)
                        {
                            OnDatagram(buf, n, (IPEndPoint)from);
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            lock (conns)
            {
                if (!disposed)
                {
                    Tick();
                }
            }
        }
    }

    private void OnDatagram(byte[] buf, int n, IPEndPoint from)
    {
        if (n < Kcp.HEAD)
        {
            return;
        }
        uint conv = Kcp.Get32(buf, 1), peer = Kcp.Get32(buf, 5);
        Conn c;
        if (buf[0] == Kcp.SYN)
        {
            c = null;
            foreach (Conn x in conns.Values)
            {
                if (x.Peer == peer && x.EndPoint.Equals(from))
                {
                    c = x;
                }
            }
            bool isNew = c == null;
            if (isNew)
            {
                c = new Conn { Id = nextId++, Peer = peer, EndPoint = from, LastRecv = System.Environment.TickCount };
                IPEndPoint to = from;
                c.Kcp = new Kcp(c.Id, peer, (b, len) => SendRaw(b, len, to));
                conns[c.Id] = c;
            }
            if (isNew)
            {
                Connected?.Invoke(c.Id);
            }
            byte[] accept = new byte[Kcp.HEAD];
            Kcp.Header(accept, Kcp.ACCEPT, c.Id, peer);
            SendRaw(accept, accept.Length, from);
            return;
        }
        if (!conns.TryGetValue(conv, out c) || c.Peer != peer || !c.EndPoint.Equals(from))
        {
            if (buf[0] == Kcp.DATA)
            {
                SendFin(new Conn { Id = conv, Peer = peer, EndPoint = from });   // unknown connection
            }
            return;
        }
        c.LastRecv = System.Environment.TickCount;
        if (buf[0] == Kcp.FIN)
        {
            conns.Remove(c.Id);
            Disconnected?.Invoke(c.Id);
        }
        else if (buf[0] == Kcp.DATA && !(n > Kcp.HEAD && ++inCount == DropIncoming))
        {
            c.Kcp.Input(buf, Kcp.HEAD, n - Kcp.HEAD);
        }
    }

    private void Tick()
    {
        int now = System.Environment.TickCount;
        foreach (Conn c in new List<Conn>(conns.Values))
        {
            while (conns.ContainsKey(c.Id) && c.Kcp.Recv(out byte[] frame))
            {
                Received?.Invoke(c.Id, frame);
            }
            if (!conns.ContainsKey(c.Id))
            {
                continue;
            }
            c.Kcp.Flush();
            if (c.Kcp.Dead || now - c.LastRecv > DeadTimeout || c.Closing && (c.Kcp.Idle || now - c.CloseAt >= 0))
            {
                SendFin(c);
                conns.Remove(c.Id);
                Disconnected?.Invoke(c.Id);
            }
        }
    }

    private void SendFin(Conn c)
    {
        byte[] fin = new byte[Kcp.HEAD + 4];
        Kcp.Header(fin, Kcp.FIN, c.Id, c.Peer);
        Kcp.Put32(fin, Kcp.HEAD, (uint)c.Error);
        SendRaw(fin, fin.Length, c.EndPoint);
    }

    private void SendRaw(byte[] buf, int len, IPEndPoint to)
    {
        if (buf[0] == Kcp.DATA && len > Kcp.HEAD && ++outCount == DropOutgoing)
        {
            return;
        }
        try
        {
            socket.SendTo(buf, 0, len, SocketFlags.None, to);
        }
        catch (Exception)
        {
        }
    }
}
