/*
 * One friend group entry: id, name, type, total and online counts, plus child grid items.
 */
using ZalleVik;
using System.Collections.Generic;

public class FriendGroupItemData : UIItemData
{
    public uint groupId;
    public string name;
    public Friend_LeftType type;
    public uint allCount;
    public uint onlineCount;
    public List<UIItemData> gridList = new List<UIItemData>();
}
