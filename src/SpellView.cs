/*
 * Drives the hero's spell screen: a grid of profession spells, a detail area that switches between
 * locked, active-upgrade, passive-upgrade and equip panels, four equip slots, and a 3D preview
 * model that plays the chosen spell's animation and effect. OnOpen subscribes the grid and
 * attribute handlers and calls Dirty(); OnReset then picks a panel from the selected slot, and the
 * Show methods fill labels and cost grids. Those Show methods also set bUpdate and
 * cultivateLevelLimit, which the click handlers read later, so a click acts on whatever the last
 * shown panel computed. The static helpers PlaySpellAnim, GetSpellLearn and HaveActiveSpell read
 * only Hero.MyHero and the template tables, and share the static effect handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

/// <summary>
/// Form for viewing, upgrading and equipping spells. Most handlers read _selectItem and its m_spell
/// and m_spellNext templates.
/// </summary>
public class SpellView : TableForm
{
    /// <summary>
    /// Text colour for the level-requirement label when the hero's level meets the next level's
    /// requireLevel. Red is used when it does not.
    /// </summary>
    public Color colorBlack;
    public UIItemGrid SkillGrid;
    public UILabel lblSpellName;
    public UILabel lblSpellLv;
    public UILabel lblStrenthCurentDes;
    public UILabel lblUplvNeedInfo;
    public UILabel lblspellNextDes;
    public UIButton btnStrenth;
    public UIItemGrid SkillContainerGrid;

    public UILabel lblNeedPower;
    public UILabel lblBtnName;
    public GameObject sfx_SpellUpdateDis;
    /// <summary>
    /// Slot currently selected in SkillGrid. It is set in OnOpen and ChangeSelect, and becomes null
    /// when the grid reports no selection.
    /// </summary>
    private SkillItemSlot _selectItem = null;
    /// <summary>
    /// Assigned in Awake, so it holds the most recently awoken SpellView.
    /// </summary>
    public static SpellView Instance;
    public List<UIItemData> m_lstSpellConsum = new List<UIItemData>();

    public GameObject gbEquip;
    public GameObject gbStrenth;
    public UILabel lblEquipSpellname;
    public UILabel lblEquipSpellLv;
    public UILabel lblSpellDes1;
    public UITexture m_tex_model;

    public GameObject gbStrenthPassive;
    public GameObject gbSpellLock;
    public UILabel lblwhyLock;
    public UILabel lblPassSpellName;
    public UILabel lblPassSpellLv;
    public UILabel lblPassSpellDes;
    public UIItemGrid gridPassNeed;
    public UILabel lblsuc;
    public UILabel lblPassNeedInfo;

    /// <summary>
    /// Handle of the effect most recently started by PlaySpellAnim, or -1 before any has been
    /// started. It is static, so every view and every call shares it. Each new effect first removes
    /// the previous one.
    /// </summary>
    static long m_spellEffectHandle = -1;


    FashionComponet m_FashionComponet = null;
    /// <summary>
    /// Root of the preview model built by DrawPlayerModel. PlaySpellAnim receives it from
    /// ChangeSelect, and it is null until the model is drawn.
    /// </summary>
    GameObject m_go = null;
    /// <summary>
    /// True when m_culitvatelevel is at least the next level's requireCultivateLevel.
    /// ShowPassiveSpellInfo sets it and OnClickUpdatePassSpll checks it.
    /// </summary>
    bool cultivateLevelLimit = false;

    /// <summary>
    /// Hero's ATTRIBUTE_TOP_CLASS value, used as the cultivate level in requirement checks. Only
    /// OnOpen reads it, so it keeps its value until the form is opened again.
    /// </summary>
    UInt32 m_culitvatelevel = 0;

    /// <summary>
    /// Whether the shown upgrade passes its checks. ShowActiveSpellInfo and ShowPassiveSpellInfo
    /// recompute it. It tints the upgrade button and gates OnClickStrenth and
    /// OnClickUpdatePassSpll.
    /// </summary>
    bool bUpdate = false;
    public UIItemGrid needGrid;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SPELL_FORM;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        // Read before any panel is filled, because both Show methods compare against it.
        m_culitvatelevel = (UInt32)Hero.MyHero.selfValueMaskObject.GetI32Value((UInt32)ATTRIBUTE.ATTRIBUTE_TOP_CLASS);
        // Starts on the strengthen panel with gbEquip inactive, which OnReset's active-spell
        // branch requires.
        OnClickShowStrenth();

        SkillGrid.SelectIndex = 0;
        SkillGrid.DataProvider = Hero.MyHero.m_professionSpell;

        // Builds the four equip-slot entries. OnSkillEquipSelectChange maps each slot's nIndex
        // into m_EquipSpells.
        SkillContainerGrid.RefreshSlots(4);
        _selectItem = SkillGrid.SelectItem as SkillItemSlot;

        // Each subscription here is removed in OnClose, so reopening does not stack duplicate
        // handlers.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;

        SkillContainerGrid._OnSelect += OnSkillEquipSelectChange;
        SkillGrid._OnSelect += ChangeSelect;

        Dirty();
    }

    protected override void OnClose()
    {
        base.OnClose();

        SkillGrid._OnSelect -= ChangeSelect;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
        SkillContainerGrid._OnSelect -= OnSkillEquipSelectChange;

        // Stops the idle-animation coroutine by name on this component.
        StopCoroutine("PlayIdleAnim");
    }

    /// <summary>
    /// Equips the spell selected in SkillGrid into the clicked equip slot. The slot is ignored
    /// unless a module config exists under key EModuleId.Spell + nIndex and the hero has reached
    /// its minLv. Slot nIndex maps to m_EquipSpells[nIndex + 1], so slot 0 writes entry 1.
    /// </summary>
    void OnSkillEquipSelectChange(UIItemSlot selectItem)
    {
        if (selectItem != null)
        {
            Struct_ModuleConfig conf;
            if (Struct_ModuleConfig.mTemplateList.TryGetValue((ushort)EModuleId.Spell + selectItem.nIndex, out conf) == false)
            {
                return;
            }
            if (Hero.MyHero.Level < conf.minLv)
            {
                return;
            }
            SkillContainerSlot item = (SkillContainerSlot)selectItem;
            if (item != null)
            {
                if (_selectItem.attr.id != 0 && _selectItem.m_spell != null && _selectItem.m_spell.spellLevel != 0)
                {
                    // Equipping a spell into the slot that already holds it only shows a message
                    // and sends nothing.
                    if (Hero.MyHero.m_EquipSpells[item.nIndex + 1] == (int)_selectItem.m_spell.SpellId)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100066), true);
                        return;
                    }
                    {
                        // Clears the spell from entries 1 to 15 first, so after the write below it
                        // sits in exactly one of those entries. For example, moving a spell from
                        // slot 0 to slot 2 zeroes entry 1 and then sets entry 3.
                        for (int i = 1; i < 16; i++)
                        {
                            if (Hero.MyHero.m_EquipSpells[i] == (int)_selectItem.m_spell.SpellId)
                            {
                                Hero.MyHero.m_EquipSpells[i] = 0;
                            }
                        }
                        Hero.MyHero.m_EquipSpells[item.nIndex + 1] = (int)_selectItem.m_spell.SpellId;
                        // Sends the save request only after the local array has been updated.
                        Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellEquipSave(0);  
                    }
                }
                else if (_selectItem != null && _selectItem.attr.id != 0 && _selectItem.m_spell.spellLevel == 0)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100071), true);
                }
            }
        }
    }

    /// <summary>
    /// Chooses which detail panel to show, in this order. Both attr.id and addValue 0 means locked
    /// with a fixed text. attr.id 0 with learn type 0 means locked with the next level's
    /// requireLevel. Learn type 0 shows the strengthen panel unless the equip panel is open. Learn
    /// type 2 shows the passive panel. Learn type 3 is locked while attr.id is 0, otherwise
    /// passive.
    /// </summary>
    protected override void OnReset()
    {
        if (_selectItem == null)
        {
            return;
        }

        if (_selectItem.attr.id == 0 && _selectItem.attr.addValue == 0)
        {
            gbSpellLock.SetActive(true);
            gbEquip.SetActive(false);
            gbStrenthPassive.SetActive(false);
            gbStrenth.SetActive(false);
            lblwhyLock.text = DataManager.GetStringLangById(97100674);
        }
        else if (_selectItem.attr.id == 0 && _selectItem.m_spell.spellLearnType == 0)
        {
            gbSpellLock.SetActive(true);
            gbEquip.SetActive(false);
            gbStrenthPassive.SetActive(false);
            gbStrenth.SetActive(false);
            lblwhyLock.text = string.Format(DataManager.GetStringLangById(510001295), _selectItem.m_spellNext.requireLevel);
        }
        else if (_selectItem.m_spell.spellLearnType == 0 && !gbEquip.activeSelf)
        {
            gbSpellLock.SetActive(false);
            gbEquip.SetActive(false);
            gbStrenthPassive.SetActive(false);
            gbStrenth.SetActive(true);
            ShowActiveSpellInfo();
        }
        else if (_selectItem.m_spell.spellLearnType == 2)
        {
            gbSpellLock.SetActive(false);
            gbEquip.SetActive(false);
            gbStrenthPassive.SetActive(true);
            gbStrenth.SetActive(false);
            ShowPassiveSpellInfo();
        }
        else if(_selectItem.m_spell.spellLearnType == 3)
        {
            if (_selectItem.attr.id == 0)
            {
                gbSpellLock.SetActive(true);
                gbEquip.SetActive(false);
                gbStrenthPassive.SetActive(false);
                gbStrenth.SetActive(false);
                lblwhyLock.text = DataManager.GetStringLangById(510001296);
            }
            else
            {
                gbSpellLock.SetActive(false);
                gbEquip.SetActive(false);
                gbStrenthPassive.SetActive(true);
                gbStrenth.SetActive(false);
                ShowPassiveSpellInfo();
            }
        }
        // Refreshes the equip panel as well, because it copies its name and level labels from the
        // active-spell labels.
        if (gbEquip.activeSelf)
        {
            ShowActiveSpellInfo();
        }
    }

    /// <summary>
    /// Fills the passive-upgrade panel from m_spellNext. The cost list holds the first consume
    /// item, plus silver when consumeMoney is above 0. It also sets bUpdate from those
    /// affordability checks and cultivateLevelLimit from the cultivate requirement.
    /// </summary>
    void ShowPassiveSpellInfo()
    {
        List<UIItemData> lstsprite = new List<UIItemData>();
        bUpdate = false;
        //消耗物品
        {
            UIGameItemData uispellcost = Item.CreateGameItemData(_selectItem.m_spellNext.consumeItemId[0], _selectItem.m_spellNext.consumeItemCount[0]);
            if (uispellcost != null)
            {
                uispellcost.bConsume = true;
                lstsprite.Add(uispellcost);
                // The item check counts the hero's holdings against consumeItemCount[0].
                bUpdate = Hero.MyHero.GetItemStorage().GetItemCount(_selectItem.m_spellNext.consumeItemId[0], false) >= _selectItem.m_spellNext.consumeItemCount[0];
            }
           
        }
        //消耗金钱
        {
            if (_selectItem.m_spellNext.consumeMoney > 0)
            {
                var uispellcost = new UIGameItemData();
                uispellcost.currencyType = CurrencyType.eSilver;
                uispellcost.number = _selectItem.m_spellNext.consumeMoney;
                uispellcost.bConsume = true;
                lstsprite.Add(uispellcost);
                // When a money cost exists, bUpdate is assigned from the silver check.
                bUpdate = Hero.MyHero.GetMoney((uint)uispellcost.currencyType) < uispellcost.number ? false : true;
            }
        }
        gridPassNeed.DataProvider = lstsprite;
        // successRate is divided by 100 before formatting, so 7500 is shown as 75.
        lblsuc.text = string.Format(DataManager.GetStringLangById(510001297), _selectItem.m_spellNext.successRate / 100);

        string color = _selectItem.m_spellNext.requireCultivateLevel > m_culitvatelevel ? "[ff0000]" : "[00ff00]";
        // Finds the first realm whose begincultivateid to endcultivateid range contains the
        // required level, and shows a stage number offset by 2. For example, begin 10 and
        // requirement 12 give 4. If no realm matches, the label keeps its previous text.
        foreach (KeyValuePair<uint, PlayerCultivateRealm> item in PlayerCultivateRealm.mTemplateList)
        {
            if (_selectItem.m_spellNext.requireCultivateLevel >= item.Value.begincultivateid && _selectItem.m_spellNext.requireCultivateLevel <= item.Value.endcultivateid)
            {
                lblPassNeedInfo.text = string.Format(DataManager.GetStringLangById(510001298), color, DataManager.GetStringLangById(item.Value.nameid), _selectItem.m_spellNext.requireCultivateLevel - item.Value.begincultivateid + 2);
                break;
            }
        }
        if (_selectItem.m_spellNext.requireCultivateLevel > m_culitvatelevel)
        {
            cultivateLevelLimit = false;
        }
        else
        {
            cultivateLevelLimit = true;
        }
        
        lblPassSpellName.text = _selectItem.m_spell.spellName;
        // Level 0 uses a fixed string. Any other level uses string id 97101002 plus the level, so
        // level 3 looks up 97101005.
        lblPassSpellLv.text = _selectItem.m_spell.spellLevel == 0 ? DataManager.GetStringLangById(510001299) : "(" + DataManager.GetStringLangById(97101002 + _selectItem.m_spell.spellLevel) + ")";
        lblPassSpellDes.text = string.Format(DataManager.GetStringLangById(510001300), _selectItem.m_spell.spellDes1, _selectItem.m_spell.spellDes2);
    }


    /// <summary>
    /// show spell info
    /// </summary>
    void ShowActiveSpellInfo()
    {
        uint iMaxLv = Spell_Learn.GetSpellMaxLv(_selectItem.m_spell.id);
        lblSpellName.text = _selectItem.m_spell.spellName;
        lblSpellLv.text = string.Format(DataManager.GetStringLangById(510001301), _selectItem.m_spell.spellLevel, iMaxLv);
        bUpdate = true;
        string needLev = "[00ff00]";
        // A nextid of 0 marks the maximum level, and the next-level branch below is skipped.
        if (_selectItem.m_spell.nextid == 0)
        {
            needLev = "[ff0000]";
            bUpdate = false;
        }

        lblNeedPower.gameObject.SetActive(false);

        lblUplvNeedInfo.text = string.Empty;
        if (_selectItem.m_spell.nextid!=0)
        {
            lblNeedPower.gameObject.SetActive(true);

            if (_selectItem.m_spellNext.requireCultivateLevel > 0)
            {
                string color = "[00ff00]";
                if (m_culitvatelevel < _selectItem.m_spellNext.requireCultivateLevel)
                {
                    color = "[ff0000]";
                    bUpdate = false;
                }
                string level = string.Format(DataManager.GetStringLangById(510001302), color, _selectItem.m_spellNext.requireCultivateLevel);
            }
            if (_selectItem.m_spellNext.requireGroup > 0 && _selectItem.m_spellNext.requireGroupLevel > 0)
            {
                Spell_Learn DepSpell = null;
                string color = "[00ff00]";
                // GetSpellLearn reports whether the required group has reached requireGroupLevel
                // among the hero's talent spells, and returns that spell if found.
                bUpdate = GetSpellLearn(_selectItem.m_spellNext.requireGroup, _selectItem.m_spellNext.requireGroupLevel,out DepSpell);
                if (DepSpell == null)
                {
                    bUpdate = false;
                    // When the hero has no spell in the required group, DepSpell falls back to the
                    // template with that id.
                    Spell_Learn.mTemplateList.TryGetValue(_selectItem.m_spellNext.requireGroup, out DepSpell);

                }
                if (!bUpdate)
                {
                    color = "[ff0000]";

                }
            }

            if (Hero.MyHero.Level < _selectItem.m_spellNext.requireLevel)
            {
                bUpdate = false;
                lblUplvNeedInfo.color = Color.red;
            }
            else
            {
                lblUplvNeedInfo.color = colorBlack;
            }
            string level2 = string.Format(DataManager.GetStringLangById(98335175), _selectItem.m_spellNext.requireLevel);

            lblStrenthCurentDes.text = string.Format("[3A3A3AFF]{0}", _selectItem.m_spell.spellDes1);
            lblNeedPower.text = _selectItem.m_spellNext.consumeSpellEnergy.ToString();
            lblUplvNeedInfo.text = level2;
            lblspellNextDes.text = string.Format("[3A3A3AFF]{0}", _selectItem.m_spellNext.spellDes1); ;

            // Called only when a next level exists, because RefreshNeedItems reads m_spellNext.
            RefreshNeedItems();
        }
        else
        {
            lblspellNextDes.text = string.Empty;
            lblStrenthCurentDes.text = string.Format("[3A3A3AFF]{0}", _selectItem.m_spell.spellDes1 + "\n" + DataManager.GetStringLangById(97100078));
        }
        lblSpellDes1.text = _selectItem.m_spell.spellDes1;
        lblEquipSpellname.text = lblSpellName.text;
        lblEquipSpellLv.text = lblSpellLv.text;


        btnUpgradeIcon = btnStrenth.GetComponentInChildren<UISprite>();
        // The button icon is white when bUpdate is true and black otherwise. The button itself
        // stays clickable.
        if (btnUpgradeIcon != null)
        {
            if (bUpdate)
            {
                btnUpgradeIcon.color = Color.white;
            }
            else
            {
                btnUpgradeIcon.color = Color.black;
            }
        }
        if (_selectItem.m_spellNext != null)
        {
            // The strengthen button appears only when the next level has canlevelupbyBtn equal to
            // 1.
            btnStrenth.gameObject.SetActive(_selectItem.m_spellNext.canlevelupbyBtn == 1);
        }
        else
        {
            btnStrenth.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills needGrid with two consume entries in a fixed order, experience and then spell energy,
    /// both taken from m_spellNext.
    /// </summary>
    void RefreshNeedItems()
    {
        List<UIItemData> lstsprite = new List<UIItemData>();
        //专精经验
        UIGameItemData uispellcost = new UIGameItemData();
        uispellcost.currencyType = CurrencyType.eExp;
        uispellcost.number = _selectItem.m_spellNext.consumeExp;
        uispellcost.bConsume = true;
        lstsprite.Add(uispellcost);
        //技能点
        UIGameItemData uiSprite = new UIGameItemData();
        uiSprite.currencyType = CurrencyType.eSpellEnergy;
        uiSprite.number = _selectItem.m_spellNext.consumeSpellEnergy;
        uiSprite.bConsume = true;
        lstsprite.Add(uiSprite);
        needGrid.DataProvider = lstsprite;
    }

    /// <summary>
    /// Tracks the grid selection. Moving to a different slot whose attr.id is non-zero plays that
    /// spell's animation on the preview model. A null selection clears _selectItem without calling
    /// Dirty.
    /// </summary>
    void ChangeSelect(UIItemSlot selected)
    {
        if (selected == null)
        {
            _selectItem = null;
        }
        else
        {
            if ((SkillItemSlot)selected != _selectItem)
            {
                if (((SkillItemSlot)selected).attr.id != 0)
                {
                    SpellView.PlaySpellAnim(((SkillItemSlot)selected).m_spell.SpellId, m_go, true);
                }
            }
            _selectItem = (SkillItemSlot)selected;
            Dirty();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Set in Awake, before OnOpen assigns the data, so the grid picks a slot itself.
        SkillGrid.AutoSelect = true;
        Instance = this;
        SetBaseSkillIcon();
    }

    protected override void Start()
    {
    }

    void OnDestroy()
    {
        
    }
    
    public override bool ReOpen()
    {
        return true;
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SPELL_FORM);
    }

    void myOnAtrDataChanged(uint attrId)
    {
        // Only these attribute ids trigger a refresh. Both the form and the spell grid are
        // redrawn, since either can show requirement state.
        if (attrId == 0 || attrId == 16 || attrId == 17 || attrId == 18 || attrId == 14)
        {
            Dirty();
            SkillGrid.Dirty();
        }
    }

    /// <summary>
    /// Sends the next-level request whenever the spell's level is above 0, without the cost checks
    /// that OnClickStrenth makes.
    /// </summary>
    void OnClickUpgrade()
    {
        if (_selectItem != null && _selectItem.m_spell.spellLevel > 0)
        {
            Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellActive(_selectItem.m_spell.nextid);
        }
    }

    /// <summary>
    /// Checks run in this order: a locked spell shows a message; a false bUpdate returns silently;
    /// lack of experience or spell energy shows a message. Only when all pass is the request for
    /// m_spell.nextid sent.
    /// </summary>
    public void OnClickStrenth()
    {
        if (_selectItem.attr.id == 0)
        {          
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001304), true);
            return;
        }
        if (!bUpdate)
        {
            return;
        }
        if (_selectItem != null)
        {
            if (Hero.MyHero.GetMoney((uint)CurrencyType.eExp) < _selectItem.m_spellNext.consumeExp)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001305), true);
                return;
            }
            if (Hero.MyHero.GetMoney((uint)CurrencyType.eSpellEnergy) < _selectItem.m_spellNext.consumeSpellEnergy)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(3026), true);
                return;
            }
            Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellActive(_selectItem.m_spell.nextid);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001306), true);
        }
    }

    void OnClickStrenthMenu()
    {
        Dirty();
    }

    /// <summary>
    /// Server and inventory events are ignored while the form's object is inactive.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }
        switch (args.Type)
        {
            // After an upgrade, both grids are refreshed. An effect is attached to the selected
            // slot, drawn in front of its icon, and destroyed after 2 seconds. OnClickItem then
            // re-selects the slot.
            case MPETypes.SKILL_UPGRADE:
                {
                    Dirty(); 
                    SkillContainerGrid.RefreshSlots(4);
                    if (_selectItem != null)
                    {
                        GameObject sfx = NGUITools.AddChild(_selectItem.gameObject, sfx_SpellUpdateDis);
                        SFXRenderQueue sfx_renderQueue = sfx.AddComponent<SFXRenderQueue>();
                        sfx_renderQueue.m_order = SFXRenderQueue.RenderOrder.FRONT;
                        sfx_renderQueue.m_type = SFXRenderQueue.RenderType.PARTICLES;
                        sfx_renderQueue.Target = _selectItem.icon;
                        Destroy(sfx, 2f);
                    }
                    _selectItem.OnClickItem();
                }
                break;
            case MPETypes.SKILL_EQUIPE:
                Dirty();
                _selectItem.Dirty();
                SkillContainerGrid.RefreshSlots(4);
                SkillGrid.Dirty();
                break;
            // Inventory changes only trigger Dirty, because the passive cost check counts held
            // items.
            case MPETypes.ITEMSTORAGE_LOAD:
            case MPETypes.ITEM_REMOVE:
            case MPETypes.ITEMSTORAGE_SWAP:
            case MPETypes.ITEM_SELL:
            case MPETypes.ITEMSTORAGE_UPGRADE:
                Dirty();
                break;
        }
    }

    void OnClickShowEquip()
    {
        gbEquip.SetActive(true);
        gbStrenth.SetActive(false);
    }

    /// <summary>
    /// Shows only the strengthen panel. OnReset reads gbEquip.activeSelf, so these toggles change
    /// which branch it takes.
    /// </summary>
    void OnClickShowStrenth()
    {
        gbSpellLock.SetActive(false);
        gbEquip.SetActive(false);
        gbStrenthPassive.SetActive(false);
        gbStrenth.SetActive(true);
    }

  

    private UISprite btnUpgradeIcon;
    public UISprite baseSkillIcon;

    /// <summary>
    /// Chooses the base skill icon from the hero's class. Each class family maps four class values
    /// to one sprite, and any other class keeps "jin1".
    /// </summary>
    void SetBaseSkillIcon()
    {
        baseSkillIcon.spriteName = "jin1";
        switch (Hero.MyHero.Class)
        {
            case PlayerClass.CLASS_ZHANSHI:
            case PlayerClass.CLASS_AZHANSHI:
            case PlayerClass.CLASS_MZHANSHI:
            case PlayerClass.CLASS_DZHANSHI:
                {
                    baseSkillIcon.spriteName = "jin1";
                }
                break;
            case PlayerClass.CLASS_LIEREN:
            case PlayerClass.CLASS_ALIEREN:
            case PlayerClass.CLASS_MLIEREN:
            case PlayerClass.CLASS_DLIEREN:
                {
                    baseSkillIcon.spriteName = "skill_lrpg_icon";
                }
                break;
            case PlayerClass.CLASS_FASHI:
            case PlayerClass.CLASS_AFASHI:
            case PlayerClass.CLASS_MFASHI:
            case PlayerClass.CLASS_DFASHI:
                {
                    baseSkillIcon.spriteName = "skill_fapg_icon";
                }
                break;
        }
    }

    /// <summary>
    /// play the anim action
    /// </summary>
    public static float PlaySpellAnim(uint spellid, GameObject go, bool bchangPos = false)
    {
        // Stops the idle coroutine on AppGame.Instance first, and the matching start at the end
        // restarts it with the new timing.
        AppGame.Instance.StopCoroutine("PlayIdleAnim");

        if (go == null)
            return 0;
        if (go.transform.childCount == 0 || go.transform.GetChild(0) == null)
            return 0;

        SpellPrototype sp;
        if (SpellPrototype.mTemplateList.TryGetValue(spellid, out sp) == false)
            return 0;

        Spell_Cast sc;
        if (Spell_Cast.mTemplateList.TryGetValue(sp.castId, out sc) == false)
            return 0;


        if (sc.animIdGo == string.Empty || sc.animIdGo == "0")
            return 0;

        float clipLength = 0;
        string[] strArray = sc.animIdGo.Split('-');

        // Only the part before the first '-' is used, so an animIdGo of "12-3" gives the clip key
        // "spell_12_go".
        string key = "spell_" + strArray[0] + "_go";
        Animation[] animations = go.GetComponentsInChildren<Animation>();
        FashionComponet fash = go.GetComponent<FashionComponet>();
        if (fash != null)
        {
            fash.CheckWeapon(FashionComponet.weaponpoint);
        }
        // Every Animation that has the clip plays it, and clipLength keeps the longest clip.
        // Culling is set to AlwaysAnimate on all of them so they keep animating whether or not
        // they are visible on screen.
        for (int i = 0; i < animations.Length; i++)
        {
            AnimationClip clip = animations[i].GetClip(key);
            if (clip != null)
            {
                float tempClipLength = clip.length;
                if (tempClipLength > clipLength)
                    clipLength = tempClipLength;
                animations[i].Play(key, PlayMode.StopAll);
            }
            animations[i].cullingType = AnimationCullingType.AlwaysAnimate;
        }

        // sfxShow needs at least three '|' parts. Part 0 is the effect name and part 2 is where to
        // attach it. "self" means the model's first child; any other name is searched under go,
        // falling back to go.
        string[] strArray2 = sc.sfxShow.Split('|');
        if (strArray2.Length >= 3)
        {
            GameObject parent = go;
            if (strArray2[2] == "self")
            {
                parent = go.transform.GetChild(0).gameObject;
            }
            else
            {
                parent = UnityHelper.FindContain(go, strArray2[2]);

                if (parent == null)
                {
                    parent = go;
                }
            }
            // Removes the previous effect so that this call's effect replaces it.
            if(m_spellEffectHandle != -1)
            {
                EffectManager.Instance.RemoveEffect(m_spellEffectHandle);
            }
            GameObject tempEffectParent = parent;
            if (parent == null)
            {
                parent = go.transform.GetChild(0).gameObject;
            }
            if(tempEffectParent != null)
            {
                m_spellEffectHandle = EffectManager.Instance.PlayEffect(null, strArray2[0], tempEffectParent, true, Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1), false, null);
            }
            // Layer 14 is also reapplied in LoadSpellEffectComplete.
            EffectManager.Instance.SetLayer(m_spellEffectHandle, 14);
        }

        // The camera moves to local z 7.0 when bchangPos is set. DrawPlayerModel uses z 3.5.
        SpellObjTime spellOT = new SpellObjTime(go, clipLength, bchangPos);
        if (bchangPos)
        {
            Camera tempCamera = go.GetComponentInChildren<Camera>();
            if (tempCamera != null)
            {
                tempCamera.gameObject.transform.localPosition = new Vector3(tempCamera.gameObject.transform.localPosition.x, tempCamera.gameObject.transform.localPosition.y, 7.0f);
            }
        }
        AppGame.Instance.StartCoroutine("PlayIdleAnim", spellOT);

        // A non-zero showtime on the prototype overrides the measured clip length.
        if (sp.showtime != 0)
        {
            return sp.showtime;
        }

        return clipLength;
    }

    /// <summary>
    /// Load callback that reapplies layer 14 to the current effect handle.
    /// </summary>
    public static void LoadSpellEffectComplete(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        EffectManager.Instance.SetLayer(m_spellEffectHandle, 14);
    }




    /// <summary>
    /// show model
    /// </summary>
    public void DrawPlayerModel()
    {
        if (m_go == null || AppGame.Instance.bNeedRedrawModel == true)
        {
            int _class = Hero.MyHero.GetI32Value((UInt32)(ATTRIBUTE.ATTRIBUTE_SEX));
            string path = DataManager.GetPlayerAvatarPath((PlayerClass)_class);
            m_go = FormManager.DrawModel(this, m_tex_model, path, null);
            // FashionComponet goes on the model's first child, and PanelWithMouse targets the same
            // child.
            GameObject parent = m_go.transform.GetChild(0).gameObject;

            m_FashionComponet = parent.AddComponent<FashionComponet>();
            m_tex_model.gameObject.SetActive(true);
            // Parts that load later call LoadComplete, which reapplies the layer and the idle
            // animation to the new parts.
            m_FashionComponet.SetBody((uint)Hero.MyHero.GetI32Value((UInt32)(ATTRIBUTE.ATTRIBUTE_TOP_CLASS)), LoadComplete);
            m_FashionComponet.SetHair((uint)Hero.MyHero.GetI32Value((UInt32)(ATTRIBUTE.ATTRIBUTE_IMAGETYPE)), LoadComplete);
            m_FashionComponet.SetWeapon((uint)Hero.MyHero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WEAPON), FashionComponet.weaponpoint, LoadComplete);
            m_FashionComponet.SetWeaponEffect((uint)Hero.MyHero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_EQUIT_WEAPON));
            m_FashionComponet.SetWing((uint)Hero.MyHero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WING2), (uint)Hero.MyHero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WING1));

            Animation[] animations = m_go.GetComponentsInChildren<Animation>();
            for (int i = 0; i < animations.Length; i++)
            {
                if (animations[i].GetClip("ui_idle") != null)
                {
                    animations[i].Play("ui_idle", PlayMode.StopAll);
                }
                else if (animations[i].GetClip("idle") != null)
                {
                    animations[i].Play("idle", PlayMode.StopAll);
                }
            }

            NGUITools.SetLayer(m_go, LayerMask.NameToLayer("EffectLayer"));

            if (m_go != null)
            {
                // AddComponent runs on every rebuild of the model.
                m_tex_model.gameObject.AddComponent<PanelWithMouse>();
                m_tex_model.gameObject.GetComponent<PanelWithMouse>().target = m_go.gameObject.transform.GetChild(0);
                Camera tempCamera = m_go.GetComponentInChildren<Camera>();
                if (tempCamera != null)
                {
                    tempCamera.gameObject.transform.localPosition = new Vector3(tempCamera.gameObject.transform.localPosition.x, tempCamera.gameObject.transform.localPosition.y, 3.5f); 
                }
            }
            AppGame.Instance.bNeedRedrawModel = false;
        }
        else
        {
            m_go.SetActive(true);
            // The reuse path passes no load callbacks and restarts idle only on the first
            // Animation found.
            m_FashionComponet.SetBody((uint)Hero.MyHero.GetI32Value((UInt32)(ATTRIBUTE.ATTRIBUTE_TOP_CLASS)));
            m_FashionComponet.SetHair((uint)Hero.MyHero.GetI32Value((UInt32)(ATTRIBUTE.ATTRIBUTE_IMAGETYPE)));
            m_FashionComponet.SetWeapon((uint)Hero.MyHero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WEAPON), FashionComponet.weaponpoint);
            m_FashionComponet.SetWeaponEffect((uint)Hero.MyHero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_EQUIT_WEAPON));
            m_FashionComponet.SetWing((uint)Hero.MyHero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WING2), (uint)Hero.MyHero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WING1));

            Animation ani = m_go.gameObject.GetComponentInChildren<Animation>();
            if (ani != null && ani.GetClip("ui_idle") != null)
            {
                ani.Play("ui_idle", PlayMode.StopAll);
            }
            else if (ani != null && ani.GetClip("idle") != null)
            {
                ani.Play("idle", PlayMode.StopAll);
            }

            m_tex_model.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs after each appearance part finishes loading. It puts the whole model on EffectLayer and
    /// plays ui_idle, or idle if that clip is missing, on every Animation.
    /// </summary>
    void LoadComplete(GameObject obj)
    {
        NGUITools.SetLayer(m_go, LayerMask.NameToLayer("EffectLayer"));
        Animation[] animations = m_go.GetComponentsInChildren<Animation>();
        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i].GetClip("ui_idle") != null)
            {
                animations[i].Play("ui_idle", PlayMode.StopAll);
            }
            else if (animations[i].GetClip("idle") != null)
            {
                animations[i].Play("idle", PlayMode.StopAll);
            }
        }
    }


    /// <summary>
    /// Scans the hero's talent spells for the first whose template is in the given group. It
    /// returns true if that spell's spellLevel is at least lv; for example, requiring level 2 when
    /// level 3 is learned gives true. learn holds that spell. If no talent spell is in the group,
    /// learn is null and the result is false.
    /// </summary>
    public static bool GetSpellLearn(uint group, uint lv, out Spell_Learn learn)
    {
        for (int i = 0; i < Hero.MyHero.m_TalentSpell.Count; i++)
        {
            AttrRandPair var = ((AttrRandPair)Hero.MyHero.m_TalentSpell[i]);
            Spell_Learn.mTemplateList.TryGetValue(var.id, out learn);
            if (learn != null && learn.spellGroup == group)
            {
                if(learn.spellLevel < lv)
                {
                    return false;
                }
                return true;
            }
        }
        learn = null;
        return false;
    }

    /// <summary>
    /// Reports whether some profession spell can be upgraded with the button right now. The first
    /// spell that passes every check decides the result. If it has a group requirement,
    /// GetSpellLearn's answer is returned without looking at later spells.
    /// </summary>
    public static bool HaveActiveSpell()
    {
        Int32 iClass = Hero.MyHero.selfValueMaskObject.GetI32Value((UInt32)(ATTRIBUTE.ATTRIBUTE_TOP_CLASS));
        int HaveExp = Hero.MyHero.GetMoney((uint)CurrencyType.eExp);
        int HaveSpell = Hero.MyHero.GetMoney((uint)CurrencyType.eSpellEnergy);
        for (int i = 0; i < Hero.MyHero.m_professionSpell.Count; i++)
        {   
            AttrRandPair var = ((AttrRandPair)Hero.MyHero.m_professionSpell[i]);
            Spell_Learn spellother1;
            if (var.id != 0 && Spell_Learn.mTemplateList.TryGetValue(var.id, out spellother1))
            {
                //当前技能可升级
                Spell_Learn spellother2;
                Spell_Learn.mTemplateList.TryGetValue(spellother1.nextid, out spellother2);
                // Spell energy must be strictly greater than the cost, while experience only has
                // to match it. With a cost of 10 and exactly 10 energy, the spell does not
                // qualify. The cultivate check uses the hero's ATTRIBUTE_TOP_CLASS value.
                if (
                    spellother1.nextid != 0 && spellother2 != null && 
                    spellother2.consumeSpellEnergy < HaveSpell && 
                    spellother2.consumeExp <= HaveExp && 
                    spellother1.spellLevel != 0 &&
                    iClass >= spellother2.requireCultivateLevel &&
                    Hero.MyHero.Level >= spellother2.requireLevel && spellother1.spellLevel != 0 && spellother1.spellLearnType == 0 && spellother2.canlevelupbyBtn == 1)
                {
                    if(spellother2.requireGroup > 0 && spellother2.requireGroupLevel > 0)
                    {
                        Spell_Learn learn;
                        return SpellView.GetSpellLearn(spellother2.requireGroup, spellother2.requireGroupLevel, out learn);
                    }
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// 提升被动技能
    /// </summary>
    void OnClickUpdatePassSpll()
    {
        if (!cultivateLevelLimit)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001307), true);
            return;
        }

        if (!bUpdate)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001308), true);
            if (_selectItem.m_spellNext.consumeItemId[0] != 0)
            {
                UInt32 haveCount = Hero.MyHero.GetItemStorage().GetItemCount(_selectItem.m_spellNext.consumeItemId[0] , false);
                //这里不判断指定背包 大不了后面的请求直接失败
                if (haveCount < _selectItem.m_spellNext.consumeItemCount[0])
                {
                    ItemGuideView temp = (ItemGuideView)ZalleVik.MainUILayer.Instance.PushFormOne("ItemGuideView");
                    temp.Show(_selectItem.m_spellNext.consumeItemId[0]);
                }
            }
            return;
        }

        // A slot with attr.id 0 but a non-zero addValue is not learned yet, so addValue is sent as
        // the spell to activate. Otherwise the request is for the next level.
        if(_selectItem.attr.id == 0 && _selectItem.attr.addValue != 0)
        {
            Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellActive(_selectItem.attr.addValue);
        }
        else
        { 
            Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellActive(_selectItem.m_spell.nextid);
        }
    }
}
