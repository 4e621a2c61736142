using ZalleVik;

// One row of a ranking list: numeric columns (rank, guid, level, class, power ...) and text columns
// (name, gang name).
public class RankingItem : UIItemData
{
    public uint[] data = new uint[7];
    public string[] str = new string[2];

    public void PacketTo(NetPacket packet)
    {
        for (int i = 0; i < data.Length; ++i)
        {
            packet.Read(out data[i]);
        }
        for (int i = 0; i < str.Length; ++i)
        {
            packet.Read(out str[i]);
        }
    }
}
