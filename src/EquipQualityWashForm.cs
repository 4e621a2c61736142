/*
 * Runs a form for re-rolling ("washing") the quality attributes of one selected piece of
 * equipment. Opening or changing the selection copies the item from SystemEquipView and snapshots
 * its quality attributes into lastQualityAttData. It then clears every slot lock and marks the
 * form dirty, so OnReset redraws the attribute and cost grids. RefreshNeedConsumeGrid derives the
 * cost from the locked slots, and OnClickWash checks silver and items before sending the locked
 * source types to the server. A matching ITEM_UPDATE_QUALITY_ATT event keeps the previous grid
 * rows in oldlist and redraws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;

public class EquipQualityWashForm : TableForm
{
    public GameObject centerDisObj;
    public UISprite itemQuality;
    public UISprite itemIcon;
    public UIItemGrid equipQualityAttrGrid;
    public GameObject equipQualityRemoveAtt;
    public UIItemGrid needItemGrid;
    public UILabel lblEquipNameTitle;
    public UILabel lblEquipName;
    public UILabel lblEquipFight;


    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened form.
    /// </summary>
    public static EquipQualityWashForm mInstance;
    Item _selectItem;

    public GameObject gouXuanObj;

    /// <summary>
    /// Count of each lock cost item charged per locked attribute; RefreshNeedConsumeGrid always
    /// sets it to 1.
    /// </summary>
    uint m_cousumenum;
    /// <summary>
    /// Multiplier on the equipment's own wash consumable, chosen from the number of locked slots.
    /// </summary>
    uint m_coefficient;

    /// <summary>
    /// Stays true only when the held count of every lock cost item covers what
    /// RefreshNeedConsumeGrid totalled; OnClickWash refuses to wash when it is false.
    /// </summary>
    bool m_bLockneedFull = false;

    /// <summary>
    /// 1 while the auto-buy checkbox is shown, otherwise 0; it is sent with the wash request and
    /// lets OnClickWash skip the consumable check.
    /// </summary>
    uint autoBuy = 0;

    public Item SelectEquipItem
    {
        get
        {
            return _selectItem;
        }
        set
        {
            _selectItem = value;
        }
    }

    public Dictionary<int,bool> m_lockItem = new Dictionary<int,bool>();
    /// <summary>
    /// Copy of the attribute grid's rows taken just before a server update redraws them; cleared on
    /// every selection change.
    /// </summary>
    public List<UIItemData> oldlist = new List<UIItemData>();

    /// <summary>
    /// Snapshot of which quality attribute source types the item had when it was selected or last
    /// updated; it decides which rows the attribute grid shows.
    /// </summary>
    public Dictionary<Item.SOURCE_TYPE, Item.ItemActiveAttr> lastQualityAttData = new Dictionary<Item.SOURCE_TYPE, Item.ItemActiveAttr>();

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        m_lockItem.Clear();
        base.OnOpen();
        // Unsubscribed in OnClose, so each open adds exactly one handler.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
        ChangeSelect();
        gouXuanObj.SetActive(false);

        autoBuy = 0;
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }


    void myOnAtrDataChanged(uint attrId)
    {
        if (!gameObject.activeInHierarchy)
            return;
        // Only currency and soul changes can change what the player can afford, so other
        // attributes do not redraw the cost grid.
        if(attrId == (int)AttributeCode.eAttributeSilver || attrId == (int)AttributeCode.eAttributeBindSilver || attrId ==(int)AttributeCode.eAttributeGold || attrId == (int)AttributeCode.eAttributeMarvelSoul)
        {
            RefreshNeedConsumeGrid();
        }
    }

    protected override void OnReset()
    {
        // No selection, or an item below green quality, hides the whole centre panel and skips
        // both grid refreshes.
        if (_selectItem == null || _selectItem.m_pProto.quality < (int)ITEM_QUALITY.ITEM_QUALITY_GREEN)
        {
            NGUITools.SetActive(centerDisObj, false);
            return;
        }
        NGUITools.SetActive(centerDisObj, true);

        DataManager.GetItemQualitySprite(_selectItem.m_pProto.itemId, itemQuality);
        DataManager.GetItemIconPath(_selectItem.m_pProto.itemId, itemIcon);
        _selectItem.ShowUIName(lblEquipNameTitle);
        _selectItem.ShowUIName(lblEquipName);
        lblEquipFight.text = _selectItem.GetFighting().ToString();

        RefreshQualityAttGrid();
        RefreshNeedConsumeGrid();
    }

    void RefreshQualityAttGrid()
    {
        List<ZalleVik.UIItemData> v = new List<UIItemData>();
        Item.ItemActiveAttr att;
        // Rows follow the snapshot's keys, but values come from the item's current attributes, and
        // a key the item no longer has produces no row.
        foreach(KeyValuePair<Item.SOURCE_TYPE,Item.ItemActiveAttr> kv in lastQualityAttData)
        {
            if(_selectItem.m_ItemActiveAttr.TryGetValue(kv.Key,out att))
            {
                EquipQualityAttData data = new EquipQualityAttData();
                data.attid = att.attrid;
                data.attvalue = att.attrvalue;
                data.sourceType = kv.Key;
                data.valuePercent = att.valuePercent;
                v.Add(data);
            }
        }
        equipQualityAttrGrid.DataProvider = v;
        // The remove marker stays hidden unless some slot's line object is active; it is then
        // moved to that first slot's height, 78 units higher.
        equipQualityRemoveAtt.SetActive(false);
        EquipQualityWashSlot[] slots = equipQualityAttrGrid.GetComponentsInChildren<EquipQualityWashSlot>();
        for (int i = 0; i < slots.Length;++i )
        {
            if (slots[i].line.activeSelf)
            {
                equipQualityRemoveAtt.SetActive(true);
                equipQualityRemoveAtt.transform.localPosition = new Vector3(equipQualityRemoveAtt.transform.localPosition.x, slots[i].transform.localPosition.y + 78, equipQualityRemoveAtt.transform.localPosition.z);
                break;
            }
        }
    }

    public void RefreshNeedConsumeGrid()
    {
        if (_selectItem == null)
        {
            return;
        }

        // Set optimistically here and cleared below when any lock cost item is short.
        m_bLockneedFull = true;
        ItemEquip equip = _selectItem.GetEquip();
        if(equip ==null)
        {
            return;
        }

        int lockCount = 0;

        List<uint> itemIds = new List<uint>();
        List<ZalleVik.UIItemData> listData = new List<UIItemData>();
        EquipQualityWashSlot[] slots = equipQualityAttrGrid.GetComponentsInChildren<EquipQualityWashSlot>();
        for (int i = 0; i < slots.Length; ++i)
        {
            // The lock count is read from the sprite name, which ChangeSelect resets to "unlock".
            if(slots[i].iconlock.spriteName=="lock")
            {
                ++lockCount;
            }
        }

        // Zero locks give coefficient 1, one lock gives 2, two locks give 4, and any other count
        // falls back to 1; e.g. two locks with qualityattwashconsumenum 3 require 12 of that item.
        m_cousumenum = 1;
        m_coefficient = 1;
        if (lockCount == 1)
        {
            m_cousumenum = 1;
            m_coefficient = 2;
        }
        else if(lockCount == 2)
        {
            m_cousumenum = 1;
            m_coefficient = 4;
        }

        // Totals lock costs per cost item id, so two locked attributes sharing one itemWashCostId
        // need 2 of it; an attribute missing from the template list adds nothing.
        Dictionary<uint, uint> dic = new Dictionary<uint, uint>();
        for (int i = 0; i < slots.Length; ++i)
        {
            if (slots[i].m_lock)
            {
                AttributeInfo info;
                
                if(AttributeInfo.mTemplateList.TryGetValue(slots[i].data.attid,out info))
                {
                    if (dic.ContainsKey(info.itemWashCostId))
                    {
                        dic[info.itemWashCostId] += m_cousumenum;
                    }
                    else
                    {
                        dic[info.itemWashCostId] = m_cousumenum;
                    }
                }
            }
        }

        foreach(KeyValuePair<uint,uint> kv in dic)
        {
            UIGameItemData uiData = Item.CreateGameItemData(kv.Key, kv.Value);
            uiData.bConsume = true;
            listData.Add(uiData);

            uint heldCount = Hero.MyHero.GetItemStorage().GetItemCount(kv.Key, false);
            if (heldCount < kv.Value)
            {
                m_bLockneedFull = false;
            }
        }

        // A zero consumable id or zero silver cost leaves that entry out of the grid.
        if (equip.qualityattwashconsumeid != 0)
        {
            UIGameItemData uiData = Item.CreateGameItemData(equip.qualityattwashconsumeid, equip.qualityattwashconsumenum * m_coefficient);
            uiData.bConsume = true;
            listData.Add(uiData);
        }

        if(equip.qualityattwashconsumemoney!=0)
        {
            UIGameItemData uiData = new UIGameItemData();
            uiData.currencyType = CurrencyType.eSilver;
            uiData.number = equip.qualityattwashconsumemoney;
            uiData.bConsume = true;
            listData.Add(uiData);
        }
        needItemGrid.DataProvider = listData;
    }

    void OnClickWash()
    {
        if(_selectItem ==null)
        {
            return;
        }
        ItemEquip equip = _selectItem.GetEquip();
        if (equip == null)
        {
            return;
        }

        // When silver is short, the buy form opens for the missing amount instead of washing.
        if (Hero.MyHero.GetMoney(MONEY_TYPE.MT_SILVER) < equip.qualityattwashconsumemoney * m_cousumenum)
        {
            uint shortfall = (uint)(equip.qualityattwashconsumemoney - Hero.MyHero.GetMoney(MONEY_TYPE.MT_SILVER));
            BuyForm form = ((BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY));
            form.Show((uint)CurrencyType.eSilver, (int)SHOP_TYPE.SHOP_GAMEMALL, shortfall); 
            return;
        }

        // With auto-buy on, the local item checks are skipped and the request goes straight to the
        // server.
        if (autoBuy == 0)
        {
            uint heldCount = Hero.MyHero.GetItemStorage().GetItemCount(equip.qualityattwashconsumeid, false);
            if (heldCount < equip.qualityattwashconsumenum * m_coefficient || !m_bLockneedFull)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000752), true);
                return;
            }
        }

        List<uint> itemIds = new List<uint>();
        List<ZalleVik.UIItemData> listData = new List<UIItemData>();
        EquipQualityWashSlot[] slots = equipQualityAttrGrid.GetComponentsInChildren<EquipQualityWashSlot>();
        // Rechecks each locked attribute's cost item and collects the locked source types; a
        // locked slot with no template entry is still added to the list.
        for (int i = 0; i < slots.Length; ++i)
        {
            if (slots[i].m_lock)
            {
                //添加消耗品
                AttributeInfo info;
                if (AttributeInfo.mTemplateList.TryGetValue(slots[i].data.attid, out info))
                {
                    UIGameItemData uiData = Item.CreateGameItemData(info.itemWashCostId, m_cousumenum);
                    uiData.bConsume = true;
                    if (uiData.number > Hero.MyHero.GetItemStorage().GetItemCount(info.itemWashCostId, false))
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000123), true);
                        return;
                    }
                }
                itemIds.Add((uint)slots[i].data.sourceType);
            }
        }
        // Sends the equipment slot, the source types to keep, and the auto-buy flag.
        Hero.MyHero.GameServerSession.m_ItemHandler.SendQualityAttWashEquip(_selectItem.GetSlot(), ref itemIds, autoBuy);
    }


    /// <summary>
    /// The checkbox's visibility and autoBuy are toggled together so they always agree.
    /// </summary>
    void OnClickShowGouXuanObj()
    {
        if (gouXuanObj.activeSelf)
        {
            gouXuanObj.SetActive(false);
            autoBuy = 0;
        }
        else
        {
            gouXuanObj.SetActive(true);
            autoBuy = 1;
        }
    }


    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeInHierarchy)
            return;
        if (args.Type == MPETypes.ITEM_UPDATE_QUALITY_ATT)
        {
           // Only reacts when the updated item's slot, carried in args.UID, is the selected
           // equipment.
           if(SelectEquipItem!=null && SelectEquipItem.GetSlot() == (uint)args.UID)
           {
               oldlist.Clear();
               // DataProvider is copied as an enumerable of rows before the snapshot and redraw
               // replace it.
               oldlist.AddRange((IEnumerable<UIItemData>)equipQualityAttrGrid.DataProvider);
               Dirty(true);
               SetQualityAttData();
           }
        }
        
        if(args.Type==MPETypes.EQUIP_SELECT_CHANGE)
        {
           ChangeSelect();
        }
    }

    void SetQualityAttData()
    {

        lastQualityAttData.Clear();
        if (SelectEquipItem != null)
        {
            // Walks the inclusive enum range, so it relies on the quality source types having
            // contiguous values; valuePercent is not copied into the snapshot.
            for (Item.SOURCE_TYPE i = Item.SOURCE_TYPE.TYPE_QUALITY_ATT; i <= Item.SOURCE_TYPE.TYPE_LV_QUALITY_ATT_EXT8; ++i)
            {
                if (SelectEquipItem.m_ItemActiveAttr.ContainsKey(i))
                {
                    Item.ItemActiveAttr temp = new Item.ItemActiveAttr();
                    temp.sourceType = i;
                    temp.attrid = SelectEquipItem.m_ItemActiveAttr[i].attrid;
                    temp.attrvalue = SelectEquipItem.m_ItemActiveAttr[i].attrvalue;
                    lastQualityAttData.Add(i, temp);
                }
            }
        }
    }

    void ChangeSelect()
    {
        // Also skipped when OnOpen calls it while the form is still inactive.
        if (!gameObject.activeInHierarchy)
            return;
        oldlist.Clear();
        SelectEquipItem = SystemEquipView.Instance.SelectEquipItem;
        SetQualityAttData();
        Dirty(true);
        // Includes inactive slots so every lock is cleared, which makes the following cost refresh
        // count zero locks.
        EquipQualityWashSlot[] slots = equipQualityAttrGrid.GetComponentsInChildren<EquipQualityWashSlot>(true);
        for(int i = 0;i<slots.Length;++i)
        {
            slots[i].m_lock = false;
            slots[i].iconlock.spriteName = "unlock";
        }
        RefreshNeedConsumeGrid();
    }

    void OnClickFAQ()
    {
        // Opens the help page for this wash feature.
        FAQForm form = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");

        form.ShowDATA(FAQTYPE.equipQualityWash);
    }
}
