// Stand-in for the game's servers: one packet of the client's protocol (src/NetPacket.cs): an opcode and a
// little-endian body; a string is a ushort byte length and UTF-8 bytes. Each named read or write is noted
// in Fields, so that the log shows what was decoded or sent.
using System;
using System.IO;
using System.Text;

public class Packet
{
    public ushort Opcode;
    public string Note = string.Empty;
    private MemoryStream m_body;
    private StringBuilder m_fields = new StringBuilder();

    public Packet(ushort opcode)
    {
        Opcode = opcode;
        m_body = new MemoryStream();
    }

    public Packet(ushort opcode, byte[] body)
    {
        Opcode = opcode;
        m_body = new MemoryStream(body, 0, body.Length, false, true);
    }

    public byte[] Body
    {
        get { return m_body.ToArray(); }
    }

    public string Fields
    {
        get { return m_fields.ToString(); }
    }

    public bool AtEnd
    {
        get { return m_body.Position == m_body.Length; }
    }

    public void Field(string name, object value)
    {
        if (name == null)
            return;
        if (m_fields.Length > 0)
            m_fields.Append(' ');
        m_fields.Append(name).Append('=');
        m_fields.Append(value is string ? "\"" + value + "\"" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    }

    private byte[] Take(int count)
    {
        if (m_body.Length - m_body.Position < count)
            throw new EndOfStreamException("body ends before the field");
        byte[] bytes = new byte[count];
        m_body.Read(bytes, 0, count);
        return bytes;
    }

    public byte U8(string name)
    {
        byte v = Take(1)[0];
        Field(name, v);
        return v;
    }

    public bool Bool(string name)
    {
        bool v = Take(1)[0] != 0;
        Field(name, v);
        return v;
    }

    public ushort U16(string name)
    {
        ushort v = BitConverter.ToUInt16(Take(2), 0);
        Field(name, v);
        return v;
    }

    public uint U32(string name)
    {
        uint v = BitConverter.ToUInt32(Take(4), 0);
        Field(name, v);
        return v;
    }

    public int I32(string name)
    {
        int v = BitConverter.ToInt32(Take(4), 0);
        Field(name, v);
        return v;
    }

    public ulong U64(string name)
    {
        ulong v = BitConverter.ToUInt64(Take(8), 0);
        Field(name, v);
        return v;
    }

    public float F32(string name)
    {
        float v = BitConverter.ToSingle(Take(4), 0);
        Field(name, v);
        return v;
    }

    public string Str(string name)
    {
        ushort length = BitConverter.ToUInt16(Take(2), 0);
        string v = Encoding.UTF8.GetString(Take(length));
        Field(name, v);
        return v;
    }

    private Packet Put(string name, object value, byte[] bytes)
    {
        m_body.Write(bytes, 0, bytes.Length);
        Field(name, value);
        return this;
    }

    public Packet PutU8(string name, byte v) { return Put(name, v, new byte[] { v }); }
    public Packet PutBool(string name, bool v) { return Put(name, v, new byte[] { (byte)(v ? 1 : 0) }); }
    public Packet PutU16(string name, ushort v) { return Put(name, v, BitConverter.GetBytes(v)); }
    public Packet PutU32(string name, uint v) { return Put(name, v, BitConverter.GetBytes(v)); }
    public Packet PutI32(string name, int v) { return Put(name, v, BitConverter.GetBytes(v)); }
    public Packet PutU64(string name, ulong v) { return Put(name, v, BitConverter.GetBytes(v)); }
    public Packet PutF32(string name, float v) { return Put(name, v, BitConverter.GetBytes(v)); }

    public Packet PutStr(string name, string v)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(v);
        PutU16(null, (ushort)bytes.Length);
        return Put(name, v, bytes);
    }

    public Packet PutBytes(byte[] bytes)
    {
        m_body.Write(bytes, 0, bytes.Length);
        return this;
    }
}
