using ZalleVik;

// One league match of a gang: round, the two gangs, the winner and when it was fought.
public class LeagueMatchResult : UIItemData
{
    public uint _roundId;
    public uint _matchIdx;
    public uint _matchA;
    public string _matchAName;
    public uint _matchB;
    public string _matchBName;
    public uint _winner;
    public uint _time;

    // Position of the match within its round.
    public int GetMatchIdx()
    {
        return (int)_matchIdx;
    }

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _roundId);
        packet.Read(out _matchIdx);
        packet.Read(out _matchA);
        packet.Read(out _matchAName);
        packet.Read(out _matchB);
        packet.Read(out _matchBName);
        packet.Read(out _winner);
        packet.Read(out _time);
    }
}
