/*
 * Represents one gang guard building in the guard list and derives its display data. OnReset takes
 * an AttrRandPair whose id is the build id and calls UpdateSpell. UpdateSpell reads the gang's
 * level for that build, finds the matching GangLevelConfig, and fills attList and equipSpells.
 * GuardListForm reads those lists, guardLevel and strName right after calling UpdateSpell. The
 * click handlers send the hero to a gang NPC and pop forms back to the main view.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;
public class GuardBuildSlot : UIItemSlot
{
    public UILabel name;
    AttrRandPair data;
    [HideInInspector]
    public uint guardId;
    [HideInInspector]
    public uint slotId;
    [HideInInspector]
    public ushort guardLevel;
    [HideInInspector]
    public string strName;
    public List<UIItemData> equipSpells = new List<UIItemData>();
    public List<UIItemData> attList = new List<UIItemData>();

    protected void Awake()
    {
        
    }

    protected void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<AttrRandPair>();
        UpdateSpell();
    }

    public void UpdateSpell()
    {
        if (data != null)
        {
            // data.id indexes both the build-name table and the gang's build-level array.
            strName = UnitDef.GANG_BUILD_NAME[data.id];
            guardLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(ushort)data.id];
            name.text = string.Format(DataManager.GetStringLangById(510001417), guardLevel, strName);
            {
                GangLevelConfig tempConfig = null;
                // A linear search takes the first entry whose type and level both match; with no
                // match, attList and equipSpells keep their previous contents.
                foreach (var item in GangLevelConfig.mTemplateList)
                {
                    if (item.Value.type == data.id && item.Value.level == guardLevel)
                    {
                        tempConfig = item.Value;
                        break;
                    }
                }

                if (tempConfig != null)
                {
                    // 攻击属性
                    CreaturePrototype cpConfig;
                    // param[1] holds the creature prototype id whose attribute row supplies the
                    // stats.
                    if (CreaturePrototype.mTemplateDir.TryGetValue(tempConfig.param[1], out cpConfig))
                    {
                        stUnitAttribute att = null;
                        if (stUnitAttribute.mTemplateList.TryGetValue(cpConfig.AttributesID, out att))
                        {
                            attList.Clear();
                            // Each nonzero attribute becomes an entry whose id is its array index;
                            // zero values are skipped.
                            for (int i = 0; i < att.AttValues.Length; i++)
                            {
                                if (att.AttValues[i] != 0)
                                {
                                    AttrRandPair attr = new AttrRandPair();
                                    attr.id = (uint)i;
                                    attr.isadd = true;
                                    attr.addValue = att.AttValues[i];
                                    attList.Add(attr);
                                }
                            }
                            // A nonzero param[0] is appended as an extra entry with attribute id
                            // 17.
                            if (tempConfig.param[0] != 0)
                            {
                                AttrRandPair attr = new AttrRandPair();
                                attr.id = 17;
                                attr.isadd = true;
                                attr.addValue = tempConfig.param[0];
                                attList.Add(attr);
                            }
                        }
                    }
                    // 技能信息
                    guardId = data.id - 7;
                    equipSpells.Clear();
                    // Each guard owns three consecutive arrowEquip slots at guardId*3 + i, so
                    // guard 2 uses slots 6, 7 and 8. Slots with i below param[0] are unlocked and
                    // read their equipped spell; the rest stay locked with spellId 0.
                    for (int i = 0; i < 3; i++)
                    {
                        GuardSpellData sa = new GuardSpellData();
                        if (tempConfig.param[0] > i)
                        {
                            sa.isLock = false;
                            sa.spellId = Hero.MyHero.m_gang.m_gangBuild.arrowEquip[guardId * 3 + i];
                        }
                        sa.spellSlot = (guardId * 3 + (uint)i);
                        equipSpells.Add(sa);
                    }
                }
            }
        }
    }

    void OnSelctSetEquip(UIItemSlot select)
    {
        if (select == null)
            return;
        GuardSpellData sa = select.GetItemData<GuardSpellData>();
        if (sa == null)
            return;
        if (sa.isLock == true)
        {
            // One of three consecutive message ids is picked by the slot's position within its
            // guard (spellSlot % 3).
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100345 + sa.spellSlot % 3), true);
            return;
        }

        // slotId uses the same guardId*3 + position layout as equipSpells.
        slotId = (uint)(guardId * 3 + select.nIndex);
    }

    // 跳转至强化npc
    void OnClickGoToNpc()
    {
        // 从静态表中找到对应派生类的NPC
        int npc = DataManager.GetNpcGangBuildBySubType(32u, 0);
        if (npc == 0)   // 没有找到则返回
        {
            return;
        }

        // 自动寻路到NPC打开对应界面
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npc, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, 2u);
        // 界面跳过主界面
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }

    // 打开对应建筑界面
    public void OnClickOpenForm()
    {
        // The last argument, 7 + nIndex, gives the build id of this row, matching the ids 7 to 11
        // that GuardListForm creates in grid order.
        int npc = DataManager.GetNpcGangBuildBySubType(1u, 0);
        if (npc == 0)
        {
            return;
        }
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npc, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, (uint)(7 + nIndex));
        // 界面跳过主界面
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }
}
