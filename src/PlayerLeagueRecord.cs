// The player's own league record.
public class PlayerLeagueRecord
{
    public uint _sum;
    public uint _win;
    public uint _killPlayerNum;
    public uint _killArrowNum;
    public uint _mineCrystal;

    /// <summary>
    /// Reads five uint values straight into the fields in declaration order; the packet must carry
    /// them in that same order.
    /// </summary>
    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _sum);
        packet.Read(out _win);
        packet.Read(out _killPlayerNum);
        packet.Read(out _killArrowNum);
        packet.Read(out _mineCrystal);
    }
}
