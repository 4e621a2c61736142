/*
 * Item data pairing a name with a list of child grid items.
 */
using System.Collections.Generic;
using ZalleVik;

public class TeamLeftData : UIItemData
{
    public string name;
    public System.Collections.Generic.List<UIItemData> gridList = new System.Collections.Generic.List<UIItemData>();
}
