/*
 * Reads one team record from a packet, field by field, in the order the packet carries them.
 */
using ZalleVik;

// One team of the team hall list (RaidTeam.m_teamerInfo).
public class RaidTeamInfo : UIItemData
{
    public uint teamId;
    public ulong leaderGuid;
    public string leaderName = string.Empty;
    public uint leaderLevel;
    public uint fighting;
    public uint memberCount;
    public string message = string.Empty;
    /// <summary>
    /// Not part of the packet; LoadFromPacket leaves it unchanged.
    /// </summary>
    public bool bApply;

    public void LoadFromPacket(NetPacket packet)
    {
        // The read order must match the packet layout exactly: teamId, leaderGuid, leaderName,
        // leaderLevel, fighting, memberCount, message.
        packet.Read(out teamId);
        packet.Read(out leaderGuid);
        packet.Read(out leaderName);
        packet.Read(out leaderLevel);
        packet.Read(out fighting);
        packet.Read(out memberCount);
        packet.Read(out message);
    }
}
