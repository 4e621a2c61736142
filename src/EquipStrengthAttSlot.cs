/*
 * Shows one strengthen attribute as its name, current value and a green bonus, using NGUI
 * [00ff00]...[-] colour tags. Without lblnum, everything is written into lblName as one string,
 * for example "Name : 120[00ff00] + 15[-]". A bonus of 0 leaves the bonus text out.
 */
using ZalleVik;
using UnityEngine;

public class EquipStrengthAttSlot : UIItemSlot
{
	public UILabel lblName;

	public UILabel lblnum;

	public UILabel lblAdd;

	protected override void OnReset()
	{
		base.OnReset();
		AttrRandPair itemData = this.GetItemData<AttrRandPair>();
		if (itemData != null)
		{
			if (this.lblnum == null)
			{
				if (itemData.addValue > 0u)
				{
					this.lblName.text = string.Format("{0} : {1}[00ff00] + {2}[-]", UnitDef.FIGHT_ATTRIBUTES[(int)itemData.id], itemData.curVal, itemData.addValue);
				}
				else
				{
					this.lblName.text = string.Format("{0} : {1}", UnitDef.FIGHT_ATTRIBUTES[(int)itemData.id], itemData.curVal);
				}
			}
			else
			{
				this.lblName.text = UnitDef.FIGHT_ATTRIBUTES[(int)itemData.id];
				this.lblnum.text = itemData.curVal.ToString();
				if (itemData.addValue == 0u)
				{
					this.lblAdd.text = string.Empty;
				}
				else
				{
					this.lblAdd.text = string.Format("[00ff00] + {0}[-]", itemData.addValue);
				}
			}
		}
	}
}
