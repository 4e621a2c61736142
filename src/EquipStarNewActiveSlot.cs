/*
 * Draws one row of an item's star activation list and sends activate or wash requests. It compares
 * the row data with EquipStrengthForm.mInstance.oldlist to flash the tx effect for three seconds
 * when a row changed or was just clicked. Rows with a toggle only show whether the star is
 * reached. Other rows look up the ItemStarActive template for the item and star level, and then
 * the blueprint gem matching that template's quality and the attribute id. With these they show
 * the value, the wash or activation cost, or a strengthen-level lock. OnDisable clears oldlist, so
 * the next fill has nothing to compare against.
 */
using ZalleVik;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipStarNewActiveSlot : UIItemSlot
{
	public UIToggle togIsActive;

	public UILabel grade;

	public UILabel attName;

	public UILabel attValue;

	public GameObject lockObj;

	public UILabel unlockDesc;

	public UIItemGrid needGrid;

	public GameObject activeBtn;

	public GameObject washBtn;

	private UIStarActiveAttrItemData data;

	public GameObject tx;

	/// <summary>
	/// Set by the activate and wash clicks so that the next reset plays the effect even when the
	/// row data compares the same.
	/// </summary>
	public bool isClick = false;

	protected override void OnReset()
	{
		base.OnReset();
		this.data = this.GetItemData<UIStarActiveAttrItemData>();
		if (this.data != null)
		{
			if (this.needGrid != null)
			{
				this.needGrid.gameObject.SetActive(true);
			}
			int slotNumber = 0;
			if (this.tx != null)
			{
				this.tx.SetActive(false);
			}
			// The object name must parse as a number. Names are offset by 1000, so "1003" compares
			// against oldlist[3].
			if (int.TryParse(base.gameObject.name, out slotNumber) && this.tx != null && slotNumber - 1000 < EquipStrengthForm.mInstance.oldlist.Count)
			{
				UIStarActiveAttrItemData oldRow = EquipStrengthForm.mInstance.oldlist[slotNumber - 1000] as UIStarActiveAttrItemData;
				base.StopCoroutine(this.PlayEffect());
				this.tx.SetActive(false);
				if (oldRow != null)
				{
					// The effect plays when isXD reports false against the new data. Otherwise it
					// plays only once after a click.
					if (!oldRow.isXD(this.data))
					{
						base.StartCoroutine(this.PlayEffect());
					}
					else if (this.isClick)
					{
						this.isClick = false;
						base.StartCoroutine(this.PlayEffect());
					}
				}
			}
			if (this.togIsActive != null)
			{
				// The star counts as reached when the attribute's sourceType value is at most the
				// item's current star activation level.
				if ((uint)this.data.itemActiveAttr.sourceType <= this.data.item.m_currStarActiveLevel)
				{
					this.togIsActive.value = true;
				}
				else
				{
					this.togIsActive.value = false;
				}
			}
			else
			{
				this.grade.text = string.Format(DataManager.GetStringLangById(520000537u), (uint)this.data.itemActiveAttr.sourceType);
				this.attName.text = UnitDef.FIGHT_ATTRIBUTES[(int)this.data.itemActiveAttr.attrid];
				ItemStarActive itemStarActive = null;
				using (Dictionary<uint, ItemStarActive>.Enumerator starEnumerator = ItemStarActive.mTemplateList.GetEnumerator())
				{
					while (starEnumerator.MoveNext())
					{
						// If several templates match the item and star level, the last one found
						// is kept.
						if (starEnumerator.Current.Value.itemid == this.data.item.m_pProto.itemId)
						{
							if (starEnumerator.Current.Value.starlevel == (uint)this.data.itemActiveAttr.sourceType)
							{
								itemStarActive = starEnumerator.Current.Value;
							}
						}
					}
				}
				if (itemStarActive != null)
				{
					ItemBlueprintGem itemBlueprintGem = null;
					using (Dictionary<uint, ItemBlueprintGem>.Enumerator gemEnumerator = ItemBlueprintGem.mTemplateList.GetEnumerator())
					{
						while (gemEnumerator.MoveNext())
						{
							// The first gem whose quality and type match is used.
							if (gemEnumerator.Current.Value.quality == itemStarActive.needQuality)
							{
								if (gemEnumerator.Current.Value.type == this.data.itemActiveAttr.attrid)
								{
									itemBlueprintGem = gemEnumerator.Current.Value;
									break;
								}
							}
						}
					}
					if ((uint)this.data.itemActiveAttr.sourceType <= this.data.item.m_currStarActiveLevel)
					{
						// calType 0 is a flat value. Any other calType is in hundredths of a
						// percent, so 350 shows as +3.50%.
						if (this.data.itemActiveAttr.calType == 0)
						{
							this.attValue.text = string.Format("+{0}", this.data.itemActiveAttr.attrvalue);
						}
						else
						{
							this.attValue.text = string.Format("+{0:F2}%", (float)this.data.itemActiveAttr.attrvalue / 100f);
						}
						List<UIItemData> dataArray = new List<UIItemData>();
						global::UIGameItemData washCost = Item.CreateGameItemData(itemBlueprintGem.itemid, itemStarActive.needItemCountWash);
						washCost.bConsume = true;
						dataArray.Add(washCost);
						this.needGrid.DataProvider = dataArray;
						this.lockObj.SetActive(false);
						this.activeBtn.SetActive(false);
						// A valuePercent of 100 hides the wash button and the cost, and shows a
						// fixed text instead.
						if (this.data.itemActiveAttr.valuePercent == 100)
						{
							this.washBtn.SetActive(false);
							this.unlockDesc.text = DataManager.GetStringLangById(520000564u);
							this.needGrid.gameObject.SetActive(false);
						}
						else
						{
							this.washBtn.SetActive(true);
							this.unlockDesc.text = string.Empty;
							this.needGrid.gameObject.SetActive(true);
						}
						this.attValue.color = DataManager.GetRateColor(this.data.itemActiveAttr.valuePercent);
						this.attName.color = DataManager.GetRateColor(this.data.itemActiveAttr.valuePercent);
					}
					else
					{
						this.attValue.text = "+?";
						this.washBtn.SetActive(false);
						this.attValue.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
						this.attName.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
						// A locked star can be activated only when the item's strengthen level
						// reaches needstrengthlevel. Otherwise the lock icon and the required
						// level are shown.
						if (itemStarActive.needstrengthlevel <= this.data.item.GetEquipStrengthenLevel())
						{
							List<UIItemData> dataArray = new List<UIItemData>();
							global::UIGameItemData activeCost = Item.CreateGameItemData(itemBlueprintGem.itemid, itemStarActive.needItemCount);
							activeCost.bConsume = true;
							dataArray.Add(activeCost);
							this.needGrid.DataProvider = dataArray;
							this.lockObj.SetActive(false);
							this.activeBtn.SetActive(true);
							this.unlockDesc.text = string.Empty;
						}
						else
						{
							this.needGrid.DataProvider = null;
							this.lockObj.SetActive(true);
							this.activeBtn.SetActive(false);
							this.unlockDesc.text = string.Format(DataManager.GetStringLangById(520000538u), itemStarActive.needstrengthlevel);
						}
					}
				}
			}
		}
	}

	private void OnClickActive()
	{
		if (this.data != null)
		{
			// Rows are found under the same parent in hierarchy order. If the row just before this
			// one still shows its activate button, the click is refused, so stars are activated in
			// order. The first row skips this check.
			EquipStarNewActiveSlot[] rows = base.gameObject.transform.parent.GetComponentsInChildren<EquipStarNewActiveSlot>();
			for (int i = 0; i < rows.Length; i++)
			{
				if (rows[i] == this)
				{
					if (i <= 0)
					{
						break;
					}
					if (rows[i - 1].activeBtn.activeInHierarchy)
					{
						HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000598u), true);
						return;
					}
				}
			}
			this.isClick = true;
			// The star index is sourceType minus TYPE_STAR plus 1. Only the next star may be sent:
			// with a current level of 1, index 3 is refused because 2 < 3, while index 2 is sent.
			if (this.data.item.m_currStarActiveLevel + 1u < (byte)(this.data.itemActiveAttr.sourceType - Item.SOURCE_TYPE.TYPE_STAR + 1u))
			{
				string message = DataManager.GetStringLangById(520000598u);
				HintUILayer.Instance.PopMsgBox(message, true);
			}
			else
			{
				Hero.MyHero.GameServerSession.m_ItemHandler.SendStarActiveEquip(this.data.item.GetSlot(), (byte)(this.data.itemActiveAttr.sourceType - Item.SOURCE_TYPE.TYPE_STAR + 1u));
			}
		}
	}

	private void OnClickWash()
	{
		if (this.data != null)
		{
			this.isClick = true;
			// Washing sends the same star index as activation, with no client-side check on level
			// or cost.
			Hero.MyHero.GameServerSession.m_ItemHandler.SendStarActiveWash(this.data.item.GetSlot(), (byte)(this.data.itemActiveAttr.sourceType - Item.SOURCE_TYPE.TYPE_STAR + 1u));
		}
	}

	private IEnumerator PlayEffect()
	{
		this.tx.SetActive(true);
		yield return new WaitForSeconds(3f);
		this.tx.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Clearing oldlist here stops rows filled later from flashing against stale data.
	/// </summary>
	private void OnDisable()
	{
		EquipStrengthForm.mInstance.oldlist.Clear();
		this.isClick = false;
	}
}
