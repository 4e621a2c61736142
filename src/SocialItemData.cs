using System.Collections.Generic;
using ZalleVik;

// One player in a social list (friends, recent contacts, blacklist, team invites).
public class SocialItemData : UIItemData
{
    public uint m_socialGuid;
    public string m_strName;
    public uint m_level;
    public uint m_class;
    public uint m_vip;
    public uint m_fighting;
    public string m_gang;
    public uint m_gangId;
    public uint m_groupId;
    public uint m_intimacy;
    public bool m_isOnline;
    public uint m_lastOnlineTime;
    public SocialType m_type;
    public bool m_hasChatOffline;
    public List<string> m_chatOfflines = new List<string>();
    public bool bInvite;

    // Online players first, then by level, highest first.
    public static int CompareItem(UIItemData a, UIItemData b)
    {
        SocialItemData x = a as SocialItemData;
        SocialItemData y = b as SocialItemData;
        if (x.m_isOnline != y.m_isOnline)
        {
            return x.m_isOnline ? -1 : 1;
        }
        return y.m_level.CompareTo(x.m_level);
    }
}
