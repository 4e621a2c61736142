using System.Collections.Generic;
using ZalleVik;

// One player of the smash arena ranking: score, and the rewards its place gets.
public class ArenaSmashInfo : UIItemData
{
    public uint playerId;
    public string playername;
    public uint score;
    public List<UIItemData> reward = new List<UIItemData>();

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out playerId);
        packet.Read(out playername);
        packet.Read(out score);
    }
}
