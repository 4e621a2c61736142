/*
 * Shows one attribute's flat and percentage bonus, hiding itself when it has no data. Each value
 * row is shown only when its value is nonzero.
 */
using UnityEngine;

public class WeaponDecorateWearItemSlot : ZalleVik.UIItemSlot
{
	public UILabel attrName;

	public UILabel attrValue;

	public UILabel attrName1;

	public UILabel attrValue1;

	public GameObject attrNameObj;

	public GameObject attrNameObj1;

	private WeaponDecorateAttData data;

	protected override void OnReset()
	{
		base.OnReset();
		this.data = this.GetItemData<WeaponDecorateAttData>();
		if (this.data == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		// attid indexes UnitDef.FIGHT_ATTRIBUTES directly, so it must be a valid index there.
		this.attrName.text = string.Format(DataManager.GetStringLangById(3032u), UnitDef.FIGHT_ATTRIBUTES[(int)this.data.attid]);
		this.attrName1.text = string.Format(DataManager.GetStringLangById(3039u), UnitDef.FIGHT_ATTRIBUTES[(int)this.data.attid]);
		if (this.data.attvalue != 0u)
		{
			this.attrNameObj.SetActive(true);
			this.attrValue.text = this.data.attvalue.ToString();
		}
		else
		{
			this.attrNameObj.SetActive(false);
		}
		if (this.data.valuePercent != 0u)
		{
			this.attrNameObj1.SetActive(true);
			// valuePercent is in units of 1/10000, so 250 becomes 250 / 10000 * 100 = 2.5, shown
			// as "2.5%".
			this.attrValue1.text = (this.data.valuePercent / 10000f * 100f).ToString() + "%";
		}
		else
		{
			this.attrNameObj1.SetActive(false);
		}
	}
}
