/// <summary>
/// Parses exactly the base layout; the override only delegates to it.
/// </summary>
public class LeagueCmderInfo : BaseCommanderInfo
{
    public override void PacketTo(NetPacket packet)
    {
        base.PacketTo(packet);
    }
}
