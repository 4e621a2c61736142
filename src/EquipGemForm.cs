/*
 * Drives the gem inlay window for one piece of equipment. OnReset turns the item's four gem
 * sockets into AttrRandPair entries for gemGrid, flags which sockets a better bag gem could
 * improve, and totals the inlaid gems' attributes into lblAttrDesc. Picking a socket does one of
 * three things: it opens the bag panel, filled by PrepareEquipGem with fitting gems; it says no
 * opening is needed; or it asks to pay to open a closed socket. Choosing a material and clicking
 * inlay checks for duplicate attributes and for gem level before the mount request is sent. The
 * selected equipment is copied from SystemEquipView in ChangeSelect, and server events, hero
 * attribute changes and selection changes all request a refresh through Dirty.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipGemForm : ZalleVik.TableForm
{
    /// <summary>
    /// Groups socket indices by the attribute id of the gem in them during OnReset: part holds that
    /// attrid, or -1 for the group of empty sockets, count is the number of sockets in the group,
    /// and pos lists their indices.
    /// </summary>
    public class EquipPos
    {
        public int count;
        public int part;
        public List<int> pos = new List<int>();
    }

    public GameObject centerDisObj;
    public UISprite itemQuality;
    public UISprite itemIcon;
    public UILabel lblEquipName;
    public GameObject sfx_GemInlayDis;
    public ZalleVik.UIItemGrid gemGrid;
    public ZalleVik.UIItemGrid materialItemGrid;
    public UILabel lblAttrDesc;
    public GameObject gbBagPanel;                 //打开背包材料
    public GameObject InlayGemInfo;                  //当前镶嵌宝石孔点信息显示
    /// <summary>
    /// Socket cell last picked in gemGrid, set by ChangeSelectGemSlot; OnClickInlay reads the
    /// socket's current gem id and its index from it.
    /// </summary>
    private JewelsItemSlot m_selectInlayItem = null;

    /// <summary>
    /// Bag gems that fit the selected equipment, rebuilt by PrepareEquipGem; it feeds
    /// materialItemGrid and the upgrade flags computed in OnReset.
    /// </summary>
    public List<ZalleVik.UIItemData> equipItemLists = new List<ZalleVik.UIItemData>();
    /// <summary>
    /// Set in Awake to the most recently awoken instance.
    /// </summary>
    public static EquipGemForm Instance;

    /// <summary>
    /// Reloaded from item storage by its slot on every OnReset with a selection, so it tracks
    /// updates to that same equipment.
    /// </summary>
    Item _selectItem = null;
    public Item SelectEquipItem       //当前选中的装备
    {
        get { return _selectItem; }
        set { _selectItem = value; }
    }
    public Transform[] buttons;
    uint _selectProtoId = 0;
    uint _selectgemSlot = 0;
    /// <summary>
    /// Bag gem chosen in materialItemGrid; OnClickInlay needs both this and m_selectInlayItem to be
    /// set.
    /// </summary>
    Item m_selectMateralItem = null;

    public override ZalleVik.FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_EQUIP_ITEM_GEM;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        DataManager.ChangeButton(buttons);
        Instance = this;
    }

    protected override void Start()
    {
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // Added here and removed in OnClose; each open must be matched by a close, or the handler
        // would run once per extra subscription.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
        // Hides the bag material panel in case it stayed visible from an earlier open.
        OnCloseButton();

        ChangeSelect();

        materialItemGrid._OnSelect += ChangeSelectMaterial;
        gemGrid._OnSelect += ChangeSelectGemSlot;
    }

    /// <summary>
    /// Fills equipItemLists with bag items of ornament type and gem subtype whose ItemGem entry
    /// allows the selected equipment's part and whose level limit does not exceed the equipment's,
    /// then sorts them. With no hero, storage or selection the list is left as it was.
    /// </summary>
    public void PrepareEquipGem()
    {
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null)
            return;
        if (_selectItem == null)
            return;
        equipItemLists.Clear();

        //构造材料列表
        for (uint i = 0; i < Hero.MyHero.GetItemStorage().GetBagCapacity() + 20; ++i)
        {
            // Positions from 0 up to the bag capacity plus 20 are mapped to storage slot ids;
            // empty slots return null and are skipped.
            uint idx = Hero.MyHero.GetItemStorage().GetBagSlotSlotId(i);
            Item item = Hero.MyHero.GetItemStorage().GetItem(idx);
            if (item == null)
                continue;
            if (item.GetItemType() == (uint)ProtoTable.ItemTable.eType.ORNAMENT && item.GetSubType() == (uint)ProtoTable.ItemTable.eSubType.GEM)
            {
                ItemGem itemGemTable = null;
                if (ItemGem.mTemplateList.TryGetValue(item.m_pProto.itemId, out itemGemTable))
                {
                    // equippart is a bit mask indexed by equipment part: for part 3 the test uses
                    // 1 << 3 = 8, so the gem fits only if that bit is set.
                    if ((itemGemTable.equippart & (1 << (int)_selectItem.GetEquip().part)) == 0)
                        continue;
                    uint matrialItemLevel = item.m_pProto.levelLimit;
                    uint equipItemLevel = _selectItem.m_pProto.levelLimit;
                    // A gem whose level limit is above the equipment's is left out, e.g. a gem
                    // with limit 40 for equipment with limit 30.
                    if (matrialItemLevel > equipItemLevel)
                        continue;
                    equipItemLists.Add(item);
                }
            }
        }
        equipItemLists.Sort(SortGemComplete);

    }

    /// <summary>
    /// Orders gems by level from high to low, then by item id from low to high. The uint difference
    /// wraps before the int cast, which gives the signed difference: gem1 at level 5 and gem2 at
    /// level 3 give 3 - 5 = -2, so gem1 comes first.
    /// </summary>
    int SortGemComplete(ZalleVik.UIItemData _gem1, ZalleVik.UIItemData _gem2)
    {
        var gem1 = (Item)_gem1;
        var gem2 = (Item)_gem2;

        if (gem2.m_pProto.level == gem1.m_pProto.level)
        {
            return (int)(gem1.m_pProto.itemId - gem2.m_pProto.itemId);
        }
        return (int)(gem2.m_pProto.level - gem1.m_pProto.level);
    }

    /// <summary>
    /// Highest level among bag gems that fit the selected equipment's part. It uses the same scan
    /// as PrepareEquipGem but without the level-limit filter, and returns 0 when nothing fits or
    /// nothing is selected. OnReset stores the result as every socket's diffValue, the ceiling for
    /// upgrade hints.
    /// </summary>
    int GetMaxInlayGemLevel()
    {
        if (_selectItem == null)
            return 0;
        if (_selectItem.GetEquip() == null)
            return 0;
        int returnLevel = 0;
        for (uint i = 0; i < Hero.MyHero.GetItemStorage().GetBagCapacity() + 20; ++i)
        {
            uint idx = Hero.MyHero.GetItemStorage().GetBagSlotSlotId(i);
            Item item = Hero.MyHero.GetItemStorage().GetItem(idx);
            if (item == null)
                continue;
            if (item.GetItemType() == (uint)ProtoTable.ItemTable.eType.ORNAMENT && item.GetSubType() == (uint)ProtoTable.ItemTable.eSubType.GEM)
            {
                ItemGem itemGemTable = null;
                if (ItemGem.mTemplateList.TryGetValue(item.m_pProto.itemId, out itemGemTable))
                {
                    if ((itemGemTable.equippart & (1 << (int)_selectItem.GetEquip().part)) == 0)
                        continue;
                    returnLevel = Mathf.Max(returnLevel, (int)item.m_pProto.level);
                }
            }
        }

        return returnLevel;
    }

    protected override void OnReset()
    {
        base.OnReset();
        // With no selection, every display element is blanked and both grids are emptied.
        if (_selectItem == null)
        {
            NGUITools.SetActive(centerDisObj, false);
            lblEquipName.text = string.Empty;
            materialItemGrid.DataProvider = null;
            gemGrid.DataProvider = null;
            lblAttrDesc.text = string.Empty;
            return;
        }
        _selectItem = Hero.MyHero.GetItemStorage().GetItem(_selectItem.GetSlot());
        NGUITools.SetActive(centerDisObj, true);
        DataManager.GetItemQualitySprite(_selectItem.m_pProto.itemId, itemQuality);
        DataManager.GetItemIconPath(_selectItem.m_pProto.itemId, itemIcon);
        // Equipment with no gem sockets gets its attribute text cleared here; the summary at the
        // end of this method sets the label again.
        if (_selectItem.GetMaxInlayGemSlot() == 0u)
        {
            lblAttrDesc.text = string.Empty;
        }
        lblEquipName.text = SelectEquipItem.GetName();
        lblEquipName.color=DataManager.GetItemQualityTextColor(SelectEquipItem.GetQuality());

        List<ZalleVik.UIItemData> gems = new List<ZalleVik.UIItemData>();

        //构造孔点信息
        int diffValue = GetMaxInlayGemLevel();
        // There are always four socket entries. curVal encodes the state read by
        // ChangeSelectGemSlot: 0 means open, 1 means closed but can be opened, 2 means beyond the
        // maximum. Example: with max 3, default 1, socket 1 activated and socket 2 not, sockets 0
        // and 1 get 0, socket 2 gets 1 and socket 3 gets 2.
        for (int i = 0; i < 4; i++)
        {
            AttrRandPair gem = new AttrRandPair();
            gem.id = _selectItem.m_gemId[i];
            gem.diffValue = diffValue;
            if (i >= _selectItem.GetMaxInlayGemSlot())
                gem.curVal = 2;   //已经是最后一个孔了
            else if (i < _selectItem.GetDefaultInlayGemSlot()) //默认打开的孔
                gem.curVal = 0;
            else if (_selectItem.IsActiveGemSlot(i))//已经开过的孔点
                gem.curVal = 0;
            else
                gem.curVal = 1;//没哟开过的孔点
            gems.Add(gem);
        }

        //准备材料要用的材料购物车
        PrepareEquipGem();

        //保持一个5-7性质只镶嵌一个
        List<EquipPos> equipPosList = new List<EquipPos>();
        // Groups the four sockets by the attribute of their inlaid gem. Empty sockets share one
        // group with part -1, and a filled socket whose id has no ItemGem entry joins no group.
        // Example: attrids 7, none, 7, 9 give the groups {7: 0, 2}, {-1: 1} and {9: 3}.
        for (int i = 0; i < gems.Count; ++i)
        {
            bool bFind = true;
            ItemGem itemGem;
            if (((AttrRandPair)gems[i]).id == 0)
            {
                for (int j = 0; j < equipPosList.Count; ++j)
                {
                    if (equipPosList[j].part == -1)
                    {
                        bFind = false;
                        equipPosList[j].count++;
                        equipPosList[j].pos.Add(i);
                        break;
                    }
                }
                if (bFind)
                {
                    EquipPos tempEP = new EquipPos();
                    tempEP.count++;
                    tempEP.pos.Add(i);
                    tempEP.part = -1;
                    equipPosList.Add(tempEP);
                }
            }
            else if (ItemGem.mTemplateList.TryGetValue(((AttrRandPair)gems[i]).id, out itemGem))
            {
                for (int j = 0; j < equipPosList.Count; ++j)
                {
                    if (equipPosList[j].part == itemGem.attrid)
                    {
                        bFind = false;
                        equipPosList[j].count++;
                        equipPosList[j].pos.Add(i);
                        break;
                    }
                }
                if (bFind)
                {
                    EquipPos tempEP = new EquipPos();
                    tempEP.count++;
                    tempEP.pos.Add(i);
                    tempEP.part = (int)itemGem.attrid;
                    equipPosList.Add(tempEP);
                }
            }
        }
        // Sets isUp for each socket. An empty socket always gets it. A filled one gets it when
        // three things hold: the bag has a higher-level fitting gem; the inlaid gem's level is
        // below diffValue; and that bag gem's attribute has a group that holds fewer than two
        // sockets or holds this socket.
        for (int i = 0; i < gems.Count; ++i)
        {
            AttrRandPair gem = gems[i] as AttrRandPair;
            ItemPrototype itemProto = null;
            if (gem.id == 0u)
            {
                gem.isUp = true;
            }
            else
            {
                ItemGem itemGem;
                // The inlaid id must exist in both the prototype and gem tables, and the bag must
                // hold at least one fitting gem; otherwise isUp is left unchanged here.
                if (ItemPrototype.mTemplateList.TryGetValue(gem.id, out itemProto) && equipItemLists.Count != 0 && ItemGem.mTemplateList.TryGetValue(gem.id, out itemGem))
                {
                    foreach (var itemData in equipItemLists)
                    {
                        if (itemData != null)
                        {
                            var item = (Item)itemData;
                            //前提是背包里拥有高等级的宝石，并且宝石属性类型与预览条目中的宝石一样才能在未来升级
                            ItemGem tGem;
                            if (item.m_pProto.level > itemProto.level && itemProto.level < gem.diffValue && ItemGem.mTemplateList.TryGetValue(item.GetItemId(), out tGem))
                            {
                                for (int j = 0; j < equipPosList.Count; ++j)
                                {
                                    if (tGem.attrid == equipPosList[j].part)
                                    {
                                        if (equipPosList[j].count < 2)
                                        {
                                            gem.isUp = true;
                                            break;

                                        }
                                        else
                                        {
                                            for (int k = 0; k < equipPosList[j].pos.Count; ++k)
                                            {
                                                if (equipPosList[j].pos[k] == i)
                                                {
                                                    gem.isUp = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }


        //可以镶嵌的宝石列表
        gemGrid.DataProvider = gems;

        //统计总属性
        int[] attrId = new int[6] { -1, -1, -1, -1, -1, -1 };
        uint[] attrVal = new uint[6] { 0, 0, 0, 0, 0, 0 };
        int[] attrCal = new int[6] {0, 0, 0, 0, 0, 0 };
        bool hasAttr=false;
        // Sums inlaid gem values per attribute id into up to six buckets, reading m_gemId indices
        // 0 to 5; the first bucket still at -1 claims a new attribute and its calType. Example:
        // two gems with attrid 4 and values 30 and 20 end in one bucket, attrId 4 with attrVal 50.
        for (int i = 0; i < 6; ++i)
        {
            if (_selectItem.m_gemId[i] != 0)
            {
                ItemGem itemGem = null;
                if (ItemGem.mTemplateList.TryGetValue(_selectItem.m_gemId[i], out itemGem))
                {
                    hasAttr = true;
                    for (int j = 0; j < 6; ++j)
                    {
                        if (attrId[j] == -1)
                        {
                            attrId[j] = (int)itemGem.attrid;
                            attrCal[j] =itemGem.calType;
                        }
                        if (attrId[j] == itemGem.attrid)
                        {
                            attrVal[j] += itemGem.attrivalue;
                            break;
                        }
                    }
                }
            }
        }

        if (hasAttr)
        {
            string gemAttrDesc = DataManager.GetStringLangById(510000712); /*"当前镶嵌宝石属性:["*/
            for (int i = 0; i < 6; ++i)
            {
                // Buckets fill in order, so the first unused one ends the list.
                if (attrId[i] == -1)
                {
                    break;
                }
                else
                {
                    // calType 0 is a flat value; otherwise stored in hundredths and shown as a
                    // percentage, e.g. 250 shown as 2. AttrType is the value that gets shown.
                    string AttrType =attrCal[i]==0?attrVal[i].ToString() :((uint)((float)attrVal[i]/100)).ToString();
                    // Entries after the first are separated by two spaces. The name comes from
                    // UnitDef.FIGHT_ATTRIBUTES indexed by attribute id; flat values use + and
                    // percentage values use * with a trailing %, e.g. calType 0 with value 50
                    // gives name+50.
                    gemAttrDesc += (i == 0 ? string.Empty : "  ") + UnitDef.FIGHT_ATTRIBUTES[attrId[i]]
                        + (attrCal[i]==0?"+":"*") + AttrType+ (attrCal[i] == 0?"":"%");
                }
            }
            // [-] is NGUI label markup that ends the most recently opened color.
            gemAttrDesc += "[-]";
            lblAttrDesc.text = gemAttrDesc;
        }
        else
            lblAttrDesc.text = string.Empty;
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Removes exactly the handlers added in OnOpen.
        materialItemGrid._OnSelect -= ChangeSelectMaterial;
        gemGrid._OnSelect -= ChangeSelectGemSlot;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
    }

    void OnClickClose()
    {
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_EQUIP_ITEM_GEM);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is hidden are ignored.
        if (!this.gameObject.activeInHierarchy)
            return;

        // Any bag item change can alter the gem list, so a refresh is requested.
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
        {
            Dirty(false);
        }

        if (args.Type == MPETypes.REFINE_UPGRADE || args.Type == MPETypes.REFINE_CONFIRM_UPGRADE
            || (args.Type == MPETypes.ITEM_UPDATE && _selectItem != null && args.UID == _selectItem.GetSlot()))
        {
            Dirty(false);
        }

        if (args.Type == MPETypes.INLAY_SUC) //镶嵌成功，打开了特效
        {
            OnCloseButton();
            // UID carries the socket index of the inlay. The effect is parented to that cell,
            // drawn in front of its icon and destroyed after two seconds, and the Length check
            // skips it when no cell has that index.
            uint id = (uint)(args.UID);
            JewelsItemSlot[] itemSlots = gemGrid.GetComponentsInChildren<JewelsItemSlot>();
            if (itemSlots.Length > id)
            {
              GameObject target = NGUITools.AddChild(itemSlots[id].gameObject, sfx_GemInlayDis);
              SFXRenderQueue sfx = target.AddComponent<SFXRenderQueue>();
              sfx.m_order = SFXRenderQueue.RenderOrder.FRONT;
              sfx.m_type = SFXRenderQueue.RenderType.PARTICLES;
              sfx.Target = itemSlots[id].itemicon;
              Destroy(target, 2.0f);
            }  

            // Reloads the selection and clears the chosen ids after the inlay.
            ChangeSelect();
        }

        if (args.Type == MPETypes.EQUIP_SELECT_CHANGE)
        {
            ChangeSelect();
            Hero.MyHero.Controller.m_TutorialComponent.CheckTriggerCondition(3);
        }
        if (args.Type == MPETypes.UNINLAY_SUC)
            ChangeSelect();
    }

    protected override void Update()
    {
    }

    void mySelfOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        // Only HA_STR, HA_DEX and HA_INT changes trigger a refresh.
        if (attrId == (uint)BakedFile.Protocol.HeroAttr.HA_STR
            || attrId == (uint)BakedFile.Protocol.HeroAttr.HA_DEX
            || attrId == (uint)BakedFile.Protocol.HeroAttr.HA_INT)
        {
            Dirty(true);
        }
    }
    //待升级宝石孔点说明
    private void UpdateInlayGemInfo()
    {
        // Hides the socket info panel when nothing is selected.
        if (SelectEquipItem==null)
        {
            InlayGemInfo.SetActive(false);
            return;
        }
        InlayGemInfo.SetActive(true);
        uint part = SelectEquipItem.GetEquip().part; //得到装备的部位
        string attrType = DataManager.GetStringLangById(510000714); /*"其他孔信息"*/
        // HEAD, RING1 and BRACELET1 show text 3025, SHIELD, RING2 and BRACELET2 show text 3024,
        // and any other part keeps text 510000714.
        switch (part)
        {
            case (uint)ItemPrototype.EQUIP_TYPE.HEAD:
                attrType =DataManager.GetStringLangById(3025);/*"攻数宝石"*/
                break;
            case (uint)ItemPrototype.EQUIP_TYPE.SHIELD:
                attrType = DataManager.GetStringLangById(3024);/*"生存宝石"*/
                break;
            case (uint)ItemPrototype.EQUIP_TYPE.RING1:
                attrType = DataManager.GetStringLangById(3025);/*"攻数宝石"*/
                break;
            case (uint)ItemPrototype.EQUIP_TYPE.RING2:
                attrType =DataManager.GetStringLangById(3024);/*"生存宝石"*/
                break;
            case (uint)ItemPrototype.EQUIP_TYPE.BRACELET1:
                attrType = DataManager.GetStringLangById(3025);/*"攻数宝石"*/
                break;
            case (uint)ItemPrototype.EQUIP_TYPE.BRACELET2:
                attrType = DataManager.GetStringLangById(3024);/*"生存宝石"*/
                break;
        }
        //加入宝石title生存宝石or攻数宝石
        InlayGemInfo.transform.Find("GemInfo").GetComponent<UILabel>().text = attrType;
    }

    /// <summary>
    /// Runs on open and after inlay, uninlay and equipment-selection events. It copies the
    /// selection from SystemEquipView, refreshes the socket info, restarts every socket cell's upup
    /// tween, clears the chosen socket and prototype ids and requests a refresh.
    /// </summary>
    void ChangeSelect()
    {
        if (!this.gameObject.activeInHierarchy)
            return;
        SelectEquipItem = SystemEquipView.Instance.SelectEquipItem;
        UpdateInlayGemInfo();  //加入装备的信息注释
        foreach (Transform item2 in gemGrid.transform)
        {
            // Every child of gemGrid is expected to have an upup child; each tween is set back to
            // its from value and restarted together.
            TweenPosition tween = item2.Find("upup").GetComponent<TweenPosition>();
            if (tween != null)
            {
                tween.value = tween.from;
                tween.ForceRestart();
            }
        }
        _selectgemSlot = 0;
        _selectProtoId = 0;

        Dirty(true);
    }

    void ChangeSelectMaterial(ZalleVik.UIItemSlot selected)
    {
        if (selected == null)
            return;
        // Cells of materialItemGrid are cast to GameItemSlot; the item and its id are kept for the
        // inlay.
        m_selectMateralItem = ((GameItemSlot)selected).Item;
        _selectProtoId = m_selectMateralItem.GetItemId();
    }

    /// <summary>
    /// Acts on the picked socket according to the curVal state set in OnReset.
    /// </summary>
    void ChangeSelectGemSlot(ZalleVik.UIItemSlot selected)
    {
        if (selected == null)
        {
            m_selectInlayItem = null;
            return;
        }
        m_selectInlayItem = (JewelsItemSlot)selected;
        if (m_selectInlayItem.m_SelectItem.curVal == 0)
        {
            PrepareEquipGem();
            // With no fitting gem, a message is shown and ItemGuideView opens with 10207010 plus
            // the equipment part as its id.
            if (equipItemLists.Count == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000728)/*"您没有可以镶嵌的宝石！"*/,true);
                ItemGuideView view = ZalleVik.MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView;
                view.Show(10207010u + _selectItem.GetEquip().part);
                return;
            }
            gbBagPanel.gameObject.SetActive(true);
            materialItemGrid.DataProvider = equipItemLists;
            GameItemSlot[] cells = materialItemGrid.GetComponentsInChildren<GameItemSlot>();
            // The list is not empty here, so clicking the first cell makes the first sorted gem,
            // the highest level one, the selected material right away.
            cells[0].OnClickItem();
        }
        else if (m_selectInlayItem.m_SelectItem.curVal == 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000729)/*"您无需开启孔位！"*/, true);
        }
        else//需要开启孔位
        {
            // Index among the sockets that can be opened: with 2 default sockets, cell index 3
            // gives 1.
            byte gemSlotIdx = (byte)(selected.nIndex - _selectItem.GetDefaultInlayGemSlot());
            ItemGemActive cfg;
            // The opening cost is looked up by the equipment's item id; equipment with no entry
            // gets the no-need message.
            if (!ItemGemActive.mTemplateList.TryGetValue(_selectItem.m_pProto.itemId, out cfg))
            {
                //如果没有开宝石的这件装备
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000729)/*"您无需开启孔位！"*/, true);
            }
            else
            {
                // The hero's amount of the configured currency is compared with needmoneynum. If
                // it is lower, a message names the currency and nothing is sent; otherwise a
                // confirm box calls GemActive on OK, passing param as { true, { gemSlotIdx } }.
                uint money = (uint)Hero.MyHero.GetMoney(cfg.needmoneytype);
                if (money < cfg.needmoneynum)//获取的材料少预设的材料数
                {
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000731)/*"{0}不足"*/, DataManager.GetMoneyName(cfg.needmoneytype)), true);
                    return;
                }
                else
                    MessageManager.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100617)/*"确认消耗<color=yellow>{0}</color>宝石碎片开启孔位?"*/, cfg.needmoneynum), DataManager.GetCommandName(CommandName.eOK), GemActive, DataManager.GetCommandName(CommandName.eCancel), null, new object[] { true, new object[]{gemSlotIdx} });

            }
        }
    }

    /// <summary>
    /// OK callback of the opening confirm box: reads gemSlotIdx from param[1][0], the layout built
    /// in ChangeSelectGemSlot, and sends the activation for the selected equipment's slot.
    /// </summary>
    public void GemActive(MessageBox messageBox)
    {
        GameSession.Instance.m_ItemHandler.SendEquipGemActiveSlot(_selectItem.GetSlot(), (byte)((object[])messageBox.param[1])[0]);
    }

    //检测装备插入栏开关状态
    bool OnCloseButton()
    {
        // Hides the bag material panel and returns false when it was visible, or returns true when
        // it was already hidden.
        if (gbBagPanel.activeSelf)
        {
            gbBagPanel.SetActive(false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 是否可以镶嵌这个宝石（用来判断宝石替换类,如果有加同类不能加已有宝石）
    /// </summary>
    /// <param name="srcId">替换宝石ID</param>
    /// <param name="desId">已被镶嵌宝石ID</param>
    /// <returns>是否可以镶嵌宝石</returns>
    bool IsCanReplace(uint srcId, uint desId, out int m_attrid1)
    {
        //srcId替换宝石ID，desId已被镶嵌宝石ID
        m_attrid1 = -1;
        ItemGem iggem1;
        ItemGem iggem2;
        // Returns true at once when both ids are gems with the same attribute and the first id's
        // value is lower than the second's. OnClickInlay passes the socket's current gem id first
        // and the material id second.
        if ((ItemGem.mTemplateList.TryGetValue(srcId, out iggem1)) && (ItemGem.mTemplateList.TryGetValue(desId, out iggem2)) && iggem1.attrid == iggem2.attrid && iggem1.attrivalue < iggem2.attrivalue)
        {
            return true;      
        }

        #region 不允许两个宝石相同
        // This local list hides the field of the same name and holds gemGrid's socket entries, not
        // bag gems.
        List<ZalleVik.UIItemData> equipItemLists = new List<ZalleVik.UIItemData>();
        AttrRandPair diffNow = new AttrRandPair();//已镶嵌宝石
        AttrRandPair diffNext = new AttrRandPair();//待镶嵌宝石
        uint nowGemId = 0;
        uint nextGemId = 0;
        int nextitemAttrId = -1;
        int count = 0;
        equipItemLists = gemGrid.DataProvider;
        // Compares each filled socket with every later filled socket and returns false at the
        // first pair sharing an attribute id. m_attrid1 ends as the attribute of the last filled
        // socket examined, or -1 if there was none; e.g. sockets with attrid 7, none, 7 return
        // false with m_attrid1 = 7.
        for (int i = 0; i < equipItemLists.Count; ++i)
        {
            if (count >= 1)
            {
                break;
            }
            diffNow = (AttrRandPair)equipItemLists[i];
            if (diffNow.id == 0)
            {
                continue;
            }
            else
            {
                count = 0;
                nowGemId = diffNow.id; //得到已经镶嵌宝石的ID
                if (ItemGem.mTemplateList.TryGetValue(nowGemId, out iggem1))
                {
                    //得到已镶嵌宝石的属性ID
                    m_attrid1 = (int)iggem1.attrid;
                    for (int j = i + 1; j < equipItemLists.Count; ++j)
                    {
                        diffNext = (AttrRandPair)equipItemLists[j];
                        if (diffNext.id == 0)
                        {
                            continue;
                        }
                        else
                        {
                            nextGemId = diffNext.id;//得到待镶嵌宝石ID
                            if (ItemGem.mTemplateList.TryGetValue(nextGemId, out iggem2))
                            {
                                //得到待镶嵌宝石的属性ID
                                nextitemAttrId = (int)iggem2.attrid;
                                if (m_attrid1 == nextitemAttrId)
                                {
                                    count++;
                                    if (count >= 1)//如果两个宝石属性类型一样
                                    {
                                        return false;//避免在镶嵌栏位相同的宝石属性
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Reached when no two filled sockets share an attribute.
        return true;
        #endregion
    }

    //镶嵌
    void OnClickInlay()
    {
        // Both a socket and a material must be chosen.
        if (m_selectInlayItem != null && m_selectMateralItem != null)
        {
            int replaceId = -1;
            ItemGem materialGem;
            // Blocks the inlay when two sockets already hold gems of one attribute and the
            // material has that same attribute, unless the early same-attribute lower-value test
            // in IsCanReplace passed.
            if (!IsCanReplace(m_selectInlayItem.m_SelectItem.id, m_selectMateralItem.GetItemId(), out replaceId)
                && ItemGem.mTemplateList.TryGetValue(m_selectMateralItem.m_pProto.itemId, out materialGem)
                && materialGem.attrid == replaceId)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(336)/*"不能同时拥有相同类型的宝石！"*/, true);
                return;
            }
            // A filled socket needs a strictly higher-level material, e.g. level 4 over level 3,
            // and a confirm box before InlayNext; an empty socket is mounted directly.
            if (m_selectInlayItem.m_SelectItem.id != 0)
            {
                //要镶嵌的
                ItemPrototype newGem;
                ItemPrototype.mTemplateList.TryGetValue(m_selectMateralItem.GetItemId(), out newGem);
                //已镶嵌
                ItemPrototype inlaidGem;
                ItemPrototype.mTemplateList.TryGetValue(m_selectInlayItem.m_SelectItem.id, out inlaidGem);
                if (newGem.level <= inlaidGem.level)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000732)/*"只能镶嵌更高级的宝石！"*/, true);
                    return;
                }
                //提示镶嵌会连替换那一套现有的顶级的镶嵌不回来了
                string byAttrStr = DataManager.GetStringLangById(510000733); /*"<color=#ff0000ff>替换和镶嵌无法撤回，是否继续？</color>"*/
                MessageManager.Instance.PopMsgBox(byAttrStr, DataManager.GetCommandName(CommandName.eOK), InlayNext, DataManager.GetCommandName(CommandName.eCancel), null);
            }
            else
            {
                InlayNext(null);
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000734)/*"请选择要镶嵌的宝石！"*/, true);
        }
    }

    /// <summary>
    /// Sends the mount request with the material's bag slot, the equipment slot and the chosen
    /// socket index; the form updates when INLAY_SUC arrives.
    /// </summary>
    public void InlayNext(MessageBox messageBox)
    {
        GameSession.Instance.m_ItemHandler.SendItemGemMount(m_selectMateralItem.GetSlot(), _selectItem.GetSlot(), (uint)m_selectInlayItem.nIndex);
    }

    private void OnClickFAQ()
    {
        // Opens the FAQ form on the equipGem topic.
        FAQForm form = (FAQForm)ZalleVik.MainUILayer.Instance.PushForm("UIFAQ");
        form.ShowDATA(FAQTYPE.equipGem);
    }

}
