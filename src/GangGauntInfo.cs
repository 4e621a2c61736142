// A challenge between two gangs: the other gang, when, and the declaration text.
public class GangGauntInfo
{
    public uint gangId;
    public uint time;
    public string fightBook;

    public GangGauntInfo(uint gangId, uint time, string fightBook)
    {
        this.gangId = gangId;
        this.time = time;
        this.fightBook = fightBook;
    }
}
