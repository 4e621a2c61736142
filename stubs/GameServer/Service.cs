// Stand-in for the game's servers: what one connection answers. Each received packet gets one log line: the
// connection kind, the opcode name and number, and the decoded fields of a handled opcode, or the body
// length and bytes of any other.
using System;
using System.IO;

public abstract class Service
{
    protected readonly Store m_store;

    protected Service(Store store)
    {
        m_store = store;
    }

    public abstract string Kind { get; }

    public abstract string Name(ushort opcode);

    // Answers a handled opcode and returns true; false leaves the packet unanswered.
    protected abstract bool Handle(Connection connection, Packet packet);

    // The body as the client wrote its fields, before any encoding of the protocol.
    protected virtual Packet Decode(Packet packet)
    {
        return packet;
    }

    public void Receive(Connection connection, Packet packet)
    {
        packet = Decode(packet);
        byte[] body = packet.Body;
        string text;
        try
        {
            text = Handle(connection, packet) ? packet.Fields : "not handled, " + body.Length + " bytes: " + Connection.Hex(body);
        }
        catch (EndOfStreamException e)
        {
            text = packet.Fields + " ... " + e.Message + "; " + body.Length + " bytes: " + Connection.Hex(body);
        }
        Connection.Print("<- " + Kind + " " + Name(packet.Opcode) + "(" + packet.Opcode + ") " + packet.Note + text);
    }
}
