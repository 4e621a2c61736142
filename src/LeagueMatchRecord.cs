/*
 * PacketTo decodes the gang's league record from a packet in a fixed field order, which must match
 * the order the sender writes.
 */
using System.Collections.Generic;

// The gang's league record: its rank now, its best rank, and its matches.
public class LeagueMatchRecord
{
    /// <summary>
    /// Stays -1 until a packet has been read.
    /// </summary>
    public int _rankIdx = -1;
    public GangLeagueRecord _gangLeagueRecord = new GangLeagueRecord();
    public List<LeagueMatchResult> _matchList = new List<LeagueMatchResult>();

    public class GangLeagueRecord
    {
        public int _topestRank;
        public uint _sum;
        public uint _win;
    }

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _rankIdx);
        packet.Read(out _gangLeagueRecord._topestRank);
        packet.Read(out _gangLeagueRecord._sum);
        packet.Read(out _gangLeagueRecord._win);
        uint count;
        packet.Read(out count);
        // The list is cleared before it is refilled, so repeated reads replace the matches rather
        // than append them. Each match then reads its own fields from the same packet, in turn.
        _matchList.Clear();
        for (uint i = 0; i < count; ++i)
        {
            LeagueMatchResult match = new LeagueMatchResult();
            match.PacketTo(packet);
            _matchList.Add(match);
        }
    }
}
