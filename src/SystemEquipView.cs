/*
 * Equipment workshop form. A grid lists the hero's equipped item per slot in ItemDef.itemPartsSort
 * order, and tabs switch between strengthen, gem, soul, quality-wash, forging and star sub-tables.
 * Selecting a slot or switching tabs runs CheckFilter, which exposes the selected item through
 * SelectEquipItem only if it suits the current tab, and otherwise shows a prompt naming the slot.
 * Each selection raises EQUIP_SELECT_CHANGE. The static Instance and seleSlot let other code reach
 * the form and preset a slot before OnOpen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalleVik;
public class SystemEquipView : TableForm
{
    /// <summary>
    /// Slot preset from outside through seleSlot. RefreshEquips clicks the grid slot whose part
    /// equals it, and OnOpen then resets it to -1, so a preset applies to one open only.
    /// </summary>
    static int selectSlot = -1;
    public static int seleSlot
    {
        set
        {
            selectSlot = value;
        }
    }
    public UIItemGrid equipItemGrid;


    public GameObject PromptInfoObj;
    public UILabel PromptInfoLabel;

    public GameObject EquipScoll;
    public GameObject Bg;

    public GameObject ComposeBtn;

    enum StrengthType
    {
        EQUIP_STRENGTH = 0,//装备强化
        EQUIP_GEM_INLAY,   //宝石镶嵌
        EQUIP_SOUL,       //装备灵魂
        EQUIP_QUALITY_WASH,//品质洗练
        EQUIP_MAKE,       //锻造
        CHARACTER_STAR,    //装备升星
    }
    StrengthType equipStrengthType;

    /// <summary>
    /// Grid index of the chosen slot, or -1 when nothing is chosen; getEquipPartName maps it back
    /// through itemPartsSort.
    /// </summary>
    int _selectPart = -1;

    /// <summary>
    /// Raw grid selection; _selectCheckItem holds the same item after the tab filter, or null when
    /// it does not qualify.
    /// </summary>
    Item _selectItem;
    Item _selectCheckItem;

    /// <summary>
    /// Setting the tab re-runs CheckFilter so that the filtered item and the prompt follow the new
    /// tab.
    /// </summary>
    private StrengthType EquipStrengthType
    {
        get { return equipStrengthType; }
        set
        {
            equipStrengthType = value;
            CheckFilter();
        }
    }

    /// <summary>
    /// Assigned in Awake; OnDestroy does not clear it.
    /// </summary>
    static SystemEquipView mInstance;
    public Item SelectEquipItem
    {
        get { return _selectCheckItem; }
        set
        {
            _selectCheckItem = value;
        }
    }
    public static SystemEquipView Instance
    {
        get
        {
            return mInstance;
        }
    }
    /// <summary>
    /// The last grid slot when the grid has more than six; hidden on the gem, soul and quality-wash
    /// tabs.
    /// </summary>
    EquipStrengthItemSlot wingslot;


    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        // Both subscriptions are removed again in OnDestroy.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;

        equipItemGrid._OnSelect += ChangeSelect;
    }

    void OnDestroy()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
        equipItemGrid._OnSelect -= ChangeSelect;
    }
    /// <summary>
    /// Records the clicked slot's index and item, or clears only the item when the selection is
    /// null, then refilters and broadcasts EQUIP_SELECT_CHANGE. It does nothing while the form's
    /// object is inactive.
    /// </summary>
    void ChangeSelect(UIItemSlot selected)
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (selected != null)
        {
            _selectPart = selected.nIndex;
           
            Item it = selected.GetItemData<Item>();
            if (this._selectItem !=  it)
            {
                _selectItem = selected.GetItemData<Item>();
            }
        }
        else
        {
            _selectItem = null;
        }

        CheckFilter();

        MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_SELECT_CHANGE);
    }

    void mySelfOnAtrDataChanged(uint attrId)
    {
        // Only attribute ids 16 through 19 mark the form dirty; other attribute changes are
        // ignored.
        if (attrId == 16u ||
            attrId == 17u ||
            attrId == 18u ||
            attrId == 19u)
        {
            this.Dirty(true);
        }
    }

    public override ZalleVik.FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_SYSTEM_EQUIPE;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        // Selection state is cleared before RefreshEquips, which then clicks a slot to choose one.
        this._selectPart = -1;
        this._selectItem = null;
        this._selectCheckItem = null;

        //刷新装备信息
        RefreshEquips();
        // Reset after RefreshEquips has used it, so a preset slot is honoured on this open only.
        selectSlot = -1;

        this.Dirty(true);

        ResetViewPostion();
    }
    void RefreshEquips()
    {
        // One entry per itemPartsSort slot, null where nothing is equipped, so grid index i
        // matches itemPartsSort[i].
        List<UIItemData> _datas = new List<UIItemData>();
        for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
            _datas.Add(item);
        }

        equipItemGrid.DataProvider = _datas;
        EquipStrengthItemSlot[] slots = equipItemGrid.GetComponentsInChildren<EquipStrengthItemSlot>();

        // A preset slot is clicked and the method returns, so wingslot is looked up only when no
        // preset matched; otherwise the first slot is clicked.
        if (selectSlot != -1)
        {
            for (int i = 0; i < ItemDef.itemPartsSort.Length; i++)
            {
                if (selectSlot == (int)ItemDef.itemPartsSort[i])
                {
                    slots[i].OnClickItem();
                    return;
                }
            }
        }

        // More than six slots means there is a trailing extra slot, which is taken as the wing
        // slot.
        if (slots.Length > 6)
        {
            wingslot = slots[slots.Length - 1];
        }
        slots[0].OnClickItem();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // After an inherit event, the grid is rebuilt and a slot is selected again.
        if (args.Type == MPETypes.EQUIP_INHERITE)
        {
            RefreshEquips();
        }
    }
    protected override void OnReset()
    {
        base.OnReset();

        RefreshCurrencyNum();
    }
    void CheckFilter()
    {
        bool tips = false;
        // Starts from the raw selection and clears it when the tab cannot use it. Soul needs
        // quality 5 and item level 40, and quality wash needs quality 3. Gem inlay drops the item
        // only when its ItemGemActive entry exists with a default slot count below 1. Items
        // without equip data, and the other tabs, keep the selection.
        this._selectCheckItem = this._selectItem;

        if (_selectCheckItem != null && _selectCheckItem.GetEquip() != null)
        {
            if (this.equipStrengthType == StrengthType.EQUIP_SOUL)
            {
                // For example, a quality 5 item of level 38 is rejected on the soul tab.
                if (_selectCheckItem.GetQuality() < 5 || _selectCheckItem.m_pProto.level < 40)
                {
                    _selectCheckItem = null;
                }
            }
            else if (this.equipStrengthType == StrengthType.EQUIP_GEM_INLAY)
            {
                ItemGemActive gemInfo;
                if (ItemGemActive.mTemplateList.TryGetValue(_selectItem.m_pProto.itemId, out gemInfo))
                {
                    if (gemInfo == null || gemInfo.defaultslot < 1)
                    {
                        _selectCheckItem = null;
                    }
                    else if (gemInfo.defaultslot == 1)
                    {
                        // Exactly one default gem slot sets tips, which is handled after the
                        // prompt below.
                        tips = true;
                    }
                }
            }
            else if (this.equipStrengthType == StrengthType.EQUIP_QUALITY_WASH)
            {
                if (_selectCheckItem.GetQuality() < 3)
                {
                    _selectCheckItem = null;
                }
            }
        }

        // Each tab's prompt is a localized format filled with the slot name and tinted with the
        // NGUI color tag [3A3A3AFF]; forging and star fall to the last text.
        if (_selectCheckItem == null)
        {
            PromptInfoObj.SetActive(true);

            string part = getEquipPartName();

            string info;
            if (this.equipStrengthType == StrengthType.EQUIP_STRENGTH)
            {
                info = string.Format(DataManager.GetStringLangById(510000785), part);
                PromptInfoLabel.text = string.Format("[3A3A3AFF]{0}", info);
            }
            else if (this.equipStrengthType == StrengthType.EQUIP_SOUL)
            {
                info = string.Format(DataManager.GetStringLangById(510000786), part);
                PromptInfoLabel.text = string.Format("[3A3A3AFF]{0}", info);
            }
            else if (this.equipStrengthType == StrengthType.EQUIP_GEM_INLAY)
            {
                info = string.Format(DataManager.GetStringLangById(98335224), part);
                PromptInfoLabel.text = string.Format("[3A3A3AFF]{0}", info);
            }
            else if (this.equipStrengthType == StrengthType.EQUIP_QUALITY_WASH)
            {
                info = string.Format(DataManager.GetStringLangById(510000788), part);
                PromptInfoLabel.text = string.Format("[3A3A3AFF]{0}", info);
            }
            else
            {
                info = string.Format(DataManager.GetStringLangById(510000789), part);
                PromptInfoLabel.text = string.Format("[3A3A3AFF]{0}", info);
            }
        }
        else
        {
            PromptInfoObj.SetActive(false);
        }

        // tips is set only on the gem tab, so here it hides the prompt.
        if (tips)
        {
            if (this.equipStrengthType == StrengthType.EQUIP_QUALITY_WASH)
            {
                PromptInfoObj.SetActive(true);
                string part = getEquipPartName();
                string info = string.Format(DataManager.GetStringLangById(510000788), part);
                PromptInfoLabel.text = string.Format("[3A3A3AFF]{0}", info);
            }
            else
            {
                PromptInfoObj.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 取得对应的装备部位名称
    /// </summary>
    /// <returns></returns>
    string getEquipPartName()
    {

        // Index -1 (no selection) and grid index 6 give an empty name. Other indexes are mapped
        // through itemPartsSort to a localized slot name, and unlisted slots get a generic name.
        if (_selectPart == -1 || _selectPart == 6) { return string.Empty; }
        switch (ItemDef.itemPartsSort[_selectPart])
        {
            case ItemDef.ItemSolt.SlotEquipmentWeapon:
                return DataManager.GetStringLangById(510000778);
            case ItemDef.ItemSolt.SlotEquipmentHat:
                return DataManager.GetStringLangById(510000779);
            case ItemDef.ItemSolt.SlotEquipmentClothes:
                return DataManager.GetStringLangById(510000780);
            case ItemDef.ItemSolt.SlotEquipmentShoes:
                return DataManager.GetStringLangById(510000781);
            case ItemDef.ItemSolt.SlotBegin:
                return DataManager.GetStringLangById(510000782);
            case ItemDef.ItemSolt.SlotEquipmentRing:
                return DataManager.GetStringLangById(510000783);
            default:
                return DataManager.GetStringLangById(510000784);
        }
    }
    protected override void OnClose()
    {
        base.OnClose();
    }

    void OnClickClose()
    {
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_SYSTEM_EQUIPE);
    }

    private void ShowCommonObj()
    {
        // The equipment list and background are hidden on the forging and star tabs and shown on
        // every other tab.
        EquipScoll.SetActive(this.equipStrengthType != StrengthType.EQUIP_MAKE && this.equipStrengthType != StrengthType.CHARACTER_STAR);
        Bg.SetActive(this.equipStrengthType != StrengthType.EQUIP_MAKE && this.equipStrengthType != StrengthType.CHARACTER_STAR);
    }
    private void ShowComposeBtn()
    {
        ComposeBtn.SetActive(this.equipStrengthType == StrengthType.EQUIP_GEM_INLAY);
    }
    public void OnClickEquipMake()
    {
        // If entry check 43 fails, the tab toggle is reset and the current tab stays as it was.
        if (!UnityHelper.CheckCanEnter(43))
        {
            ResetToggle();
            return;
        }
        this.EquipStrengthType = StrengthType.EQUIP_MAKE;
        ShowCommonObj();
        ShowComposeBtn();
        PromptInfoObj.SetActive(false);
        // After switching, the forging table picks its default paper and re-lays out its blueprint
        // grid and scroll view at once.
        EquipMakeForm equipMakeForm = SetNextTable("EquipMakeForm", true) as EquipMakeForm;

        if (equipMakeForm != null)
        {
            equipMakeForm.SetDesignatedPaper();
            equipMakeForm.blueprintGrid.Reposition();
            equipMakeForm.toggleScoll.ResetPosition();
        }
    }

    public void OnClickEquipMake(uint level)
    {
        // Unlike the parameterless overload, this skips the entry check, switches tab only when
        // the forging table loads, and schedules a grid reposition for the end of the frame.
        EquipMakeForm equipMakeForm = SetNextTable("EquipMakeForm", true) as EquipMakeForm;
        if (equipMakeForm != null)
        {
            this.EquipStrengthType = StrengthType.EQUIP_MAKE;
            ShowCommonObj();
            ShowComposeBtn();
            PromptInfoObj.SetActive(false);
            equipMakeForm.SetDesignatedPaper(level);
        }

        StartCoroutine(NextFrameExe());
    }

    IEnumerator NextFrameExe()
    {
        // Repositioning waits until the end of the frame, after this frame's content changes;
        // EquipMakeForm.Instance must exist by then.
        yield return new WaitForEndOfFrame();

        EquipMakeForm.Instance.blueprintGrid.repositionNow = true;
    }

    public void SetEquipMake(uint targetItemId)
    {

        // Jumps the forging table to the paper for the target item's level limit; for an unknown
        // item id, only the reposition is scheduled.
        ItemPrototype data = DataManager.GetItemPrototype(targetItemId);

        if (data != null)
        {
            EquipMakeForm.Instance.SetDesignatedPaper(data.levelLimit);
        }
        StartCoroutine(NextFrameExe());
    }

    public void OnClickEquipStar()
    {
        if (!UnityHelper.CheckCanEnter(120))
        {
            ResetToggle();
            return;
        }
        this.EquipStrengthType = StrengthType.CHARACTER_STAR;
        ShowCommonObj();
        ShowComposeBtn();
        PromptInfoObj.SetActive(false);
        SetNextTable("CharacterStarForm", true);
    }
    void OnClickCompose()
    {
        if (!UnityHelper.CheckCanEnter(117))
        {
            return;
        }
        // SystemInventoryForm.Instance is used only after PushForm returned a form.
        Form form = MainUILayer.Instance.PushForm("SystemInventoryView");
        if (form != null)
        {
            SystemInventoryForm.Instance.OnClickCompose();
        }
    }
    public void OnClickStrengthForm()
    {
        // Strengthening has no entry check; like the gem, soul and quality-wash tabs, it calls
        // SetShowWing after loading its sub-table.
        this.EquipStrengthType = StrengthType.EQUIP_STRENGTH;
        ShowCommonObj();
        ShowComposeBtn();
        SetNextTable("EquipStrengthForm", true);
        SetShowWing();
    }
    public void OnClickWashForm()
    {
    }
    public void OnClickGemForm()
    {
        if (!UnityHelper.CheckCanEnter(5))
        {
            return;
        }
        this.EquipStrengthType = StrengthType.EQUIP_GEM_INLAY;
        ShowCommonObj();
        ShowComposeBtn();
        SetNextTable("EquipGemForm", true);
        SetShowWing();
    }
    public void OnClickSoulForm()
    {
        if (!UnityHelper.CheckCanEnter(143))
        {
            return;
        }
        this.EquipStrengthType = StrengthType.EQUIP_SOUL;
        ShowCommonObj();
        ShowComposeBtn();
        SetNextTable("EquipSoulForm", true);
        SetShowWing();
    }

    public void OnClickQualityWashForm()
    {
        if (!UnityHelper.CheckCanEnter(144))
        {
            return;
        }
        this.EquipStrengthType = StrengthType.EQUIP_QUALITY_WASH;
        ShowCommonObj();
        ShowComposeBtn();
        SetNextTable("EquipQualityWashForm", true);
        SetShowWing();
    }

    /// <summary>
    /// 设置翅膀是否显示
    /// </summary>
    void SetShowWing()
    {
        // The gem, soul and quality-wash tabs hide the wing slot. If that slot is selected, the
        // first slot is clicked and the grid scrolled to it beforehand so that no hidden slot
        // stays selected. Other tabs show the wing slot again.
        if (EquipStrengthType == StrengthType.EQUIP_QUALITY_WASH || EquipStrengthType == StrengthType.EQUIP_SOUL || EquipStrengthType == StrengthType.EQUIP_GEM_INLAY)
        {
            if (wingslot != null)
            {
                if (equipItemGrid.SelectItem == wingslot)
                {
                    EquipStrengthItemSlot[] slots = equipItemGrid.GetComponentsInChildren<EquipStrengthItemSlot>();
                    slots[0].OnClickItem();
                    equipItemGrid.AutoScrollWithContraint(0);
                }
                wingslot.gameObject.SetActive(false);
            }
        }
        else
        {
            if (wingslot != null)
            {
                wingslot.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 选中部位装备
    /// </summary>
    /// <param name="part"></param>
    public void SelectPart(uint part)
    {
        // Clicks and scrolls to the first slot holding an item whose equip part matches; empty
        // slots are skipped, and no match changes nothing.
        EquipStrengthItemSlot[] slots = equipItemGrid.GetComponentsInChildren<EquipStrengthItemSlot>();
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i]._Item != null && slots[i]._Item.GetEquip().part == part)
            {
                slots[i].OnClickItem();
                equipItemGrid.AutoScrollWithContraint(slots[i].nIndex);
                break;
            }
        }
    }

    /// <summary>
    /// 重置UILayer下的UIScrollview的位置
    /// </summary>
    void ResetViewPostion()
    {
        // Resets the nearest UIScrollView above the grid, and does nothing when there is none.
        UIScrollView view = NGUITools.FindInParents<UIScrollView>(this.equipItemGrid.gameObject);
        if (view != null)
        {
            view.ResetPosition();
        }
    }
}
