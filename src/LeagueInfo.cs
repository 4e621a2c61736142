// The gang's standing in the league and its coming match.
public class LeagueInfo
{
    public int _rankIdx = -1;
    public uint _roundId;
    public uint _startTime;
    public MatchVs _matchVs = new MatchVs();

    // The two gangs of the match, their commanders and how many of each are in the match.
    public class MatchVs
    {
        public uint _matchId;
        public uint _matchA;
        public uint _matchB;
        public uint _leaderA;
        public string _leaderAName;
        public uint _leaderACls;
        public uint _leaderB;
        public string _leaderBName;
        public uint _leaderBCls;
        public uint _majorOnlineCountA;
        public uint _minorOnlineCountA;
        public uint _majorOnlineCountB;
        public uint _minorOnlineCountB;

        // The id to enter the match with.
        public uint GetWarId()
        {
            return _matchId;
        }

        public void PacketTo(NetPacket packet)
        {
            packet.Read(out _matchId);
            packet.Read(out _matchA);
            packet.Read(out _matchB);
            packet.Read(out _leaderA);
            packet.Read(out _leaderAName);
            packet.Read(out _leaderACls);
            packet.Read(out _leaderB);
            packet.Read(out _leaderBName);
            packet.Read(out _leaderBCls);
            packet.Read(out _majorOnlineCountA);
            packet.Read(out _minorOnlineCountA);
            packet.Read(out _majorOnlineCountB);
            packet.Read(out _minorOnlineCountB);
        }
    }

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _rankIdx);
        packet.Read(out _roundId);
        packet.Read(out _startTime);
        _matchVs.PacketTo(packet);
    }
}
