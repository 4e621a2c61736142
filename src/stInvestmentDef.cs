using ZalleVik;

// One investment offer from the server; PacketTo reads the fields in the order they are declared. isRed is the client's own flag.
public class stInvestmentDef : UIItemData
{
    public uint investid;
    public uint startTime;
    public uint endTime;
    public uint lvlimit;
    public uint viplimit;
    public uint backtype;
    public uint deposits;
    public uint percentback;
    public uint percentresid;
    public bool isRed;

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out investid);
        packet.Read(out startTime);
        packet.Read(out endTime);
        packet.Read(out lvlimit);
        packet.Read(out viplimit);
        packet.Read(out backtype);
        packet.Read(out deposits);
        packet.Read(out percentback);
        packet.Read(out percentresid);
    }
}
