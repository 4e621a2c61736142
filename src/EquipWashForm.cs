/*
 * Shows the equipment currently selected in SystemEquipView and lets the player re-roll its random
 * attributes, then confirm the result. OnOpen resets the wash type to normal and copies the
 * selection. Each state change ends in Dirty(), and OnReset rebuilds the view from _selectItem and
 * m_washType. OnClickWash checks the cost item before the money, then either routes the player to
 * a guide or buy form or sends the wash request. Server events then play an effect and redraw.
 * Item-storage events refresh only the cost grid, and changes to three hero attributes trigger a
 * redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class EquipWashForm : TableForm
{
    public GameObject centerDisObj;

    public UISprite itemQuality;
    public UISprite itemIcon;
    public UIToggle washNormalTogge;
    public UILabel lblEquipName;
    public UIItemGrid equipWashAttriGrid;
    public UIItemGrid needItemGrid;

    public GameObject washBtnObj;
    public UISprite btnReplaceSpr;
    public GameObject washFullObj;

    public GameObject sfx_root;
    public GameObject sfx_washDis;
    public GameObject sfx_saveDis;

    /// <summary>
    /// Set in Awake, so the form that woke last is the one other code reaches.
    /// </summary>
    private static EquipWashForm mInstance = null;

    Item _selectItem;

    private List<UIItemData> attriItems = new List<UIItemData>();
    private List<UIItemData> needItems = new List<UIItemData>();

    /// <summary>
    /// Holds the key into ItemWashConsume.mTemplateList for the wash being priced and sent. It is
    /// reset to normal on every open.
    /// </summary>
    [HideInInspector]
    public ItemWashConsume.eWASHTYPE m_washType = ItemWashConsume.eWASHTYPE.WASTTYPE_NORMAL;

    public static EquipWashForm Instance
    {
        get
        {
            return mInstance;
        }
    }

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

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EQUIP_ITEM_WASH;
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;

        // Paired with the unsubscribe in OnDestroy. It stays subscribed while the form is hidden,
        // so the handler checks activeInHierarchy itself.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
    }

    protected override void Start()
    {
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        // The toggle is set along with the field so the shown option matches the wash type that
        // will be sent.
        m_washType = ItemWashConsume.eWASHTYPE.WASTTYPE_NORMAL;
        washNormalTogge.value = true;

        ChangeSelect();

        Dirty();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();

        // The cost grid is rebuilt whether or not an item is selected.
        RefreshWashConsume();

        if (_selectItem == null)
        {
            NGUITools.SetActive(centerDisObj, false);
            lblEquipName.text = string.Empty;
            equipWashAttriGrid.DataProvider = null;
            needItemGrid.DataProvider = null;
        }
        else
        {
            NGUITools.SetActive(centerDisObj, true);
            DataManager.GetItemQualitySprite(_selectItem.m_pProto.itemId, itemQuality);
            DataManager.GetItemIconPath(_selectItem.m_pProto.itemId, itemIcon);
            lblEquipName.text = SelectEquipItem.GetName();
            lblEquipName.color = DataManager.GetItemQualityTextColor(SelectEquipItem.GetQuality());

            // Button states change only when a limit table exists; otherwise they keep whatever
            // they last showed.
            if (SelectEquipItem.m_pItemWashLimit != null)
            {
                // The item counts as fully washed only when each of the five random attributes
                // reaches its limit. If even one is below, the wash button is shown instead.
                if (SelectEquipItem.m_randomAttrs[0] >= SelectEquipItem.m_pItemWashLimit.limit[0] &&
                    SelectEquipItem.m_randomAttrs[1] >= SelectEquipItem.m_pItemWashLimit.limit[1] &&
                    SelectEquipItem.m_randomAttrs[2] >= SelectEquipItem.m_pItemWashLimit.limit[2] &&
                    SelectEquipItem.m_randomAttrs[3] >= SelectEquipItem.m_pItemWashLimit.limit[3] &&
                    SelectEquipItem.m_randomAttrs[4] >= SelectEquipItem.m_pItemWashLimit.limit[4])
                {
                    washBtnObj.SetActive(false);
                    washFullObj.SetActive(true);
                }
                else
                {
                    washBtnObj.SetActive(true);
                    washFullObj.SetActive(false);

                    // The button sprite depends on whether all five randomAttributeValue entries
                    // equal 268435455, the same test OnClickWashReplace uses.
                    if (SelectEquipItem.m_randomAttributeValue[0] == 268435455 &&
                        SelectEquipItem.m_randomAttributeValue[1] == 268435455 &&
                        SelectEquipItem.m_randomAttributeValue[2] == 268435455 &&
                        SelectEquipItem.m_randomAttributeValue[3] == 268435455 &&
                        SelectEquipItem.m_randomAttributeValue[4] == 268435455)
                    {
                        btnReplaceSpr.spriteName = "AnNiu_2";
                    }
                    else
                    {
                        btnReplaceSpr.spriteName = "AnNiu(Da)";
                    }
                }
            }

            // The grid gets five entries, all referencing the same item, matching the five
            // attribute slots checked above.
            attriItems.Clear();
            for (int i = 0; i < 5; ++i)
            {
                attriItems.Add(_selectItem);
            }
            equipWashAttriGrid.DataProvider = attriItems;
        }
    }

    private void OnDestroy()
    {
        // Removes the handler added in Awake so the hero object no longer calls into this
        // destroyed form.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_EQUIP_ITEM_WASH);
    }

    public void OnClickWashReplace()
    {
        if (_selectItem == null)
            return;

        // When all five values equal 268435455, a message box is shown and no confirm request is
        // sent.
        if (SelectEquipItem.m_randomAttributeValue[0] == 268435455 &&
           SelectEquipItem.m_randomAttributeValue[1] == 268435455 &&
           SelectEquipItem.m_randomAttributeValue[2] == 268435455 &&
           SelectEquipItem.m_randomAttributeValue[3] == 268435455 &&
           SelectEquipItem.m_randomAttributeValue[4] == 268435455)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000772), true);
            return;
        }

        // The item is identified to the server by its bag slot.
        Hero.MyHero.GameServerSession.m_ItemHandler.SendItemEquipWashConfirm(_selectItem.GetSlot(), 0u, 0u);
    }

    public void OnClickWash()
    {
        if (_selectItem == null)
            return;
        ItemWashConsume itemConsume = null;
        // A wash type with no template makes the click do nothing.
        if (!ItemWashConsume.mTemplateList.TryGetValue((uint)m_washType, out itemConsume))
            return;
        
        uint ownItemCount = Hero.MyHero.GetItemStorage().GetItemCount(itemConsume.costitemid);

        // Items are checked before money. Example: with a money cost of 500 and 320 owned, a
        // non-exploit currency opens BuyForm asking for 180, while exploit only shows a message.
        if (ownItemCount < itemConsume.costitemcount)
        {
            ItemGuideView view = MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
            view.Show(itemConsume.costitemid);
        }
        else
        {
            uint ownMoney = (uint)Hero.MyHero.GetMoney(itemConsume.costmoneytype);

            if (itemConsume.costmoneycount > ownMoney)
            {
                if (itemConsume.costmoneytype == (uint)CurrencyType.eExploit)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000731), DataManager.GetCurrencyTypeName((CurrencyType)itemConsume.costmoneytype)), true);
                }
                else
                {
                    BuyForm buyForm = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY) as BuyForm;
                    buyForm.Show(itemConsume.costmoneytype, (int)BuyForm.TYPES.Wash, itemConsume.costmoneycount - ownMoney);
                }

            }
            else
            {
                // Sent only when both the item count and the money cover the cost of the current
                // wash type.
                Hero.MyHero.GameServerSession.m_ItemHandler.SendItemEquipWash(_selectItem.GetSlot(), (uint)m_washType);
            }
        }
    }

    /// <summary>
    /// The toggle handlers change only the wash type and the cost grid, without a full redraw.
    /// </summary>
    public void OnClickNormalWash()
    {
        m_washType = ItemWashConsume.eWASHTYPE.WASTTYPE_NORMAL;
        RefreshWashConsume();
    }

    public void OnClickHighWash()
    {
        m_washType = ItemWashConsume.eWASHTYPE.WASTTYPE_HIGH;
        RefreshWashConsume();
    }

    public void OnClickVipWash()
    {
        m_washType = ItemWashConsume.eWASHTYPE.WASTTYPE_VIP;
        RefreshWashConsume();
    }

    private void RefreshWashConsume()
    {
        // Builds one money entry per wash type under keys 1 to WASTTYPE_MAXNUM, with null for a
        // type with no money cost. A missing key stops the method and leaves the grid as it was.
        List<UIItemData> needDatas = new List<UIItemData>();
        for (uint i = 0; i < (uint)ItemWashConsume.eWASHTYPE.WASTTYPE_MAXNUM; ++i)
        {
            ItemWashConsume itemConsume = null;
            if (!ItemWashConsume.mTemplateList.TryGetValue(1 + i, out itemConsume))
                return;
            if (itemConsume.costmoneycount != 0)
            {
                UIGameItemData gameItemData = new UIGameItemData();
                gameItemData.currencyType = (CurrencyType)itemConsume.costmoneytype;
                gameItemData.number = itemConsume.costmoneycount;
                gameItemData.bConsume = true;
                needDatas.Add(gameItemData);
            }
            else
                needDatas.Add(null);
        }
        ItemWashConsume itemConsumeCur = null;
        if (!ItemWashConsume.mTemplateList.TryGetValue((uint)m_washType, out itemConsumeCur))
            return;
        // The cost item of the selected type is appended after the money entries. When costitemid
        // is 0, no entry is added and the grid is one entry shorter.
        if (itemConsumeCur.costitemid != 0)
        {
            UIGameItemData gameItemData = Item.CreateGameItemData(itemConsumeCur.costitemid, itemConsumeCur.costitemcount);
            if (gameItemData != null)
            {
                gameItemData.bConsume = true;
                needDatas.Add(gameItemData);
            }
            else
                needDatas.Add(null);
        }
        needItemGrid.DataProvider = needDatas;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while hidden; OnOpen copies the selection and redraws anyway.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if(args.Type == MPETypes.ITEM_ADD ||
            args.Type == MPETypes.ITEM_REMOVE ||
            args.Type == MPETypes.ITEM_UPDATE ||
            args.Type == MPETypes.ITEMSTORAGE_LOAD)
        {
            RefreshWashConsume();
        }
        // A wash result plays sfx_washDis and a confirm plays sfx_saveDis. Both are parented under
        // sfx_root, render in front of itemIcon, and are destroyed after 2 seconds before the
        // redraw.
        if (args.Type == MPETypes.REFINE_UPGRADE || args.Type == MPETypes.REFINE_CONFIRM_UPGRADE)
        {
            if (args.Type == MPETypes.REFINE_UPGRADE)
            {
                GameObject go = NGUITools.AddChild(sfx_root, sfx_washDis);
                var material = go.AddComponent<SFXRenderQueue>();
                material.m_order = SFXRenderQueue.RenderOrder.FRONT;
                material.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
                material.Target = itemIcon;
                Destroy(go, 2);
            }
            else if (args.Type == MPETypes.REFINE_CONFIRM_UPGRADE)
            {
                GameObject go = NGUITools.AddChild(sfx_root, sfx_saveDis);
                var material = go.AddComponent<SFXRenderQueue>();
                material.m_order = SFXRenderQueue.RenderOrder.FRONT;
                material.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
                material.Target = itemIcon;
                Destroy(go, 2);
            }
            Dirty();
        }

        if (args.Type == MPETypes.EQUIP_SELECT_CHANGE)
        {
            ChangeSelect();
        }

    }

    void myOnAtrDataChanged(uint attrId)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Only these three attribute ids cause a redraw.
        if (attrId == FIGHT_ATTRIBUTE.ATTRIBUTE_18 || 
            attrId == FIGHT_ATTRIBUTE.ATTRIBUTE_17 || 
            attrId == FIGHT_ATTRIBUTE.ATTRIBUTE_16)
        {
            Dirty();
        }
    }

    protected override void Update()
    {
    }

    void ChangeSelect()
    {
        // While inactive the selection is not copied; OnOpen calls this again.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Copies the selection from SystemEquipView.Instance, which must exist when this runs.
        SelectEquipItem = SystemEquipView.Instance.SelectEquipItem;
        Dirty();
    }

    void OnClickFAQ()
    {
        FAQForm faqFarm = MainUILayer.Instance.PushForm("UIFAQ") as FAQForm;
        faqFarm.ShowDATA(FAQTYPE.equipWash);
    }


}
