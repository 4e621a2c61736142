/*
 * Keeps the hero's social lists in memory and edits them by player guid. AddSocialItem and
 * DelSocialItem go by SocialType through GetList to the friend, blacklist or recent-contact list.
 * Friend requests and _BloodFriendAddList have their own add and delete pairs, while groups and
 * recommendations are only searched, pruned or cleared here. Adding always removes any entry with
 * the same guid first, so a guid appears at most once per list.
 */
using System.Collections.Generic;
using ZalleVik;

// The hero's friends, groups, blacklist, recent contacts and pending requests
// (SocialItemData / SocialGroupItemData / SocialFriendRecommandItem entries).
public class Social
{
    public List<UIItemData> _FriendList = new List<UIItemData>();
    public List<UIItemData> _groupList = new List<UIItemData>();
    public List<UIItemData> _IgnoreList = new List<UIItemData>();
    public List<UIItemData> _RecentContactList = new List<UIItemData>();
    public List<UIItemData> friendBeAddList = new List<UIItemData>();
    public List<UIItemData> _BloodFriendAddList = new List<UIItemData>();
    public List<UIItemData> _recommandItems = new List<UIItemData>();

    /// <summary>
    /// Linear search that returns the first SocialItemData with that guid, or null; entries of
    /// other UIItemData types never match.
    /// </summary>
    private static SocialItemData Find(List<UIItemData> list, uint guid)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            SocialItemData item = list[i] as SocialItemData;
            if (item != null && item.m_socialGuid == guid)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift unvisited items, and removes every match, not
    /// just the first.
    /// </summary>
    private static void Remove(List<UIItemData> list, uint guid)
    {
        for (int i = list.Count - 1; i >= 0; --i)
        {
            SocialItemData item = list[i] as SocialItemData;
            if (item != null && item.m_socialGuid == guid)
            {
                list.RemoveAt(i);
            }
        }
    }

    public SocialItemData GetFriendItem(uint guid)
    {
        return Find(_FriendList, guid);
    }

    public SocialItemData GetIgnoreItem(uint guid)
    {
        return Find(_IgnoreList, guid);
    }

    public SocialItemData GetRecentContactItem(uint guid)
    {
        return Find(_RecentContactList, guid);
    }

    // Adds or replaces the entry in the list that its type names.
    public void AddSocialItem(SocialItemData item)
    {
        // Types other than contact, ignore and recent contact give null, and the item is dropped.
        List<UIItemData> list = GetList(item.m_type);
        if (list == null)
        {
            return;
        }
        Remove(list, item.m_socialGuid);
        list.Add(item);
        // Only the friend list and blacklist are re-sorted by SocialItemData.CompareItem; recent
        // contacts keep insertion order, with the newest last.
        if (list == _FriendList || list == _IgnoreList)
        {
            list.Sort(SocialItemData.CompareItem);
        }
    }

    public void DelSocialItem(uint guid, SocialType type)
    {
        List<UIItemData> list = GetList(type);
        if (list != null)
        {
            Remove(list, guid);
        }
    }

    public List<UIItemData> GetList(SocialType type)
    {
        switch (type)
        {
            case SocialType.eSocialType_Contact:
                return _FriendList;
            case SocialType.eSocialType_Ignore:
                return _IgnoreList;
            case SocialType.eSocialType_RecentContact:
                return _RecentContactList;
        }
        // Any other SocialType has no list here.
        return null;
    }

    public void AddFriendBeAdd(SocialItemData item)
    {
        Remove(friendBeAddList, item.m_socialGuid);
        friendBeAddList.Add(item);
    }

    public void DelFriendBeAdd(uint guid)
    {
        Remove(friendBeAddList, guid);
    }

    public void AddBloodNewFriend(SocialItemData item)
    {
        Remove(_BloodFriendAddList, item.m_socialGuid);
        _BloodFriendAddList.Add(item);
    }

    public void DelBloodNewFriend(SocialItemData item)
    {
        // Unlike the guid-based deletes, this uses List.Remove on the item itself and removes only
        // the first equal entry.
        _BloodFriendAddList.Remove(item);
    }

    public void DelRecommandItem(uint guid)
    {
        // Recommendations are matched on SocialFriendRecommandItem.guid, not m_socialGuid; every
        // match goes, walking backwards.
        for (int i = _recommandItems.Count - 1; i >= 0; --i)
        {
            SocialFriendRecommandItem item = _recommandItems[i] as SocialFriendRecommandItem;
            if (item != null && item.guid == guid)
            {
                _recommandItems.RemoveAt(i);
            }
        }
    }

    public SocialGroupItemData GetGroup(uint groupId)
    {
        // Returns the first group with that groupid, or null.
        for (int i = 0; i < _groupList.Count; ++i)
        {
            SocialGroupItemData group = _groupList[i] as SocialGroupItemData;
            if (group != null && group.groupid == groupId)
            {
                return group;
            }
        }
        return null;
    }

    public void Clear()
    {
        _FriendList.Clear();
        _groupList.Clear();
        _IgnoreList.Clear();
        _RecentContactList.Clear();
        friendBeAddList.Clear();
        _BloodFriendAddList.Clear();
        _recommandItems.Clear();
    }
}
