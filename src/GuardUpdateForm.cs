/*
 * Shows one gang guard building's upgrade panel, with its level, upgrade cost and stat changes on
 * the left and its three spell slots on the right. RefreshLeftData resolves the current and next
 * level configs into currGangInfo and nextGangInfo. RefreshRightData and OnClickUpdate read those
 * fields, so the left refresh has to run first. The right side switches between a read-only slot
 * view and an editing view that lists learnable spells, and RefreshRightData fills whichever panel
 * is active. Gang and item events redraw the form while it is shown, and the upgrade button checks
 * rank, funds and items before it sends the level-up request.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;
public class GuardUpdateForm : TableForm
{
    public UILabel level;
    public UIItemGrid guardAttrGrid;
    public GameObject guardNeedObj;
    public GameObject guardFullObj;
    public UIItemGrid guardNeedGrid;
    public UISprite btnSpr;
    public UISprite btnSpr1;

    public GameObject spellInfoObj;
    public UIItemGrid equipedSpellGrid;
    public GameObject equipedSpellDetailObj;
    public UILabel equipedSpellName;
    public UILabel equipSpellLevel;
    public UILabel equipSpellDesc;

    public GameObject spellEquipObj;
    public UIItemGrid spellCanEquipGrid;
    /// <summary>
    /// Spell picked in the learnable-spell grid. OnSelectEquipChanged sets it, and OnSelctSetEquip
    /// checks it when a slot is clicked.
    /// </summary>
    private GuardSpellData equipNowData;
    public GameObject spellCanEquipDetailObj;
    public UILabel spellCanEquipSpellName;
    public UILabel spellCanEquipSpellLevel;
    public UILabel spellCanEquipSpellDesc;
    public UIItemGrid spellEquipedGrid;
    /// <summary>
    /// Config rows for the guard's current level and for the following level of the same building
    /// type. Both are rebuilt by RefreshLeftData; nextGangInfo stays null at max level, which the
    /// form shows as fully upgraded.
    /// </summary>
    private GangLevelConfig currGangInfo;
    private GangLevelConfig nextGangInfo;
    protected override void OnOpen()
    {

        base.OnOpen();
        // Every handler added here is removed in OnClose, so reopening the form does not stack
        // duplicate handlers on the grids.
        equipedSpellGrid._OnSelect += OnSelectChanged;
        spellCanEquipGrid._OnSelect += OnSelectEquipChanged;
        spellEquipedGrid._OnSelect += OnSelctSetEquip;
        equipedSpellGrid.AutoSelect = true;
        spellCanEquipGrid.AutoSelect = true;
        // The form always opens in the read-only view. RefreshRightData picks its grids from
        // whichever panel is active, so these calls must come before it.
        spellInfoObj.SetActive(true);
        spellEquipObj.SetActive(false);
        // Left comes first because it sets currGangInfo; without it RefreshRightData returns at
        // once.
        RefreshLeftData();
        RefreshRightData();
        
    }
    protected override void OnClose()
    {

        base.OnClose();
        equipedSpellGrid._OnSelect -= OnSelectChanged;
        spellCanEquipGrid._OnSelect -= OnSelectEquipChanged;
        spellEquipedGrid._OnSelect -= OnSelctSetEquip;
    }
    private void OnSelectChanged(UIItemSlot select)
    {
        // A null selection leaves the detail panel as it was.
        if (select == null)
        {
            return;
        }
        GuardSpellData cur = select.GetItemData<GuardSpellData>();
        Spell_Learn spell;
        // An empty slot or a spell id missing from the templates hides the detail panel instead.
        if (cur != null && Spell_Learn.mTemplateList.TryGetValue(cur.spellId, out spell))
        {
            if (!equipedSpellDetailObj.activeSelf)
                equipedSpellDetailObj.SetActive(true);
            equipedSpellName.text = spell.spellName;
            // Highest level in the spell's group, found by scanning every template that shares
            // spellGroup; for example, a level 2 spell whose group tops out at 5 is shown with 2
            // and 5.
            uint maxLev = 0;
            foreach (KeyValuePair<uint, Spell_Learn> pair in Spell_Learn.mTemplateList)
            {
                if (pair.Value.spellGroup == spell.spellGroup && pair.Value.spellLevel > maxLev)
                {
                    maxLev = pair.Value.spellLevel;
                }
            }
            equipSpellLevel.text = string.Format(DataManager.GetStringLangById(510001419), spell.spellLevel, maxLev);
            equipSpellDesc.text = spell.spellDes1;
        }
        else
        {
            equipedSpellDetailObj.SetActive(false);
        }
    }
    private void OnSelectEquipChanged(UIItemSlot select)
    {
        if (select == null)
        {
            return;
        }
        // Stored even when null, so a later slot click can tell that no spell is picked.
        equipNowData = select.GetItemData<GuardSpellData>();
        Spell_Learn spell;
        if (equipNowData != null && Spell_Learn.mTemplateList.TryGetValue(equipNowData.spellId, out spell))
        {
            if (!spellCanEquipDetailObj.activeSelf)
                spellCanEquipDetailObj.SetActive(true);
            spellCanEquipSpellName.text = spell.spellName;
            uint maxLev = 0;
            foreach (KeyValuePair<uint, Spell_Learn> pair in Spell_Learn.mTemplateList)
            {
                if (pair.Value.spellGroup == spell.spellGroup && pair.Value.spellLevel > maxLev)
                {
                    maxLev = pair.Value.spellLevel;
                }
            }
            spellCanEquipSpellLevel.text = string.Format(DataManager.GetStringLangById(98335181), spell.spellLevel, maxLev);
            spellCanEquipSpellDesc.text = spell.spellDes1;
        }
        else
        {
            spellCanEquipDetailObj.SetActive(false);
        }
    }
    /// <summary>
    /// Slot click in the editing view: it reports a locked slot, then no picked spell, then a
    /// locked picked spell, in that order.
    /// </summary>
    private void OnSelctSetEquip(UIItemSlot select)
    {
        if (select == null)
        {
            return;
        }

        GuardSpellData equipData = select.GetItemData<GuardSpellData>();
        if (equipData == null)
        {
            return;
        }
        if (equipData.isLock)
        {
            // The message id is offset by the slot's position within its group of three; for
            // example, slot 7 uses the base id plus 1.
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100345 + equipData.spellSlot % 3), true);
            return;
        }
        if (this.equipNowData == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001420), true);
            return;
        }
        if (this.equipNowData.isLock)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001421), true);
            return;
        }
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form is hidden; OnOpen refreshes both sides anyway.
        if (!gameObject.activeSelf)
            return;
        if (args.Type == MPETypes.GANG_UPDATE_SUC)
        {
            RefreshLeftData();
            RefreshRightData();
        }
        // Item changes only alter the cost grid, so only the left side is redrawn.
        if (args.Type == MPETypes.ITEM_UPDATE || args.Type == MPETypes.ITEM_REMOVE || args.Type==MPETypes.ITEM_ADD)
        {
            RefreshLeftData();
        }
    }

    /// <summary>
    /// Resolves the level configs for the selected guard building, then fills the title, the cost
    /// grid and the attribute grid.
    /// </summary>
    private void RefreshLeftData()
    {
        GangLevelConfig.BUILD_TYPE type = GangBuildGuardForm.GuardId;
        uint lev = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)type];
        level.text = string.Format(DataManager.GetStringLangById(510001417), lev, UnitDef.GANG_BUILD_NAME[(uint)type]);
        currGangInfo = null;
        nextGangInfo = null;
        // Linear search for the row that matches both building type and current level. If no row
        // matches, currGangInfo stays null and the cost and attribute grids keep their old
        // contents.
        foreach (KeyValuePair<uint, GangLevelConfig> pair in GangLevelConfig.mTemplateList)
        {
            if (pair.Value.type == (uint)type && pair.Value.level == lev)
            {
                currGangInfo = pair.Value;
                break;
            }
        }
        GangLevelConfig temp;
        // The next level is taken to be the row with the next id, and it is accepted only if it
        // has the same building type; otherwise the guard counts as maxed.
        if (currGangInfo != null && GangLevelConfig.mTemplateList.TryGetValue(currGangInfo.id + 1, out temp))
        {
            //判断是不是下一个等级
            if (temp.type == (uint)type)
            {
                nextGangInfo = temp;
            }
        }
        // Only the master and submaster get the first sprite; OnClickUpdate enforces the same rank
        // rule.
        if (Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_MASTER || Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_SUBMASTER)
        {
            btnSpr.spriteName = "AnNiu(Da)";
        }
        else {
            btnSpr.spriteName = "AnNiu_2";
        }
        if (currGangInfo != null)
        {
            if (nextGangInfo == null)
            {
                guardNeedObj.SetActive(false);
                guardFullObj.SetActive(true);
            }
            else
            {
                guardNeedObj.SetActive(true);
                guardFullObj.SetActive(false);
                List<UIItemData> datas = new List<UIItemData>();
                // needitemid and needitemcount are parallel arrays. Ids that
                // Item.CreateGameItemData returns null for are dropped from the display.
                for (int i = 0; i < currGangInfo.needitemid.Length; ++i)
                {
                    UIGameItemData uidata = Item.CreateGameItemData(currGangInfo.needitemid[i], currGangInfo.needitemcount[i]);
                    if (uidata != null)
                    {
                        uidata.bConsume = true; 
                        datas.Add(uidata);
                    }
                }
                // Gang money is added as a currency entry only when this level costs some.
                if (currGangInfo.needMoney != 0)
                {
                    UIGameItemData uidata = new UIGameItemData();
                    uidata.currencyType = CurrencyType.eGangMoney;
                    uidata.number = (uint)currGangInfo.needMoney;
                    uidata.bConsume = true;
                    datas.Add(uidata);
                }
                guardNeedGrid.DataProvider = datas;
            }

        }

        stUnitAttribute currArr = null;
        stUnitAttribute nextArr = null;
        CreaturePrototype createbird;
        // param[1] names the creature prototype whose attribute template holds the guard's stats
        // at that level.
        if (currGangInfo != null && CreaturePrototype.mTemplateDir.TryGetValue(currGangInfo.param[1], out createbird))
        {
            stUnitAttribute.mTemplateList.TryGetValue(createbird.AttributesID, out currArr);
        }
        CreaturePrototype createbird1;
        if (nextGangInfo != null && CreaturePrototype.mTemplateDir.TryGetValue(nextGangInfo.param[1], out createbird1))
        {
            stUnitAttribute.mTemplateList.TryGetValue(createbird1.AttributesID, out nextArr);
        }
        if (currArr != null)
        {
            List<UIItemData> datas = new List<UIItemData>();
            for (int i = 0; i < currArr.AttValues.Length; i++)
            {
                // An attribute is skipped when it is zero at both levels, or zero now with no next
                // level.
                if (nextArr != null && nextArr.AttValues[i] == 0 && currArr.AttValues[i] == 0 || nextArr == null && currArr.AttValues[i] == 0)
                    continue;
                AttrRandPair data = new AttrRandPair();
                data.id = (uint)i;
                data.isadd = true; 
                data.curVal = (int)currArr.AttValues[i];
                if (nextArr != null)
                {
                    // Gain shown for the upgrade; for example, current 100 and next 150 give 50.
                    // It is left unset at max level.
                    data.addValue = (uint)((int)nextArr.AttValues[i] - (int)currArr.AttValues[i]);
                }
                datas.Add(data);
            }
            // param[0] gets its own row with id 17, and the same value is the unlocked slot count
            // in RefreshRightData. currGangInfo is non-null here because currArr could only be
            // found through it.
            if (nextGangInfo != null && nextGangInfo.param[0] != 0 || currGangInfo.param[0] != 0 || (nextGangInfo == null && currGangInfo.param[0] != 0))
            {
                AttrRandPair data = new AttrRandPair();
                data.id = 17;
                data.isadd = true;
                data.curVal = (int)currGangInfo.param[0];
                if (nextGangInfo != null)
                {
                    data.addValue = (uint)((int)nextGangInfo.param[0] - (int)currGangInfo.param[0]);
                }
                datas.Add(data);
            }
            guardAttrGrid.DataProvider = datas;
        }
    }
    /// <summary>
    /// Builds the three slot entries for this guard and gives them to whichever panel is active.
    /// </summary>
    private void RefreshRightData()
    {
        if (currGangInfo == null)
        {
            return;
        }
        // Offset of this guard among the arrow buildings. Each guard owns three consecutive slots,
        // so offset 2 covers entries 6, 7 and 8 of arrowEquip.
        uint arrowPos = (uint)GangBuildGuardForm.GuardId - (uint)GangLevelConfig.BUILD_TYPE.BUILD_ARROW1;
        List<UIItemData> datas = new List<UIItemData>();
        for (long i = 0; i < 3; i++)
        {
            GuardSpellData data = new GuardSpellData();
            // The first param[0] slots are unlocked and show their equipped spell; the rest keep
            // GuardSpellData's defaults. For example, a param[0] of 2 leaves only the third slot
            // at defaults.
            if (currGangInfo.param[0] > i)
            {
                data.isLock = false;
                data.spellId = Hero.MyHero.m_gang.m_gangBuild.arrowEquip[arrowPos * 3 + i];
            }
            data.spellSlot = arrowPos * 3 + (uint)i;
            datas.Add(data);
        }

        if (spellInfoObj.activeSelf)
        {
            if (Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_MASTER || Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_SUBMASTER)
            {
                btnSpr1.spriteName = "AnNiu(Da)";
            }
            else
            {
                btnSpr1.spriteName = "AnNiu_2";
            }
            // Hidden because the grid contents are replaced and nothing is selected yet.
            equipedSpellDetailObj.SetActive(false);
            equipedSpellGrid.DataProvider = datas;
        }
        else if (spellEquipObj.activeSelf)
        {
            // groupIds holds one entry per spell group, so each group appears only once in the
            // learnable list.
            List<uint> groupIds = new List<uint>();
            List<UIItemData> learnDatas = new List<UIItemData>();
            foreach (UIItemData d in Hero.MyHero.m_gang.m_gangInfo.m_GangArrowSpell)
            {
                // Entries of m_GangArrowSpell are read as AttrRandPair whose id is a learned spell
                // id; id 0 is skipped.
                AttrRandPair data = (AttrRandPair)(d);
                if(data.id == 0)
                {
                    continue;
                }
                Spell_Learn temp;
                if (Spell_Learn.mTemplateList.TryGetValue(data.id, out temp) && temp.spellLearnType == (uint)Spell_Learn.SPELL_LEARN_TYPE.eArrowSpell)
                {
                    groupIds.Add(temp.spellGroup);
                    GuardSpellData d1 = new GuardSpellData();
                    d1.isLock = false;
                    d1.spellId = temp.SpellId;
                    learnDatas.Add(d1);
                }
            }
            // Groups with no learned spell are then filled by the first arrow-spell template met
            // for that group; these entries leave isLock untouched.
            foreach (KeyValuePair<uint, Spell_Learn> pair in Spell_Learn.mTemplateList)
            {
                if (pair.Value.spellLearnType == (uint)Spell_Learn.SPELL_LEARN_TYPE.eArrowSpell)
                {
                    if (groupIds.Contains(pair.Value.spellGroup))
                    {
                        continue;
                    }
                    groupIds.Add(pair.Value.spellGroup);
                    GuardSpellData d1 = new GuardSpellData();
                    d1.spellId = pair.Key;
                    learnDatas.Add(d1);
                }
            }
            spellCanEquipDetailObj.SetActive(false);
            spellCanEquipGrid.DataProvider = learnDatas;
            spellEquipedGrid.DataProvider = datas;
        }
    }
    /// <summary>
    /// Only on the three listed map types, this walks to the gang building NPC found with subtype 1
    /// and closes forms back to the main view. An NPC id of 0 means none was found.
    /// </summary>
    void OnClickGoToGangBuildNPC()
    {
        //行会内部
        if (Hero.MyHero.mapInfo.maptype != (uint)MapType.MAP_SPECIAL && Hero.MyHero.mapInfo.maptype != (uint)MapType.MAP_DUNGEON && Hero.MyHero.mapInfo.maptype != (uint)MapType.MAP_GANG_DUNGEON)
        {
            return;
        }
        int npcId = DataManager.GetNpcGangBuildBySubType(1, 0);
        if (npcId == 0)
        {
            return;
        }
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcId, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }
    /// <summary>
    /// The checks run in order: a next level exists, the main building's cap for this guard is
    /// above its current level, the player's rank, gang money, then every required item. Only if
    /// all of them pass is the request sent for the current level plus one. The form redraws when
    /// GANG_UPDATE_SUC arrives.
    /// </summary>
    void OnClickUpdate()
    {
        if (nextGangInfo == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001422), true);
            return;
        }
        //检查建筑限制
        GangLevelConfig mainBuildInfo = Hero.MyHero.m_gang.m_gangBuild.buildlevelConfig[0];
        // currGangInfo is non-null here, because nextGangInfo is only ever set from it.
        if (mainBuildInfo.mainEffectMaxLevel[(int)GangBuildGuardForm.GuardId] <= currGangInfo.level)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100549), true);
            return;
        }
        if (Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_MASTER && Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_SUBMASTER)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100338), true);
            return;
        }
        if (currGangInfo.needMoney > Hero.MyHero.m_gang.m_gangInfo.money)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510001423), DataManager.GetCurrencyTypeName(CurrencyType.eGangMoney)), true);
            return;
        }
        for (int i = 0; i < currGangInfo.needitemid.Length; ++i)
        {
            if (Hero.MyHero.m_gang.GetItemCount(currGangInfo.needitemid[i]) < currGangInfo.needitemcount[i])
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100633), DataManager.GetItemName(currGangInfo.needitemid[i])), true);
                return;
            }
        }
        GameSession.Instance.m_GangHandler.SendBuildLevelUp(Hero.MyHero.m_gang.m_gangInfo.Id, GangBuildGuardForm.GuardId, Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)GangBuildGuardForm.GuardId] + 1u);
    }
    /// <summary>
    /// Same as OnClickGoToGangBuildNPC, but it targets the NPC found with subtype 32.
    /// </summary>
    void OnClickGuardTechNPC()
    {
        //行会内部
        if (Hero.MyHero.mapInfo.maptype != (uint)MapType.MAP_SPECIAL && Hero.MyHero.mapInfo.maptype != (uint)MapType.MAP_DUNGEON && Hero.MyHero.mapInfo.maptype != (uint)MapType.MAP_GANG_DUNGEON)
        {
            return;
        }
        int npcId = DataManager.GetNpcGangBuildBySubType(32, 0);
        if (npcId == 0)
        {
            return;
        }
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcId, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }
    /// <summary>
    /// Only the master and submaster can enter the editing view. The panels are switched before
    /// RefreshRightData so that it fills the editing grids.
    /// </summary>
    void OnClickSpellEquipObj()
    {
        if (Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_MASTER && Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_SUBMASTER)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100340), true);
            return;
        }
        spellInfoObj.SetActive(false);
        spellEquipObj.SetActive(true);
        RefreshRightData();
    }
    /// <summary>
    /// Returns to the read-only view, which RefreshRightData refills.
    /// </summary>
    void OnClickSpellEquipBackObj()
    {
        spellInfoObj.SetActive(true);
        spellEquipObj.SetActive(false);
        RefreshRightData();
    }
}
