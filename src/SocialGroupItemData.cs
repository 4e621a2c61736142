/*
 * UI list entry carrying a social group's numeric id and display name.
 */
using ZalleVik;

public class SocialGroupItemData : UIItemData
{
    public uint groupid;
    public string groupname;
}
