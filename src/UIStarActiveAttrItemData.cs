/*
 * Pairs an item with one of its star attributes; isXD defers to the attribute's own comparison.
 */
using ZalleVik;

public class UIStarActiveAttrItemData : UIItemData
{
	public Item item;

	public Item.ItemActiveAttr itemActiveAttr;

	public bool isXD(UIStarActiveAttrItemData other)
	{
		return other.itemActiveAttr.isXD(this.itemActiveAttr);
	}
}
