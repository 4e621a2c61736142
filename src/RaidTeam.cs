/*
 * Rebuilds the team list from a server packet: a byte count followed by that many team records,
 * each parsed by RaidTeamInfo, then raises TEAM_INFO_UPDATE.
 */
using System.Collections.Generic;
using ZalleVik;

// The teams the team hall lists, keyed by team id.
public class RaidTeam
{
    public Dictionary<uint, UIItemData> m_teamerInfo = new Dictionary<uint, UIItemData>();

    public void LoadTeamByPacket(NetPacket packet)
    {
        // Cleared first so teams missing from this packet disappear; a repeated team id keeps the
        // later record.
        m_teamerInfo.Clear();
        byte count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            RaidTeamInfo info = new RaidTeamInfo();
            info.LoadFromPacket(packet);
            m_teamerInfo[info.teamId] = info;
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_INFO_UPDATE);
    }
}
