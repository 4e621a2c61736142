/*
 * Reads one exchange offer from a network packet, field by field, in the order the sender writes
 * them.
 */
using ZalleVik;

// One exchange offer of an activity: what it costs (currencies and items) and what it gives.
public class Treasure : UIItemData
{
    public uint m_unTreasureId;
    public string m_strName;
    public uint m_isDaily;
    public uint m_unChangeTimes;
    public uint m_unChangeTimesLimit;
    public uint m_unRequireGold;
    public uint m_unRequireBindGold;
    public uint m_unRequireGoldStock;
    public uint m_unRequireSilver;
    public uint m_unRequireItemCount;
    /// <summary>
    /// The arrays are fixed at four slots, and PacketTo always reads exactly four cost pairs and
    /// four reward pairs, whatever m_unRequireItemCount holds.
    /// </summary>
    public uint[] m_vecRequireItemId = new uint[4];
    public uint[] m_vecRequireItemNum = new uint[4];
    public uint[] m_vecRewardItemId = new uint[4];
    public uint[] m_vecRewardItemNum = new uint[4];

    /// <summary>
    /// The read order must match the sender exactly; one field out of place shifts every later
    /// value.
    /// </summary>
    public void PacketTo(NetPacket packet)
    {
        packet.Read(out m_unTreasureId);
        packet.Read(out m_strName);
        packet.Read(out m_isDaily);
        packet.Read(out m_unChangeTimes);
        packet.Read(out m_unChangeTimesLimit);
        packet.Read(out m_unRequireGold);
        packet.Read(out m_unRequireBindGold);
        packet.Read(out m_unRequireGoldStock);
        packet.Read(out m_unRequireSilver);
        packet.Read(out m_unRequireItemCount);
        // Each slot reads the id and then the count, so the wire order is id1, num1, id2, num2 and
        // so on, with all cost pairs before all reward pairs.
        for (int i = 0; i < m_vecRequireItemId.Length; ++i)
        {
            packet.Read(out m_vecRequireItemId[i]);
            packet.Read(out m_vecRequireItemNum[i]);
        }
        for (int i = 0; i < m_vecRewardItemId.Length; ++i)
        {
            packet.Read(out m_vecRewardItemId[i]);
            packet.Read(out m_vecRewardItemNum[i]);
        }
    }
}
