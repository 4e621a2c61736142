/*
 * Mirrors the hero's team from server packets. LoadTeamByPacket replaces everything,
 * UpdateTeamByPacket refreshes only the header, and LoadMemberByPacket adds or replaces one
 * member; each raises TEAM_UPDATE. m_order keeps joining order for MyOrder, and m_teamerStates
 * holds per-member states that are set separately. All three collections are cleared together and
 * trimmed together when a member leaves.
 */
using System.Collections.Generic;

// The hero's team: its settings and members (Character_Info), keyed by member guid.
public class Team
{
    public ulong m_leaderGuid;
    public TeamDef.TEAMTYPE m_teamType;
    public TeamDef.TeamTargetType m_teamTarget;
    public uint m_teamLimitLevelMin;
    public uint m_teamLimitLevelMax;
    public uint m_teamQuestId;
    public uint m_teamQuestProgressId;
    public Dictionary<ulong, Character_Info> m_members = new Dictionary<ulong, Character_Info>();
    /// <summary>
    /// Guids in the order they first joined; the dictionary's own order is not used for this.
    /// </summary>
    private List<ulong> m_order = new List<ulong>();
    private Dictionary<ulong, uint> m_teamerStates = new Dictionary<ulong, uint>();

    // Header: leader guid, team type, target and level range.
    private void ReadHeader(NetPacket packet)
    {
        uint value;
        // Type and target arrive as uint and are cast to their enums; each Read must stay in this
        // order.
        packet.Read(out m_leaderGuid);
        packet.Read(out value);
        m_teamType = (TeamDef.TEAMTYPE)value;
        packet.Read(out value);
        m_teamTarget = (TeamDef.TeamTargetType)value;
        packet.Read(out m_teamLimitLevelMin);
        packet.Read(out m_teamLimitLevelMax);
    }

    // The header, then the member count and each member.
    public void LoadTeamByPacket(NetPacket packet)
    {
        m_members.Clear();
        m_order.Clear();
        m_teamerStates.Clear();
        ReadHeader(packet);
        byte count;
        // The member count is one byte, so at most 255 members follow.
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            AddMember(packet);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_UPDATE);
    }

    public void UpdateTeamByPacket(NetPacket packet)
    {
        ReadHeader(packet);
        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_UPDATE);
    }

    public void LoadMemberByPacket(NetPacket packet)
    {
        AddMember(packet);
        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_UPDATE);
    }

    private void AddMember(NetPacket packet)
    {
        Character_Info info = new Character_Info();
        info.LoadFromCreatePacket(packet);
        // A repeated guid replaces the stored info but keeps its first place in m_order.
        if (!m_members.ContainsKey(info.guid))
        {
            m_order.Add(info.guid);
        }
        m_members[info.guid] = info;
    }

    // The hero's own removal empties the team.
    public void Remove(ulong guid, bool ignoreMessage)
    {
        // Leader, type and target are kept; only the member and state collections are emptied.
        // Neither path raises TEAM_UPDATE.
        if (Hero.MyHero != null && guid == Hero.MyHero.Guid)
        {
            m_members.Clear();
            m_order.Clear();
            m_teamerStates.Clear();
            return;
        }
        Character_Info info;
        // An unknown guid changes nothing.
        if (m_members.TryGetValue(guid, out info))
        {
            m_members.Remove(guid);
            m_order.Remove(guid);
            m_teamerStates.Remove(guid);
        }
    }

    public void SetTeamerState(ulong guid, uint state)
    {
        m_teamerStates[guid] = state;
    }

    public uint GetTeamerState(ulong guid)
    {
        uint state;
        // Members with no recorded state report TEAMER_STATE_NOT_REPLAY.
        return m_teamerStates.TryGetValue(guid, out state) ? state : (uint)TeamerState.TEAMER_STATE_NOT_REPLAY;
    }

    public Character_Info GetTeamerInfo(ulong guid)
    {
        Character_Info info;
        return m_members.TryGetValue(guid, out info) ? info : null;
    }

    public int GetTeamMemberCount()
    {
        return m_members.Count;
    }

    public bool IsLeader(ulong guid)
    {
        return m_leaderGuid == guid;
    }

    // Social lists and guilds know players by the low part of the guid only.
    public bool HasPlayer(ulong guid)
    {
        uint low = ObjectDef.GET_LOW_GUID(guid);
        foreach (ulong key in m_members.Keys)
        {
            if (ObjectDef.GET_LOW_GUID(key) == low)
            {
                return true;
            }
        }
        return false;
    }

    // The hero's place in the team, in joining order.
    public int MyOrder
    {
        // Gives -1 when there is no hero or the hero is not in m_order; 0 means the hero joined
        // first.
        get { return Hero.MyHero != null ? m_order.IndexOf(Hero.MyHero.Guid) : -1; }
    }

    public void UpdateMyselfInfo()
    {
        Character_Info info = GetTeamerInfo(Hero.MyHero.Guid);
        // Does nothing and raises no event when the hero is not a member.
        if (info == null)
        {
            return;
        }
        info.name = Hero.MyHero.Name;
        // Level is cast to byte, keeping only its low 8 bits, so 300 becomes 44.
        info.lastLevel = (byte)Hero.MyHero.Level;
        info.lastFighting = (uint)Hero.MyHero.m_Fighting;
        info.isOnline = true;
        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_UPDATE);
    }
}
