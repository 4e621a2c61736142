using System;
using System.Linq;
using System.Text;

// Server packets from their fields in the order their handlers read them, and the bytes of what the
// client sent as the server stand-in logs a packet it does not decode.
static class Packets
{
    public static NetPacket Make(ushort opcode, params object[] fields)
    {
        NetPacket p = NetPacket.CreateNetPacket(opcode);
        Write(p, fields);
        return p;
    }

    public static NetPacket Make(Enum opcode, params object[] fields)
    {
        return Make(Convert.ToUInt16(opcode), fields);
    }

    // Each field as its type is written; the fields of a nested array are spliced in.
    public static void Write(NetPacket p, params object[] fields)
    {
        foreach (object f in fields)
        {
            if (f is object[]) Write(p, (object[])f);
            else if (f is uint) p.Write((uint)f);
            else if (f is int) p.Write((int)f);
            else if (f is ulong) p.Write((ulong)f);
            else if (f is byte) p.Write((byte)f);
            else if (f is ushort) p.Write((ushort)f);
            else if (f is bool) p.Write((bool)f);
            else if (f is float) p.Write((float)f);
            else if (f is string) p.Write((string)f);
            else throw new ArgumentException(f.GetType().Name);
        }
    }

    public static void Receive(Enum opcode, params object[] fields)
    {
        Client.Receive(Make(opcode, fields));
    }

    public static string Hex(params uint[] fields)
    {
        return string.Concat(fields.Select(f => Hex(BitConverter.GetBytes(f))));
    }

    public static string Hex(string text)
    {
        return Hex(Encoding.UTF8.GetBytes(text));
    }

    static string Hex(byte[] bytes)
    {
        return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
    }
}
