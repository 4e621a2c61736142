/*
 * Drives the equipment soul panel for the item selected in SystemEquipView. When the item's soul
 * type is zero, it shows the unlock requirement and cost. Otherwise it shows the current soul
 * icon, its active attribute and the wash cost. OnReset rebuilds everything from _selectItem and
 * caches the unlock and wash cost templates, which the click handlers check before sending
 * requests to the server. Server and property events mark the form dirty for a rebuild, while
 * isUnlockState holds those rebuilds back until WaitForAnim's two-second unlock effect ends. The
 * autoBuy flag skips the local item-count check and is sent with each request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using ZalleVik;

public class EquipSoulForm : TableForm
{
    public GameObject centerDisObj;
    public UILabel equipNamePart;
    public GameObject soulWashObj;

    public GameObject itemObj;
    public UISprite itemQuality;
    public UISprite itemIcon;

    public UILabel needSoulNamePart;
    public UISprite currSoulIcon;
    public UISprite nextSoulIcon;
    public GameObject soulIconTips;
    public UILabel soulActiveAttr;
    public GameObject soulUnlockObj;
    public UILabel needFight;
    public UIItemGrid needItemGrid;

    public UISprite sfx_rootSpr;
    public GameObject sfx_unlockSoul;
    public GameObject sfx_washSoul;

    public GameObject gouXuanObj;

    /// <summary>
    /// Unlock cost template, filled in OnReset; OnClickSoulUnLock does nothing while it is null.
    /// </summary>
    ItemSoul itemSoul;
    /// <summary>
    /// Wash cost template, filled in OnReset; OnClickSoulWash does nothing while it is null.
    /// </summary>
    ItemWashConsume itemWashConsume;
    /// <summary>
    /// Either 0 or 1, toggled together with the check mark in OnClickShowGouXuanObj and sent with
    /// both requests.
    /// </summary>
    uint autoBuy = 0;
    /// <summary>
    /// True from sending an unlock request until WaitForAnim finishes; while set, item and currency
    /// events do not trigger rebuilds.
    /// </summary>
    bool isUnlockState = false;

	private Item _selectItem;
	public Item SelectEquipItem
    {
		get { return _selectItem; }
		set { _selectItem = value; }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EQUIP_ITEM_SOUL;
    }

    public override bool ReOpen()
    {
        return true;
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
        isUnlockState = false;
        soulIconTips.SetActive(false);
        // Added here and removed in OnClose, so the handler is attached only while the form is
        // open and is not stacked on reopening.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
        ChangeSelect();
        gouXuanObj.SetActive(false);
        // Each opening starts with auto-buy off, matching the hidden check mark set just above.
        autoBuy = 0;
    }
    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
    }
	protected override void OnReset()
    {
        base.OnReset();

		// With nothing selected, the panel is hidden and its texts cleared; the cached cost
		// templates keep their last values.
		if (_selectItem == null)
		{
            NGUITools.SetActive(centerDisObj, false);
            needItemGrid.DataProvider = null;
			equipNamePart.text = string.Empty;
			needFight.text = string.Empty;
            soulActiveAttr.text = string.Empty;
			needSoulNamePart.text = string.Empty;
			currSoulIcon.spriteName = string.Empty;
            return;
		}

        NGUITools.SetActive(centerDisObj, true);

        // A soul type above 128 is reduced by 128 to pick the sprite, so 131 uses sprite zb_lh3,
        // the same as 3.
        uint spriteId = _selectItem.m_soulType;
        if (spriteId > 128)
        {
            //已鍛造
            spriteId = spriteId - 128;
        }

        if (_selectItem.m_soulType == 0)
        {
            //未解鎖
            NGUITools.SetActive(soulUnlockObj, true);
            NGUITools.SetActive(soulWashObj, false);
            currSoulIcon.gameObject.SetActive(false);
            if (_selectItem.GetName() != null)
            {
                equipNamePart.text = _selectItem.GetName();
                equipNamePart.color = DataManager.GetItemQualityTextColor(_selectItem.m_pProto.quality);
            }


            // The unlock cost comes from the ItemSoul template under key 1; if it is missing, the
            // requirement and cost rows are not filled.
            if (!ItemSoul.mTemplateList.TryGetValue(1, out itemSoul))
            {
                return;
            }
            needFight.text = string.Format(DataManager.GetStringLangById(510000753), itemSoul.fighting);
            // The requirement text turns red when the item's fighting value is below the
            // template's, otherwise dark gray.
            if (_selectItem.GetFighting() < itemSoul.fighting)
            {
                needFight.color = Color.red;            
            }
            else
            {
                needFight.color = new Color(58 / 255.0f, 58 / 255.0f, 58 / 255.0f);
            }

            List<UIItemData> itemConsume = new List<UIItemData>();
            // A zero money or item cost is left out, so the grid may hold two entries, one or
            // none.
            if (itemSoul.costmoneycount != 0)
            {
                UIGameItemData itemData = new UIGameItemData();
                itemData.currencyType = (CurrencyType)itemSoul.costmoneytype;
                itemData.number = itemSoul.costmoneycount;
                itemData.bConsume = true;
                itemConsume.Add(itemData);
            }

            if (itemSoul.costitemid != 0)
            {
                UIGameItemData itemData = Item.CreateGameItemData(itemSoul.costitemid, itemSoul.costitemcount);
                if (itemData != null)
                {
                    itemData.bConsume = true;
                    itemConsume.Add(itemData);
                }
            }

            needItemGrid.DataProvider = itemConsume;
        }
        else
        {
            //已解鎖
            NGUITools.SetActive(soulUnlockObj, false);
            NGUITools.SetActive(soulWashObj, true);
            currSoulIcon.gameObject.SetActive(true);
            currSoulIcon.spriteName = "zb_lh" + spriteId;
            nextSoulIcon.spriteName = "zb_lh" + spriteId;

            if (_selectItem.GetName() != null)
            {
                equipNamePart.text = _selectItem.GetName();
                equipNamePart.color = DataManager.GetItemQualityTextColor(_selectItem.m_pProto.quality);
            }

            ItemPrototype dData = null;
            // The quality frame, icon and required-item text are set only when needSoulActiveItem
            // exists in the item prototype table.
            if (ItemPrototype.mTemplateList.TryGetValue(_selectItem.GetEquip().needSoulActiveItem, out dData))
            {
                DataManager.GetItemQualitySprite(_selectItem.m_pProto.itemId, itemQuality);
                DataManager.GetItemIconPath(_selectItem.m_pProto.itemId, itemIcon);
                needSoulNamePart.text = string.Format(DataManager.GetStringLangById(510000754),
                    DataManager.GetItemHexQualityColor(dData.quality),
                    DataManager.GetItemName(dData.itemId));
            }
            Item.ItemActiveAttr attr = null;
            _selectItem.m_ItemActiveAttr.TryGetValue(Item.SOURCE_TYPE.TYPE_SOUL, out attr);
            if (attr != null)
            {
                // Scans every active-attribute template for the one in this equipment's soul group
                // with the same attribute type; only the first match sets the text.
                foreach (var i in ItemActiveAttr.mTemplateList)
                {
                    if (_selectItem.GetEquip().soulactivegroupid == i.Value.groupId && attr.attrid == i.Value.attrtype)
                    {
                        // Values above 90% of the template maximum are shown yellow. With a
                        // maximum of 1000, 901 is yellow and 900 is white.
                        string percent = (float)attr.attrvalue > (float)i.Value.maxvalue * 0.9f ? "[FFFF00]" : "[FFFFFF]";
                        // For calType 1 the value is divided by 100 and shown in fixed-point
                        // format with a % sign, so 1250 appears as 12.5%; other types print the
                        // raw number.
                        soulActiveAttr.text = string.Format(DataManager.GetStringLangById(510000755) + percent + "{1}[-]", UnitDef.FIGHT_ATTRIBUTES[(int)attr.attrid],
                            attr.calType == 1 ? string.Format("{0:F}", attr.attrvalue / 100.0f) + "%": attr.attrvalue.ToString());
                        break;
                    }
                }
                // Soul types below 128 draw the icon black; 128 and above get a white tint, which
                // keeps the sprite's own colors.
                if (_selectItem.m_soulType < 128)
                {
                    currSoulIcon.color = new Color(0, 0, 0, 1);
                }
                else
                {
                    currSoulIcon.color = Color.white;
                }
            }

            // The wash cost comes from the ItemWashConsume template under key 5 and is built into
            // the grid the same way as the unlock cost.
            if (!ItemWashConsume.mTemplateList.TryGetValue(5, out itemWashConsume))
            {
                return;
            }
            List<UIItemData> itemConsume = new List<UIItemData>();
            if (itemWashConsume.costmoneycount != 0)
            {
                UIGameItemData itemData = new UIGameItemData();
                itemData.currencyType = (CurrencyType)itemWashConsume.costmoneytype;
                itemData.number = itemWashConsume.costmoneycount;
                itemData.bConsume = true;
                itemConsume.Add(itemData);
            }

            if (itemWashConsume.costitemid != 0)
            {
                UIGameItemData itemData = Item.CreateGameItemData(itemWashConsume.costitemid, itemWashConsume.costitemcount);
                if (itemData != null)
                {
                    itemData.bConsume = true;
                    itemConsume.Add(itemData);
                }
            }

            needItemGrid.DataProvider = itemConsume;
        }
    }

    void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_EQUIP_ITEM_SOUL);
    }

    void OnClickSoulUnLock()
    {
        // Requires a selection and a cost template cached by an earlier OnReset.
        if (_selectItem == null || itemSoul == null)
        {
            return;
        }
        if (_selectItem != null && _selectItem.m_soulType != 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000756));
            return;
        }

        // Without auto-buy, a shortage of the cost item opens the item guide for that item instead
        // of sending the request.
        if (this.autoBuy == 0)
        {
            uint ItemCount = Hero.MyHero.GetItemStorage().GetItemCount(itemSoul.costitemid);
            if (ItemCount < itemSoul.costitemcount)
            {
                ItemGuideView view = MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
                view.Show(itemSoul.costitemid);
                return;
            }
        }
        // Refuses unless the item's fighting value is strictly above the requirement, so an equal
        // value also gets the message.
        if (_selectItem.GetFighting() <= itemSoul.fighting)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000757)));
            return;
        }
        // On a money shortfall, the message names the currency. Bind gold stops there, while other
        // currencies open the buy form for the difference: cost 500 with 200 held asks for 300.
        if ((long)itemSoul.costmoneycount > Hero.MyHero.GetMoney(itemSoul.costmoneytype))
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000731), DataManager.GetCurrencyTypeName((CurrencyType)itemSoul.costmoneytype)));
			if (itemSoul.costmoneytype == (uint)CurrencyType.eBindGold)
				return;
            //金錢不足彈出購買框
            var BuyForm = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY) as BuyForm;
            BuyForm.Show(itemSoul.costmoneytype, 8, itemSoul.costmoneycount - (uint)Hero.MyHero.GetMoney(itemSoul.costmoneytype));
            return;
        }   
        // Set before sending, so the resulting item events wait for WaitForAnim instead of
        // rebuilding immediately.
        isUnlockState = true;
        Hero.MyHero.GameServerSession.m_ItemHandler.SendSoulUnLockEquip(_selectItem.GetSlot(), autoBuy);           
    }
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

    public void OnClickSoulWash()
    {
        // Washing requires an unlocked soul; with no selection the check falls through to the null
        // test below and returns silently.
        if (_selectItem != null && _selectItem.m_soulType == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000759));
            return;
        }
        // Same cost checks as unlocking, but without a fighting requirement or an unlock
        // animation.
        if (_selectItem == null || itemWashConsume == null)
        {
            return;
        }
        if (this.autoBuy == 0)
        {
            uint ItemCount = Hero.MyHero.GetItemStorage().GetItemCount(itemWashConsume.costitemid);
            if (ItemCount < itemWashConsume.costitemcount)
            {
                ItemGuideView view = MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
                view.Show(itemWashConsume.costitemid);
                return;
            }
        }
        if ((long)itemWashConsume.costmoneycount > Hero.MyHero.GetMoney(itemWashConsume.costmoneytype))
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000731), DataManager.GetCurrencyTypeName((CurrencyType)itemWashConsume.costmoneytype)));
			if (itemWashConsume.costmoneytype == (uint)CurrencyType.eBindGold)
				return;
            //金錢不足彈出購買框
            var BuyForm = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY) as BuyForm;
            BuyForm.Show(itemWashConsume.costmoneytype, 8, itemWashConsume.costmoneycount - (uint)Hero.MyHero.GetMoney(itemWashConsume.costmoneytype));
            return;
        }
        Hero.MyHero.GameServerSession.m_ItemHandler.SendSoulWashEquip(_selectItem.GetSlot(), autoBuy);
    }

	private IEnumerator WaitForAnim()
	{
        // The unlock effect is parented under sfx_rootSpr, drawn in front of it and destroyed
        // after two seconds, matching the wait below.
        GameObject go = NGUITools.AddChild(sfx_rootSpr.gameObject, sfx_unlockSoul);
		if (go != null) 
		{
			var sfxRenderQueue = go.AddComponent<SFXRenderQueue>();
			sfxRenderQueue.m_order = SFXRenderQueue.RenderOrder.FRONT;
			sfxRenderQueue.Target = sfx_rootSpr;
			UnityEngine.GameObject.Destroy(go, 2f);
		}
		yield return new WaitForSeconds(2);
        // The form is rebuilt and isUnlockState cleared only after the effect, so the new soul
        // state appears once the animation ends.
        Dirty(true);
        isUnlockState = false;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form is hidden.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // Item changes trigger a rebuild only outside an unlock; during an unlock, WaitForAnim
        // rebuilds later.
        if (args.Type == MPETypes.ITEM_ADD ||
            args.Type == MPETypes.ITEM_REMOVE ||
            args.Type == MPETypes.ITEM_UPDATE)
        {
            if (!isUnlockState)
            {
                Dirty(true);
            }
        }
        // ITEM_UPDATE is in this list too, so an item update either starts the unlock animation or
        // plays the wash effect and sound with another rebuild.
        if (args.Type == MPETypes.REFINE_UPGRADE ||
            args.Type == MPETypes.REFINE_CONFIRM_UPGRADE || 
            args.Type == MPETypes.ITEM_UPDATE)
        {
            if (isUnlockState)
            {
                StartCoroutine(WaitForAnim());
            }
            else
            {
                // The wash effect attaches to the item icon rather than the soul root and is drawn
                // in front of both meshes and particles.
                var go = NGUITools.AddChild(itemObj, sfx_washSoul);
                AudioController.Play("ui_28");
                var sfxRenderQueue = go.AddComponent<SFXRenderQueue>();
                sfxRenderQueue.m_order = SFXRenderQueue.RenderOrder.FRONT;
				sfxRenderQueue.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
                sfxRenderQueue.Target = itemIcon;
                UnityEngine.GameObject.Destroy(go, 2f);

                Dirty(true);
            }
        }
        if (args.Type == MPETypes.EQUIP_SELECT_CHANGE)
        {
            ChangeSelect();
        }
    }

    void mySelfOnAtrDataChanged(UInt32 attrId)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // Only gold, diamond and bind diamond changes rebuild the panel, and none does during an
        // unlock.
        if (attrId == (uint)PropertyDefine.GOLD ||
                 attrId == (uint)PropertyDefine.DIAMOND ||
                 attrId == (uint)PropertyDefine.BIND_DIAMOND)
        {
            if(!isUnlockState)
            {
                Dirty(true);
            }
        }
    }


    void ChangeSelect()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        // The selection is copied from SystemEquipView and the form marked dirty; nothing changes
        // while the form is hidden.
        SelectEquipItem = SystemEquipView.Instance.SelectEquipItem;
        Dirty(true);
    }


    void OnClickSoulIconTips()
    {
        soulIconTips.SetActive(true);
    }
    void OnClickCloseSoulIconTips()
    {
        soulIconTips.SetActive(false);
    }

    void OnClickFAQ()
    {
        FAQForm form = MainUILayer.Instance.PushForm("UIFAQ") as FAQForm;
        form.ShowDATA(FAQTYPE.equipSoul);
    }
}
