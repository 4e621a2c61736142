using ZalleVik;

// One pay-shop entry from the server; PacketTo reads the fields in the order they are declared.
public class PayShopDef : UIItemData
{
    public uint id;
    public uint buyPrice;
    public uint investId;
    public uint channelId;
    public string channelName;

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out id);
        packet.Read(out buyPrice);
        packet.Read(out investId);
        packet.Read(out channelId);
        packet.Read(out channelName);
    }
}
