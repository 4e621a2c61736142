/*
 * Drives the client's receive path over a loopback TCP socket and tests its pieces on their own.
 * Frame and Lz4 build wire bytes by hand, the way a server would, so the socket test can feed a
 * split multi-pack and compare what lands in NetSession.m_msgQueue. Pump stands in for the game
 * loop by calling the client socket's Update until a condition holds. The other tests cover the
 * reconnect retry, NetPacket reads that run past the end, the CircularBuffer's wrap and the
 * sequence byte on outgoing packets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using K4os.Compression.LZ4;
using Xunit;

// The socket's framing (4-byte header, LZ4 flag, multi-packs), NetPacket reads and Verify.
public class PacketFramingTests
{
    /// <summary>
    /// Builds one frame: a ushort total size that counts the header, then the ushort opcode, then
    /// the body, both ushorts in BitConverter's native byte order. An empty body writes only the
    /// four header bytes.
    /// </summary>
    static byte[] Frame(ushort opcode, byte[] body)
    {
        MemoryStream wire = new MemoryStream();
        wire.Write(BitConverter.GetBytes((ushort)(body.Length + ClientSocket.PACKET_HEADER_SIZE)), 0, 2);
        wire.Write(BitConverter.GetBytes(opcode), 0, 2);
        wire.Write(body, 0, body.Length);
        return wire.ToArray();
    }

    /// <summary>
    /// Lays out a packed body as a size prefix and a block: a four-byte uncompressed length, then
    /// the LZ4 block. The target is sized by MaximumOutputSize so Encode cannot run out of room,
    /// and only the encoded length is copied.
    /// </summary>
    static byte[] Lz4(byte[] body)
    {
        byte[] target = new byte[LZ4Codec.MaximumOutputSize(body.Length)];
        int length = LZ4Codec.Encode(body, 0, body.Length, target, 0, target.Length);
        byte[] packed = new byte[4 + length];
        Buffer.BlockCopy(BitConverter.GetBytes(body.Length), 0, packed, 0, 4);
        Buffer.BlockCopy(target, 0, packed, 4, length);
        return packed;
    }

    static byte[] Body(NetPacket packet)
    {
        // ToArray returns the whole content whatever the read position is, so a packet that has
        // already been read still compares in full.
        return packet.Content.ToArray();
    }

    [Fact]
    public void AMultiPackSplitAcrossReadsArrivesAsItsPacketsInOrder()
    {
        Client.Boot();
        NetPacket plain = NetPacket.CreateNetPacket((ushort)100);
        plain.Write((uint)7);
        plain.Write("seven");
        NetPacket big = NetPacket.CreateNetPacket((ushort)101);
        big.Write(new string('x', 300));
        byte[] plainBody = Body(plain), bigBody = Body(big);
        MemoryStream subs = new MemoryStream();
        // Writes the whole first frame, which is its body plus the four header bytes.
        subs.Write(Frame(100, plainBody), 0, plainBody.Length + 4);
        // Setting 0x8000 on opcode 101 marks this sub-packet's body as Lz4's length-prefixed
        // block, so the receiver must unpack it back to bigBody.
        byte[] packed = Frame(101 | 0x8000, Lz4(bigBody));
        subs.Write(packed, 0, packed.Length);
        // The outer opcode carries 0x4000 with its low bits set to 2, matching the two nested
        // frames in its body.
        byte[] wire = Frame(0x4000 | 2, subs.ToArray());
        // A trailing packet with no body shows that a frame of header only is still delivered.
        byte[] empty = Frame(102, new byte[0]);

        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        NetSession session = new NetSession();
        NetPacket[] got;
        try
        {
            session.OpenSession("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            using (Socket server = listener.AcceptSocket())
            {
                // Only three bytes go first, fewer than a header. Pumping for 0.3 seconds must
                // queue nothing, so the socket has to wait for a full frame.
                server.Send(wire, 0, 3, SocketFlags.None);
                Pump(session, () => false, 0.3);
                Assert.Empty(session.m_msgQueue);
                // The rest of the multi-pack and the empty packet follow, and all three packets
                // must come out in send order.
                server.Send(wire, 3, wire.Length - 3, SocketFlags.None);
                server.Send(empty);
                Pump(session, () => session.m_msgQueue.Count == 3, 10);
            }
            got = session.m_msgQueue.ToArray();
        }
        finally
        {
            session.StopSession();
            listener.Stop();
        }
        Assert.Equal(new ushort[] { 100, 101, 102 }, Array.ConvertAll(got, p => p.OpCode));
        Assert.Equal(plainBody, Body(got[0]));
        Assert.Equal(bigBody, Body(got[1]));
        Assert.Empty(Body(got[2]));
        uint seven;
        string name;
        got[0].Read(out seven);
        got[0].Read(out name);
        Assert.Equal(7u, seven);
        Assert.Equal("seven", name);
    }

    /// <summary>
    /// Calls Update every 5 ms until done is true or time runs out. It never fails on timeout, so
    /// callers assert afterwards.
    /// </summary>
    static void Pump(NetSession session, Func<bool> done, double seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            session.GetClientSocket().Update();
            System.Threading.Thread.Sleep(5);
        }
    }

    // NetSession's retry: a dropped connection shows the waiting box and is opened again.
    [Fact]
    public void ADroppedConnectionShowsTheWaitingBoxAndReconnects()
    {
        Client.Boot();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        NetSession session = new NetSession();
        try
        {
            session.OpenSession("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            // Accepting and closing at once drops the client's connection right after it opened.
            listener.AcceptSocket().Close();
            // Each session.Update drives the retry, and a pending connection on the listener means
            // the client dialled again.
            Assert.True(Client.RunUntil(() => { session.Update(); return listener.Pending(); }, 10), "no second connection");
            Assert.True(Client.IsOpen("WaitingBox"));
            Assert.Contains("Reconnecting, try 1 of 10", Client.Screen());
            using (Socket again = listener.AcceptSocket())
            {
                // m_nReconnection back at 0 marks the end of the retry. By then the link must be
                // up and the waiting box gone.
                Assert.True(Client.RunUntil(() => { session.Update(); return session.m_nReconnection == 0; }, 10), "the retry did not end");
                Assert.True(session.IsConnectionOk());
                Assert.False(Client.IsOpen("WaitingBox"));
            }
        }
        finally
        {
            session.StopSession();
            listener.Stop();
        }
    }

    [Fact]
    public void ReadingPastTheEndOfAPacketThrows()
    {
        // Two bytes are written and then a four-byte uint is read from the start, so the read must
        // throw rather than return part of a value.
        NetPacket packet = NetPacket.CreateNetPacket((ushort)1);
        packet.Write((ushort)2);
        packet.Content.Position = 0;
        uint value;
        Assert.Throws<EndOfStreamException>(() => packet.Read(out value));

        // Rewinding and overwriting leaves a string length of 10 followed by a single byte, so the
        // string read runs out.
        packet.Content.Position = 0;
        packet.Write((ushort)10);
        packet.Write((byte)65);
        packet.Content.Position = 0;
        string text;
        Assert.Throws<EndOfStreamException>(() => packet.Read(out text));

        // 0x4001 carries the multi-pack flag, and the four bytes after it do not make a complete
        // sub-packet, so reading one must throw.
        NetPacket multi = NetPacket.CreateNetPacket((ushort)0x4001);
        multi.Write((ushort)3);
        multi.Write((ushort)9);
        multi.Content.Position = 0;
        NetPacket sub;
        Assert.Throws<EndOfStreamException>(() => multi.Read(out sub));
    }

    [Fact]
    public void TheRingBufferWrapsAndKnowsWhenItIsFull()
    {
        // Trace with capacity 8: writing and removing six bytes leaves both ends at offset 6. The
        // next four bytes then wrap, with 7 and 8 at offsets 6 and 7, and 9 and 10 at offsets 0
        // and 1.
        CircularBuffer ring = new CircularBuffer();
        ring.Allocate(8);
        ring.Write(new byte[] { 1, 2, 3, 4, 5, 6 }, 6);
        ring.Remove(6);
        ring.Write(new byte[] { 7, 8, 9, 10 }, 4);
        byte[] read = new byte[4];
        // Read copies without consuming: the used size is still 4 afterwards, and only Remove
        // frees space.
        ring.Read(read, 4);
        Assert.Equal(new byte[] { 7, 8, 9, 10 }, read);
        Assert.Equal(4, ring.GetUsedSpaceSize());
        ring.Write(new byte[] { 11, 12, 13, 14 }, 4);
        Assert.Equal(8, ring.GetUsedSpaceSize());
        Assert.Equal(0, ring.GetFreeSpaceSize());
        ring.Remove(4);
        ring.Read(read, 4);
        Assert.Equal(new byte[] { 11, 12, 13, 14 }, read);
        Assert.Equal(4, ring.GetFreeSpaceSize());
    }

    // GameSession.SendPacket encodes most packets with Verify and a rolling sequence byte; the
    // server stand-in undoes it and logs the plain body.
    [Fact]
    public void VerifiedPacketsReachTheServerDecodedWithRisingSequence()
    {
        Client.EnterWorld();
        GameSession session = Hero.MyHero.GameServerSession;
        // Each ulong body appears in the server log in little-endian order, so 0x0102030405060708
        // shows as 0807060504030201.
        session.SendChangeTarget(0x0102030405060708UL);
        session.SendChangeTarget(0x1112131415161718UL);
        Assert.True(Client.RunUntil(() => Regex.Matches(Client.ServerLog, @"CMSG_CHANGE_TARGET\(\d+\) seq=(\d+) not handled, 8 bytes: (0807060504030201|1817161514131211)").Count == 2, 10), Client.ServerLog);
        MatchCollection lines = Regex.Matches(Client.ServerLog, @"CMSG_CHANGE_TARGET\(\d+\) seq=(\d+) (.*)");
        // The latest line must carry no mismatch note from the server's check. Its sequence must
        // be one above the line before, wrapping from 255 to 0.
        Assert.DoesNotContain("do not match", lines[lines.Count - 1].Value);
        Assert.Equal((int.Parse(lines[lines.Count - 2].Groups[1].Value) + 1) % 256, int.Parse(lines[lines.Count - 1].Groups[1].Value));
    }
}
