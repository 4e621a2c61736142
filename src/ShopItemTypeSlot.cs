/*
 * Slot whose reset is skipped while nIndex is -1; its selection overrides only call the base
 * class.
 */
using ZalleVik;
using UnityEngine;

public class ShopItemTypeSlot : UIItemSlot
{
	protected override void OnReset()
	{
		if (this.nIndex == -1)
		{
			return;
		}
		base.OnReset();
	}

	protected override void UnSelected()
	{
		base.UnSelected();
	}

	protected override void OnSelected()
	{
		base.OnSelected();
	}

	public UILabel lbl_name;

	public UILabel lbl_nameUnChek;
}
