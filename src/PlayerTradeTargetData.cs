// What the other side of a player trade offers: money and up to MAX_TRADE_ITEM items.
public class PlayerTradeTargetData
{
    public const int MAX_TRADE_ITEM = 6;

    public ulong guid;
    public uint uMoney;
    public Item[] itemTrade = new Item[MAX_TRADE_ITEM];
}
