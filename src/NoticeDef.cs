// A system notice from the server: its kind bits (SystemNotice) and text.
public class NoticeDef
{
    public uint _type;
    public string _content;

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _type);
        packet.Read(out _content);
    }
}
