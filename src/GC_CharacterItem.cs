// One character of the account, as the character list sends it.
public class GC_CharacterItem
{
    public ulong characterGuid;
    public string name;
    public uint cls;
    public uint level;

    public void PacketToStruct(NetPacket packet)
    {
        packet.Read(out characterGuid);
        packet.Read(out name);
        packet.Read(out cls);
        packet.Read(out level);
    }
}
