/*
 * Lists bag equipment of purple quality or higher for multi-select breakdown and previews the
 * combined yield as min–max ranges. The item ranges go to getItemNum[0] and the silver ranges to
 * getItemNum[1]. Clicking slots or the three quality toggles changes equipGrid.mMultipleSelect,
 * and each change rebuilds the preview through RefreshGetItem. OnClickResolve sends the selected
 * bag slots to the server. OnOpen subscribes the selection handler and OnClose removes it. An
 * ITEMSTORAGE_UPGRADE event clears the toggles and preview and relists the bag.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class EquipmentResolve : TableForm
{
    public UIItemGrid equipGrid;
    public UIItemGrid getItemGrid;
    public GameObject noItemGo;
    public UIToggle[] selectType = new UIToggle[3];
    public UILabel[] getItemNum = new UILabel[2];
    /// <summary>
    /// The item id shown as the yield icon; the amounts come from each equip's split values.
    /// </summary>
    uint GET_ITEM_ID = 10218005;
    CurrencyType GET_MONEY_TYPE = CurrencyType.eSilver;
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EQUIP_RESOLVE;
    }

	/// <summary>
	/// Clears the toggles and the yield preview, but not the grid's multi-selection.
	/// </summary>
	void InitData()
    {
        for (int i = 0; i < selectType.Length; i++)
        {
            selectType[i].value = false;
        }
        getItemGrid.DataProvider = null;
        for (int i = 0; i < getItemNum.Length; i++)
        {
            getItemNum[i].text = string.Empty;
        }
    }
    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        InitData();
        equipGrid.canSelectMultiple = true;
        // Added on each open and removed in OnClose, so reopening does not stack handlers.
        equipGrid._OnSelect += OnSelectChanged;
        Dirty();
    }

    void DisGetItemData()
    {
        // Index 0 accumulates the minimum and index 1 the maximum.
        uint[] items = { 0, 0 };
        uint[] moneys = { 0, 0 };
        UIItemSlot[] splitItem = equipGrid.mMultipleSelect.ToArray();
        foreach (UIItemSlot val in splitItem)
        {
            Item item = val.GetItemData<Item>();
            if (item != null && item.CanEquip())
            {
                // Example: selected items with ranges 2–4 and 3–5 sum to the label "5-9".
                items[0] += item.GetEquip().splititemnummin;
                items[1] += item.GetEquip().splititemnummax;
                moneys[0] += item.GetEquip().splitmoneynummin;
                moneys[1] += item.GetEquip().splitmoneynummax;
            }
        }

        List<UIItemData> totalGetItems = new List<UIItemData>();

        // An entry is added only when its maximum is above zero, so the silver entry can end up
        // first in the grid.
        if (items[1] > 0)
        {
            UIGameItemData data = Item.CreateGameItemData(GET_ITEM_ID, 1);
            if (data != null)
            {
                totalGetItems.Add(data);
            }
            getItemNum[0].text = items[0] + "-" + items[1];
        }

        if (moneys[1] > 0)
        {
            UIGameItemData itemData = new UIGameItemData();
            itemData.currencyType = GET_MONEY_TYPE;
            // The currency icon shows 1; the real range is written to getItemNum[1].
            itemData.number = 1;
            totalGetItems.Add(itemData);
            getItemNum[1].text = moneys[0] + "-" + moneys[1];
        }
        getItemGrid.DataProvider = totalGetItems;
    }

    void RefreshGetItem()
    {
        getItemGrid.DataProvider = null;
        for (int i = 0; i < getItemNum.Length; i++)
        {
            getItemNum[i].text = string.Empty;
        }
        // With nothing selected, the preview stays cleared.
        if (equipGrid.mMultipleSelect.Count == 0)
        {
            return;
        }
        DisGetItemData();
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshGetItem();
        List<UIItemData> p_SelectItems = new List<UIItemData>();
        // Scans bag slots from BAG_SLOT_START over the bag capacity.
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + Hero.MyHero.GetItemStorage().GetBagCapacity(); i++)
        {
            Item itemData = Hero.MyHero.GetItemStorage().GetItem(i);
            if (itemData != null && itemData.CanEquip() && itemData.GetQuality() >= (uint)ItemPrototype.ITEM_QUALITY.IQ_PURPLE)
                p_SelectItems.Add(itemData);
        }
        equipGrid.DataProvider = p_SelectItems;
        // noItemGo shows when no equipment qualifies.
        if (p_SelectItems.Count == 0)
        {
            NGUITools.SetActive(noItemGo, true);
            getItemGrid.DataProvider = null;
        }
        else
        {
            NGUITools.SetActive(noItemGo, false);
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are dropped while this object itself is inactive.
        if (!gameObject.activeSelf)
            return;
        if (args.Type == MPETypes.ITEMSTORAGE_UPGRADE)
        {
            InitData();
            Dirty();
        }
    }

    void OnSelectChanged(UIItemSlot selected)
    {
        if (selected == null)
        {
            return;
        }
        RefreshGetItem();
    }

    protected override void OnClose()
    {
        base.OnClose();
        equipGrid._OnSelect -= OnSelectChanged;
    }

    private List<UIItemSlot> SelectItems(ItemPrototype.ITEM_QUALITY quality)
    {
        // Returns null when the grid has no slot children. Otherwise it returns a list that can be
        // empty.
        UIItemSlot[] itemSlots = equipGrid.GetComponentsInChildren<UIItemSlot>();
        if (itemSlots.Length > 0)
        {
            List<UIItemSlot> selectItems = new List<UIItemSlot>();
            for (int i = 0; i < itemSlots.Length; i++)
            {
                Item item = itemSlots[i].GetItemData<Item>();
                if (item != null && item.GetQuality() == (uint)quality)
                {
                    selectItems.Add(itemSlots[i]);
                }
            }
            return selectItems;
        }
        return null;
    }

    void OnClickSelect1()
    {
        // The toggle's value is read after the click: on adds the purple slots to the selection,
        // off removes them.
        if (selectType[0].value)
        {
            equipGrid.SelectMultipleSlot(SelectItems(ItemPrototype.ITEM_QUALITY.IQ_PURPLE)); 
        }
        else
        {
            equipGrid.RemoveMultipleSlot(SelectItems(ItemPrototype.ITEM_QUALITY.IQ_PURPLE));
        }
        RefreshGetItem();
    }

    void OnClickSelect2()
    {
        if (selectType[1].value)
        {
            equipGrid.SelectMultipleSlot(SelectItems(ItemPrototype.ITEM_QUALITY.IQ_LORANGE)); 
        }
        else
        {
            equipGrid.RemoveMultipleSlot(SelectItems(ItemPrototype.ITEM_QUALITY.IQ_LORANGE));
        }
        RefreshGetItem();
    }

    void OnClickSelect3()
    {
        if (selectType[2].value)
        {
            equipGrid.SelectMultipleSlot(SelectItems(ItemPrototype.ITEM_QUALITY.IQ_HORANGE)); 
        }
        else
        {
            equipGrid.RemoveMultipleSlot(SelectItems(ItemPrototype.ITEM_QUALITY.IQ_HORANGE));
        }
        RefreshGetItem();
    }

    /// <summary>
    /// These three handlers have empty bodies.
    /// </summary>
    void OnClickSelectMolin1()
    {
    }
    void OnClickSelectMolin2()
    {
    }
    void OnClickSelectMolin3()
    {

    }
    void OnClickResolve()
    {
        // At least one free bag slot is required before any split request is sent.
        if (Hero.MyHero.GetItemStorage().GetFreeBagNum() < 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000751), true);
            return;
        }
        if (equipGrid.mMultipleSelect.Count > 0)
        {
            List<uint> itemIds = new List<uint>();
            foreach (var val in equipGrid.mMultipleSelect)
            {
                Item item = val.GetItemData<Item>();
                if (item == null)
                {
                    continue;
                }
                // The list collects bag slots from GetSlot(), skipping slots whose data is not an
                // Item.
                itemIds.Add(item.GetSlot());
            }
            if (itemIds.Count > 0)
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.SendItemSplit(itemIds);
            }
        }
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_EQUIP_RESOLVE);
    }

    void OnClickFAQ()
    {
        FAQForm faqFarm = MainUILayer.Instance.PushForm("UIFAQ") as FAQForm;
        faqFarm.ShowDATA(FAQTYPE.equipResolve);
    }
}
