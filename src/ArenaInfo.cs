using System.Collections.Generic;
using ZalleVik;

// The player's arena: the queue or match it is in, the two teams and their scores, and its arena
// record.
public class ArenaInfo
{
    public ulong arenaGuid;
    public ArenaType arenaType = ArenaType.eArenaCount;
    public ArenaTeamSide arenaTeamSide = ArenaTeamSide.teamInvalid;
    public BattleGroudState ArenaServerState = BattleGroudState.eUnInit;
    // Seconds left before the match starts.
    public float countDown;
    // Time left before a dead player comes back.
    public uint deadCountDown;
    public uint[] m_ArenaScore = new uint[(int)ArenaTeamSide.teamCount];
    public List<UIItemData>[] m_ArenaTeam = new List<UIItemData>[] { new List<UIItemData>(), new List<UIItemData>() };

    public uint score;
    public uint contiwinnum;
    public uint maxcontinum;
    public uint winnum;
    public uint losenum;

    // The two teams: for each side its player count, then each player.
    public void LoadArenaInfo(NetPacket packet)
    {
        for (int side = 0; side < m_ArenaTeam.Length; ++side)
        {
            m_ArenaTeam[side].Clear();
            uint count;
            packet.Read(out count);
            for (uint i = 0; i < count; ++i)
            {
                GladiatorInfo gladiator = new GladiatorInfo();
                gladiator.LoadFromCreatePacket(packet);
                m_ArenaTeam[side].Add(gladiator);
            }
        }
    }

    // The end of a match: each side's score, then for each of its players the kills and score.
    public void LoadResult(NetPacket packet)
    {
        for (int side = 0; side < m_ArenaTeam.Length; ++side)
        {
            packet.Read(out m_ArenaScore[side]);
            uint count;
            packet.Read(out count);
            for (uint i = 0; i < count; ++i)
            {
                ulong guid;
                uint killNum;
                int playerScore;
                packet.Read(out guid);
                packet.Read(out killNum);
                packet.Read(out playerScore);
                GladiatorInfo gladiator = FindGladiator(guid);
                if (gladiator != null)
                {
                    gladiator.killNum = killNum;
                    gladiator.score = playerScore;
                }
            }
        }
        ArenaServerState = BattleGroudState.eFinished;
    }

    public GladiatorInfo FindGladiator(ulong guid)
    {
        for (int side = 0; side < m_ArenaTeam.Length; ++side)
        {
            for (int i = 0; i < m_ArenaTeam[side].Count; ++i)
            {
                GladiatorInfo gladiator = m_ArenaTeam[side][i] as GladiatorInfo;
                if (gladiator != null && gladiator.guid == guid)
                {
                    return gladiator;
                }
            }
        }
        return null;
    }
}
