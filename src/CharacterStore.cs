/// <summary>
/// Seller store state, filled in place by the auction handler's store replies.
/// </summary>
public class CharacterStore
{
    public uint PlayerId;
    public uint isactive;
    public uint slotcount;
    public string name;
    public uint money;
    public uint lastGetMoneyTime;
    public uint activeTime;
    public uint lastTaxTime;
}
