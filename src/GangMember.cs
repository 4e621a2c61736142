/*
 * Plain data for one guild member; the name starts empty and every other field starts at its
 * default.
 */
using ZalleVik;

// One member of the hero's guild (Gang.ReadGangMember).
public class GangMember : UIItemData
{
    public uint playerId;
    public string playerName = string.Empty;
    public byte title;
    public uint contribute;
    public uint joinTime;
    public bool isOnline;
    public uint level;
    public uint cls;
    public uint lastFighting;
    public uint lastOnlineTime;
    public bool bInvite;
}
