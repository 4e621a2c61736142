/*
 * Guard list window with two views. The main view lists five guard builds together with the
 * selected guard's spell slots and attributes; the spell window mirrors those grids and adds a
 * list of all guard spells. OnOpen subscribes the grid selection handlers and OnClose removes
 * them. The guard items are built for ids 7 to 11 and the first one is selected. Choosing a spell
 * slot opens the spell window, which copies the main grids' data and selection. mInstance is
 * static so that GuardSpellSlot can read spellGrid1's selection.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;


public class GuardListForm : TableForm
{
    public UIItemGrid guardBuildGrid; // 守卫显示列表
    public GameObject gbwndSpell;
    public UIItemGrid spellGrid; // 守卫技能设置列表
    public UIItemGrid gridAttr;
    public UILabel[] lblinfo;//包括 名字 等级
    public static GuardListForm mInstance;

    public UIItemGrid guardBuildGrid1; // 守卫显示列表
    public UIItemGrid spellGrid1; // 守卫技能设置列表
    public UILabel lblSelectInfo;
    public UIItemGrid gridSpellAll;
    GuardBuildSlot m_selectGuard = null;
    GuardBuildSlot m_selectGuard1 = null;
    public GameObject gbMainform;

    UIItemSlot m_selectSpell = null;
    UIItemSlot m_selectSpell1 = null;

    protected override void Awake()
    {
        base.Awake();
        // mInstance is assigned in Awake, before OnOpen, so slots can reach the form as soon as it
        // exists.
        mInstance = this;
        if (gbwndSpell != null)
            gbwndSpell.SetActive(false);
        gbMainform.SetActive(true);
    }

    void RefreshBuildData()
    {
        buildList.Clear();
        // The loop covers build ids 7 to 11 inclusive, giving five entries.
        for (int i = 7; i <= 11; i++)
        {
            AttrRandPair build = new AttrRandPair();
            build.id = (uint)i;
            this.buildList.Add(build);
        }
        guardBuildGrid.DataProvider = this.buildList;
    }

    List<UIItemData> buildList = new List<UIItemData>();
    protected override void OnOpen()
    {
        base.OnOpen();

        spellGrid._OnSelect += OnSelctSetEquip;

        guardBuildGrid._OnSelect += OnSelctGuard;

        guardBuildGrid1._OnSelect += OnSelctGuard1;
        spellGrid1._OnSelect += OnSelctSpellGrid1;

        RefreshBuildData();
        guardBuildGrid.SelectItemSlot(0);
    }

    protected override void OnClose()
    {
        base.OnClose();
        spellGrid._OnSelect -= OnSelctSetEquip;
        guardBuildGrid._OnSelect -= OnSelctGuard;
        guardBuildGrid1._OnSelect -= OnSelctGuard1;
        spellGrid1._OnSelect -= OnSelctSpellGrid1;
    }

    void OnClickCloseSpellWnd()
    {
        gbwndSpell.SetActive(false);
        gbMainform.SetActive(true);
        // The remembered guard slot is clicked again when returning to the main view.
        m_selectGuard.OnClickItem();
    }

    public void ShowSpellForm()
    {
        if (gbwndSpell == null)
            return;
        gbwndSpell.SetActive(true);
        gbMainform.SetActive(false);
        // The spell window reuses the main grids' lists and selected indexes, so it opens on the
        // same guard and slot.
        guardBuildGrid1.DataProvider = guardBuildGrid.DataProvider;
        guardBuildGrid1.SelectItemSlot(guardBuildGrid.SelectIndex);
        spellGrid1.DataProvider = spellGrid.DataProvider;
        spellGrid1.SelectItemSlot(spellGrid.SelectIndex);
        UpdateSpellAll();
    }

    void UpdateSpellAll()
    {
        // The first pass takes the gang's learned spells of learn type 5 as unlocked entries and
        // records their groups. The second pass adds one template spell for each group not seen
        // yet; these stay locked because isLock defaults to true. Example: a learned group-3 spell
        // appears unlocked, and no other group-3 template is added.
        List<uint> spellGroup = new List<uint>();
        List<UIItemData> datas = new List<UIItemData>();
        foreach (AttrRandPair attr in Hero.MyHero.m_gang.m_gangInfo.m_GangArrowSpell)
        {
            // Entries with id 0 are empty and skipped.
            if (attr.id == 0)
                continue;
            Spell_Learn spell;
            if (Spell_Learn.mTemplateList.TryGetValue(attr.id, out spell))
            {
                if (spell.spellLearnType == 5)
                {
                    spellGroup.Add(spell.spellGroup);
                    GuardSpellData data = new GuardSpellData();
                    data.isLock = false;
                    data.spellId = spell.SpellId;
                    datas.Add(data);
                }
            }
        }
        foreach (var kvp in Spell_Learn.mTemplateList)
        {
            if (kvp.Value.spellLearnType == 5)
            {
                if (spellGroup.Contains(kvp.Value.spellGroup))
                    continue;
                spellGroup.Add(kvp.Value.spellGroup);
                GuardSpellData data = new GuardSpellData();
                data.spellId = kvp.Key;
                datas.Add(data);
            }

        }
        gridSpellAll.DataProvider = datas;
    }

    void OnSelctSetEquip(UIItemSlot select)
    {
        if (select == null)
            return;
        m_selectSpell = select;
        GuardSpellData sa = select.GetItemData<GuardSpellData>();
        if (sa == null)
            return;
        ShowSpellForm();
    }

    void OnSelctGuard(UIItemSlot select)
    {
        if (select == null)
            return;
        // UpdateSpell runs first so that equipSpells, attList, guardLevel and strName match the
        // gang's current build state.
        m_selectGuard = select as GuardBuildSlot;
        m_selectGuard.UpdateSpell();
        
        spellGrid.DataProvider = m_selectGuard.equipSpells;
        gridAttr.DataProvider = m_selectGuard.attList;

        lblinfo[0].text = m_selectGuard.name.text;
        lblinfo[1].text = string.Format(DataManager.GetStringLangById(98335177), m_selectGuard.guardLevel);
        lblinfo[2].text = string.Format(DataManager.GetStringLangById(98335178), m_selectGuard.guardLevel, m_selectGuard.strName);
    }

    void OnSelctGuard1(UIItemSlot select)
    {
        if (select == null)
            return;

        GuardBuildSlot tempSlot = select as GuardBuildSlot;
        tempSlot.UpdateSpell();
        spellGrid1.DataProvider = tempSlot.equipSpells;
        // Choosing the guard that is already selected clicks the remembered spell slot again
        // instead of resetting to slot 0.
        if (tempSlot == m_selectGuard1)
        {
            m_selectSpell1.OnClickItem();
        }
        else
        {
            spellGrid1.SelectItemSlot(0);
            m_selectGuard1 = tempSlot;
        }
        
        lblSelectInfo.text = string.Format(DataManager.GetStringLangById(98335178), m_selectGuard1.guardLevel, m_selectGuard1.strName);
    }

    void OnSelctSpellGrid1(UIItemSlot select)
    {
        if (select == null)
            return;
        m_selectSpell1 = select;
        // Marking the all-spells grid dirty lets its slots redraw their buttons against the newly
        // chosen target slot.
        gridSpellAll.Dirty();
    }


    void OnClickUpgrade()
    {
        m_selectGuard.OnClickOpenForm();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the window's object is inactive.
        if (!gameObject.activeSelf)
            return;
        if (args.Type == MPETypes.UPDATA_GUARD_SPELL || args.Type == MPETypes.GANG_UPDATE_SUC)
        {
            UpdateSpellAll();
            // The selected guard slot is refreshed first, then the stored selections in the spell
            // window are clicked again so its grids and labels follow the new data.
            guardBuildGrid.SelectItem.Dirty(true);    // 设置
            if (m_selectGuard1 != null)
            {
                m_selectGuard1.OnClickItem();
            }
            if (m_selectSpell1 != null)     // 设置
                m_selectSpell1.OnClickItem();
        }
    }
}
