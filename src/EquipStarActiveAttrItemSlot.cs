/*
 * StarActiveAttrData holds a star number, one active attribute and whether it is active. The slot
 * shows the name from the CharacterStarEquip template keyed by num, together with the attribute's
 * description. Active rows are coloured by valuePercent, and inactive rows are greyed and show a
 * placeholder value.
 */
using ZalleVik;
using UnityEngine;

public class StarActiveAttrData : UIItemData
{
	public int num;

	public Item.ItemActiveAttr itemActiveAttr;

	public bool isActive;
}
public class EquipStarActiveAttrItemSlot : UIItemSlot
{
	public UILabel lblAttName;

	public UILabel lblCurrent;

	private void Awake()
	{
	}

	private void OnDestroy()
	{
	}

	protected override void OnReset()
	{
		// A slot with nIndex -1 skips the whole reset, including the base one.
		if (this.nIndex != -1)
		{
			base.OnReset();
			StarActiveAttrData itemData = this.GetItemData<StarActiveAttrData>();
			if (itemData == null)
			{
				// A slot with no data is hidden rather than cleared.
				NGUITools.SetActive(base.gameObject, false);
			}
			else
			{
				CharacterStarEquip characterStarEquip = null;
				// If num has no template, lblAttName keeps its previous text.
				if (CharacterStarEquip.mTemplateList.TryGetValue((uint)itemData.num, out characterStarEquip))
				{
					this.lblAttName.text = DataManager.GetStringLangById(characterStarEquip.nameid) + ":";
				}
				if (this.lblCurrent != null)
				{
					if (itemData.itemActiveAttr == null)
					{
						this.lblCurrent.text = "??";
					}
					else
					{
						this.lblCurrent.text = DataManager.GetActiveAttrDesc(itemData.itemActiveAttr);
					}
				}
				if (itemData.isActive)
				{
					this.lblAttName.color = DataManager.GetRateColor(itemData.itemActiveAttr.valuePercent);
					this.lblCurrent.color = this.lblAttName.color;
				}
				else
				{
					// Inactive rows replace the description with the attribute name followed by a
					// "??" placeholder.
					this.lblCurrent.text = DataManager.GetActiveAttrName(itemData.itemActiveAttr) + "        ??";
					this.lblAttName.color = new Color(0.78039217f, 0.78039217f, 0.78039217f);
					this.lblCurrent.color = new Color(0.78039217f, 0.78039217f, 0.78039217f);
				}
			}
		}
	}
}
