using ZalleVik;

// One payback of an investment plan: on which day it pays what.
public class stInvestBack : UIItemData
{
    public uint backid;
    public uint investid;
    public uint days;
    public uint backtype;
    public uint backnum;

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out backid);
        packet.Read(out investid);
        packet.Read(out days);
        packet.Read(out backtype);
        packet.Read(out backnum);
    }
}
