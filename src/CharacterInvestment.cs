using System.Collections.Generic;

// An investment plan the player bought: when, and which paybacks were taken.
public class CharacterInvestment
{
    public uint investid;
    public uint investtime;
    public List<uint> backids = new List<uint>();

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out investid);
        packet.Read(out investtime);
        uint count;
        packet.Read(out count);
        backids.Clear();
        for (uint i = 0; i < count; ++i)
        {
            uint backid;
            packet.Read(out backid);
            backids.Add(backid);
        }
    }
}
