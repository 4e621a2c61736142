using ZalleVik;

// A player recommended as a friend.
public class SocialFriendRecommandItem : UIItemData
{
    public uint guid;
    public string name;
    public uint level;
    public uint cls;
}
