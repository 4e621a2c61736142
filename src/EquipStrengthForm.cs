/*
 * Runs the equipment strengthening window. It mirrors the equipment chosen in SystemEquipView and
 * shows that item's level, experience progress, base attributes with next-level gains, and the
 * item and silver cost. It sends strengthen requests to the game server. OnReset rebuilds the view
 * from _selectItem through ShowSelectEquipAttr and then RefreshNeedConsumeGrid;
 * ShowSelectEquipAttr fills money, itemId and itemNum, which SendStrength later checks against the
 * hero's stock. Fast mode loops: each EQUIP_STRENGTH_SUCCESS event starts a half-second coroutine
 * that sends again while the flag stays set. A second tip panel lists bag equipment with a higher
 * strengthen level as the source of an inherit request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZalleVik;

public class EquipStrengthForm : TableForm
{
    public GameObject breakTips;
    public UIItemGrid breakDetailGrid;
    public GameObject centerDisObj;
    public UIItemGrid breakToggles;
    public GameObject strengthLevels;
    public UILabel strengthLevelL;
    public UILabel strengthLevelR;
    public UISprite itemQuality;
    public UISprite itemIcon;
    public UIItemGrid equipStrengthAttriGrid;
    public UIItemGrid needItemGrid;
    public UISlider progress;
    public UILabel labelItemExp;
    public UILabel lblEquipName;
    public UILabel lblStrenthLv;
    public UILabel fastStrengthBtnName;
    public GameObject sfx_root;
    public GameObject sfx_strengthUpdateDis;
    /// <summary>
    /// Effect prefabs picked by the low byte of an EQUIP_STRENGTH_SUCCESS event, where index 1 uses
    /// element 0 and index 3 uses element 2.
    /// </summary>
    public GameObject[] sfx_strengthAddExpDis = new GameObject[3];
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static EquipStrengthForm mInstance = null;
    Item _selectItem = null;
    /// <summary>
    /// Experience needed to finish the current level. If the config lookup misses, the previous
    /// item's value is kept.
    /// </summary>
    uint allNeedExp = 0;
    /// <summary>
    /// When true, every successful strengthen schedules another send through FastStrength.
    /// </summary>
    bool fastStrengthMode = false;
    /// <summary>
    /// itemId, itemNum and money hold the cost of the next strengthen as filled by
    /// Item.CosumeStrength; a zero count or amount hides that cost entry.
    /// </summary>
    uint itemId = 0;
    uint itemNum = 0;
    uint money = 0;
    /// <summary>
    /// Snapshot of the break detail grid taken when a STAR_LEVEL_ACTIVE event carries UID 1; it is
    /// cleared on open, on close and on any other UID.
    /// </summary>
    public List<UIItemData> oldlist = new List<UIItemData>();
    List<UIItemData> m_listEquipBaseAttr = new List<UIItemData>();
    //吞噬相关-------
    public GameObject inheritTips;
    public UIItemGrid inheritDetailGrid;
    public GameObject haveEquipment;
    public GameObject notHaveEquipment;
    uint num;
    /// <summary>
    /// Equipment chosen in the inherit grid; its slot is sent as the first argument of the inherit
    /// request.
    /// </summary>
    Item needItem = null;
    public UIItemGrid needGrid;
    public GameObject haveObj;
    public GameObject nothaveObj;
    public Transform[] buttons;
    public GameObject gouXuanObj;
    public GameObject gouXuanObj1;
    /// <summary>
    /// Checkbox flags, 0 or 1, sent to the server with the strengthen request (autoBuy) and the
    /// inherit request (autoBuy1).
    /// </summary>
    uint autoBuy;
    uint autoBuy1;
    /// <summary>
    /// Item id whose held count is compared with inheriteNeedNum and which is shown as the inherit
    /// cost.
    /// </summary>
    uint ccsId = 10231004;

    public Item SelectEquipItem
    {
        get { return _selectItem; }
        set { _selectItem = value; }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EQUIP_ITEM_STREGNTH;
    }

    protected override void Awake()
    {
        base.Awake();
        DataManager.ChangeButton(buttons);
        mInstance = this;
    }

    public override bool ReOpen()
    {
        return true;
    }

    /// <summary>
    /// Subscribes to hero attribute changes, which OnClose must remove. Both tips start hidden,
    /// fast mode off, and both checkboxes unticked with their flags at 0 so the visuals and flags
    /// agree.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();
        this.oldlist.Clear();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
        //吞噬相关------------
        inheritDetailGrid.AutoSelect = true;
        inheritDetailGrid._OnSelect += OnItemSelectChange;

        NGUITools.SetActive(this.breakTips, false);
        inheritTips.SetActive(false);
        SetFastStrengthState(false);
        ChangeSelect();
        gouXuanObj.SetActive(false);
        gouXuanObj1.SetActive(false);
        autoBuy = 0;
        autoBuy1 = 0;
    }

    //吞噬相关--------
    private void OnItemSelectChange(UIItemSlot selectItem)
    {
        if(selectItem == null)
        {
            num = 0;
            needItem = null;
            haveObj.SetActive(false);
            nothaveObj.SetActive(false);
        }
        else
        {
            needItem = (selectItem as GameItemSlotTip).Item;
            ItemStrengthConfig mitem = null;
            List<UIItemData> tmpgridList = new List<UIItemData>();
            if (ItemStrengthConfig.mTemplateList.TryGetValue(needItem.m_strengthenLevel + needItem.GetWingExLv(), out mitem))
            {
                UIGameItemData Data = Item.CreateGameItemData(ccsId, mitem.inheriteNeedNum);
                if (Data != null)
                {
                    Data.bConsume = true;
                    tmpgridList.Add(Data);
                }
            }
            else
            {
                UIGameItemData Data = Item.CreateGameItemData(ccsId, 0);
                if (Data != null)
                {
                    Data.bConsume = true;
                    tmpgridList.Add(Data);
                }
            }
            needGrid.DataProvider = tmpgridList;
            // Levels up to 6 show nothaveObj; 7 and above show haveObj.
            if (needItem.m_strengthenLevel <= 6)
            {
                haveObj.SetActive(false);
                nothaveObj.SetActive(true);
            }
            else
            {
                haveObj.SetActive(true);
                nothaveObj.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Clearing fast mode here also stops a FastStrength coroutine already waiting from sending
    /// once it wakes.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        this.oldlist.Clear();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
        //吞噬相关------------
        inheritDetailGrid._OnSelect -= OnItemSelectChange;

        SetFastStrengthState(false);
    }

    /// <summary>
    /// Only attribute ids 16, 17 and 18 trigger a full redraw, and only while the form is visible.
    /// </summary>
    void myOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeInHierarchy) { return; }
        if (attrId == 16 || attrId == 17 || attrId == 18)
        {
            Dirty(true);
        }
    }
    
    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_EQUIP_ITEM_STREGNTH);
    }

    /// <summary>
    /// Visits source types 1 to 3 in order and adds one entry per type present on the selected
    /// item. With no selection the list stays as passed in.
    /// </summary>
    private void ProcessData(ref List<UIItemData> activeList)
    {
        for (int i = 1; i <= 3; ++i)
        {
            Item.ItemActiveAttr itemActiveAttr = null;
            if (_selectItem != null && _selectItem.m_ItemActiveAttr.TryGetValue((Item.SOURCE_TYPE)i, out itemActiveAttr))
            {
                UIStarActiveAttrItemData starActiveAttrItemData = new UIStarActiveAttrItemData();
                starActiveAttrItemData.item = _selectItem;
                starActiveAttrItemData.itemActiveAttr = itemActiveAttr;
                activeList.Add(starActiveAttrItemData);
            }
        }
    }

    /// <summary>
    /// With nothing selected, every widget is blanked and the method returns before any item
    /// access.
    /// </summary>
    protected override void OnReset()
    {
        if (_selectItem == null)
        {
            NGUITools.SetActive(this.centerDisObj, false);
            this.equipStrengthAttriGrid.DataProvider = null;
            this.needItemGrid.DataProvider = null;
            this.lblEquipName.text = string.Empty;
            this.lblStrenthLv.text = string.Empty;
            this.labelItemExp.text = string.Empty;
            this.progress.value = 0;
            return;
        }

        NGUITools.SetActive(this.centerDisObj, true);
        // At max level the "current to next" pair is hidden; otherwise level 5 shows 5 and 6.
        if (SelectEquipItem.GetEquipStrengthenLevel() >= SelectEquipItem.GetMaxStrengthLevel())
            this.strengthLevels.SetActive(false);
        else
        {
            this.strengthLevels.SetActive(true);
            this.strengthLevelL.text = SelectEquipItem.GetEquipStrengthenLevel().ToString();
            this.strengthLevelR.text = (SelectEquipItem.GetEquipStrengthenLevel() + 1).ToString();
        }
        DataManager.GetItemQualitySprite(_selectItem.m_pProto.itemId, itemQuality);
        DataManager.GetItemIconPath(_selectItem.m_pProto.itemId, itemIcon);
        this.ShowSelectEquipAttr();
        // Must follow ShowSelectEquipAttr, which sets the money and item cost this grid displays.
        this.RefreshNeedConsumeGrid();
    }

    /// <summary>
    /// Builds up to two entries: the consumable when itemNum is nonzero and silver when money is
    /// nonzero. If both are zero, the grid gets an empty list.
    /// </summary>
    private void RefreshNeedConsumeGrid()
    {
        List<UIItemData> properties = new List<UIItemData>();
        if (itemNum != 0)
        {
            UIGameItemData Data = Item.CreateGameItemData(itemId, itemNum);
            if (Data != null)
            {
                Data.bConsume = true;
                properties.Add(Data);
            }
        }
        if (money != 0)
        {
            UIGameItemData Data = new UIGameItemData();
            Data.currencyType = CurrencyType.eSilver;
            Data.number = money;
            Data.bConsume = true;
            properties.Add(Data);
        }
        this.needItemGrid.DataProvider = properties;
    }

    /// <summary>
    /// Checks run in order: selection, silver, then item count. Each failing check opens a purchase
    /// or guide view and turns fast mode off, which ends a fast loop.
    /// </summary>
    private void SendStrength()
    {
        if (_selectItem == null)
        {
            this.SetFastStrengthState(false);
            return;
        }

        if (Hero.MyHero.GetMoney(1) < money)
        {
            // Only reached when the hero has less than money, so the subtraction cannot wrap. For
            // example, a cost of 5000 with 3200 held passes 1800 to the buy form.
            uint needNum = (uint)(money - Hero.MyHero.GetMoney(1));
            BuyForm buyform = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY) as BuyForm;
            buyform.Show(1, 8, needNum);
            this.SetFastStrengthState(false); return;
        }
        // With auto-buy ticked, the item count is not checked here and the flag is passed to the
        // server instead.
        if (autoBuy == 0)
        {
            uint itemNumTemp = Hero.MyHero.GetItemStorage().GetItemCount(itemId, false);
            if (itemNumTemp < itemNum)
            {
                var gIBNoitem = MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
                gIBNoitem.Show(itemId);

                this.SetFastStrengthState(false);
                return;
            }
        }
        Hero.MyHero.GameServerSession.m_ItemHandler.SendStrenghenEquip(_selectItem.GetSlot(), autoBuy);
    }

    /// <summary>
    /// Flips the checkbox and autoBuy together so they always match.
    /// </summary>
    void OnClickShowGouXuanObj()
    {
        if (this.gouXuanObj.activeSelf)
        {
            this.gouXuanObj.SetActive(false);
            autoBuy = 0;
        }
        else
        {
            this.gouXuanObj.SetActive(true);
            autoBuy = 1;
        }
    }

    /// <summary>
    /// Turns fast mode off first so a manual click sends exactly one request. Passing false never
    /// sends.
    /// </summary>
    void OnClickStrength()
    {
        if (SelectEquipItem.GetEquipStrengthenLevel() < 18)
        {
            this.SetFastStrengthState(false);
            this.SendStrength();
        }
    }

    /// <summary>
    /// Turning fast mode on sends the first request immediately through SetFastStrengthState.
    /// </summary>
    void OnClickFastStrength()
    {
        if (SelectEquipItem.GetEquipStrengthenLevel() < 18)
            this.SetFastStrengthState(!fastStrengthMode);
    }

    /// <summary>
    /// The button label changes only when the state flips, but every call with true sends a
    /// request, even if fast mode was already on.
    /// </summary>
    void SetFastStrengthState(bool state)
    {
        if (state != fastStrengthMode)
        {
            fastStrengthMode = state;
            this.fastStrengthBtnName.text = state ? DataManager.GetStringLangById(510000767) : DataManager.GetStringLangById(510000768);
        }
        if (state)
            SendStrength();
    }

    /// <summary>
    /// Rechecks the flag after the wait, because a failure, selection change or close may have
    /// cleared it meanwhile.
    /// </summary>
    IEnumerator FastStrength()
    {
        yield return new WaitForSeconds(0.5f);
        if (fastStrengthMode)
            SendStrength();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while hidden, so state built while closed comes only from OnOpen.
        if (!this.gameObject.activeInHierarchy) { return; }
        if (args.Type == MPETypes.ITEM_ADD
            || args.Type == MPETypes.ITEM_REMOVE
            || args.Type == MPETypes.ITEM_UPDATE)
        {
            Dirty(false);
            //吞噬相关-------------
            if (breakTips.activeSelf)
                RefreshBreakInfoTip();
            if (inheritTips.activeSelf)
                RefleshInheritTip();
        }

        if (args.Type == MPETypes.EQUIP_STRENGTH_SUCCESS)
        {
            // The UID packs a type in its high byte and an index in its low byte. For example, UID
            // 0x0102 gives type 1 (level up), so the experience branch is skipped; UID 0x0002
            // gives type 0 and index 2, which plays the second experience effect.
            byte type = (byte)(args.UID >> 8);
            byte index = (byte)args.UID;
            if (type == 1)//强化等级发生改变
            {
                GameObject strengthUpdateDis = NGUITools.AddChild(this.sfx_root, this.sfx_strengthUpdateDis);
                SFXRenderQueue renderQueue = strengthUpdateDis.AddComponent<SFXRenderQueue>();
                renderQueue.m_order = SFXRenderQueue.RenderOrder.FRONT;
                renderQueue.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
                renderQueue.Target = itemIcon;
                // Each spawned effect is destroyed after 2 seconds.
                GameObject.Destroy(strengthUpdateDis, 2);
                AudioController.Play("ui_20");
            }
            else if (index <= 3 && index >= 1)//强化经验变化
            {
                GameObject strengthAddExpDis = NGUITools.AddChild(this.sfx_root, this.sfx_strengthAddExpDis[index - 1]);
                SFXRenderQueue renderQueue = strengthAddExpDis.AddComponent<SFXRenderQueue>();
                renderQueue.m_order = SFXRenderQueue.RenderOrder.FRONT;
                renderQueue.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
                renderQueue.Target = itemIcon;
                GameObject.Destroy(strengthAddExpDis, 2);
                string text=string.Empty ;
                if (index == 1)
                {
                    AudioController.Play("ui_10");
                    text = DataManager.GetStringLangById(520000311);
                }
                else if (index == 2)
                {
                    AudioController.Play("ui_11");
                    text = DataManager.GetStringLangById(520000651);
                }
                else if (index == 3)
                {
                    AudioController.Play("ui_12");
                    text = DataManager.GetStringLangById(520000652);
                }
                HintUILayer.Instance.PopMsgBox(text, true);
            }
            // Index 0 pops its message regardless of type, including alongside the level-up
            // effect.
            if (index == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000503), true);
            }
            Dirty(true);
            // The fast loop continues only through this event; a failure event ends it below.
            if (fastStrengthMode)
                StartCoroutine(FastStrength());

        }

        if (args.Type == MPETypes.EQUIP_STRENGTH_FAILED)
        {
            SetFastStrengthState(false);
        }

        if (args.Type == MPETypes.EQUIP_SELECT_CHANGE)
        {
            SetFastStrengthState(false);
            ChangeSelect();
        }
        if (args.Type == MPETypes.STAR_LEVEL_ACTIVE)
        {
            if (breakTips.activeSelf)
            {
                // UID 1 keeps the grid data from before the refresh in oldlist; any other UID
                // drops it.
                if (args.UID == 1)
                {
                    this.oldlist.Clear();
                    this.oldlist.AddRange(breakDetailGrid.DataProvider);
                }
                else
                {
                    this.oldlist.Clear();
                }
                this.RefreshBreakInfoTip();
            }
        }
        // A finished inherit closes its tip, redraws and replays the level-up effect and sound.
        if (args.Type == MPETypes.EQUIP_INHERITE)
        {
            OnClickInheritCancle();
            this.Dirty(true);
            //播放强化特效
            GameObject strengthUpdateDis = NGUITools.AddChild(this.sfx_root, this.sfx_strengthUpdateDis);
            SFXRenderQueue renderQueue = strengthUpdateDis.AddComponent<SFXRenderQueue>();
            renderQueue.m_order = SFXRenderQueue.RenderOrder.FRONT;
            renderQueue.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
            renderQueue.Target = itemIcon;
            GameObject.Destroy(strengthUpdateDis, 2);
            AudioController.Play("ui_20");
        }
    }

    /// <summary>
    /// Skipped while hidden; OnOpen calls it again, so the selection is picked up on the next open.
    /// </summary>
    private void ChangeSelect()
    {
        if (!this.gameObject.activeInHierarchy) { return; }
        SelectEquipItem = SystemEquipView.Instance.SelectEquipItem;
        
        this.Dirty(true);
    }

    /// <summary>
    /// Gain for the given level is growthRate percent of the base attribute, rounded up. For
    /// example, rate 15 on base 101 gives ceil(15.15) = 16. A level missing from the config gives
    /// 0.
    /// </summary>
    uint GetNextStrengthValue(uint strengthLevel, int index)
    {
        ItemStrengthConfig mItemStrength = null;
        if (ItemStrengthConfig.mTemplateList.TryGetValue(strengthLevel, out mItemStrength))
        {
            float Percentage = (float)mItemStrength.growthRate / 100;
            return (uint)Math.Ceiling(Percentage * SelectEquipItem.GetEquip().attr[index].value);
        }
        return 0;
    }

    void ShowSelectEquipAttr()
    {
        if (SelectEquipItem != null)
        {
            // Re-reads the item from storage by its slot so the view reflects the latest server
            // data rather than a stale object.
            SelectEquipItem = Hero.MyHero.GetItemStorage().GetItem(SelectEquipItem.GetSlot());
            List<UIItemData> activeList = new List<UIItemData>();
            this.ProcessData(ref activeList);
            this.breakToggles.DataProvider = activeList;
            this.lblEquipName.text = SelectEquipItem.GetName();
            this.lblEquipName.color = DataManager.GetItemQualityTextColor(SelectEquipItem.GetQuality());
            this.lblStrenthLv.text = "+" + SelectEquipItem.GetEquipStrengthenLevel();
            this.lblStrenthLv.color = DataManager.GetStarLevelColorByLevel(SelectEquipItem.m_strengthenLevel);
            uint index = _selectItem.GetEquipStrengthenLevel();
            ItemStrengthConfig mItemStrength = null;
            if (ItemStrengthConfig.mTemplateList.TryGetValue(index, out mItemStrength))
            {
                allNeedExp = mItemStrength.needTime;
            }
            // The cost key adds the wing extra level, while the experience lookup above uses the
            // plain strengthen level.
            Item.CosumeStrength(index + SelectEquipItem.GetWingExLv(), out money, out itemId, out itemNum);
            
            if (SelectEquipItem.GetEquipStrengthenLevel() == 18)
            {
                this.progress.value = 0;
                this.labelItemExp.text = string.Empty;
            }
            else
            {
                // Progress is experience over allNeedExp, clamped to 0..1. For example, 350 of
                // 1000 gives 0.35 and the label "35%".
                this.progress.value = Mathf.Clamp01((float)(_selectItem.m_ItemExp) / allNeedExp);
                this.labelItemExp.text = string.Format("{0}%", (int)(Mathf.Clamp01((float)(_selectItem.m_ItemExp) / allNeedExp) * 100));
            }
            m_listEquipBaseAttr.Clear();
            // Only the first two base attributes are listed. Zero values and ids of 5 or more are
            // skipped, and the current value includes the strengthen bonus stored for that
            // attribute.
            for (int i = 0; i < 2; i++)
            {
                if (_selectItem.GetEquip() == null) continue;
                uint attrId = _selectItem.GetEquip().attr[i].id;
                uint val = _selectItem.GetEquip().attr[i].value;
                if (val == 0 || attrId >= 5) continue;
                AttrRandPair attrRandPair = new AttrRandPair();
                attrRandPair.id = attrId;
                attrRandPair.curVal = (int)(val + _selectItem.m_strengthAttr[i]);
                attrRandPair.isadd = true;
                attrRandPair.addValue = GetNextStrengthValue(SelectEquipItem.GetEquipStrengthenLevel() + 1, i);
                m_listEquipBaseAttr.Add(attrRandPair);
            }
            equipStrengthAttriGrid.DataProvider = m_listEquipBaseAttr;
        }
        else
            this.lblStrenthLv.text = string.Empty;
    }

    void OnClickFAQ()
    {
        FAQForm DataForm = MainUILayer.Instance.PushForm("UIFAQ") as FAQForm;
        DataForm.ShowDATA(FAQTYPE.equipStrength);
    }
    /// <summary>
    /// Two times 1.3 to the power of the source type, times 10000, truncated to uint, so each
    /// source type step costs about 30% more.
    /// </summary>
    uint GetMoney(Item.ItemActiveAttr item)
    {
        return (uint)(2 * Mathf.Pow(1.3f, (int)item.sourceType) * 10000);
    }

    void RefreshBreakInfoTip()
    {
        List<UIItemData> activeList = new List<UIItemData>();
        this.ProcessData(ref activeList);
        this.breakDetailGrid.DataProvider = activeList;
    }

    /// <summary>
    /// Scans bag slots from 20 for as many slots as the bag holds. It keeps equipment with a higher
    /// strengthen level than the selection and subType other than 7, matches subType 10 only with
    /// subType 10, and drops slots listed in ItemDef.itemPartsSort.
    /// </summary>
    void RefleshInheritTip()
    {
        if (_selectItem == null) return;
        List<UIItemData> datas = new List<UIItemData>();
        for (uint i = 20; i < 20 + Hero.MyHero.GetItemStorage().GetBagCapacity(); i++)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(i);
            //1:有物品,不是自己//2：是装备//3是武器,1、2、武器同种类型一起比等级
            if (item != null && item.m_strengthenLevel > _selectItem.m_strengthenLevel && Item.GetPageClass((ItemPrototype._CLASS)item.m_pProto.type, (ItemPrototype._SUB_CLASS)item.m_pProto.subType) == ItemPrototype.PageClass.e_PageEquip
                && item.m_pProto.subType != 7)
            {
                if (_selectItem.m_pProto.subType == 10 && item.m_pProto.subType != 10)
                {
                    continue;
                }
                if (_selectItem.m_pProto.subType != 10 && item.m_pProto.subType == 10)
                {
                    continue;
                }
                bool isSelf = true;
                for (int j = 0; j < ItemDef.itemPartsSort.Length; j++)
                {
                    if (i == (uint)ItemDef.itemPartsSort[j])
                    {
                        isSelf = false;
                        break;
                    }
                }
                if (isSelf)
                {
                    datas.Add(item);
                }
            }
        }
        datas.Sort(Sort1);
        // With no candidates, the grid keeps its old data but is hidden behind notHaveEquipment.
        if (datas.Count == 0)
        {
            this.haveEquipment.SetActive(false);
            this.notHaveEquipment.SetActive(true);
        }
        else
        {
            this.haveEquipment.SetActive(true);
            this.notHaveEquipment.SetActive(false);
            inheritDetailGrid.DataProvider = datas;
        }
    }
    /// <summary>
    /// Orders by higher strengthen level first, then lower quality, then lower level limit. Levels
    /// 10 and 8 put the level 10 item first.
    /// </summary>
    int Sort1(UIItemData _gem1, UIItemData _gem2)
    {
        Item gem1 = _gem1 as Item;
        Item gem2 = _gem2 as Item;
        if (gem2.m_strengthenLevel - gem1.m_strengthenLevel == 0)
        {
            if (gem1.m_pProto.quality - gem2.m_pProto.quality == 0)
            {
                return (int)(gem1.m_pProto.levelLimit - gem2.m_pProto.levelLimit);
            }
            else
            {
                return (int)(gem1.m_pProto.quality - gem2.m_pProto.quality);
            }
        }
        return (int)(gem2.m_strengthenLevel - gem1.m_strengthenLevel);
    }
    void OnClickBreakTip()
    {
        breakTips.SetActive(true);
        RefreshBreakInfoTip();
    }

    void OnCloseBreakTip()
    {
        breakTips.SetActive(false);
    }

    void OnClickInheritTip()
    {
        inheritTips.SetActive(true);
        RefleshInheritTip();
    }
    void OnClickInheritConfirm()
    {
        ItemStrengthConfig mitem = null;
        // The count check runs only when a config row exists for the source item's plain
        // strengthen level and auto-buy is off. Otherwise the confirm dialog opens, and the
        // request is sent only on OK.
        if (ItemStrengthConfig.mTemplateList.TryGetValue(needItem.m_strengthenLevel, out mitem) && autoBuy1 == 0
            && Hero.MyHero.GetItemStorage().GetItemCount(ccsId, false) < mitem.inheriteNeedNum)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000125),true);
        }
        else
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98341003), DataManager.GetCommandName(CommandName.eOK), new Response(delegate(MessageBox msgBox)
            {
                GameSession.Instance.m_ItemHandler.SendItemEquipInherit(needItem.GetSlot(), _selectItem.GetSlot(), autoBuy1);
            }), DataManager.GetCommandName(CommandName.eCancel), null);
        }
        
    }
    /// <summary>
    /// Flips the inherit checkbox and autoBuy1 together.
    /// </summary>
    void OnClickShowGouXuanObj1()
    {
        if (this.gouXuanObj1.activeSelf)
        {
            this.gouXuanObj1.SetActive(false);
            autoBuy1 = 0;
        }
        else
        {
            this.gouXuanObj1.SetActive(true);
            autoBuy1 = 1;
        }
    }
    /// <summary>
    /// Public and also called when an EQUIP_INHERITE event arrives.
    /// </summary>
    public void OnClickInheritCancle()
    {
        inheritTips.SetActive(false);
    }
}
