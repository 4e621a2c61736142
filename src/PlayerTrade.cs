// The hero's own offer in a player trade.
public class PlayerTrade
{
    public ulong guid;
    public uint uMoney;
    public Item[] itemTrade = new Item[PlayerTradeTargetData.MAX_TRADE_ITEM];

    // Money, the item count, then each offered item's guid.
    public void FillToNetworkPacket(NetPacket packet)
    {
        packet.Write(guid);
        packet.Write(uMoney);
        uint count = 0;
        for (int i = 0; i < itemTrade.Length; ++i)
        {
            if (itemTrade[i] != null)
            {
                ++count;
            }
        }
        packet.Write(count);
        for (int i = 0; i < itemTrade.Length; ++i)
        {
            if (itemTrade[i] != null)
            {
                packet.Write(itemTrade[i].GetGuid());
            }
        }
    }
}
