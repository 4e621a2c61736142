/*
 * Plain data for the blessing lottery. One class holds a past round with its code, pool money,
 * head count, winner list and search items. Another holds one blessing entry with its id, code,
 * money and state.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;

public class BlessHistoryItem
{
    public uint gsId;
    public string name;
    public uint money;
}

public class BlessHistory : UIItemData
{
    public uint blessNum;
    public string code;
    public uint poolmoney;
    public uint peopleNum;
    public List<BlessHistoryItem> items;
    public List<UIItemData> m_items;
}

public class BlessInfo : UIItemData
{
    public uint id;
    public uint blessNum;
    public string code;
    public uint money;
    public byte state;
}
