/*
 * Lists the hero's equipment that qualifies for soul unlocking, shows the selected item's soul
 * state and unlock cost, and sends the unlock request. OnOpen subscribes to grid selection and
 * hero attribute changes, loads soul template 1, fills the list from the equipped slots and marks
 * the form dirty; OnClose removes both subscriptions. Grid selection, the bag/equip buttons, item
 * and refine events, and changes to attribute ids 16 to 18 all call Dirty. OnReset rebuilds the
 * detail panel from _selectItem and itemSoul, which are shared by the list, the panel and the
 * unlock click.
 */
using ZalleVik;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipSoulUnLockForm : TableForm
{
	public GameObject equipDisObj;

	public GameObject noEquipDisObj;

	public GameObject equipListObj;

	public GameObject noEquipListObj;

	public UIToggle toggleFirst;

	public UIItemGrid displayCurrentItemGrid;

	public UILabel equipNamePart;

	public UIItemGrid equipItemGrid;

	public UIItemGrid needItemGrid;

	public UILabel needFight;

	/// <summary>
	/// Soul template with key 1, used for the quality filter, the fight requirement and the costs;
	/// it stays null while that key is missing.
	/// </summary>
	private ItemSoul itemSoul;

	private Item _selectItem;

	/// <summary>
	/// Reused backing list for equipItemGrid, cleared on every rebuild.
	/// </summary>
	private List<UIItemData> m_listEquipItem = new List<UIItemData>();

	public Item SelectEquipItem
	{
		get
		{
			return this._selectItem;
		}
		set
		{
			this._selectItem = value;
		}
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_EQUIP_ITEM_SOUL_UNLOCK;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		// AutoSelect is set before subscribing, so an automatic selection on a new list reaches
		// ChangeSelect.
		this.equipItemGrid.AutoSelect = true;
		this.equipItemGrid._OnSelect +=new UIItemGrid.OnSelect(this.ChangeSelect);
		Hero.MyHero.onAttrDataChanged +=new BitMaskObject.OnAttrDataChanged(this.myOnAtrDataChanged);
		this.toggleFirst.value = true;
		ItemSoul.mTemplateList.TryGetValue(1u, out this.itemSoul);
		this.PrepareEquipItemData(true);
		base.Dirty(true);
	}

	protected override void OnClose()
	{
		base.OnClose();
		this.equipItemGrid._OnSelect -=new UIItemGrid.OnSelect(this.ChangeSelect);
		Hero.MyHero.onAttrDataChanged -=new BitMaskObject.OnAttrDataChanged(this.myOnAtrDataChanged);
	}

	/// <summary>
	/// Only items of proto type 11 whose quality equals the loaded soul template's quality are
	/// listed. This returns false until itemSoul has been loaded, so a list built before that is
	/// empty.
	/// </summary>
	private bool CheckItem(Item pItem)
	{
		bool result;
		if (pItem == null)
		{
			result = false;
		}
		else if (this.itemSoul == null)
		{
			result = false;
		}
		else if (pItem.m_pProto.type != 11u || pItem.GetQuality() != this.itemSoul.quality)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Picks equipped slots 0 to 5 when isEquip is true, otherwise bag slots from 20 up to 20 plus
	/// capacity, exclusive. A capacity of 40 scans slots 20 to 59. The panels switch to the
	/// no-equipment placeholders when nothing qualifies.
	/// </summary>
	public void PrepareEquipItemData(bool isEquip)
	{
		// Without a hero or a storage the list, grid and panels are left as they were.
		if (!(Hero.MyHero == null) && Hero.MyHero.GetItemStorage() != null)
		{
			this.m_listEquipItem.Clear();
			if (isEquip)
			{
				for (uint slot = 0u; slot < 6u; slot += 1u)
				{
					Item item = Hero.MyHero.GetItemStorage().GetItem(slot);
					if (this.CheckItem(item))
					{
						this.m_listEquipItem.Add(item);
					}
				}
			}
			else
			{
				for (uint slot = 20u; slot < 20u + Hero.MyHero.GetItemStorage().GetBagCapacity(); slot += 1u)
				{
					Item item = Hero.MyHero.GetItemStorage().GetItem(slot);
					if (this.CheckItem(item))
					{
						this.m_listEquipItem.Add(item);
					}
				}
			}
			if (this.m_listEquipItem.Count == 0)
			{
				this.equipItemGrid.DataProvider = null;
				NGUITools.SetActive(this.equipDisObj, false);
				NGUITools.SetActive(this.noEquipDisObj, true);
				NGUITools.SetActive(this.equipListObj, false);
				NGUITools.SetActive(this.noEquipListObj, true);
			}
			else
			{
				this.equipItemGrid.DataProvider = this.m_listEquipItem;
				NGUITools.SetActive(this.equipDisObj, true);
				NGUITools.SetActive(this.noEquipDisObj, false);
				NGUITools.SetActive(this.equipListObj, true);
				NGUITools.SetActive(this.noEquipListObj, false);
			}
		}
	}

	protected override void OnReset()
	{
		base.OnReset();
		this.RefreshCurrencyNum();
		// The template is looked up again on each reset; if key 1 is missing, none of the labels
		// or grids change.
		if (ItemSoul.mTemplateList.TryGetValue(1u, out this.itemSoul))
		{
			if (this._selectItem == null)
			{
				this.needFight.text = string.Empty;
				this.displayCurrentItemGrid.DataProvider = null;
				this.equipNamePart.text = string.Empty;
				this.needItemGrid.DataProvider = null;
			}
			else if (this._selectItem.m_soulType == 0u)
			{
				List<UIItemData> currentItems = new List<UIItemData>();
				currentItems.Add(Item.CreateGameItemData(this._selectItem.m_pProto.itemId, 1u));
				this.displayCurrentItemGrid.DataProvider = currentItems;
				this.equipNamePart.text = this._selectItem.GetName();
				this.equipNamePart.color = DataManager.GetItemQualityTextColor(this._selectItem.GetQuality());
				this.needFight.text = string.Format(DataManager.GetStringLangById(510000753u), this.itemSoul.fighting);
				this.needFight.color = Color.white;
				List<UIItemData> costs = new List<UIItemData>();
				// A zero money count or a zero item id leaves that cost out, so the cost grid can
				// hold zero, one or two entries, with money first.
				if (this.itemSoul.costmoneycount != 0u)
				{
					global::UIGameItemData moneyCost = new global::UIGameItemData();
					moneyCost.currencyType = (CurrencyType)this.itemSoul.costmoneytype;
					moneyCost.number = this.itemSoul.costmoneycount;
					moneyCost.bConsume = true;
					costs.Add(moneyCost);
				}
				if (this.itemSoul.costitemid != 0u)
				{
					global::UIGameItemData itemCost = Item.CreateGameItemData(this.itemSoul.costitemid, this.itemSoul.costitemcount);
					// An item cost that cannot be created is skipped.
					if (itemCost != null)
					{
						itemCost.bConsume = true;
						costs.Add(itemCost);
					}
				}
				this.needItemGrid.DataProvider = costs;
			}
			else
			{
				List<UIItemData> currentItems = new List<UIItemData>();
				currentItems.Add(Item.CreateGameItemData(this._selectItem.m_pProto.itemId, 1u));
				this.displayCurrentItemGrid.DataProvider = currentItems;
				// For an unlocked item the soul type name is added in brackets after the item
				// name.
				this.equipNamePart.text = string.Format("{0} 【{1}】", this._selectItem.GetName(), DataManager.GetSoulTypeName(this._selectItem.m_soulType));
				this.equipNamePart.color = DataManager.GetItemQualityTextColor(this._selectItem.GetQuality());
				Item.ItemActiveAttr itemActiveAttr = null;
				this._selectItem.m_ItemActiveAttr.TryGetValue(Item.SOURCE_TYPE.TYPE_SOUL, out itemActiveAttr);
				// With no soul attribute on the item, needFight keeps the text it had before.
				if (itemActiveAttr != null)
				{
					// calType 1 values are stored in hundredths of a percent, so 1250 shows as
					// 12.50%. Any other calType shows the raw value.
					this.needFight.text = string.Format(DataManager.GetStringLangById(510000762u), UnitDef.FIGHT_ATTRIBUTES[(int)itemActiveAttr.attrid], (itemActiveAttr.calType != 1) ? itemActiveAttr.attrvalue.ToString() : (string.Format("{0:F}", (float)itemActiveAttr.attrvalue / 100f) + "%"));
					// Soul types below 128 are shown in blue, and 128 or higher in red.
					if (this._selectItem.m_soulType < 128u)
					{
						this.needFight.color = Color.blue;
					}
					else
					{
						this.needFight.color = Color.red;
					}
				}
			}
		}
	}

	private void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_EQUIP_ITEM_SOUL_UNLOCK);
	}

	private void OnClickSoulUnLock()
	{
		if (!(this._selectItem == null) && !(this.itemSoul == null))
		{
			// An item that already has a soul type only gets a message box, and no request is
			// sent.
			if (this._selectItem != null && this._selectItem.m_soulType != 0u)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000756u), true);
			}
			else
			{
				uint GUID = 1u;
				// Only the money cost is checked on the client. The request carries the item's
				// slot and a fixed value of 1.
				if ((long)this.itemSoul.costmoneycount > Hero.MyHero.GetMoney(this.itemSoul.costmoneytype))
				{
					HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000731u), DataManager.GetCurrencyTypeName((CurrencyType)this.itemSoul.costmoneytype)), true);
				}
				else
				{
					Hero.MyHero.GameServerSession.m_ItemHandler.SendSoulUnLockEquip(this._selectItem.GetSlot(), GUID);
				}
			}
		}
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events are ignored while the form's object is inactive.
		if (base.gameObject.activeSelf)
		{
			if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
			{
				base.Dirty(true);
			}
			if (args.Type == MPETypes.REFINE_UPGRADE || args.Type == MPETypes.REFINE_CONFIRM_UPGRADE)
			{
				base.Dirty(true);
			}
		}
	}

	private void myOnAtrDataChanged(uint attrId)
	{
		if (base.gameObject.activeSelf)
		{
			// Only these three attribute ids cause a redraw. Other attribute changes are ignored.
			if (attrId == 16u || attrId == 17u || attrId == 18u)
			{
				base.Dirty(true);
			}
		}
	}

	private void ChangeSelect(UIItemSlot selected)
	{
		// When no slot is selected, the selection is cleared, and the next reset empties the
		// detail panel.
		if (selected)
		{
			this._selectItem = selected.GetItemData<Item>();
		}
		else
		{
			this._selectItem = null;
		}
		base.Dirty(true);
	}

	private void OnClickBag()
	{
		// The current selection is kept when the list is rebuilt, even if the item no longer
		// appears in it.
		this.PrepareEquipItemData(false);
		base.Dirty(true);
	}

	private void OnClickEquip()
	{
		this.PrepareEquipItemData(true);
		base.Dirty(true);
	}
}
