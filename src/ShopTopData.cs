/*
 * Data for one category tab: its category type and name text id.
 */
using UnityEngine;
using ZalleVik;

public class ShopTopData : UIItemData
{
    public uint type;
    public uint nameid;
}
