/*
 * Lists quests in a grid. Opening the form, or a quest accept, complete, remove or update event,
 * calls Dirty(true), and OnReset rebuilds the list with RefreshAllQuest.
 * SystemQuestView.Instance.isQuestsAccepted picks the mode: accepted mode wraps hero quest logs
 * from fixed indices, and the other mode lists quests the hero can take next per realm. Two static
 * checks report whether markers should show. Two click handlers send the hero to an NPC, but only
 * on map types 1, 4 or 5.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;
using System;

public class QuestView : TableForm
{
#region Form相关函数

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // Marks the list dirty on every open, because events that arrive while the form is hidden
        // are dropped.
        Dirty(true);
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (args.Type == MPETypes.QUEST_ACCEPT || args.Type == MPETypes.QUEST_COMPLETE || args.Type == MPETypes.QUEST_REMOVE || args.Type == MPETypes.QUEST_UPDATE)
        {
            Dirty(true);
        }
    }
#endregion

#region 自己的函数
    /// <summary>
    /// One list instance is cleared and refilled on each refresh and then handed to the grid.
    /// </summary>
    private List<UIItemData> m_questChapterItem = new List<UIItemData>();

    public UIItemGrid m_questAllGrid;

    private void RefreshAllQuest()
    {
        //刷新任务前,grid整体滚到第一行
        m_questAllGrid.GetComponent<UIScrollView>().ResetPosition();

        m_questChapterItem.Clear();
        // Builds entries in a fixed order: index 113 sub, 0 main, 1 to 99 minor, 100 ring, 109
        // team, 106 gang, then 107 or 108 stud. An index counts only when its log is present and
        // its slot is not 224, and each log gets its own chapter entry.
        if(SystemQuestView.Instance.isQuestsAccepted)
        {
            //显示已接任务
            if (Hero.MyHero.m_QuestLogs[113] != null && Hero.MyHero.m_QuestLogs[113].GetSlot() != 224)
            {
                QuestChapterItemData chapter8 = new QuestChapterItemData();
                chapter8.questType = QUEST_TYPE.QUEST_TYPE_SUB;
                chapter8.m_questAllList.Add(Hero.MyHero.m_QuestLogs[113]);
                m_questChapterItem.Add(chapter8);
            }
            if (Hero.MyHero.m_QuestLogs[0] != null && Hero.MyHero.m_QuestLogs[0].GetSlot() != 224)
            {
                QuestChapterItemData chapter1 = new QuestChapterItemData();
                chapter1.questType = QUEST_TYPE.QUEST_TYPE_MAIN;
                chapter1.m_questAllList.Add(Hero.MyHero.m_QuestLogs[0]);
                m_questChapterItem.Add(chapter1);
            }
            for (uint i = 1; i < 100; ++i)
            {
                if (Hero.MyHero.m_QuestLogs[i] != null && Hero.MyHero.m_QuestLogs[i].GetSlot() != 224)
                {
                    QuestChapterItemData chapter2 = new QuestChapterItemData();
                    chapter2.questType = QUEST_TYPE.QUEST_TYPE_MINOR;
                    chapter2.m_questAllList.Add(Hero.MyHero.m_QuestLogs[i]);
                    m_questChapterItem.Add(chapter2);
                }
            }
            if (Hero.MyHero.m_QuestLogs[100] != null && Hero.MyHero.m_QuestLogs[100].GetSlot() != 224)
            {
                QuestChapterItemData chapter6 = new QuestChapterItemData();
                chapter6.questType = QUEST_TYPE.QUEST_TYPE_RING;
                chapter6.m_questAllList.Add(Hero.MyHero.m_QuestLogs[100]);
                m_questChapterItem.Add(chapter6);
            }
            if (Hero.MyHero.m_QuestLogs[109] != null && Hero.MyHero.m_QuestLogs[109].GetSlot() != 224)
            {
                QuestChapterItemData chapter9 = new QuestChapterItemData();
                chapter9.questType = QUEST_TYPE.QUEST_TYPE_TEAM;
                chapter9.m_questAllList.Add(Hero.MyHero.m_QuestLogs[109]);
                m_questChapterItem.Add(chapter9);
            }
            // The gang entry needs m_gang and is added only when log 106 qualifies.
            if (Hero.MyHero.m_gang != null)
            {
                QuestChapterItemData chapter7 = new QuestChapterItemData();
                chapter7.questType = QUEST_TYPE.QUEST_TYPE_GANG;
                if (Hero.MyHero.m_QuestLogs[106] != null && Hero.MyHero.m_QuestLogs[106].GetSlot() != 224)
                {
                    chapter7.m_questAllList.Add(Hero.MyHero.m_QuestLogs[106]);
                }
                if (chapter7.m_questAllList.Count != 0)
                {
                    m_questChapterItem.Add(chapter7);
                }
            }
            if (Hero.MyHero.m_QuestLogs[107] != null && Hero.MyHero.m_QuestLogs[107].GetSlot() != 224)
            {
                QuestChapterItemData chapter4 = new QuestChapterItemData();
                chapter4.questType = QUEST_TYPE.QUEST_TYPE_STUD;
                chapter4.m_questAllList.Add(Hero.MyHero.m_QuestLogs[107]);
                m_questChapterItem.Add(chapter4);
            }
            else if (Hero.MyHero.m_QuestLogs[108] != null && Hero.MyHero.m_QuestLogs[108].GetSlot() != 224)
            {
                QuestChapterItemData chapter5 = new QuestChapterItemData();
                chapter5.questType = QUEST_TYPE.QUEST_TYPE_STUD;
                chapter5.m_questAllList.Add(Hero.MyHero.m_QuestLogs[108]);
                m_questChapterItem.Add(chapter5);
            }
        }
        else
        {
            if (Hero.MyHero.m_QuestLogs[0] == null)
            {
                // Computes the main quest from the realm id and quest id when slot 0 is empty,
                // then checks it again below.
                Hero.MyHero.CalcNextQuest(Hero.MyHero.m_RealmId, Hero.MyHero.m_RealmQuestId);
            }
            if (Hero.MyHero.m_QuestLogs[0] != null && Hero.MyHero.m_QuestLogs[0].GetSlot() == 224)
            {
                QuestChapterItemData chapter1 = new QuestChapterItemData();
                chapter1.questType = QUEST_TYPE.QUEST_TYPE_MAIN;
                // Adds the quest prototype rather than the log, unlike the accepted branch.
                chapter1.m_questAllList.Add(Hero.MyHero.m_QuestLogs[0].m_questProto);
                m_questChapterItem.Add(chapter1);
            }
            foreach (var item in RealmPrototype.mTemplateList)
            {
                // Realms with Id below 20 are skipped.
                if (item.Value.Id < 20)
                    continue;

                uint finalQuest = 0;
                // A realm found in m_QuestRealmMap has a last recorded quest. If that is the
                // realm's endQuestId, the realm is finished and skipped.
                if (Hero.MyHero.m_QuestRealmMap.TryGetValue(item.Value.Id, out finalQuest))
                {
                    if (finalQuest == item.Value.endQuestId)
                        continue;

                    QuestPrototype nextProto = null;
                    // Follows two lookups: from finalQuest to its prototype, then to that
                    // prototype's next_quest_id. nextProto is reused as the out variable.
                    if (QuestPrototype.mTemplateList.TryGetValue(finalQuest, out nextProto) && QuestPrototype.mTemplateList.TryGetValue(nextProto.next_quest_id, out nextProto))
                    {
                        if (nextProto.required_class != 0)
                        {
                            uint nextQuest = nextProto.Id;
                            // For class-restricted quests, tries consecutive ids. Say next is 501
                            // and the hero's class bit is missing: it tries 502, 503 and so on. It
                            // stops at the first id whose required_class shares a bit with the
                            // hero class, at an id with a different previous_quest_id, or at a
                            // missing id, which leaves nextProto null.
                            while (nextProto != null && nextProto.previous_quest_id == finalQuest && (nextProto.required_class & (uint)Hero.MyHero.Class) == 0)
                            {
                                QuestPrototype.mTemplateList.TryGetValue(++nextQuest, out nextProto);
                            }
                        }

                        // Lists the candidate only if it still follows finalQuest, the hero has no
                        // log for it or its log slot is 224, and reward_quest is 0.
                        if (nextProto != null && nextProto.previous_quest_id == finalQuest && (Hero.MyHero.GetQuestLogById(nextProto.Id) == null || Hero.MyHero.GetQuestLogById(nextProto.Id).GetSlot() == 224))
                        {
                            if (nextProto != null && nextProto.reward_quest == 0)
                            {
                                QuestChapterItemData chapter3 = new QuestChapterItemData();
                                chapter3.questType = QUEST_TYPE.QUEST_TYPE_MINOR;
                                chapter3.m_questAllList.Add(nextProto);
                                m_questChapterItem.Add(chapter3);
                            }
                        }
                    }
                }
                else
                {
                    // For a realm not yet recorded, skips it when the begin quest already has a
                    // log with a slot other than 224.
                    if (Hero.MyHero.GetQuestLogById(item.Value.beginQuestId) != null && Hero.MyHero.GetQuestLogById(item.Value.beginQuestId).GetSlot() != 224)
                        continue;

                    QuestPrototype task = null;
                    if (QuestPrototype.mTemplateList.TryGetValue(item.Value.beginQuestId, out task))
                    {
                        // The begin quest is shown only when the hero meets required_min_level and
                        // the quest has a nonzero questGiverId.
                        if (task.required_min_level <= Hero.MyHero.GetLevel() && task.questGiverId != 0)
                        {
                            QuestChapterItemData chapter3 = new QuestChapterItemData();
                            chapter3.questType = QUEST_TYPE.QUEST_TYPE_MINOR;
                            chapter3.m_questAllList.Add(task);
                            m_questChapterItem.Add(chapter3);
                        }
                        else
                            continue;
                    }
                }
            }
        }

        // The grid receives the same list instance that is cleared on the next refresh.
        m_questAllGrid.DataProvider = m_questChapterItem;
    }
#endregion

    protected override void OnReset()
    {
        base.OnReset();
        RefreshAllQuest();
    }
   

    
    /// <summary>
    /// Scans log indices 0 to 223 and returns true at the first log that is not RISK, has a slot
    /// other than 224 and CanBeFinished; otherwise returns false.
    /// </summary>
    public static bool ShowHasAcceptQuestPoint()
    {
        for (uint i = 0; i < 224; ++i)
        {
            if (Hero.MyHero.m_QuestLogs[i] != null
                && Hero.MyHero.m_QuestLogs[i].GetQuestType() != QUEST_TYPE.QUEST_TYPE_RISK
                && Hero.MyHero.m_QuestLogs[i].GetSlot() != 224
                && Hero.MyHero.m_QuestLogs[i].CanBeFinished)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks only log 0: true when its slot is 224 and the hero's Level reaches its
    /// required_min_level.
    /// </summary>
    public static bool ShowNotAcceptQuestPoint()
    {
        // 如果主线任务没有接取且等级已满足， 则显示接取标记
        if (Hero.MyHero.m_QuestLogs[0] != null
            && Hero.MyHero.m_QuestLogs[0].GetSlot() == 224
            && Hero.MyHero.m_QuestLogs[0].m_questProto.required_min_level <= Hero.MyHero.Level)
        {   
            return true;
        }
        return false;
    }


    public void OnClickGoGangQuestNpc()
    {
        // A missing mapInfo returns silently, while a wrong map type or no gang shows a message
        // first.
        if (Hero.MyHero.mapInfo == null)
        {
            return;
        }
        if (Hero.MyHero.mapInfo.maptype != 1 && Hero.MyHero.mapInfo.maptype != 4 && Hero.MyHero.mapInfo.maptype != 5)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001245));
            return;
        }
        if (Hero.MyHero.m_gang == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001246));
            return;
        }
        // Routes to the gang's NPC with the gang id and closes the quest form.
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, 8197u);
        Form.SafeClose(FormType.FORM_TYPE_ALL_QUEST);
    }
    public void OnClickGoWeeklyQuestNpc()
    {
        if (Hero.MyHero.mapInfo == null)
        {
            return;
        }
        if (Hero.MyHero.mapInfo.maptype != 1 && Hero.MyHero.mapInfo.maptype != 4 && Hero.MyHero.mapInfo.maptype != 5)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001245));
            return;
        }
        // Looks up the NPC by its function flag and casts the id to uint for routing.
        int itemNpcID = DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_XUANSHANG);
        Hero.MyHero.AutoWayToNpc((uint)itemNpcID);
        Form.SafeClose(FormType.FORM_TYPE_ALL_QUEST);
    }
}
