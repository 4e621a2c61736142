// Stand-in for the game's servers: one client connection in the framing of src/ClientSocket.cs. A header is
// the ushort total size (header included) and the ushort opcode; opcode bit 15 marks a body packed as the LZ4
// stand-in reads it (stubs/LZ4/LZ4.cs: the unpacked length as 4 little-endian bytes, then one raw LZ4 block);
// bit 14 marks a multi-pack whose low 14 bits count the sub-packets, each a header and body of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using K4os.Compression.LZ4;

public class Connection
{
    public const int HEADER_SIZE = 4;
    private const int PACK_FROM = 64;
    private static readonly object s_print = new object();

    private readonly Socket m_socket;
    private readonly NetworkStream m_stream;
    private readonly Service m_service;
    private readonly List<Packet[]> m_pending = new List<Packet[]>();

    public readonly IPEndPoint Remote;

    public Connection(Socket socket, Service service)
    {
        m_socket = socket;
        m_stream = new NetworkStream(socket, true);
        m_service = service;
        Remote = (IPEndPoint)socket.RemoteEndPoint;
    }

    public static void Print(string line)
    {
        lock (s_print)
        {
            Console.WriteLine(line);
        }
    }

    public void Run()
    {
        Print("++ " + m_service.Kind + " connection from " + Remote);
        try
        {
            byte[] header = new byte[HEADER_SIZE];
            while (ReadFully(header))
            {
                ushort size = BitConverter.ToUInt16(header, 0);
                ushort opcode = BitConverter.ToUInt16(header, 2);
                if (size < HEADER_SIZE)
                    throw new InvalidDataException("packet size " + size + " is below the header size");
                byte[] body = new byte[size - HEADER_SIZE];
                if (!ReadFully(body))
                    break;
                List<Packet> packets = new List<Packet>();
                Unframe(opcode, body, packets);
                foreach (Packet packet in packets)
                {
                    m_service.Receive(this, packet);
                    Flush();
                }
            }
        }
        catch (Exception e)
        {
            Print("!! " + m_service.Kind + " connection " + Remote + ": " + e.Message);
        }
        m_stream.Close();
        Print("-- " + m_service.Kind + " connection from " + Remote + " closed");
    }

    private bool ReadFully(byte[] buffer)
    {
        int done = 0;
        while (done < buffer.Length)
        {
            int n = m_stream.Read(buffer, done, buffer.Length - done);
            if (n <= 0)
                return false;
            done += n;
        }
        return true;
    }

    private static void Unframe(ushort opcode, byte[] body, List<Packet> packets)
    {
        if ((opcode & 0x8000) != 0)
            body = Unpack(body);
        opcode &= 0x7FFF;
        if ((opcode & 0x4000) == 0)
        {
            packets.Add(new Packet(opcode, body));
            return;
        }
        int count = opcode & 0x3FFF;
        int pos = 0;
        for (int i = 0; i < count; i++)
        {
            if (body.Length - pos < HEADER_SIZE)
                throw new InvalidDataException("multi-pack ends before sub-packet " + i);
            ushort size = BitConverter.ToUInt16(body, pos);
            ushort subOpcode = BitConverter.ToUInt16(body, pos + 2);
            if (size < HEADER_SIZE || body.Length - pos < size)
                throw new InvalidDataException("multi-pack sub-packet " + i + " has a bad size " + size);
            byte[] subBody = new byte[size - HEADER_SIZE];
            Buffer.BlockCopy(body, pos + HEADER_SIZE, subBody, 0, subBody.Length);
            Unframe(subOpcode, subBody, packets);
            pos += size;
        }
    }

    private static byte[] Unpack(byte[] packed)
    {
        int size = packed.Length >= 4 ? BitConverter.ToInt32(packed, 0) : -1;
        if (size < 0)
            throw new InvalidDataException("LZ4 body too short or with a negative length");
        byte[] body = new byte[size];
        if (LZ4Codec.Decode(packed, 4, packed.Length - 4, body, 0, size) != size)
            throw new InvalidDataException("LZ4 block does not unpack to " + size + " bytes");
        return body;
    }

    private static byte[] Pack(byte[] body)
    {
        byte[] target = new byte[LZ4Codec.MaximumOutputSize(body.Length)];
        int length = LZ4Codec.Encode(body, 0, body.Length, target, 0, target.Length);
        byte[] packed = new byte[4 + length];
        Buffer.BlockCopy(BitConverter.GetBytes(body.Length), 0, packed, 0, 4);
        Buffer.BlockCopy(target, 0, packed, 4, length);
        return packed;
    }

    // Packets sent while a received packet is handled go out after its log line; several packets given
    // at once go out as one multi-pack.
    public void Send(params Packet[] packets)
    {
        m_pending.Add(packets);
    }

    private void Flush()
    {
        foreach (Packet[] group in m_pending)
        {
            MemoryStream wire = new MemoryStream();
            if (group.Length == 1)
            {
                Print(Frame(group[0], wire, string.Empty));
            }
            else
            {
                MemoryStream subs = new MemoryStream();
                List<string> lines = new List<string>();
                for (int i = 0; i < group.Length; i++)
                    lines.Add(Frame(group[i], subs, "  [" + (i + 1) + "/" + group.Length + "] "));
                ushort opcode = (ushort)(0x4000 | group.Length);
                WriteHeader(wire, HEADER_SIZE + subs.Length, opcode);
                subs.WriteTo(wire);
                Print("-> " + m_service.Kind + " multi-pack 0x" + opcode.ToString("X4") + ": " + group.Length + " packets, " + wire.Length + " bytes");
                foreach (string line in lines)
                    Print(line);
            }
            m_stream.Write(wire.GetBuffer(), 0, (int)wire.Length);
        }
        m_pending.Clear();
    }

    private string Frame(Packet packet, MemoryStream wire, string prefix)
    {
        byte[] body = packet.Body;
        ushort opcode = packet.Opcode;
        string packing = string.Empty;
        if (body.Length >= PACK_FROM)
        {
            byte[] packed = Pack(body);
            packing = " (LZ4 " + body.Length + " -> " + packed.Length + " bytes)";
            body = packed;
            opcode |= 0x8000;
        }
        WriteHeader(wire, HEADER_SIZE + body.Length, opcode);
        wire.Write(body, 0, body.Length);
        return "-> " + m_service.Kind + " " + prefix + m_service.Name(packet.Opcode) + "(" + packet.Opcode + ") " + packet.Fields + packing;
    }

    private static void WriteHeader(MemoryStream wire, long size, ushort opcode)
    {
        if (size > ushort.MaxValue)
            throw new InvalidDataException("packet of " + size + " bytes does not fit the ushort size");
        wire.Write(BitConverter.GetBytes((ushort)size), 0, 2);
        wire.Write(BitConverter.GetBytes(opcode), 0, 2);
    }

    public static string Hex(byte[] bytes)
    {
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < bytes.Length && i < 64; i++)
            text.Append(bytes[i].ToString("x2"));
        if (bytes.Length > 64)
            text.Append("...");
        return text.ToString();
    }
}
