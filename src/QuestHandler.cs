/*
 * Handles the client side of the quest protocol: it binds quest, realm and instance packet types
 * to handler methods, and it builds the outgoing quest request packets. Each incoming handler
 * reads its fields in a fixed order and then updates state on the hero, such as quest logs, the
 * gang quest list, ring counters and realm progress, or on ServerDataCache. It then posts
 * MPEventManager events so the UI refreshes. To accept or finish a quest from an NPC,
 * HandleQuestListResp picks one quest and calls AcceptQuest, FinishedQuest or UnFinishedQuest.
 * Those send the request at once, or start the WaitingNpcChatForm coroutine, guarded by the
 * coroutine mutex, whose NpcChatForm callback sends it later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ProtoTable;
using ZalleVik;

/// <summary>
/// Keeps no quest log of its own: quest state is read from and written to the hero and
/// ServerDataCache, and only the instance status fields further down are stored on this object.
/// </summary>
public class QuestHandler
{
    /// <summary>
    /// Caches the session's hero before InitHandler runs, because the registered handlers reach the
    /// hero through MyHero; the hero must already be set on the session at construction time.
    /// </summary>
    public QuestHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
    }

    /// <summary>
    /// Backing field for MyHero; many methods below also use the static Hero.MyHero, so both are
    /// expected to refer to the same hero.
    /// </summary>
    private Hero m_hero = null;
    private GameSession m_GameSession = null;

    public Hero MyHero
    {
        get { return this.m_hero; }
        set { this.m_hero = value; }
    }

    /// <summary>
    /// Writes one delegate per packet type into the session's _handles table, indexed by the enum
    /// value cast to int; a later call, or another class assigning the same slot, replaces the
    /// delegate for that packet type.
    /// </summary>
    public void InitHandler()
    {
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_CHECK_RESPONSE] = HandleRequestCreatureQuestStatus;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_LIST_RESPONSE] = HandleQuestListResp;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_ACCEPT_RESPONSE] = HandleQuestAccept;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_COMPLETE_RESPONSE] = HandleQuestComplete;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_RING_EXTRA_REWARD_RESPONSE] = HandleRingQuestExtraReward;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_ADD_OBJECTIVE_ITEM] = HandleQuestObjectiveAdd;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_REMOVE_OBJECTIVE_ITEM] = HandleQuestObjectiveRemove;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_FAILED_RESPONSE] = HandleQuestFailed;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_UPDATE_RESPONSE] = HandleQuestUpdate;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_UPDATE_CAN_BE_FINISH_RESPONSE] = HandleQuestUpdateCanBeFinish;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_DESTROY_RESPONSE] = HandleQuestDestroy;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_ACCEPTABLE_LIST_RESP] = HandleQuestAcceptableList;
        // The realm, instance status and escort packets are routed here as well as the pure quest
        // packets.
        m_GameSession._handles[(int)NetPacketType.SER_REALM_ID] = HandleRealmId;
        m_GameSession._handles[(int)NetPacketType.SER_REALM_QUEST_ID] = HandleRealmQuestId;
        m_GameSession._handles[(int)NetPacketType.SER_SHOW_QUEST_ITEM] = HandleShowQuestItem;
        m_GameSession._handles[(int)NetPacketType.SER_INSTANCE_STATUS_RESPONSE] = HandeInstanceStatus;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_RACE_REFRESH] = HandleQuestRaceRefresh;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_BEGIN_ESCORT] = HandleQuestBeginEscort;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_QUICK_FINISHED_RESP] = HandleQuestQuickFinishedResp;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_SHARE_CREATE_RESP] = HandleQuestShareCreate;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_SHARE_UPDATE_RESP] = HandleQuestShareUpdate;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_STUDENTQUESTINFO_RESP] = HandleQuestStudentQuestInfo;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_SHARE_TEAM_MASTER_REQUEST] = HandleQuestShareTeamMasterRequest;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_CREATE_QUEST_CREATURE_RESP] = HandleQuestCreateQuestCreatureResp;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_TEAM_PERFORM_RESP] = HandleQuestTeamAccpet;
        m_GameSession._handles[(int)NetPacketType.SER_QUEST_TEAM_FINISHALL_RESP] = HandleQuestTeamFinishAll;
        m_GameSession._handles[(int)NetPacketType.SER_REWARD_MIRROR_QUEST_RESP] = HandleRewardMirrorQuest;
        m_GameSession._handles[(int)NetPacketType.SER_RING_QUEST_ERROR] = HandleRingQuestError;
    }

    /// <summary>
    /// Returns true only when the hero holds the quest, the quest's finishing NPC equals npcId, the
    /// quest has a non-zero unfinishedChatId, and the coroutine mutex was acquired so the chat
    /// coroutine was started; any false result lets HandleQuestListResp fall back to the generic
    /// NPC dialog.
    /// </summary>
    public bool UnFinishedQuest(uint npcId, uint questId)
    {
        QuestLog questLog = MyHero.GetQuestLogById(questId);
        // npcId is compared with questFinishedId, so callers pass the low part of the NPC guid
        // (HandleQuestListResp uses GET_LOW_GUID).
        if (questLog == null || questLog.m_questProto.questFinishedId != npcId)
        {
            return false;
        }

        StringQuest stringQuestProto = null;
        if (!StringQuest.mTemplateList.TryGetValue(questId, out stringQuestProto))
        {
            return false;
        }

        if (stringQuestProto.unfinishedChatId == 0)
        {
            return false;
        }

        // If another WaitingNpcChatForm is already holding the mutex, no chat is started and false
        // is returned.
        if (AppGame.Instance._coroutineMutex.try_lock(CoroutineType.WaitingNpcChatForm))
        {
            // The callback is null, so closing this chat sends nothing to the server.
            AppGame.Instance.StartCoroutine(
                WaitingNpcChatForm(questLog.m_questProto.needClickNpc == 0,
                npcId, questId, stringQuestProto.unfinishedChatId, null));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses the chat shown before the accept request goes out: first the quest's own
    /// accpetChatId, then, when isCheck is true, the previous quest's finishedChatId. Example:
    /// quest 1002 has accpetChatId 0 and its previous quest 1001 has finishedChatId 55; with
    /// isCheck true, chat 55 is shown and _SendAcceptQuest fires when it closes. With chat id 0 the
    /// packet is sent at once.
    /// </summary>
    public void AcceptQuest(ulong giverGuid, uint questId, bool isCheck = true)
    {
        StringQuest stringQuestProto = null;
        // TryGetValue leaves the out value null when the quest has no string entry, which the null
        // checks below treat as "no chat".
        StringQuest.mTemplateList.TryGetValue(questId, out stringQuestProto);

        QuestPrototype questPrototype = null;
        QuestPrototype.mTemplateList.TryGetValue(questId, out questPrototype);

        uint chatMenuId = 0;

        if (stringQuestProto != null && stringQuestProto.accpetChatId != 0)
        {
            chatMenuId = stringQuestProto.accpetChatId;
        }

        // HandleQuestListResp passes isCheck false, so the previous quest's finishing chat is
        // never borrowed on that path; questPrototype is read here, so the quest must exist in
        // QuestPrototype.mTemplateList.
        if (isCheck && chatMenuId == 0)
        {
            // Reuses stringQuestProto for the previous quest; a failed lookup sets it to null, so
            // the check below then keeps chatMenuId at 0.
            StringQuest.mTemplateList.TryGetValue(questPrototype.previous_quest_id, out stringQuestProto);
            if (stringQuestProto != null && stringQuestProto.finishedChatId != 0)
            {
                chatMenuId = stringQuestProto.finishedChatId;
            }
        }

        if (chatMenuId == 0)
        {
            SendAcceptQuest(giverGuid, questId);
        }
        else
        {
            // When the mutex is busy, neither the chat nor the accept packet happens for this
            // call.
            if (AppGame.Instance._coroutineMutex.try_lock(CoroutineType.WaitingNpcChatForm))
            {
                AppGame.Instance.StartCoroutine(
              WaitingNpcChatForm(questPrototype.needClickNpc == 0,
                  ObjectDef.GET_LOW_GUID(giverGuid), questId, chatMenuId, new NpcChatForm.OnFinished(_SendAcceptQuest)));
            }
        }
    }

    /// <summary>
    /// Sends the finish request only for a quest the hero currently holds; without a finishedChatId
    /// it sends at once, otherwise it shows the finishing chat first and sends through
    /// _SendFinishQuest. bSound defaults to false here, although the coroutine's own default is
    /// true.
    /// </summary>
    public void FinishedQuest(ulong giverGuid, uint questId, bool bSound = false)
    {
        StringQuest stringQuestProto = null;
        StringQuest.mTemplateList.TryGetValue(questId, out stringQuestProto);

        QuestLog questLog = MyHero.GetQuestLogById(questId);
        if (questLog == null)
        {
            return;
        }

        if (stringQuestProto == null || stringQuestProto.finishedChatId == 0)
        {
            SendFinishQuest(giverGuid, questId);
        }
        else
        {
            if (AppGame.Instance._coroutineMutex.try_lock(CoroutineType.WaitingNpcChatForm))
            {
                AppGame.Instance.StartCoroutine(
              WaitingNpcChatForm(questLog.m_questProto.needClickNpc == 0,
                  ObjectDef.GET_LOW_GUID(giverGuid), questId, stringQuestProto.finishedChatId, new NpcChatForm.OnFinished(_SendFinishQuest), bSound));
            }
        }
    }

    /// <summary>
    /// Reads one uint error code; code 1 asks the session to buy more ring quest times through the
    /// VIP service type, and any other code is ignored.
    /// </summary>
    public void HandleRingQuestError(NetPacket recvPacket)
    {
        uint errorCode = 0;

        recvPacket.Read(out errorCode);

        if (errorCode == 1)
        {
            Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_QUEST_RING_BUY_TIMES);
        }
    }

    /// <summary>
    /// Packet layout: NPC guid (ulong), chat id (int), quest count (byte), then one slot (uint) and
    /// quest id (uint) per quest. The parsed list is cached in ServerDataCache._npcDialogQuestList,
    /// and one quest is chosen to act on immediately.
    /// </summary>
    public void HandleQuestListResp(NetPacket recvPacket)
    {
        ulong npcGuid;
        recvPacket.Read(out npcGuid);

        ServerDataCache.Instance._npcDialogQuestList.objGUID = npcGuid;
        LocatableController lc = AppGame.Instance.GetGameObject(npcGuid);
        ServerDataCache.Instance._npcDialogQuestList.gameObject = lc.gameObject;

        int chatId = 0;
        recvPacket.Read(out chatId);
        ServerDataCache.Instance._npcDialogQuestList.chatId = chatId;

        byte questsCount = 0;
        recvPacket.Read(out questsCount);

        // An empty list pops a localized message; parsing continues, but candocontentindex stays
        // -1, so nothing else is triggered.
        if (questsCount == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000282), true);
        }

        // questCount stores the full count sent by the server, even though at most four entries
        // are read below.
        ServerDataCache.Instance._npcDialogQuestList.questCount = questsCount;
        uint slot;
        uint questId;
        // Starts at -1 and becomes 0 as soon as any entry is read, so a single-quest list selects
        // that quest without the search below.
        int candocontentindex = -1;
        // Caps reading at four entries; any further entries remain unread in the packet.
        for (uint i = 0; i < Math.Min((uint)questsCount, 4u); ++i)
        {
            UIQuestItemData questData = new UIQuestItemData();
            recvPacket.Read(out slot);
            recvPacket.Read(out questId);
            questData.questId = questId;
            // The low byte of slot is the status and the bits from 16 up are the type; for
            // example, slot 0x00030002 gives status 2 and type 3.
            questData.questStatusAndType.questStatus = (QUEST_STATUS)(slot & 0xff);
            questData.questStatusAndType.questType = (QUEST_TYPE)(slot >> 16);
            ServerDataCache.Instance._npcDialogQuestList.questList[i] = questData;
            candocontentindex = 0;
        }

        // With two or more quests, the first entry whose log is finishable (or whose slot is 224)
        // wins. Otherwise the last AVAILABLE entry is chosen. If neither exists, the generic NPC
        // dialog form is opened and the method returns.
        if (questsCount > 1)
        {
            int inprogrescontentindex = -1;
            // Loops up to the same cap of 4 as the read loop, so only entries filled by this
            // packet are examined.
            for (int index = 0; index < Math.Min((int)questsCount, 4); ++index)
            {
                QuestLog qlog = Hero.MyHero.GetQuestLogById(ServerDataCache.Instance._npcDialogQuestList.questList[index].questId);
                if (qlog != null)
                {
                    if (qlog.CanBeFinished || qlog.GetSlot() == 224)
                    {
                        candocontentindex = index;
                        break;
                    }
                }

                // A later AVAILABLE entry overwrites an earlier one, so for statuses
                // [NOT_FINISHED, AVAILABLE, AVAILABLE] with no finishable log, index 2 is chosen.
                if (ServerDataCache.Instance._npcDialogQuestList.questList[index].questStatusAndType.questStatus == QUEST_STATUS.QMGR_QUEST_AVAILABLE)
                {
                    inprogrescontentindex = index;
                }
            }

            if (candocontentindex == -1)
            {
                if (inprogrescontentindex == -1)
                {
                    MPEventManager.Instance.AddNewEvent(MPETypes.NPC_DIALOG);
                    MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NPCDAILG);
                    return;
                }
                else
                {
                    candocontentindex = inprogrescontentindex;
                }
            }
        }

        // Acts on the chosen entry by status; statuses other than FINISHED, AVAILABLE and
        // NOT_FINISHED do nothing.
        if (candocontentindex != -1)
        {
            UIQuestItemData questData = ServerDataCache.Instance._npcDialogQuestList.questList[candocontentindex];
            if (questData.questStatusAndType.questStatus == QUEST_STATUS.QMGR_QUEST_FINISHED)
            {
                FinishedQuest(npcGuid, questData.questId);
            }
            else if (questData.questStatusAndType.questStatus == QUEST_STATUS.QMGR_QUEST_AVAILABLE)
            {
                // isCheck is false, so only the quest's own accept chat can delay the request.
                AcceptQuest(npcGuid, questData.questId, false);
            }
            else if (questData.questStatusAndType.questStatus == QUEST_STATUS.QMGR_QUEST_NOT_FINISHED)
            {
                // The generic dialog opens only when UnFinishedQuest did not start a chat of its
                // own.
                if (!UnFinishedQuest(ObjectDef.GET_LOW_GUID(npcGuid), questData.questId))
                {
                    MPEventManager.Instance.AddNewEvent(MPETypes.NPC_DIALOG);
                    MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NPCDAILG);
                }
            }
        }
    }

    /// <summary>
    /// Polls once per frame until the main view is the topmost form, the hero and controller exist,
    /// fashion loading is done, no tutorial runs and the camera is in follow mode. It then waits
    /// for the NPC chat screen colour effect to finish, and only then pushes and fills NpcChatForm.
    /// </summary>
    IEnumerator WaitingNpcChatForm(bool isShowLittleForm, uint npcId, uint questid, uint chatId, NpcChatForm.OnFinished callback, bool bsound = true)
    {
        // The null checks on Hero.MyHero and its Controller come before the member accesses in
        // this short-circuit chain, so a missing hero just keeps the loop waiting.
        while (!MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_MAINVIEW)
            || Hero.MyHero == null || Hero.MyHero.Controller == null || Hero.MyHero.Controller.m_FashionComponet.IsLoading() || Hero.MyHero.Controller.m_TutorialComponent.IsInTutorial
            || CameraController.Instance.GetCameraCtrlType() != CameraCtrlType.Camera_Follow)
        {
            yield return new WaitForEndOfFrame();
        }

        while (!FormManager.Instance.GetNpcChatScreenToColorEffect().IsFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        NpcChatForm npcChatForm = MainUILayer.Instance.PushForm("NpcChatForm") as NpcChatForm;
        // isShowLittleForm picks the compact chat type; callers derive it from needClickNpc being
        // 0.
        npcChatForm.SetData((isShowLittleForm ? NpcChatForm.NPC_CHAT_TYPE.NPC_CHAT_LITTLE : NpcChatForm.NPC_CHAT_TYPE.NPC_CHAT_DAILOG),
            chatId, npcId, questid, callback, bsound);
    }

    /// <summary>
    /// Adapts SendFinishQuest to the NpcChatForm.OnFinished signature; the chat menu id is dropped.
    /// </summary>
    void _SendFinishQuest(ulong objGuid, uint questId, uint chatMenuId)
    {
        SendFinishQuest(objGuid, questId);
    }

    /// <summary>
    /// Same adapter for SendAcceptQuest, also dropping the chat menu id.
    /// </summary>
    void _SendAcceptQuest(ulong objGuid, uint questId, uint chatMenuId)
    {
        SendAcceptQuest(objGuid, questId);
    }

    /// <summary>
    /// Writes the object guid and quest id after InitMemory(256); questId defaults to 0 when no
    /// particular quest is meant.
    /// </summary>
    public void SendGetQuests(ulong objGuid, uint questId = 0)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_CHECK);
        pkt.InitMemory(256);
        pkt.Write(objGuid);
        pkt.Write(questId);

        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Carries no payload; the packet type alone forms the request.
    /// </summary>
    public void SendRingQuestAccept()
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_ACCEPT_RING_REQUEST);

        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Payload is the object guid followed by the slot id, in that order.
    /// </summary>
    public void SendQuestFailed(ulong objGuid, uint slotId)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_FAILED);
        pkt.InitMemory(256);
        pkt.Write(objGuid);
        pkt.Write(slotId);

        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Writes only the guid and, unlike the payload packets around it, calls no InitMemory first.
    /// </summary>
    public void SendRequestObjectQuestStatus(ulong objGUID)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_CHECK_REQUEST);
        pkt.Write(objGUID);

        m_GameSession.SendPacket(pkt);

    }

    /// <summary>
    /// Packet layout: a byte count, then pairs of guid (ulong) and status (uint). Both fields of
    /// every pair are read before any check, so skipped pairs keep the read position aligned. Only
    /// unit-type guids whose loaded controller is an NpcController with Npc data get the status.
    /// </summary>
    public void HandleRequestCreatureQuestStatus(NetPacket recvPacket)
    {
        byte objcount = 0;
        recvPacket.Read(out objcount);
        ulong questObjGUID = 0;
        uint questStatus = 0;

        for (byte index = 0; index < objcount; ++index)
        {
            recvPacket.Read(out questObjGUID);
            recvPacket.Read(out questStatus);
            uint type = ObjectDef.GET_TYPE(questObjGUID);
            if (ObjectDef.IS_TYPE(type, ObjectType.OBJECT_TYPE_UNIT))
            {
                LocatableController lc = AppGame.Instance.GetGameObject(questObjGUID);
                if (lc == null)
                {
                    // continue is safe here because this pair's guid and status were already
                    // consumed.
                    continue;
                }
                NpcController npc = lc as NpcController;
                if (npc == null)
                {
                    continue;
                }
                Npc npcClientData = npc.GetLocatable<Npc>();
                if (npcClientData != null)
                {
                    npcClientData.SetGiverQuestStatus(questStatus);
                }
            }
        }
    }

    /// <summary>
    /// QuestLog.Init parses the rest of the packet. When it fails, only the status request at the
    /// end is sent. When it succeeds, the steps run in this order: update event, tutorial trigger,
    /// adding the log, counters, messages, auto-navigation, the hidden NPC, realm unlock and the
    /// record field, then QUEST_ACCEPT with the slot.
    /// </summary>
    public void HandleQuestAccept(NetPacket recvPacket)
    {
        QuestLog questLog = new QuestLog();
        if (questLog.Init(recvPacket))
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);

            // The tutorial is triggered before the log is added, and its result decides further
            // down whether auto-navigation is cancelled.
            bool isTutoriring = MyHero.Controller.m_TutorialComponent.TriggerTutorial(questLog.m_questProto.Id, true);

            MyHero.AddQuestLog(questLog);

            if (questLog.m_questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING_FAST ||
                questLog.m_questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING)
            {
                // Ring quests post a daily-count refresh on accept; the counters themselves are
                // only changed on completion or destroy.
                MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_DAILY_COUNT_UPDATE);
            }

            if (questLog.GetQuestType() == QUEST_TYPE.QUEST_TYPE_GANG)
            {
                if (Hero.MyHero.gangQuestList != null)
                {
                    // The gang entry is updated only when an index was found (not -1), the index
                    // is within the list, and the stored ushort id matches the quest id truncated
                    // to ushort; state 1 marks it accepted, while completion sets 2 and a reset
                    // sets 0.
                    int gangQuestIndex = Hero.MyHero.GetQuestGangSlot(questLog.m_questProto.Id);
                    if (gangQuestIndex != -1 && gangQuestIndex < Hero.MyHero.gangQuestList.Count
                        && Hero.MyHero.gangQuestList[gangQuestIndex].questid == (ushort)questLog.m_questProto.Id)
                    {
                        Hero.MyHero.gangQuestList[gangQuestIndex].state = 1;
                    }
                }
                MPEventManager.Instance.AddNewEvent(MPETypes.GANG_QUEST_LIST);
            }

            if (questLog.m_questProto.condition_type == 7)
            {
                // Pops a localized message formatted with the creature name for condition_id.
                HintUILayer.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(520000281), DataManager.GetCreatureName(questLog.m_questProto.condition_id)), true);
            }

            // A quest with no navigation NPC that started a tutorial clears the auto quest instead
            // of moving the hero.
            if (questLog.m_questProto.nav_npcId == 0 && isTutoriring)
            {
                Hero.MyHero.AutoQuestPrototype = null;
            }
            else
            {
                // With an auto quest running, navigation starts only for that quest, its next
                // quest, or quest type 6 and the fast and senior ring types; with no auto quest,
                // every accepted quest is checked.
                if (Hero.MyHero.AutoQuestPrototype != null)
                {
                    if (Hero.MyHero.AutoQuestPrototype.next_quest_id == questLog.GetQuestId() || MyHero.AutoQuestPrototype.Id == questLog.GetQuestId())
                    {
                        AutoCheckQuest(questLog);
                    }
                    else if (questLog.m_questProto.questType == 6
                        || questLog.m_questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING_FAST
                        || questLog.m_questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING_SENIOR)
                    {
                        AutoCheckQuest(questLog);
                    }
                }
                else if (Hero.MyHero.AutoQuestPrototype == null)
                {
                    AutoCheckQuest(questLog);
                }

                // Achieve-type quests call AutoCheckQuest here whatever the branch above did.
                if (questLog.m_questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_ACHIEVE)
                {
                    AutoCheckQuest(questLog);
                }
            }

            // A quest with a hide NPC disables that NPC's logic while the quest is held;
            // HandleQuestComplete re-enables it and removes it.
            if (questLog.GetHideNpc() != 0)
            {
                LocatableController npc = AppGame.Instance.GetGameObjectComponent<LocatableController>(questLog.GetHideNpc());
                if (npc != null)
                {
                    npc.SetLogicActive(false);
                }
            }

            if (questLog.m_questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_REALM)
            {
                Hero.MyHero.Controller.CheckShowFunctionUnLock(true);
            }

            // A bit test on special_flags; when the record flag is set, condition_ext3 is copied
            // into the hero's special quest record field.
            if ((questLog.m_questProto.special_flags & (int)QUEST_FLAGS.QUEST_FLAG_UPDATE_RECORD) != 0)
            {
                MyHero.SetU32Value(EUnitFields.UNIT_FIELD_SPECIAL_QUEST_RECORD, questLog.m_questProto.condition_ext3);
            }

            MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_ACCEPT, questLog.GetSlot());
        }

        // Sent whether or not Init succeeded.
        SendUpdateQuestStatus();
    }

    /// <summary>
    /// Starts navigation to the quest's quester unless the hero has no controller, the quest type
    /// is 9, or the quest's condition is the invalid condition.
    /// </summary>
    private void AutoCheckQuest(QuestLog pQuest)
    {
        if (Hero.MyHero.Controller == null)
        {
            return;
        }

        if (pQuest.m_questProto.questType == 9)
        {
            return;
        }

        if (pQuest.m_questProto.condition_type != (uint)QUEST_CONDITION.QUEST_COND_INVAIL_CONDITION)
        {
            Hero.MyHero.GoToQuester(pQuest.GetQuestId());
        }


    }

    /// <summary>
    /// Packet layout: quest id (uint), isOnline (bool), reward money (float). It returns early only
    /// when the hero has no log for the quest and isOnline is false; with isOnline true, rewards
    /// and counters are processed even without a log.
    /// </summary>
    public void HandleQuestComplete(NetPacket recvPacket)
    {
        uint questId;
        recvPacket.Read(out questId);

        bool isOnline;
        recvPacket.Read(out isOnline);

        float rewardMoney;
        recvPacket.Read(out rewardMoney);

        QuestLog questLog = MyHero.GetQuestLogById(questId);
        if (questLog == null && !isOnline)
        {
            return;
        }

        QuestPrototype questProto = null;
        QuestPrototype.mTemplateList.TryGetValue(questId, out questProto);

        if (questProto != null)
        {
            if (MainView.Instance != null)
            {
                MainView.Instance.ShowQuestReward(questId, rewardMoney);
            }

            // A fast ring quest counts only when it is the last of its chain (next_quest_id 0),
            // whereas every plain ring quest counts.
            if (questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING_FAST)
            {
                if (questProto.next_quest_id == 0)
                {
                    MyHero.m_ringdcCount += 1;
                    MyHero.m_ringPerCount += 1;
                    MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_DAILY_COUNT_UPDATE);
                }
            }
            else if (questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING)
            {
                MyHero.m_ringdcCount += 1;
                MyHero.m_ringPerCount += 1;
                MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_DAILY_COUNT_UPDATE);
            }
            else if (questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_GANG)
            {
                // The gang index is looked up before the branch; the last quest of a chain
                // increments the finished count and marks the entry 2, and any other quest
                // advances the entry to the next quest id with state 0.
                int gangQuestIndex = Hero.MyHero.GetQuestGangSlot(questProto.Id);
                if (questProto.next_quest_id == 0)
                {
                    MyHero.gangQuestFinishedCount++;
                    if (Hero.MyHero.gangQuestList != null && gangQuestIndex != -1
                        && Hero.MyHero.gangQuestList.Count > gangQuestIndex
                        && Hero.MyHero.gangQuestList[gangQuestIndex].questid == (ushort)questId)
                    {
                        Hero.MyHero.gangQuestList[gangQuestIndex].state = 2;
                    }
                }
                else
                {
                    if (Hero.MyHero.gangQuestList != null && gangQuestIndex != -1
                        && Hero.MyHero.gangQuestList.Count > gangQuestIndex
                        && Hero.MyHero.gangQuestList[gangQuestIndex].questid == (ushort)questId)
                    {
                        Hero.MyHero.gangQuestList[gangQuestIndex].questid = (ushort)questProto.next_quest_id;
                        Hero.MyHero.gangQuestList[gangQuestIndex].state = 0;
                    }
                }

                MPEventManager.Instance.AddNewEvent(MPETypes.GANG_QUEST_LIST);
            }
            else if (questProto.questType == 2)
            {
                // Records the quest as the latest one done for its realm, keyed by the realm id
                // derived from the quest id.
                Hero.MyHero.m_QuestRealmMap[DataManager.GetRealmIdByQuestId(questProto.Id)] = questProto.Id;
            }
            else if (questProto.questType == 9)
            {
                string rewardText = String.Format(DataManager.GetStringLangById(520000280), questProto.reward_money);
                HintUILayer.Instance.PopMsgBox(rewardText, true);
            }
            else if (questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_ACHIEVE && questProto.next_quest_id == 0
                && Hero.MyHero.m_QuestLogs[0] != null)
            {
                Hero.MyHero.GoToQuester(Hero.MyHero.m_QuestLogs[0].GetQuestId());
            }

            if (questProto.condition_type == (uint)QUEST_CONDITION.QUEST_COND_REBORN_TODAY)
            {
                // The count is clamped to 2 before formatting: currRevivalNum 0 gives 0 and 70, 1
                // gives 1 and 140, and 3 or more gives 2 and (2 + 1) * 70 = 210.
                uint dayRevivalNum = Hero.MyHero.currRevivalNum;
                if (dayRevivalNum >= 3)
                {
                    dayRevivalNum = 2;
                }
                HintUILayer.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(520000279), DataManager.GetChineseNum((int)dayRevivalNum), (dayRevivalNum + 1) * 70), true);
            }

            if (questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_REALM)
            {
                Hero.MyHero.Controller.CheckShowFunctionUnLock(true);
            }
        }

        // The completion event carries the quest id as UID and isOnline as its single parameter,
        // and it is posted before the log is removed.
        MPEventArgs argsCompl = new MPEventArgs();
        argsCompl.Type = MPETypes.QUEST_COMPLETE;
        argsCompl.UID = questProto.Id;
        argsCompl.Params.Add(isOnline);

        MPEventManager.Instance.AddNewEvent(argsCompl);

        MyHero.RemoveQuestLog(questProto.Id);

        // The steps below need the log the hero held before completion.
        if (questLog != null)
        {
            if (questLog.GetHideNpc() != 0)
            {
                LocatableController npc = AppGame.Instance.GetGameObjectComponent<LocatableController>(questLog.GetHideNpc());
                if (npc != null)
                {
                    // The hidden NPC is reactivated, its unit object is deleted by a guid built
                    // from the low id, and any auto action is ended.
                    npc.SetLogicActive(true);
                    AppGame.Instance.DeleteGameObject(ObjectDef.MAKE_GUID(TypeId.TYPEID_UNIT, questLog.GetHideNpc()));
                    Hero.MyHero.Controller.EndAutoAction();
                }
            }

            MyHero.Controller.m_TutorialComponent.TriggerTutorial(questLog.m_questProto.Id, false);

            // Only logs whose slot is 113 or lower trigger a quest status request after
            // completion.
            if (questLog.GetSlot() <= 113)
            {
                SendUpdateQuestStatus();
            }

            // Realm progress follows the chain: it moves to the next quest in the same realm, or
            // else to realm id + 1 starting at that realm's beginQuestId; when no next realm
            // exists in the table, the realm id and quest id stay unchanged.
            if (questProto.questType == (uint)QUEST_TYPE.QUEST_TYPE_REALM)
            {
                if (questProto.next_quest_id != 0)
                {
                    Hero.MyHero.m_RealmQuestId = (uint)questProto.next_quest_id;
                    MyHero.CalcNextQuest(Hero.MyHero.m_RealmId, Hero.MyHero.m_RealmQuestId);
                }
                else
                {
                    RealmPrototype questPro = null;
                    if (RealmPrototype.mTemplateList.TryGetValue(Hero.MyHero.m_RealmId + 1, out questPro))
                    {
                        Hero.MyHero.m_RealmId += 1;
                        Hero.MyHero.m_RealmQuestId = questPro.beginQuestId;
                        MyHero.CalcNextQuest(Hero.MyHero.m_RealmId, Hero.MyHero.m_RealmQuestId);
                    }
                }
            }
        }

        if (Hero.MyHero.AutoQuestPrototype != null && Hero.MyHero.AutoQuestPrototype.Id == questProto.Id)//自动任务且是同一个任务
        {
            if (Hero.MyHero.AutoQuestPrototype.next_quest_id != 0)//如果有下一个任务
            {
                QuestPrototype nextQP = null;
                QuestPrototype.mTemplateList.TryGetValue(Hero.MyHero.AutoQuestPrototype.next_quest_id, out nextQP);
                if (nextQP != null && nextQP.questGiverId != Hero.MyHero.AutoQuestPrototype.questFinishedId)//如果无法直接交
                {
                    Hero.MyHero.GoToQuester(Hero.MyHero.AutoQuestPrototype.next_quest_id);
                }
            }
            else
            {
                Hero.MyHero.AutoQuestPrototype = null;
            }
        }
    }

    /// <summary>
    /// Has no payload; HandleRingQuestExtraReward shows a message only for result 0 and ignores
    /// other results.
    /// </summary>
    public void SendRingQuestExtraReward()
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_GET_RING_EXTRA_REWARD);
        m_GameSession.SendPacket(pkt);
    }

    public void HandleRingQuestExtraReward(NetPacket packet)
    {
        uint result;
        packet.Read(out result);

        if (result == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000278), true);
        }
    }

    /// <summary>
    /// Reads the quest entry and item id and hands both to the hero; HandleQuestObjectiveRemove
    /// reads the same layout for the opposite change.
    /// </summary>
    public void HandleQuestObjectiveAdd(NetPacket recvPacket)
    {
        uint questAddr;
        recvPacket.Read(out questAddr);

        uint itemId;
        recvPacket.Read(out itemId);

        MyHero.AddQuestObjective(questAddr, itemId);
    }

    public void HandleQuestObjectiveRemove(NetPacket recvPacket)
    {
        uint questAddr;
        recvPacket.Read(out questAddr);

        uint itemId;
        recvPacket.Read(out itemId);

        MyHero.RemoveQuestObjective(questAddr, itemId);
    }

    /// <summary>
    /// Reads slot then reason; only the slot is used, and it marks the matching log as failed. An
    /// unknown slot is ignored.
    /// </summary>
    public void HandleQuestFailed(NetPacket recvPacket)
    {
        uint slotId;
        recvPacket.Read(out slotId);

        uint reason;
        recvPacket.Read(out reason);

        QuestLog questLog = MyHero.GetQuestLogBySlot(slotId);
        if (questLog != null)
        {
            questLog.Fialed = true;
        }
    }

    /// <summary>
    /// Reads the quest entry and lets QuestLog.OnQuestUpdate parse the rest of the packet; for an
    /// entry the hero lacks, the rest stays unread.
    /// </summary>
    public void HandleQuestUpdate(NetPacket recvPacket)
    {
        uint questAddr;
        recvPacket.Read(out questAddr);

        QuestLog questLog = MyHero.GetQuestLogByEntry(questAddr);
        if (questLog != null)
        {
            questLog.OnQuestUpdate(recvPacket);
        }
    }

    /// <summary>
    /// Marks the quest finishable, makes it the secondary quest and posts an update. It then clears
    /// its kill objective mapping and refreshes that creature's name display. Finally it may move
    /// the hero to the quester: this happens for the running auto quest unless its condition is
    /// talking to an NPC, or when the log sits in the auto slot.
    /// </summary>
    public void HandleQuestUpdateCanBeFinish(NetPacket recvPacket)
    {
        uint questAddr;
        recvPacket.Read(out questAddr);

        QuestLog questLog = MyHero.GetQuestLogByEntry(questAddr);
        if (questLog != null)
        {
            Hero.MyHero.SecondaryQuestId = questLog.m_questProto.Id;

            MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);

            questLog.CanBeFinished = true;

            // The mapping is removed before the refresh so the creature is refreshed without the
            // kill objective entry.
            if (Hero.MyHero.m_KillObjective.ContainsKey(questAddr))
            {
                uint unitId = Hero.MyHero.m_KillObjective[questAddr];
                Hero.MyHero.m_KillObjective.Remove(questAddr);
                AppGame.Instance.RefreshCreatureUnitName(unitId);
            }

            if (MainView.Instance != null && questLog.m_questProto.questType != (uint)QUEST_TYPE.QUEST_TYPE_ACHIEVE)
            {
                MainView.Instance.DisplayQuestStateNote(null, false);
            }

            if (Hero.MyHero.AutoQuestPrototype != null && Hero.MyHero.AutoQuestPrototype.Id == questLog.GetQuestId())
            {
                if (Hero.MyHero.AutoQuestPrototype.condition_type != (int)QUEST_CONDITION.QUEST_COND_TALK_NPC)
                {
                    Hero.MyHero.GoToQuester(Hero.MyHero.AutoQuestPrototype.Id);
                }
            }
            else if (questLog.GetSlot() == (uint)SLOT_DEFINE.QUEST_AUTO)
            {
                Hero.MyHero.GoToQuester(questLog.m_questProto.Id);
            }

            // For the ghost map condition, the giver's object is reactivated only while the hero's
            // ghost map guid is 0.
            if (questLog.m_questProto.condition_type == (uint)QUEST_CONDITION.QUEST_COND_GHOST_MAP)
            {
                LocatableController lc = AppGame.Instance.GetGameObjectComponent<LocatableController>(questLog.m_questProto.questGiverId);
                if (lc != null)
                {
                    if (Hero.MyHero.ghostMapGUID.ghostGUID == 0)
                    {
                        lc.SetLogicActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the log first, then cleans up state that depends on the quest: a castbar progress
    /// bar that is showing this quest, the ring daily count, a news message, the ghost map giver,
    /// the gang entry and the auto quest. It recalculates the next quest and finally posts
    /// QUEST_REMOVE.
    /// </summary>
    public void HandleQuestDestroy(NetPacket recvPacket)
    {
        uint questId;
        recvPacket.Read(out questId);
        MyHero.RemoveQuestLog(questId);

        QuestPrototype questPro = null;
        QuestPrototype.mTemplateList.TryGetValue(questId, out questPro);

        if (HintUILayer.Instance.GetCastbarForm().GetShowQuestLog() != null &&
            HintUILayer.Instance.GetCastbarForm().GetShowQuestLog().GetQuestId() == questId)
        {
            HintUILayer.Instance.GetCastbarForm().EndShowProgreesBar(false);
        }

        // Destroying any ring quest resets the ring daily count to 0, unlike completion, which
        // increments it.
        if (questPro.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING_FAST ||
            questPro.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING)
        {
            Hero.MyHero.m_ringdcCount = 0;
        }

        if (questPro.condition_type == 7)
        {
            string text = string.Format(DataManager.GetStringLangById(520000277), DataManager.GetNpcName(questPro.questFinishedId));
            ScrollingNewsForm sForm = HintUILayer.Instance.GetScrollingForm();
            sForm.PushMessage(text);
        }

        if (questPro.condition_type == (uint)QUEST_CONDITION.QUEST_COND_GHOST_MAP)
        {
            LocatableController lc = AppGame.Instance.GetGameObjectComponent<LocatableController>(questPro.questGiverId);
            if (lc != null)
            {
                lc.ShowSelf(true, true);
            }
        }

        // The matching gang entry is reset to the first quest of its chain by following
        // previous_quest_id; for a chain 3001 → 3002 → 3003, destroying 3003 walks 3002, then 3001
        // (previous 0), and stores 3001 with state 0.
        if (questPro != null && questPro.questType == (uint)QUEST_TYPE.QUEST_TYPE_GANG && Hero.MyHero.gangQuestList != null)
        {
            for (int index = 0; index < Hero.MyHero.gangQuestList.Count; ++index)
            {
                if (Hero.MyHero.gangQuestList[index].questid == (ushort)questId)
                {
                    while (questPro != null && questPro.previous_quest_id != 0)
                    {
                        QuestPrototype.mTemplateList.TryGetValue(questPro.previous_quest_id, out questPro);
                    }

                    Hero.MyHero.gangQuestList[index].questid = (ushort)questPro.Id;
                    Hero.MyHero.gangQuestList[index].state = 0;
                    break;
                }
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_QUEST_LIST);
        }

        if (Hero.MyHero.AutoQuestPrototype != null && Hero.MyHero.AutoQuestPrototype.Id == questId)
        {
            Hero.MyHero.AutoQuestPrototype = null;
        }

        MyHero.CalcNextQuest(questPro);

        MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_REMOVE);
    }

    /// <summary>
    /// Replaces the cached acceptable list wholesale: it is cleared, then filled with count int
    /// ids; the count is a byte, so at most 255 ids arrive.
    /// </summary>
    public void HandleQuestAcceptableList(NetPacket recvPacket)
    {
        byte count = 0;
        recvPacket.Read(out count);
        ServerDataCache.Instance._acceptableList.Clear();
        for (int index = 0; index < count; ++index)
        {
            int listid = 0;
            recvPacket.Read(out listid);
            ServerDataCache.Instance._acceptableList.Add(listid);
        }
    }

    /// <summary>
    /// Payload is the giver guid (ulong) followed by the quest id (uint), in the same order as
    /// SendFinishQuest.
    /// </summary>
    void SendAcceptQuest(ulong giverId, uint questId)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_ACCEPT);
        pkt.InitMemory(256);
        pkt.Write(giverId);
        pkt.Write(questId);
        m_GameSession.SendPacket(pkt);
    }

    void SendFinishQuest(ulong giverGuid, uint questId)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_COMPLETE);
        pkt.InitMemory(256);
        pkt.Write(giverGuid);
        pkt.Write(questId);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Payload is the quest id alone; the server's reply is handled by HandleQuestDestroy.
    /// </summary>
    public void SendDestroyQuest(uint questId)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_DESTROY);
        pkt.InitMemory(256);
        pkt.Write(questId);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Has no payload; it is sent after every accept packet and after completing a log with slot
    /// 113 or lower.
    /// </summary>
    public void SendUpdateQuestStatus()
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_STATUS);
        m_GameSession.SendPacket(pkt);
    }

    public void SendRequestAcceptableList()
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_ACCEPTABLE_LIST);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Reads straight into the hero's realm quest id and recalculates using the realm id currently
    /// held, so it depends on HandleRealmId having set that id.
    /// </summary>
    void HandleRealmQuestId(NetPacket recvPacket)
    {
        recvPacket.Read(out MyHero.m_RealmQuestId);
        MyHero.CalcNextQuest(MyHero.m_RealmId, MyHero.m_RealmQuestId);
        MPEventManager.Instance.AddNewEvent(MPETypes.REALM_REFRESH);
    }

    /// <summary>
    /// Stores the realm id and refreshes; for any realm other than 1, and only while the loading
    /// form is not topmost, it shows the realm completion form when the realm exists in the table.
    /// </summary>
    void HandleRealmId(NetPacket recvPacket)
    {
        recvPacket.Read(out MyHero.m_RealmId);
        MPEventManager.Instance.AddNewEvent(MPETypes.REALM_REFRESH);

        if (MyHero.m_RealmId != 1 && !HintUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_LOADING))
        {
            RealmPrototype realmPrototype;
            RealmPrototype.mTemplateList.TryGetValue(Hero.MyHero.m_RealmId, out realmPrototype);
            if (realmPrototype != null)
            {
                HintUILayer.Instance.ShowRealmCompleteForm(realmPrototype, true);
            }
        }
    }

    /// <summary>
    /// Packet layout: show flag, quest id, item entry id and cooldown guid; the castbar form is
    /// activated first so ShowQuest runs on a visible form.
    /// </summary>
    void HandleShowQuestItem(NetPacket recvPacket)
    {
        bool bShow = false;
        uint questId = 0;
        uint itemEntryId = 0;
        ulong itemCoolDownGUID = 0;

        recvPacket.Read(out bShow);
        recvPacket.Read(out questId);
        recvPacket.Read(out itemEntryId);
        recvPacket.Read(out itemCoolDownGUID);

        CastbarForm cbf = HintUILayer.Instance.GetCastbarForm();
        if (cbf != null)
        {
            cbf.gameObject.SetActive(true);
            cbf.ShowQuest(bShow, questId, itemCoolDownGUID);
        }
    }

    /// <summary>
    /// Not bound to any packet type in InitHandler; it takes a code already read and shows a
    /// message for the two accept errors, while any other code does nothing.
    /// </summary>
    public void HandleError(uint errorCode)
    {
        switch (errorCode)
        {
            case (uint)QuestPrototype.ACCEPT_QUEST_ERROR.TOO_MUCH_LEVEL_QUEST:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100719), true);
                break;
            case (uint)QuestPrototype.ACCEPT_QUEST_ERROR.TOO_MUCH_SHARE_STUD_QUEST:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000276), true);
                break;
        }
    }

    public void SendFinishNewPlayerInstance()
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_INSTANCE_SAVE_CHECKPOINT);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Filled by HandeInstanceStatus from the latest instance status packet and overwritten on each
    /// one.
    /// </summary>
    public int m_enterTimes;
    public int m_lastEnterTime;
    public uint m_totolTime;
    public void HandeInstanceStatus(NetPacket recvPacket)
    {
        int mapId;
        // The map id is read only so that the following fields line up; it is not stored.
        recvPacket.Read(out mapId);
        recvPacket.Read(out m_enterTimes);
        recvPacket.Read(out m_lastEnterTime);
        recvPacket.Read(out m_totolTime);
        MPEventManager.Instance.AddNewEvent(MPETypes.LIBRARY_UPDATE);
    }

    public void SendGetInstanceStatus(int mapId)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_INSTANCE_STATUS_REQUEST);
        pkt.Write(mapId);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Writes the single flag as the request body; the reply goes to HandleQuestRaceRefresh, which
    /// posts the refresh event only for result 0.
    /// </summary>
    public void SendQuestRaceRefresh(bool isUseGX)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_REQUEST_RACE_QUEST_REFRESH);
        pkt.Write(isUseGX);
        m_GameSession.SendPacket(pkt);
    }

    void HandleQuestRaceRefresh(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);

        if (result == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000274), true);

            MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_RACE_REFRESH);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000275), true);
        }
    }

    /// <summary>
    /// Reads a 32-bit guid, shows the creature when it is loaded and sets m_bIsDirUnAltered on it;
    /// an unknown creature is ignored.
    /// </summary>
    void HandleQuestBeginEscort(NetPacket recvPacket)
    {
        uint creatureGUID;
        recvPacket.Read(out creatureGUID);

        CreatureController creature = AppGame.Instance.GetGameObjectComponent<CreatureController>(creatureGUID);

        if (creature != null)
        {
            creature.ShowSelf(true, true);
            creature.m_bIsDirUnAltered = true;
        }
    }

    public void SendQuestQuickFinish(uint questid)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_QUICK_FINISHED);
        pkt.Write(questid);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Reads nothing from the packet and always pops the same localized message.
    /// </summary>
    void HandleQuestQuickFinishedResp(NetPacket recvPacket)
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000273), true);
    }

    /// <summary>
    /// When isaccept is true, builds a QuestLog by hand in the student share slot from quest id,
    /// mob count and the finishable flag. It takes the name from StringQuest when one exists,
    /// stores the log directly by slot index, and turns on auto action for it. When false, it
    /// clears that slot and posts QUEST_REMOVE with the slot number.
    /// </summary>
    void HandleQuestShareCreate(NetPacket recvPacket)
    {
        bool isaccept;
        recvPacket.Read(out isaccept);
        if (isaccept)
        {
            uint questId;
            recvPacket.Read(out questId);

            uint mobCount;
            recvPacket.Read(out mobCount);

            bool canBeFinished;
            recvPacket.Read(out canBeFinished);

            QuestLog questlog = new QuestLog();
            // The prototype is looked up by quest id; its Id is read a few lines below for the
            // name lookup.
            QuestPrototype.mTemplateList.TryGetValue(questId, out questlog.m_questProto);
            questlog.m_slot = (uint)SLOT_DEFINE.QUEST_STUDENT_SHARE;
            questlog.m_mobcount = mobCount;
            questlog.CanBeFinished = canBeFinished;
            questlog.m_questType = QUEST_TYPE.QUEST_TYPE_SHARE_STUD;

            StringQuest strQuestProto;
            if (StringQuest.mTemplateList.TryGetValue(questlog.m_questProto.Id, out strQuestProto))
            {
                questlog.QuestName = strQuestProto.strName;
            }

            MyHero.m_QuestLogs[questlog.m_slot] = questlog;

            Hero.MyHero.IsAutoAction = true;
            Hero.MyHero.SecondaryQuestId = questId;

            MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);
        }
        else
        {
            MyHero.m_QuestLogs[(uint)SLOT_DEFINE.QUEST_STUDENT_SHARE] = null;
            MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_REMOVE, (ulong)SLOT_DEFINE.QUEST_STUDENT_SHARE);
        }
    }

    /// <summary>
    /// Reads all three fields first, then updates the share slot only when it holds the same quest
    /// id; otherwise the update is ignored.
    /// </summary>
    void HandleQuestShareUpdate(NetPacket recvPacket)
    {
        uint questId;
        recvPacket.Read(out questId);

        uint mobCount;
        recvPacket.Read(out mobCount);

        bool canBeFinished;
        recvPacket.Read(out canBeFinished);

        QuestLog log = MyHero.m_QuestLogs[(uint)SLOT_DEFINE.QUEST_STUDENT_SHARE];
        if (log == null || log.m_questProto.Id != questId)
        {
            return;
        }

        log.m_mobcount = mobCount;
        log.CanBeFinished = canBeFinished;
        log.m_questType = QUEST_TYPE.QUEST_TYPE_SHARE_STUD;

        Hero.MyHero.SecondaryQuestId = questId;

        MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);
    }

    public void SendGetStudentQuestInfo()
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_STUDENT_QUEST_INFO);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Reads the student quest count directly into the hero field and posts the master quest update
    /// event.
    /// </summary>
    void HandleQuestStudentQuestInfo(NetPacket recvPacket)
    {
        recvPacket.Read(out MyHero.m_QuestStudentdcCount);
        MPEventManager.Instance.AddNewEvent(MPETypes.Master_Quest_Update);
    }
    public void SendQuestShareTeam(uint masterId)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_SHARE_TEAM);
        pkt.Write(masterId);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Asks the player to join a teammate's shared quest; OK sends an accept response for that
    /// player id, and Cancel has no handler, so no response is sent.
    /// </summary>
    void HandleQuestShareTeamMasterRequest(NetPacket recvPacket)
    {
        uint playerId;
        recvPacket.Read(out playerId);

        string heroName;
        recvPacket.Read(out heroName);

        MessageManager.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000272), heroName),
            DataManager.GetCommandName(CommandName.eOK), delegate(MessageBox box)
        {
            SendResponseShareQuestTeam(playerId, true);
        },
            DataManager.GetCommandName(CommandName.eCancel));
    }

    public void SendResponseShareQuestTeam(uint playerId, bool isYes)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_SHARE_TEAM_PERFORM_REQUEST);
        pkt.Write(playerId);
        pkt.Write(isYes);
        m_GameSession.SendPacket(pkt);
    }

    public void SendQuestCreateQuestCreature(uint questId)
    {
        NetPacket pkt = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_CREATE_QUEST_CREATURE);
        pkt.Write(questId);
        m_GameSession.SendPacket(pkt);
    }

    /// <summary>
    /// Stores the spawned creature's low guid on the quest log. When the quest is the running auto
    /// quest, compared by prototype reference, it starts an EXE_QUEST auto action from the hero's
    /// current position. For kill and play conditions, that action targets condition_id.
    /// </summary>
    void HandleQuestCreateQuestCreatureResp(NetPacket recvPacket)
    {
        uint questId;
        uint npcGuidLow = 0;
        recvPacket.Read(out questId);
        recvPacket.Read(out npcGuidLow);
        QuestLog ql = MyHero.GetQuestLogByEntry(questId);
        if (ql != null)
        {
            ql.m_CreateQuestCreatureGuid = npcGuidLow;
            if (MyHero.AutoQuestPrototype == ql.m_questProto)
            {
                AutoAction aa = new AutoAction();
                aa.autoActionType = AutoAction.Auto_Action_Type.EXE_QUEST;
                aa.questProto = ql.m_questProto;
                aa.m_AutoActionBeginPos = Hero.MyHero.Controller.PositionReal;
                if (aa.questProto.condition_type == (int)QUEST_CONDITION.QUEST_COND_KILL_CREATURE
                    || ql.m_questProto.condition_type == (uint)QUEST_CONDITION.QUEST_COND_PLAY)
                {
                    aa.targetProtoId = (int)aa.questProto.condition_id;
                }
                Hero.MyHero.Controller.StartAutoAction(aa);
            }
        }
    }

    public void SendQuestTeamAccept()
    {
        NetPacket packet = NetPacket.CreateNetPacket((int)NetPacketType.CMSG_QUEST_TEAM_PERFORM_REQUEST);
        // Sends a literal 0 as the only payload field.
        packet.Write(0);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// On success, a leader whose team progress id is 10 gets a prompt: OK, or the third response,
    /// walks to the one-dragon NPC, and Cancel sends a leave-ghost request. After that, the team
    /// quest slot is always cleared. When the hero is on that NPC's map, a leave-ghost request is
    /// sent as well.
    /// </summary>
    void HandleQuestTeamFinishAll(NetPacket packet)
    {
        bool isSuc = false;
        packet.Read(out isSuc);

        if (isSuc && MyHero.m_Team != null && MyHero.m_Team.m_teamQuestProgressId == 10
            && MyHero.m_Team.IsLeader(MyHero.Guid))
        {
            string text = DataManager.GetStringLangById(98321009);

            MessageManager.Instance.PopMsgBox(text, DataManager.GetCommandName(CommandName.eOK),
                delegate(MessageBox box)
                {
                    Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ONE_DRAGON));
                },
                DataManager.GetCommandName(CommandName.eCancel),
                delegate(MessageBox box)
                {
                    Hero.MyHero.GameServerSession.SendQuestTeamLeaveGhost();
                },
                (Response)delegate(MessageBox box)
                {
                    Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ONE_DRAGON));
                });
        }

        MyHero.m_QuestLogs[(uint)SLOT_DEFINE.QUEST_TEAM] = null;
        MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);

        NpcPrototype teamQuestGateNp;
        if (NpcPrototype.mTemplateList.TryGetValue((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ONE_DRAGON), out teamQuestGateNp))
        {
            if (MyHero.mapInfo.id == teamQuestGateNp.mapId)
            {
                m_GameSession.SendQuestTeamLeaveGhost();
            }
        }
    }

    /// <summary>
    /// Needs a team, else returns. Any non-OK result carries a teammate guid (uint), read only to
    /// get a name for the message; when that teammate is unknown, no message is shown. The OK
    /// result carries team quest id and progress id, which build a team-slot log with mobcount set
    /// to the progress.
    /// </summary>
    void HandleQuestTeamAccpet(NetPacket packet)
    {
        uint result = 0;
        packet.Read(out result);

        if (MyHero.m_Team == null)
        {
            return;
        }

        string heroName = string.Empty;
        if (result != (uint)TeamError.TeamErrorOK)
        {
            uint heroGuid;
            packet.Read(out heroGuid);
            Character_Info teamInfo = Hero.MyHero.m_Team.GetTeamerInfo(ObjectDef.MAKE_GUID(TypeId.TYPEID_OBJECT, heroGuid));
            if (teamInfo == null)
            {
                return;
            }

            heroName = teamInfo.name;
        }

        switch ((TeamError)result)
        {
            case TeamError.PlayerStateAbnormal:
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98900011), heroName), true);
                break;
            case TeamError.PlayerLevelLimit:
                HintUILayer.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(520000550), heroName), true);
                break;
            case TeamError.PlayerQuestLimit:
                HintUILayer.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(520000551), heroName), true);
                break;
            case TeamError.TeamMemberIsNotEnough:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98321002), true);
                break;
            case TeamError.TeamErrorOK:
                packet.Read(out MyHero.m_Team.m_teamQuestId);
                packet.Read(out MyHero.m_Team.m_teamQuestProgressId);

                // The team form is closed before the log is created, whether or not the quest id
                // exists in the table.
                Form.SafeClose(FormType.FORM_TYPE_NEW_MY_TEAM);

                QuestPrototype questP = null;
                if (QuestPrototype.mTemplateList.TryGetValue(MyHero.m_Team.m_teamQuestId, out questP))
                {
                    QuestLog ql = new QuestLog();
                    ql.SetProto(questP);
                    ql.m_mobcount = MyHero.m_Team.m_teamQuestProgressId;
                    ql.SetSlot((uint)SLOT_DEFINE.QUEST_TEAM);

                    if (Hero.MyHero.AddQuestLog(ql))
                    {
                        MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_ADD, ql.GetQuestId());
                    }

                    // Only the team leader is moved to the quester automatically.
                    if (Hero.MyHero.m_Team.m_leaderGuid == Hero.MyHero.Guid)
                    {
                        Hero.MyHero.GoToQuester(MyHero.m_Team.m_teamQuestId);
                    }

                    if (ql.GetQuestType() == QUEST_TYPE.QUEST_TYPE_TEAM && Hero.MyHero.GameServerSession.isCheckBuyScrect)
                    {
                        // A secret-times check is sent when the name list is empty, when the
                        // hero's name is not in it, or when the stored time for the hero falls on
                        // an earlier calendar day than the server time.
                        bool needSend = false;
                        if (GameSetting.Instance.heroNamesSecret.Count == 0)
                        {
                            needSend = true;
                        }

                        for (int i = 0; i < GameSetting.Instance.heroNamesSecret.Count; i++)
                        {
                            if (GameSetting.Instance.heroNamesSecret[i] == Hero.MyHero.Name)
                            {
                                DateTime time1 = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
                                DateTime time2 = UnityHelper.ConvertIntDatetime(GameSetting.Instance.sysTimesSecret[i]);

                                // Both times are cut to their date, so the comparison counts
                                // calendar days: server time on day 5 at 00:10 and a stored time
                                // on day 4 at 23:59 give a difference of 1 and trigger the
                                // request, while two times on the same day do not.
                                DateTime nowTime = new DateTime(time1.Year, time1.Month, time1.Day);
                                DateTime compareTime = new DateTime(time2.Year, time2.Month, time2.Day);
                                if ((nowTime - compareTime).Days >= 1)
                                {
                                    needSend = true;
                                }
                                break;
                            }
                            else if (i == GameSetting.Instance.heroNamesSecret.Count - 1)
                            {
                                needSend = true;
                                break;
                            }
                        }
                        if (needSend)
                        {
                            Hero.MyHero.GameServerSession.SendCheckSecretTimes();
                        }
                    }
                }
                else
                {
                    MyHero.m_QuestLogs[(uint)SLOT_DEFINE.QUEST_TEAM] = null;
                    MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);
                }
                break;
        }
    }

    /// <summary>
    /// Packet layout: quest id, both item ids, then both item counts (not interleaved), then pop,
    /// star and exp; the values are passed to MainView only when it exists.
    /// </summary>
    void HandleRewardMirrorQuest(NetPacket packet)
    {
        uint questId;
        uint[] itemId = new uint[2];
        uint[] itemCount = new uint[2];

        packet.Read(out questId);

        for (int i = 0; i < 2; i++)
        {
            packet.Read(out itemId[i]);
        }

        for (int i = 0; i < 2; i++)
        {
            packet.Read(out itemCount[i]);
        }

        uint pop;
        uint star;
        uint exp;
        packet.Read(out pop);
        packet.Read(out star);
        packet.Read(out exp);

        if (MainView.Instance != null)
        {
            MainView.Instance.DisplayMirrorQuestRewardAnim(questId, itemId, itemCount, pop, star, exp);
        }
    }
}
