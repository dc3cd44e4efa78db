/*
 * Runs a KCPSocket client against an in-process KcpServer over loopback and checks both
 * directions. Each request frame must reach the server once and in order, each reply must reach
 * its registered handler, and a message spanning several datagrams must arrive whole. The server's
 * Received handler decodes each frame and answers through server.Send. The client connects, sends,
 * then pumps UpdateLive until the replies are in. One run is clean; the other has the server lose
 * datagrams, so the same checks pass only if lost ones are sent again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Proto;
using Xunit;

public class KcpSocketTests
{
    [Fact]
    public void FramesArriveWholeOnceInOrderAndRepliesReachTheHandlers()
    {
        Exchange(0, 0);
    }

    [Fact]
    public void DroppedDatagramsAreResent()
    {
        // the 2nd datagram with segments each way is lost: the client's second request, the server's second reply
        Exchange(2, 2);
    }

    /// <summary>
    /// Sends 20 C2G_LoginGate{GateId=i} and one C2G_CreateRole larger than the MTU, the way NetMgr's GateSend does;
    /// the server answers G2C_Ping{Time=i} and G2C_CreateRole{Message=RoleName}, dispatched by UpdateLive.
    /// </summary>
    private static void Exchange(int dropOutgoing, int dropIncoming)
    {
        const int count = 20;
        // At the end, bigReply must equal this string, which shows the multi-datagram message came
        // back whole in both directions.
        string big = new string('k', 6000);
        List<long> seen = new List<long>();
        using KcpServer server = new KcpServer { DropOutgoing = dropOutgoing, DropIncoming = dropIncoming };
        server.Received += (conn, frame) =>
        {
            MemoryBuffer req = new MemoryBuffer();
            req.Write(frame, 0, frame.Length);
            // Skips the 2-byte message code at frame[0..1] so Deserialize starts at the body;
            // without this the code would be parsed as body bytes.
            req.Seek(2, SeekOrigin.Begin);
            MemoryBuffer rsp = new MemoryBuffer();
            // Any code other than C2G_LoginGate is taken to be the single CreateRole request.
            if (BitConverter.ToUInt16(frame, 0) == (ushort)OuterMessage.C2G_LoginGate)
            {
                long id = ((C2G_LoginGate)MessageSerializeHelper.Deserialize(typeof(C2G_LoginGate), req)).GateId;
                seen.Add(id);
                MessageSerializeHelper.MessageToStream(OuterMessage.G2C_Ping, rsp, new G2C_Ping { Time = id });
            }
            else
            {
                string name = ((C2G_CreateRole)MessageSerializeHelper.Deserialize(typeof(C2G_CreateRole), req)).RoleName;
                MessageSerializeHelper.MessageToStream(OuterMessage.G2C_CreateRole, rsp, new G2C_CreateRole { Message = name });
            }
            server.Send(conn, rsp.ToArray());
        };

        KCPSocket socket = new KCPSocket(AddressFamily.InterNetwork);
        List<long> replies = new List<long>();
        string bigReply = null;
        socket.RigisterMsgRecv(OuterMessage.G2C_Ping, buf => replies.Add(((G2C_Ping)MessageSerializeHelper.Deserialize(typeof(G2C_Ping), buf)).Time));
        socket.RigisterMsgRecv(OuterMessage.G2C_CreateRole, buf => bigReply = ((G2C_CreateRole)MessageSerializeHelper.Deserialize(typeof(G2C_CreateRole), buf)).Message);
        // nothing calls UpdateLive while connecting: the handshake completes on its own
        Task<bool> connect = socket.ConnectAsync(new IPEndPoint(IPAddress.Loopback, server.Port));
        Assert.True(connect.Wait(6000) && connect.Result);

        for (long i = 0; i < count; i++)
        {
            Send(socket, OuterMessage.C2G_LoginGate, new C2G_LoginGate { GateId = i });
        }
        Send(socket, OuterMessage.C2G_CreateRole, new C2G_CreateRole { RoleName = big });
        Stopwatch watch = Stopwatch.StartNew();
        // Pumps until all 20 pings and the big reply have arrived or 5 s have passed; on a timeout
        // the loop falls through to the asserts, which then fail.
        while ((replies.Count < count || bigReply == null) && watch.ElapsedMilliseconds < 5000)
        {
            socket.UpdateLive();
            Thread.Sleep(20);
        }
        Thread.Sleep(500);      // give duplicates time to show up
        // Dispatches anything that arrived during the pause, so a late duplicate would add an
        // extra entry to replies.
        socket.UpdateLive();

        // Sequence equality catches any duplicate, gap or reordering: here on the server's side,
        // and on the next line on the client's.
        Assert.Equal(Enumerable.Range(0, count).Select(i => (long)i), seen);
        Assert.Equal(Enumerable.Range(0, count).Select(i => (long)i), replies);
        Assert.Equal(big, bigReply);
        Assert.False(socket.NeedDisconnect);
        socket.Disconnect(socket.LocalConn, socket.RemoteConn, 0, new IPEndPoint(IPAddress.Loopback, server.Port));
        Assert.True(socket.NeedDisconnect);
    }

    private static void Send(KCPSocket socket, OuterMessage code, ProtoObject message)
    {
        MemoryBuffer buf = new MemoryBuffer();
        MessageSerializeHelper.MessageToStream(code, buf, message);
        socket.Send(buf);
    }
}
