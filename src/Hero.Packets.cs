/*
 * Each reader takes the fields of one server packet in order and writes them into the hero's
 * state, often raising an MPEventManager event afterwards. Because the packet is a sequential
 * stream, every field must be read, even ones that are then dropped. Spells load in two steps:
 * LoadSpellPacket fills m_spells, then LoadSpellProto sorts those spells into four display lists.
 * Given a learn id, LoadSpellProto updates a shown slot in place instead of rebuilding.
 */
using System.Collections.Generic;
using ZalleVik;

// Readers for the hero's own data packets. Each list is a count followed by its entries.
public partial class Hero
{
    // Fighting power, then the fight attributes in index order.
    public void LoadFromCharacterStatsPacket(NetPacket packet)
    {
        int fighting;
        packet.Read(out fighting);
        m_Fighting = fighting;
        byte count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            int value;
            packet.Read(out value);
            // Every value is read, even past the length of m_FightAttValues, so the stream stays
            // aligned; the extra values are dropped.
            if (i < m_FightAttValues.Length)
            {
                m_FightAttValues[i] = value;
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.HERO_CHANGE_FIGHT);
    }

    // Per instance key (map type or instance id): times used and the daily maximum.
    public void LoadPlayerInstanceEnterInfoPacket(NetPacket packet)
    {
        ushort count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            uint key;
            uint used;
            uint max;
            packet.Read(out key);
            packet.Read(out used);
            packet.Read(out max);
            // The table is not cleared, so entries are overwritten by key and keys missing from
            // the packet keep their old values.
            m_MapInstanceTime[(int)key] = new TimeAndMax(used, max);
        }
    }

    // The finished instances with the best result of each.
    public void LoadFinishInstancePacket(NetPacket packet)
    {
        ushort count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            uint instanceId;
            uint result;
            packet.Read(out instanceId);
            packet.Read(out result);
            // Results are added or updated rather than replaced wholesale. For example, instance 5
            // with result 3 overwrites any older result for instance 5.
            m_mapFinishInstances[instanceId] = result;
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.UPDATA_INSTANCE_NUM);
    }

    // The revivals used today, then the revival points (number, activations made and allowed,
    // the item an activation costs).
    public void LoadMetePacket(NetPacket packet)
    {
        packet.Read(out currRevivalNum);
        // The revival point list is rebuilt from scratch on every packet.
        m_revivalPoints.Clear();
        byte count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            RevivalPoint point = new RevivalPoint();
            packet.Read(out point.pointNum);
            packet.Read(out point.hasActive);
            packet.Read(out point.itemId);
            packet.Read(out point.itemCount);
            m_revivalPoints.Add(point);
        }
    }

    public void LoadPlayerVipPacket(NetPacket packet)
    {
        packet.Read(out VipLevel);
        packet.Read(out m_adduprmb);
        MPEventManager.Instance.AddNewEvent(MPETypes.GET_VIP_INFO);
    }

    // Online time, sign days and first-charge time, then each benefit id with its state
    // (BenefitDef.EBENEFSTATE). The rest of a benefit comes from the benefit table.
    public void LoadPlayerBenefitPacket(NetPacket packet)
    {
        packet.Read(out OnlineTime);
        packet.Read(out m_continuousdays);
        packet.Read(out m_chargeBenefitTime);
        // All three collections are cleared, so benefits missing from the packet disappear.
        m_benefits.Clear();
        m_firstChargeBenefits.Clear();
        benefitDefInfoList.Clear();
        ushort count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            uint id;
            byte state;
            packet.Read(out id);
            packet.Read(out state);
            benefitinfo info = new benefitinfo();
            info.Id = id;
            // A state that is neither had-get nor can-get leaves both flags false.
            info.hadGet = state == (byte)BenefitDef.EBENEFSTATE.EBENEFSTATE_HAD_GET;
            info.CanGet = state == (byte)BenefitDef.EBENEFSTATE.EBENEFSTATE_CAN_GET;
            BenefitDef.BenefitDefInfo def;
            // A benefit with no table row keeps its default type and is not added to
            // benefitDefInfoList.
            if (BenefitDef.BenefitDefInfo.mTemplateList.TryGetValue(id, out def))
            {
                info.type = def.type;
                info.condition = def.condition;
                info.need_class = def.need_class;
                info.itemboxid = def.itemboxid;
                benefitDefInfoList.Add(def);
            }
            // First-recharge benefits go to their own dictionary; every other type goes to
            // m_benefits.
            if (info.type == (uint)BenefitDef.EBENEFITTYPE.BENEFITTYPE_FIRST_RECHARGE)
            {
                m_firstChargeBenefits[id] = info;
            }
            else
            {
                m_benefits[id] = info;
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.PAY_REWARD_STATE);
    }

    // The day's activities come from the table; the packet gives each one's progress and the
    // boxes already taken.
    public void LoadPlayerGameGuidePacket(NetPacket packet)
    {
        // Only slot 0 of m_gg_data, m_gg_finish and m_gg_giftGet is filled here.
        List<GameGuiderData> datas = m_gg_data[0];
        datas.Clear();
        m_gg_finish[0].Clear();
        m_gg_giftGet[0].Clear();
        openTipList.Clear();
        foreach (GG_EverydayMustDo proto in GG_EverydayMustDo.mTemplateList.Values)
        {
            GameGuiderData data = new GameGuiderData();
            data.id = proto.doid;
            data.ggtype = proto.dotype;
            data.levelminlimit = proto.levelminlimit;
            data.condition1 = proto.condition1;
            data.vitalitypoint = proto.vitalitypoint;
            data.des3 = DataManager.GetStringLangById(proto.des3);
            data.iconid = proto.iconid;
            data.iconQuality = proto.iconQuality;
            data.isgang = proto.isgang;
            data.awardtype = proto.awardtype;
            data.headflag = proto.headflag;
            data.isTeam = proto.isTeam;
            data.awardCondtion = proto.awardCondtion;
            data.rewardBoxId = proto.rewardBoxId;
            data.isNote = proto.isNote;
            data.configId = proto.configId;
            data.mapType = proto.mapType;
            data.getId = proto.getId;
            Struct_ModuleConfig.mTemplateList.TryGetValue((int)proto.configId, out data.struct_ModuleConfig);
            datas.Add(data);
            if (data.isNote != 0)
            {
                openTipList.Add(data);
                // finishTipDic is not cleared here, so an existing entry keeps its value across
                // loads and only new ids start at 0.
                if (!finishTipDic.ContainsKey(data.id))
                {
                    finishTipDic[data.id] = 0;
                }
            }
        }
        // Sorting by id makes the list order independent of the table's order.
        datas.Sort((a, b) => a.id.CompareTo(b.id));

        ushort count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            uint id;
            bool isfinish;
            uint progress;
            packet.Read(out id);
            packet.Read(out isfinish);
            packet.Read(out progress);
            // This is a linear search by id. An entry whose id has no table row still counts as
            // finished below.
            for (int j = 0; j < datas.Count; ++j)
            {
                if (datas[j].id == id)
                {
                    datas[j].isfinish = isfinish;
                    datas[j].iProgress = progress;
                    // A condition1 of 0 gives 0 points instead of dividing by zero. Otherwise,
                    // with vitalitypoint 10, condition1 5 and progress 2, the points are 2 * (10 /
                    // 5) = 4.
                    datas[j].iPoint = datas[j].condition1 == 0 ? 0 : progress * (datas[j].vitalitypoint / datas[j].condition1);
                    break;
                }
            }
            if (isfinish && !m_gg_finish[0].Contains(id))
            {
                m_gg_finish[0].Add(id);
            }
        }

        ushort giftCount;
        packet.Read(out giftCount);
        for (int i = 0; i < giftCount; ++i)
        {
            uint giftId;
            packet.Read(out giftId);
            // The ids of boxes already taken are appended to the list that was cleared at the
            // start.
            m_gg_giftGet[0].Add(giftId);
        }
    }

    // Building levels in BUILD_TYPE order, then the equipped arrow spells.
    public void LoadGangBuild(NetPacket packet)
    {
        if (m_gang == null)
        {
            // The guild object is created on demand, so this packet can arrive before any other
            // guild data.
            m_gang = new Gang(this);
        }
        GangBuild build = m_gang.m_gangBuild;
        for (int i = 0; i < build.buildlevel.Length; ++i)
        {
            packet.Read(out build.buildlevel[i]);
            // The packet holds exactly as many levels as buildlevel has slots, and each building's
            // config is looked up by its index and level.
            build.buildlevelConfig[i] = GangLevelConfig.GetGangLvConfig((uint)i, build.buildlevel[i]);
        }
        byte arrowCount;
        packet.Read(out arrowCount);
        for (int i = 0; i < arrowCount; ++i)
        {
            uint spellId;
            packet.Read(out spellId);
            // Spell ids beyond the length of arrowEquip are read and dropped.
            if (i < build.arrowEquip.Length)
            {
                build.arrowEquip[i] = spellId;
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_UPDATE_SUC);
    }

    // The learned spells (Spell_Learn ids).
    public void LoadSpellPacket(NetPacket packet)
    {
        m_spells.Clear();
        ushort count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            uint learnId;
            packet.Read(out learnId);
            // Only true is stored, so m_spells works as a set of learn ids.
            m_spells[learnId] = true;
        }
        // A learn id of 0 makes LoadSpellProto rebuild every list.
        LoadSpellProto(0u);
    }

    public void LoadSpellEquipPacket(NetPacket packet)
    {
        byte count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            int spellId;
            packet.Read(out spellId);
            // Ids beyond the count of m_EquipSpells are read and dropped, and slots the packet
            // leaves out keep their old ids.
            if (i < m_EquipSpells.Count)
            {
                m_EquipSpells[i] = spellId;
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.SKILL_EQUIPE);
    }

    // Sorts the learned spells into the lists the spell forms show. A newly learned rank
    // (learnId) replaces the lower rank of its group.
    public void LoadSpellProto(uint learnId)
    {
        Spell_Learn learned;
        // An unknown learnId skips this branch and falls through to the full rebuild below.
        if (learnId != 0 && Spell_Learn.mTemplateList.TryGetValue(learnId, out learned))
        {
            List<uint> replaced = new List<uint>();
            // Removals are collected first, because the dictionary cannot change while its keys
            // are being enumerated.
            foreach (uint id in m_spells.Keys)
            {
                Spell_Learn other;
                if (id != learnId && Spell_Learn.mTemplateList.TryGetValue(id, out other) && other.spellGroup == learned.spellGroup)
                {
                    replaced.Add(id);
                }
            }
            for (int i = 0; i < replaced.Count; ++i)
            {
                m_spells.Remove(replaced[i]);
            }
            m_spells[learnId] = true;
            // A new rank of a listed skill takes the place of the old one, so the slots showing it follow.
            foreach (List<UIItemData> list in new List<UIItemData>[] { m_professionSpell, m_TalentSpell, m_TalentFinalSpell, m_gangSpell })
            {
                foreach (UIItemData data in list)
                {
                    AttrRandPair shown = (AttrRandPair)data;
                    Spell_Learn old;
                    if (Spell_Learn.mTemplateList.TryGetValue(shown.id, out old) && old.spellGroup == learned.spellGroup)
                    {
                        shown.id = learnId;
                        shown.level = learned.spellLevel;
                        // Returning after the first matching slot skips the rebuild. For example,
                        // learning rank 3 of a group shown at rank 2 changes that slot's id and
                        // level in place.
                        return;
                    }
                }
            }
        }

        // This point is reached when no learn id was given, or no shown slot belongs to the group;
        // all four lists are then rebuilt from m_spells.
        m_professionSpell.Clear();
        m_TalentSpell.Clear();
        m_TalentFinalSpell.Clear();
        m_gangSpell.Clear();
        foreach (uint id in m_spells.Keys)
        {
            Spell_Learn proto;
            // Ids missing from Spell_Learn are skipped, so they stay in m_spells but appear in no
            // list.
            if (!Spell_Learn.mTemplateList.TryGetValue(id, out proto))
            {
                continue;
            }
            AttrRandPair pair = new AttrRandPair();
            pair.id = id;
            pair.level = proto.spellLevel;
            // Each pair holds the learn id and its spell level. Talent, eAoyiSpell, and gang or
            // arrow types have their own lists, and every other type counts as a profession spell.
            switch ((Spell_Learn.SPELL_LEARN_TYPE)proto.spellLearnType)
            {
                case Spell_Learn.SPELL_LEARN_TYPE.eTalentSpell:
                    m_TalentSpell.Add(pair);
                    break;
                case Spell_Learn.SPELL_LEARN_TYPE.eAoyiSpell:
                    m_TalentFinalSpell.Add(pair);
                    break;
                case Spell_Learn.SPELL_LEARN_TYPE.eGangPlayerSpell:
                case Spell_Learn.SPELL_LEARN_TYPE.eArrowSpell:
                    m_gangSpell.Add(pair);
                    break;
                default:
                    m_professionSpell.Add(pair);
                    break;
            }
        }
    }
}
