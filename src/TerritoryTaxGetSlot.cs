/*
 * Row for one tax entry. TerritoryTaxData holds a name and two amounts, and the slot formats both
 * amounts with the same localized pattern. It hides the second group when money1 is 0, and hides
 * the whole slot when there is no data.
 */
using ZalleVik;
using UnityEngine;

public class TerritoryTaxData : UIItemData
{
	public string name;
	public uint money;
	public uint money1;
}

public class TerritoryTaxGetSlot : UIItemSlot
{
	public UILabel lbl_name;
	public UILabel lbl_num;
	public GameObject gangObj;
	public UILabel lbl_num1;

	public TerritoryTaxData data;
	protected override void OnReset()
	{
		base.OnReset();
		data = GetItemData<TerritoryTaxData>();
		if(data == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		lbl_name.text = string.Format("{0}:", data.name);
		lbl_num.text = string.Format(DataManager.GetStringLangById(510001431), data.money);
		if (data.money1 == 0)
		{
			gangObj.SetActive(false);
		}
		else
		{
			gangObj.SetActive(true);
			lbl_num1.text = string.Format(DataManager.GetStringLangById(510001431), data.money1);
		}
	}
}
