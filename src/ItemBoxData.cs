/*
 * One reward box for the grid: contained items, number, mask flag.
 */
using System.Collections.Generic;
using ZalleVik;

public class ItemBoxData : UIItemData {
    public bool isMaskNum;
	public uint currNum;
	public List<UIItemData> items = new List<UIItemData>();
}
