/*
 * Gang bank donation screen. It lists every item template of type 13 with subtype 17 to 21, with
 * how many the gang and the hero own, and lets the player donate one chosen material or every
 * owned material at once. PrepareItemData builds the list, OnReset hands it to the grid, and the
 * grid's selection callback keeps _selectedItem current. Choosing a material opens upPanel, where
 * the amount is adjusted and the preview shows miscvalue times the amount. Donation and item
 * events hide the panel or call Dirty(true).
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

/// <summary>
/// Row data for one material; both counts are read once, when PrepareItemData runs.
/// </summary>
public class UIGangBankMeterailItemData : UIItemData
{
    public ItemPrototype pItemPrototype;
    public uint gangOwnNum;    //帮派拥有材料数量
    public uint playerOwnNum;   //玩家拥有材料数量
}

public class GangBankContributeItemSlot : UIItemSlot
{
    public UILabel itemNameLabel;   //材料名称
    public UILabel itemGangNumLabel;    //帮派拥有数量
    public UILabel itemPlayerNumLabel;  //玩家拥有数量
    public UISprite m_imgItem;
    public UISprite m_imgQualityItem;

    /// <summary>
    /// Public but hidden from the Unity inspector; it is reassigned from the bound data on every
    /// reset.
    /// </summary>
    [HideInInspector]
    public UIGangBankMeterailItemData _bankItemData;    //材料item需要的数据

    protected override void OnReset()
    {
        base.OnReset();

        _bankItemData = GetItemData<UIGangBankMeterailItemData>();
        // A slot with no bound data keeps whatever it showed before.
        if (_bankItemData == null)
            return;

        ShowItemData(_bankItemData);

    }

    public void ShowItemData(UIGangBankMeterailItemData bankItemData)
    {
        ItemPrototype temp = null;
        // The template is looked up again by id to get its icon id; if the id is missing, nothing
        // on the slot is changed.
        if (!ItemPrototype.mTemplateList.TryGetValue(bankItemData.pItemPrototype.itemId, out temp))
            return;

        itemNameLabel.text = DataManager.GetItemName(bankItemData.pItemPrototype.itemId);
        itemGangNumLabel.text = bankItemData.gangOwnNum.ToString();
        itemPlayerNumLabel.text = bankItemData.playerOwnNum.ToString();
        DataManager.GetIconPath(temp.iconId, m_imgItem, true);
        DataManager.GetItemQualitySprite(bankItemData.pItemPrototype.itemId, m_imgQualityItem);
    }
}

public class GangBankContribute : TableForm
{
    public UIItemGrid m_itemGrid;  //物品Sprite的父物体
    public GameObject upPanel;  //捐赠弹出面板
    public UISprite m_img;
    public UISprite m_imgQuality;
    public UILabel m_itemNameLabel;
    public UILabel m_gangContributeLabel;   //帮派贡献标签
    public UIInput m_itemNumLabel;  //物品数量标签
    public UILabel m_playerContributeLabel;     //玩家贡献标签

    /// <summary>
    /// Amount sent by OnCloseDonateOk, changed only by the three quantity handlers below.
    /// </summary>
    private int m_itemNum = 0;
    private UIGangBankMeterailItemData _selectedItem;

    /// <summary>
    /// Filled by PrepareItemData and given to the grid as its data provider;
    /// OnClickOneKeyContribute casts each entry back to UIGangBankMeterailItemData.
    /// </summary>
    public List<UIItemData> m_itemdDatas = new List<UIItemData>();

    protected override void Awake()
    {
        base.Awake();
        // Hooked up once in Awake, so every later grid selection updates _selectedItem.
        m_itemGrid._OnSelect = OnSelectChange;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        m_itemGrid.AutoSelect = true;

        NGUITools.SetActive(upPanel, false);
        Dirty(true);
        // Simulates a click on the first slot, if there is one, when the window opens.
        UIItemSlot[] itemSlots = m_itemGrid.GetComponentsInChildren<UIItemSlot>();
        if(itemSlots.Length > 0)
        {
            itemSlots[0].OnClickItem();
        }
    }

    /// <summary>
    /// 准备材料数据
    /// </summary>
    void PrepareItemData()
    {
        // Without a hero or item storage the Clear below is skipped, so the previous list stays.
        if ((null == Hero.MyHero) || (null == Hero.MyHero.GetItemStorage()))
            return;
        m_itemdDatas.Clear();

        foreach (var kvp in ItemPrototype.mTemplateList)
        {
            // Only type 13 templates with subtype 17 through 21 are kept; subtype 16 or 22 is
            // skipped.
            if (kvp.Value.type != 13)
                continue;
            if (kvp.Value.subType >= 17 && kvp.Value.subType <= 21)
            {
                UIGangBankMeterailItemData itemData = new UIGangBankMeterailItemData();
                itemData.pItemPrototype = kvp.Value;
                itemData.gangOwnNum = Hero.MyHero.m_gang.GetItemCount(kvp.Value.itemId);
                itemData.playerOwnNum = Hero.MyHero.GetItemStorage().GetItemCount(kvp.Value.itemId, true);
                m_itemdDatas.Add(itemData);
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        PrepareItemData();  //准备材料数据:PrepareItemData()中不需要m_itemGrid.DataProvider = m_itemdDatas;
        m_itemGrid.DataProvider = m_itemdDatas;
        // The hero's own gang contribution total is shown again on each reset.
        m_playerContributeLabel.text = Hero.MyHero.m_gang.GetGangContribute().ToString();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// 检查物品选择状态
    /// </summary>
    /// <param name="selected"></param>
    void OnSelectChange(UIItemSlot selected)
    {
        if (selected != null)
        {
            // Deselecting sets _selectedItem to null, which makes OnClickContribute and
            // OnCloseDonateOk return early.
            _selectedItem = selected.GetItemData<UIGangBankMeterailItemData>();
        }
        else
            _selectedItem = null;
    }

    /// <summary>
    /// 点击捐赠按钮
    /// </summary>
    void OnClickContribute()
    {
        if (_selectedItem == null)
            return;

        // Owning none of the material shows a message box instead of opening the panel.
        if(_selectedItem.playerOwnNum == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100337), true);
            return;
        }

        NGUITools.SetActive(upPanel, true);
        DataManager.GetItemIconPath(_selectedItem.pItemPrototype.itemId, m_img);
        DataManager.GetItemQualitySprite(_selectedItem.pItemPrototype.itemId, m_imgQuality);
        m_itemNameLabel.text = DataManager.GetItemName(_selectedItem.pItemPrototype.itemId);
        // The preview starts at the full owned amount: miscvalue 5 with 12 owned shows 60.
        m_gangContributeLabel.text = (_selectedItem.pItemPrototype.miscvalue * _selectedItem.playerOwnNum).ToString();
        m_itemNumLabel.value = _selectedItem.playerOwnNum.ToString();
    }

    void OnClickOneKeyContribute()
    {
        // Keyed by item id. The entries come from a dictionary of templates, each added once, so
        // Add cannot meet a duplicate key.
        Dictionary<uint, uint> gatherItems = new Dictionary<uint, uint>();

        for (int i = 0; i < m_itemdDatas.Count; i++)
        {
            UIGangBankMeterailItemData itemData = m_itemdDatas[i] as UIGangBankMeterailItemData;
            // Only materials the hero owns are sent, each with its full owned count.
            if(itemData.playerOwnNum != 0)
                gatherItems.Add(itemData.pItemPrototype.itemId, itemData.playerOwnNum);
        }

        // Nothing to donate gives the same message box as a single empty material.
        if(gatherItems.Count == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100337), true);
            return;
        }

        Hero.MyHero.GameServerSession.m_GangHandler.SendGangDonateItem(gatherItems);
    }

    /// <summary>
    /// 点击加一数量按钮
    /// </summary>
    public void OnClickUpNum()
    {
        // Raises the amount by one, up to the owned count, and updates the preview.
        if (m_itemNum < _selectedItem.playerOwnNum)
        {
            m_itemNum++;
            m_itemNumLabel.value = m_itemNum.ToString();
            m_gangContributeLabel.text = (_selectedItem.pItemPrototype.miscvalue * m_itemNum).ToString();

        }
    }

    /// <summary>
    /// 点击减一数量按钮
    /// </summary>
    public void OnClickDownNum()
    {
        // The amount never goes below 1 through this button.
        if (m_itemNum > 1)
        {
            m_itemNum--;
            m_itemNumLabel.value = m_itemNum.ToString();
            m_gangContributeLabel.text = (_selectedItem.pItemPrototype.miscvalue * m_itemNum).ToString();
        }

    }

    /// <summary>
    /// 当修改数量时
    /// </summary>
    public void OnChangeNum()
    {
        try
        {
            // int.Parse throws on empty, non-numeric or out-of-range text; the catch puts the last
            // amount back into the input.
            int tempNum = int.Parse(m_itemNumLabel.value);
            if (tempNum <= 0)
            {
                // Zero or negative input is reset to 1.
                m_itemNum = 1;
                m_itemNumLabel.value = m_itemNum.ToString();
                m_gangContributeLabel.text = (_selectedItem.pItemPrototype.miscvalue * m_itemNum).ToString();
            }
            else
            {
                // Typed amounts above the owned count are clamped, so 20 with 12 owned becomes 12.
                if (tempNum > _selectedItem.playerOwnNum)
                {
                    tempNum = (int)_selectedItem.playerOwnNum;
                    m_itemNumLabel.value = tempNum.ToString();
                }
                m_itemNum = tempNum;
                m_gangContributeLabel.text = (_selectedItem.pItemPrototype.miscvalue * m_itemNum).ToString();
            }
        }
        catch (Exception)
        {
            m_itemNumLabel.value = m_itemNum.ToString();
            m_gangContributeLabel.text = (_selectedItem.pItemPrototype.miscvalue * m_itemNum).ToString();
        }
    }

    /// <summary>
    /// 点击捐赠底板
    /// </summary>
    void OnCloseUpPanel()
    {
        NGUITools.SetActive(upPanel, false);
    }

    /// <summary>
    /// 《确定》捐赠按钮
    /// </summary>
    void OnCloseDonateOk()
    {
        if (_selectedItem == null)
            return;

        Dictionary<uint, uint> result = new Dictionary<uint, uint>();
        // Sends only the selected material with the current amount; the panel stays open until a
        // donate or item-remove event arrives.
        result.Add(_selectedItem.pItemPrototype.itemId, (uint)m_itemNum);
        Hero.MyHero.GameServerSession.m_GangHandler.SendGangDonateItem(result);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // A finished donation or a removed item hides the panel.
        if (args.Type == MPETypes.GANG_ITEM_DONATE || args.Type == MPETypes.ITEM_REMOVE)
        {
            NGUITools.SetActive(upPanel, false);
        }

        // Any item add, remove or update calls Dirty(true) on the form.
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
        {
            Dirty(true);
        }
    }
}
