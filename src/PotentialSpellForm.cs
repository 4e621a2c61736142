/*
 * This is the potential-spell tab. gridUnwar lists the spells that are not equipped, and gridWare
 * shows six equip slots backed by Hero.MyHero.m_EquipSpells entries 10 to 15. Selecting an
 * unequipped spell writes it into the first free entry, and selecting an equipped slot clears that
 * entry. Each change sends SendSpellEquipSave through the server session. Skill upgrade or equip
 * events mark the form dirty, and OnReset rebuilds the unequipped list and refreshes the six
 * slots.
 */
using ZalleVik;
using UnityEngine;
using System.Collections.Generic;
public class PotentialSpellForm : TableForm
{

    private List<UIItemData> m_lstSpellUnWare = new List<UIItemData>();
    public UIItemGrid gridWare;
    public UIItemGrid gridUnwar;
    private LegionTechItmslot _selectItem;
    private int m_equipNum;

    protected override void OnOpen()
    {
        gridWare._OnSelect += OnSkillEquipSelectChange;
        gridUnwar._OnSelect += ChangeSelect;
        base.OnOpen();
        // This value is read only when the form opens, and ChangeSelect compares the number of
        // filled slots with it, so a change to the allowed number takes effect only after a
        // reopen.
        m_equipNum = (int)LegeionTechSelfView.GetEquipNum();
    }

    public override bool ReOpen()
    {
        return true;
    }
    
    protected override void OnClose()
    {
        base.OnClose();
        gridWare._OnSelect -= OnSkillEquipSelectChange;
        gridUnwar._OnSelect -= ChangeSelect;
    }
    

    protected override void OnReset()
    {
        PrepareData();
        gridWare.RefreshSlots(6);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
    }

    void OnDestroy()
    {
    }

    void PrepareData()
    {
        m_lstSpellUnWare.Clear();
        for (int i = 0; i < Hero.MyHero.m_gangSpell.Count; ++i)
        {
            AttrRandPair attr = (AttrRandPair)Hero.MyHero.m_gangSpell[i];
            // Entries with id 0 are always listed. Other entries are listed only when their id is
            // absent from the whole of m_EquipSpells, not just from entries 10 to 15.
            if (attr.id == 0)
            {
                m_lstSpellUnWare.Add(attr);
            }
            else
            {
                if (!Hero.MyHero.m_EquipSpells.Contains((int)attr.id))
                {
                    m_lstSpellUnWare.Add(attr);
                }
            }
        }

        gridUnwar.DataProvider = m_lstSpellUnWare;
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gridUnwar.gameObject);
        if (sv != null)
        {
            sv.ResetPosition();
        }
    }

    //选择当前技能
    void ChangeSelect(UIItemSlot selected)
    {
        if (selected == null)
        {
            _selectItem = null;
        }
        else
        {
            _selectItem = (LegionTechItmslot)selected;

            int count = 0;
            // Indexes 10 to 15 are the six potential slots. For example, three non-zero entries
            // with m_equipNum 3 means the selection is ignored.
            for (int i = 10; i < 16; i++)
            {
                if (Hero.MyHero.m_EquipSpells[i] != 0)
                {
                    count++;
                }
            }

            if (count == m_equipNum)
            {
                return;
            }
            else
            {
                // Entries with id 0 can be selected but are never equipped.
                if (_selectItem.attr.id != 0)
                {
                    for (int i = 10; i < 16; i++)
                    {
                        if (Hero.MyHero.m_EquipSpells[i] == (int)_selectItem.m_sl.SpellId)
                        {
                            return;
                        }
                    }

                    for (int i = 10; i < 16; i++)
                    {
                        if (Hero.MyHero.m_EquipSpells[i] == 0)
                        {
                            Hero.MyHero.m_EquipSpells[i] = (int)_selectItem.m_sl.SpellId;
                            break;
                        }
                    }
                    // Argument 1 is used on this add path, and 2 is used on the removal path
                    // below.
                    Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellEquipSave(1);
                }
            }
        }
    }

    //去除当前装配技能
    void OnSkillEquipSelectChange(UIItemSlot selectItem)
    {
        if (selectItem != null)
        {
            LegeionTechEquipItemSlot slot = (LegeionTechEquipItemSlot)selectItem;
            // Slot nIndex maps to entry 10 + nIndex, so slot 2 reads entry 12. An empty entry
            // sends nothing.
            int index = Hero.MyHero.m_EquipSpells[10 + slot.nIndex];
            if (index != 0)
            {
                Hero.MyHero.m_EquipSpells[10 + slot.nIndex] = 0;
                Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellEquipSave(2);
            }
        }
    }
    
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        if (args.Type == MPETypes.SKILL_UPGRADE || args.Type == MPETypes.SKILL_EQUIPE)
        {
            Dirty(true);
        }
    }

    void OnClickLearn()
    {
        // Without a gang, a message box is shown instead of opening the LegeionTechUpdataSelf
        // form.
        if (Hero.MyHero.m_gang == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98314009), true);
            return;
        }

        MainUILayer.Instance.PushForm("LegeionTechUpdataSelf");
    }

}
