/*
 * Keeps the hero's quest logs in an array indexed by each log's slot and answers lookups, counts
 * and chain tests over it, then turns quest goals into automatic walks. Every walk goes through
 * m_moveToAction, which holds the target NPC or position, the move type and the teleporter road;
 * GoToPosition either walks on the current map or heads for the first teleporter of a searched
 * road and sets m_autoWayPending. After the next map loads, ContinueAutoWay checks that the hero
 * arrived where that door leads and restarts the walk from there, hop by hop. OnMoveFinished is
 * the callback that ends each walk.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Hero
{
    public const float NPC_TALK_DISTANCE = 2.0f;

    /// <summary>
    /// Indexed by QuestLog.GetSlot(); AddQuestLog stores nothing at or past MAX_QUEST_LOG, so a
    /// known-but-not-taken log only gets into slot 0 through RemoveQuestLog.
    /// </summary>
    public QuestLog[] m_QuestLogs = new QuestLog[MAX_QUEST_LOG];
    /// <summary>
    /// Keyed by quest address; the value is the unit whose displayed name is refreshed when the
    /// entry is added or removed.
    /// </summary>
    public Dictionary<uint, uint> m_KillObjective = new Dictionary<uint, uint>();
    /// <summary>
    /// Realm id to the realm's current quest id, filled by CalcNextQuest.
    /// </summary>
    public Dictionary<uint, uint> m_QuestRealmMap = new Dictionary<uint, uint>();
    public QuestPrototype AutoQuestPrototype;
    public uint SecondaryQuestId;
    public uint m_RealmId;
    public uint m_RealmQuestId;
    public uint m_ringdcCount;
    public int m_ringPerCount;
    public uint m_QuestStudentdcCount;

    /// <summary>
    /// True while a walk waits for a map load (a teleporter hop or a gang map entry);
    /// ContinueAutoWay resumes only when it is set.
    /// </summary>
    private bool m_autoWayPending;

    /// <summary>
    /// Returns false, storing nothing, when the log's slot is out of range; a log already in that
    /// slot is overwritten.
    /// </summary>
    public bool AddQuestLog(QuestLog questLog)
    {
        uint slot = questLog.GetSlot();
        if (slot >= m_QuestLogs.Length)
        {
            return false;
        }
        m_QuestLogs[slot] = questLog;
        return true;
    }

    // By quest id, or by slot when isQuestId is false.
    public void RemoveQuestLog(uint id, bool isQuestId = true)
    {
        // Taken before the removal so the slot 0 check below can tell that the main quest was just
        // removed.
        QuestLog main = m_QuestLogs[0];
        if (!isQuestId)
        {
            if (id < m_QuestLogs.Length)
            {
                m_QuestLogs[id] = null;
            }
        }
        else
        {
            for (int i = 0; i < m_QuestLogs.Length; ++i)
            {
                if (m_QuestLogs[i] != null && m_QuestLogs[i].GetQuestId() == id)
                {
                    m_QuestLogs[i] = null;
                }
            }
        }
        // Slot 0 holds the main quest line: once its quest is gone, the next one (or, at the chain's
        // end, the same one) stays there known but not taken, a log with slot 224.
        if (main != null && m_QuestLogs[0] == null)
        {
            QuestPrototype next;
            if (!QuestPrototype.mTemplateList.TryGetValue(main.m_questProto.next_quest_id, out next))
            {
                next = main.m_questProto;
            }
            m_QuestLogs[0] = new QuestLog();
            m_QuestLogs[0].SetProto(next);
        }
    }

    // A quest taken wins over the same quest known but not taken (slot 224).
    public QuestLog GetQuestLogById(uint questId)
    {
        QuestLog known = null;
        for (int i = 0; i < m_QuestLogs.Length; ++i)
        {
            if (m_QuestLogs[i] != null && m_QuestLogs[i].GetQuestId() == questId)
            {
                if (m_QuestLogs[i].GetSlot() != MAX_QUEST_LOG)
                {
                    return m_QuestLogs[i];
                }
                known = m_QuestLogs[i];
            }
        }
        return known;
    }

    public QuestLog GetQuestLogByEntry(uint entry)
    {
        return GetQuestLogById(entry);
    }

    public QuestLog GetQuestLogBySlot(uint slot)
    {
        return slot < m_QuestLogs.Length ? m_QuestLogs[slot] : null;
    }

    /// <summary>
    /// Counts every non-null log of that type, including a known-but-not-taken log in slot 0.
    /// </summary>
    public int GetNumQuestAcceptCount(QUEST_TYPE questType)
    {
        int count = 0;
        for (int i = 0; i < m_QuestLogs.Length; ++i)
        {
            if (m_QuestLogs[i] != null && m_QuestLogs[i].GetQuestType() == questType)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the index in gangQuestList, or -1 when there is no list or no match; the id is
    /// compared after a cast to ushort.
    /// </summary>
    public int GetQuestGangSlot(uint questId)
    {
        if (gangQuestList == null)
        {
            return -1;
        }
        for (int i = 0; i < gangQuestList.Count; ++i)
        {
            if (gangQuestList[i].questid == (ushort)questId)
            {
                return i;
            }
        }
        return -1;
    }

    // A quest is done when it lies behind a quest the hero holds, along the previous-quest chain.
    public bool HasFinishQuest(uint questId)
    {
        // Id 0 stands for no prerequisite and counts as done.
        if (questId == 0)
        {
            return true;
        }
        for (int i = 0; i < m_QuestLogs.Length; ++i)
        {
            if (m_QuestLogs[i] == null || m_QuestLogs[i].m_questProto == null)
            {
                continue;
            }
            QuestPrototype proto = m_QuestLogs[i].m_questProto;
            int guard = 0;
            // Example: the hero holds C, C's previous is B and B's previous is A; asking for A
            // looks at C (previous B), looks up B, finds A and returns true. A failed lookup sets
            // proto to null and ends the walk; the guard caps it at 10000 steps so a looping chain
            // cannot hang.
            while (proto != null && proto.previous_quest_id != 0 && guard++ < 10000)
            {
                if (proto.previous_quest_id == questId)
                {
                    return true;
                }
                QuestPrototype.mTemplateList.TryGetValue(proto.previous_quest_id, out proto);
            }
        }
        return false;
    }

    public void AddQuestObjective(uint questAddr, uint unitId)
    {
        // Overwrites any unit already stored for this quest address.
        m_KillObjective[questAddr] = unitId;
        AppGame.Instance.RefreshCreatureUnitName(unitId);
    }

    public void RemoveQuestObjective(uint questAddr, uint unitId)
    {
        // The name is refreshed only when an entry was actually removed.
        if (m_KillObjective.Remove(questAddr))
        {
            AppGame.Instance.RefreshCreatureUnitName(unitId);
        }
    }

    // A kill that completes the auto quest sends the hero on to hand it in.
    public void CheckQuestCreature(uint templateId)
    {
        if (AutoQuestPrototype == null || AutoQuestPrototype.condition_id != templateId)
        {
            return;
        }
        QuestLog questLog = GetQuestLogById(AutoQuestPrototype.Id);
        if (questLog != null && questLog.CanBeFinished)
        {
            GoToQuester(AutoQuestPrototype.Id);
        }
    }

    /// <summary>
    /// A realm quest id of 0 leaves the map unchanged.
    /// </summary>
    public void CalcNextQuest(uint realmId, uint realmQuestId)
    {
        if (realmQuestId != 0)
        {
            m_QuestRealmMap[realmId] = realmQuestId;
        }
    }

    /// <summary>
    /// Only realm-type quests are recorded; null or other types are ignored.
    /// </summary>
    public void CalcNextQuest(QuestPrototype questProto)
    {
        if (questProto != null && questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_REALM)
        {
            CalcNextQuest(DataManager.GetRealmIdByQuestId(questProto.Id), questProto.Id);
        }
    }

    public void GoToQuester(uint questId)
    {
        QuestPrototype proto;
        if (!QuestPrototype.mTemplateList.TryGetValue(questId, out proto))
        {
            return;
        }
        // Set before routing, so CheckQuestCreature follows this quest from now on, even when no
        // route can be found.
        AutoQuestPrototype = proto;
        QuestLog questLog = GetQuestLogById(questId);
        // Order of checks: not taken goes to the giver to accept, finishable goes to the finisher,
        // failed goes back to the giver, and anything else is carried out.
        if (questLog == null)
        {
            AutoWayToNpc(proto.questGiverId, proto, MoveToAction.MoveToType.MOVE_TO_ACCEPT_QUEST, 0);
        }
        else if (questLog.CanBeFinished)
        {
            AutoWayToNpc(proto.questFinishedId, proto, MoveToAction.MoveToType.MOVE_TO_FINISHED_QUEST, 0);
        }
        else if (questLog.Fialed)
        {
            AutoWayToNpc(proto.questGiverId, proto, MoveToAction.MoveToType.MOVE_TO_FAILED_QUEST, 0);
        }
        else
        {
            // Condition types 18 and 7 make the move target a creature; every other type executes
            // the quest.
            MoveToAction.MoveToType moveType = (proto.condition_type == 18U || proto.condition_type == 7U)
                ? MoveToAction.MoveToType.MOVE_TO_CREATURE
                : MoveToAction.MoveToType.MOVE_TO_EXECUTE_QUEST;
            if (proto.nav_npcId != 0)
            {
                AutoWayToNpc(proto.nav_npcId, proto, moveType, 0);
            }
            else
            {
                // With no navigation NPC the hero does not walk: the action is filled in and its
                // arrival handling runs at once, as if the hero had reached the spot.
                m_moveToAction.Clean();
                m_moveToAction.questPrototype = proto;
                m_moveToAction.moveType = moveType;
                m_moveToAction.OnMoveFinished(true);
            }
        }
    }

    public void AutoWayToNpc(uint npcId, QuestPrototype questProto = null, MoveToAction.MoveToType moveType = MoveToAction.MoveToType.MOVE_TO_NONE, uint param = 0)
    {
        if (npcId == 0)
        {
            return;
        }
        // The action is cleared first, so fields left from an earlier walk cannot leak into this
        // one.
        m_moveToAction.Clean();
        m_moveToAction.NpcId = npcId;
        m_moveToAction.questPrototype = questProto;
        m_moveToAction.moveType = moveType;
        m_moveToAction.paramaction = param;

        Vector3 position = Vector3.zero;
        float orientation = 0f;
        ObjectDef.OBJECT_TYPE objType = ObjectDef.OBJECT_TYPE.TYPE_NPC;
        // The position is taken from the map table first; an NPC missing there must exist as a
        // live object, or the action is cleared and nothing moves.
        if (!DataManager.GetGMapPosition(npcId, ref position, ref orientation, ref objType))
        {
            LocatableController npc = AppGame.Instance.GetGameObject(npcId);
            if (npc == null)
            {
                m_moveToAction.Clean();
                return;
            }
            position = npc.PositionReal;
        }
        // The map id is the NPC id shifted right by ten bits: NPC 5121 (5 × 1024 + 1) lies on map
        // 5.
        GoToPosition(npcId >> 10, position, NPC_TALK_DISTANCE);
    }

    // The gang map is an instance: outside it the hero enters first, and the walk goes on once
    // the map has loaded.
    public void AutoWayToGangNpc(uint gangId, uint npcId, MoveToAction.MoveToType moveType = MoveToAction.MoveToType.MOVE_TO_NONE, uint param = 0)
    {
        // Already on a gang map, and not another gang's, the walk goes straight there.
        if (mapInfo != null && mapInfo.maptype == (uint)ENUM_MAPTYPE.MAPTYPE_GANG && !IsInOtherGang)
        {
            AutoWayToNpc(npcId, null, moveType, param);
            return;
        }
        m_moveToAction.Clean();
        m_moveToAction.NpcId = npcId;
        m_moveToAction.moveType = moveType;
        m_moveToAction.paramaction = param;
        // The NPC is stored in the action with no road, so ContinueAutoWay skips the road check
        // and calls AutoWayToNpc once the gang map has loaded.
        m_moveToAction.autoTargetMapID = npcId >> 10;
        m_autoWayPending = true;
        GameServerSession.m_GangHandler.SendEnterMapInstance(gangId, false);
    }

    public void AutoWayToPosition(ushort mapId, Vector3 position, float radius)
    {
        // With NpcId 0, a walk resumed after a map change goes through GoToPosition, not
        // AutoWayToNpc.
        m_moveToAction.NpcId = 0;
        GoToPosition(mapId, position, radius);
    }

    public void ToNpcForm(uint npcFlag)
    {
        // Nothing happens unless some NPC provides this function, that is, a positive id.
        int npcId = DataManager.GetNpcIdByFunction((NpcPrototype.NPCFlags)npcFlag);
        if (npcId > 0)
        {
            AutoWayToNpc((uint)npcId, null, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, npcFlag);
        }
    }

    public void CleanAutoWayInfo()
    {
        m_moveToAction.Clean();
        m_autoWayPending = false;
    }

    // A walk to a door keeps its road for ContinueAutoWay, whether it reaches the door or the map
    // entry stops it; broken off on its own map (a drag), it ends as a walk there ends.
    public void OnMoveFinished(bool isReach)
    {
        Controller.m_PlayerAIController.ProcessMoveEnd();
        List<TeleportPrototype> road = m_moveToAction.m_curTeleporterList;
        if (m_autoWayPending && road != null)
        {
            // The walk is dropped only when it ended short and the hero is still on the map where
            // the road starts; otherwise the road is kept for the map load.
            if (!isReach && mapInfo.id == road[0].mapId)
            {
                CleanAutoWayInfo();
                Controller.EndAutoAction();
            }
            return;
        }
        // Walks without a pending road hand their result to the action itself.
        m_moveToAction.OnMoveFinished(isReach);
    }

    // On another map the hero walks to the first teleporter of the road there; the walk is taken
    // up again when the map that door leads to has loaded (ContinueAutoWay). Auto-fight lets such a
    // walk go as it lets a move by hand, and its end (OnMoveFinished) keeps or clears the combat spot.
    private void GoToPosition(uint mapId, Vector3 position, float radius)
    {
        if (Controller == null)
        {
            return;
        }
        // The final destination is stored even for a teleporter hop, so ContinueAutoWay can search
        // again from the next map.
        m_moveToAction.destPosition = position;
        m_moveToAction.destRadius = radius;
        m_moveToAction.autoTargetMapID = mapId;
        // Each call starts without a road or pending flag, so a walk on the same map leaves no
        // stale hop behind.
        m_moveToAction.m_curTeleporterList = null;
        m_autoWayPending = false;

        // A map id of 0, an unknown current map, or the same map means a direct walk.
        if (mapId == 0 || mapInfo == null || mapId == mapInfo.id)
        {
            FindWay(position, radius);
            return;
        }

        List<TeleportPrototype> road = DataManager.searchRoad(mapInfo.id, mapId);
        // When no road links the two maps, the whole walk is cleared.
        if (road == null || road.Count == 0)
        {
            CleanAutoWayInfo();
            return;
        }
        m_moveToAction.m_curTeleporterList = road;
        m_moveToAction.autoWayFindTeleporter = road[0].id;
        m_autoWayPending = true;
        // Radius 0: the hero must step onto the teleporter itself for it to take him.
        FindWay(new Vector3(road[0].x, road[0].y, road[0].z), 0f);
    }

    // The AI pauses only for a walk that runs: the movement can refuse it, or find the hero there
    // already and end it at once.
    private void FindWay(Vector3 position, float radius)
    {
        MovementComponent movement = Controller.m_MovementComponent;
        if (movement.AutoFindWay(position, radius, OnMoveFinished) && movement.m_eMoveMethod == MovementComponent.MOVE_MEHTOD.CHAR_NAV)
        {
            Controller.m_PlayerAIController.ProcessMoveBegin();
        }
    }

    public void ContinueAutoWay()
    {
        if (!m_autoWayPending || mapInfo == null)
        {
            return;
        }
        // Cleared before resuming; GoToPosition sets it again if another hop is needed.
        m_autoWayPending = false;
        MoveToAction action = m_moveToAction;
        // Landing on a map other than the one the first door leads to ends the walk instead of
        // following a road that no longer applies.
        if (action.m_curTeleporterList != null && action.m_curTeleporterList[0].target_mapid != mapInfo.id)
        {
            CleanAutoWayInfo();
            return;
        }
        if (action.NpcId != 0)
        {
            AutoWayToNpc(action.NpcId, action.questPrototype, action.moveType, action.paramaction);
        }
        else
        {
            GoToPosition(action.autoTargetMapID, action.destPosition, action.destRadius);
        }
    }
}
