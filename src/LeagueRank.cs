using ZalleVik;

// One gang of a league ranking.
public class LeagueRank : UIItemData
{
    public string _gangName;
    public uint _gangFight;

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _gangName);
        packet.Read(out _gangFight);
    }
}
