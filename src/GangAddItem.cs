using ZalleVik;

// A player's request to join the gang.
public class GangAddItem : UIItemData
{
    public uint reqAddId;
    public string reqAddName;
    public uint cls;
    public uint reqLevel;
    public uint fight;
    public uint applyTime;
}
