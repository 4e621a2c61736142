// The gang's standing in the league.
public class LeagueInfo
{
    public int _rankIdx = -1;

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _rankIdx);
    }
}
