/*
 * MoveToAction holds the target and purpose of an automatic walk by the hero, and OnMoveFinished
 * runs the follow-up once the walk ends. The follow-up is chosen by moveType: clicking an object,
 * accepting, finishing or failing a quest through the quest handler, starting an AutoAction, or
 * chaining another walk. Callers fill the public fields before the walk starts, and Clean resets
 * them all. Several branches act on Hero.MyHero.MyMoveToAction instead of this, which matters when
 * this is that same instance. The local cleanAutoWay decides whether the hero's auto-way info is
 * cleared at the end; branches that start a new walk keep it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveToAction
{
    public MoveToAction()
    {
    }

    /// <summary>
    /// Selects the branch OnMoveFinished runs; Clean sets it back to MOVE_TO_NONE.
    /// </summary>
    public MoveToAction.MoveToType moveType { get; set; }

    /// <summary>
    /// Id passed to AppGame.Instance.GetGameObject, so it may name any locatable object, such as a
    /// mine in the MOVE_TO_EXECUTE_QUEST branch, not only an NPC; 0 means no object.
    /// </summary>
    public uint NpcId
    {
        get
        {
            return this._NpcId;
        }
        set
        {
            this._NpcId = value;
        }
    }

    /// <summary>
    /// Sets every field to its zero value, so after Clean the map check in OnMoveFinished passes on
    /// any map.
    /// </summary>
    public void Clean()
    {
        this.moveType = MoveToAction.MoveToType.MOVE_TO_NONE;
        this.paramaction = 0U;
        this.destPosition = Vector3.zero;
        this.NpcId = 0U;
        this.m_curTeleporterList = null;
        this.autoWayFindTeleporter = 0U;
        this.autoTargetMapID = 0U;
        this.destRadius = 0f;
        this.autoTargetMapID = 0U;
        this.questPrototype = null;
    }

    /// <summary>
    /// isReach is false when the target was not reached; the auto-way info is then cleared and the
    /// auto action ended, but the switch still runs for every type except
    /// MOVE_TO_NPC_OPEN_FORM_CHOOSE, which checks isReach itself.
    /// </summary>
    public void OnMoveFinished(bool isReach)
    {
        // With a target map set and the hero on another map (for example autoTargetMapID 5 while
        // on map 3), the call returns before anything is cleared or run.
        if (this.autoTargetMapID != 0U && this.autoTargetMapID != Hero.MyHero.mapInfo.id)
        {
            return;
        }
        if (!isReach)
        {
            Hero.MyHero.CleanAutoWayInfo();
            Hero.MyHero.Controller.EndAutoAction();
        }
        // Defaults to true; branches that start or keep a new route set it false so the cleanup at
        // the end leaves that route alone.
        bool cleanAutoWay = true;
        switch (this.moveType)
        {
            case MoveToAction.MoveToType.MOVE_TO_NONE:
                {
                    if (this.NpcId != 0U)
                    {
                        // DontRequireReceiver lets objects without an OnClick handler take the
                        // message without an error.
                        LocatableController locatable = AppGame.Instance.GetGameObject(this.NpcId);
                        if (locatable != null)
                        {
                            locatable.gameObject.SendMessage("OnClick", UnityEngine.SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_ACCEPT_QUEST:
                {
                    if (this.NpcId != 0U)
                    {
                        NpcController npcController = AppGame.Instance.GetGameObjectComponent<NpcController>(this.NpcId);
                        if (npcController != null)
                        {
                            // Status values at or above 2 accept the quest directly; lower values
                            // request the NPC's quest list for this quest instead. questPrototype
                            // must be set here.
                            if ((int)npcController.GetLocatable<Npc>().GetGiverQuestStatus().questStatus >= 2)
                            {
                                Hero.MyHero.GameServerSession.m_QuestHandler.AcceptQuest(npcController.MyGuid, this.questPrototype.Id, true);
                            }
                            else
                            {
                                Hero.MyHero.GameServerSession.m_QuestHandler.SendGetQuests(npcController.MyGuid, this.questPrototype.Id);
                            }
                        }
                        // Runs whenever NpcId is nonzero, even if the NPC was not found.
                        Hero.MyHero.Controller.EndAutoAction();
                    }
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_EXECUTE_QUEST:
                {
                    // For help points of type 51, the challenge id sits in the bits of targetMapid
                    // above the low 10, e.g. 5121 >> 10 = 5.
                    if (this.questPrototype.pHelpPoint != null && this.questPrototype.pHelpPoint.helpType == 51U)
                    {
                        uint challengeId = this.questPrototype.pHelpPoint.targetMapid >> 10;
                        // Clean wipes this same object when it is the hero's current action, so
                        // questPrototype is kept in a local and re-set right after, and nothing
                        // below may read other fields of this.
                        QuestPrototype quest = this.questPrototype;
                        Hero.MyHero.MyMoveToAction.Clean();
                        Hero.MyHero.MyMoveToAction.questPrototype = quest;
                        // The action is rebuilt as MOVE_TO_CHANGEMAP_AND_QUEST before the
                        // challenge request, so the next OnMoveFinished goes to GoToQuester; the
                        // return also skips the final auto-way cleanup.
                        Hero.MyHero.MyMoveToAction.moveType = MoveToAction.MoveToType.MOVE_TO_CHANGEMAP_AND_QUEST;
                        Hero.MyHero.GameServerSession.m_TeamHandler.SendOneCanChallenge(challengeId);
                        return;
                    }
                    QuestLog questLog = Hero.MyHero.GetQuestLogByEntry(this.questPrototype.Id);
                    // A quest log that allows a cast bar shows it for the quest instead of
                    // starting any auto action.
                    if (questLog != null && questLog.IsCanShowCastbar())
                    {
                        CastbarForm castbarForm = HintUILayer.Instance.GetCastbarForm();
                        castbarForm.ShowQuest(true, questLog.m_questProto.Id, 0UL);
                    }
                    else if (this.questPrototype.condition_type == 10U || this.questPrototype.condition_type == 1U || this.questPrototype.condition_type == 9U || this.questPrototype.condition_type == 15U || this.questPrototype.condition_type == 16U || this.questPrototype.condition_type == 36U)
                    {
                        AutoAction autoAction = new AutoAction();
                        autoAction.autoActionType = AutoAction.Auto_Action_Type.EXE_QUEST;
                        autoAction.questProto = this.questPrototype;
                        autoAction.m_AutoActionBeginPos = Hero.MyHero.Controller.PositionReal;
                        // Type 10 targets condition_ext, types 1 and 36 target condition_id, and
                        // types 9, 15 and 16 leave targetProtoId at the AutoAction default.
                        // questProto and questPrototype are the same object here.
                        if (autoAction.questProto.condition_type == 10U)
                        {
                            autoAction.targetProtoId = (int)autoAction.questProto.condition_ext;
                        }
                        else if (autoAction.questProto.condition_type == 1U || this.questPrototype.condition_type == 36U)
                        {
                            autoAction.targetProtoId = (int)autoAction.questProto.condition_id;
                        }
                        Hero.MyHero.Controller.StartAutoAction(autoAction);
                    }
                    else if (this.questPrototype.condition_type == 3U || this.questPrototype.condition_type == 17U)
                    {
                        // Types 3 and 17 start an action only when NpcId names a MineController,
                        // targeting its mine prototype id; any other object does nothing.
                        LocatableController locatable = AppGame.Instance.GetGameObject(this.NpcId);
                        if (locatable != null)
                        {
                            MineController mineController = locatable as MineController;
                            if (mineController != null)
                            {
                                uint mineProtoId = mineController.GetLocatable<Mine>().mineProtoType.id;
                                AutoAction autoAction = new AutoAction();
                                autoAction.autoActionType = AutoAction.Auto_Action_Type.EXE_QUEST;
                                autoAction.questProto = this.questPrototype;
                                autoAction.targetProtoId = (int)mineProtoId;
                                autoAction.m_AutoActionBeginPos = Hero.MyHero.Controller.PositionReal;
                                Hero.MyHero.Controller.StartAutoAction(autoAction);
                            }
                        }
                    }
                    else if (this.questPrototype.condition_type != 4U)
                    {
                        LocatableController locatable = AppGame.Instance.GetGameObject(this.NpcId);
                        if (locatable != null)
                        {
                            locatable.gameObject.SendMessage("OnClick", UnityEngine.SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_FINISHED_QUEST:
                {
                    if (this.NpcId != 0U)
                    {
                        NpcController npcController = AppGame.Instance.GetGameObjectComponent<NpcController>(this.NpcId);
                        if (npcController != null)
                        {
                            // Only a giver status of exactly QMGR_QUEST_FINISHED turns the quest
                            // in; any other status requests the NPC's quest list.
                            if (npcController.GetLocatable<Npc>().GetGiverQuestStatus().questStatus != QUEST_STATUS.QMGR_QUEST_FINISHED)
                            {
                                Hero.MyHero.GameServerSession.m_QuestHandler.SendGetQuests(npcController.MyGuid, this.questPrototype.Id);
                            }
                            else
                            {
                                Hero.MyHero.GameServerSession.m_QuestHandler.FinishedQuest(npcController.MyGuid, this.questPrototype.Id, true);
                            }
                        }
                        Hero.MyHero.Controller.EndAutoAction();
                    }
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_FAILED_QUEST:
                {
                    // The failure is sent only when the quest is still logged and marked failed.
                    QuestLog questLog = Hero.MyHero.GetQuestLogByEntry(this.questPrototype.Id);
                    if (questLog != null && questLog.Fialed)
                    {
                        // The guid is built from TYPE_NPC and NpcId, so NpcId must hold the id of the
                        // object the failure is reported to.
                        Hero.MyHero.GameServerSession.m_QuestHandler.SendQuestFailed(ObjectDef.MAKE_GUID((uint)ObjectDef.OBJECT_TYPE.TYPE_NPC, this.NpcId), questLog.GetSlot());
                    }
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_NPC:
                {
                    if (this.NpcId != 0U)
                    {
                        LocatableController locatable = AppGame.Instance.GetGameObject(this.NpcId);
                        if (locatable != null)
                        {
                            locatable.gameObject.SendMessage("OnClick", UnityEngine.SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    // After the click, a new walk to the same NpcId is started with MOVE_TO_NONE;
                    // cleanAutoWay stays true here.
                    Hero.MyHero.AutoWayToNpc(Hero.MyHero.MyMoveToAction.NpcId, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0U);
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_BIAOCHE:
                {
                    // Re-issues the walk to the stored map, position and radius; the map id is
                    // cast to ushort, so only its low 16 bits are passed.
                    Hero.MyHero.AutoWayToPosition((ushort)Hero.MyHero.MyMoveToAction.autoTargetMapID, Hero.MyHero.MyMoveToAction.destPosition, Hero.MyHero.MyMoveToAction.destRadius);
                    cleanAutoWay = false;
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM:
                {
                    if (this.NpcId != 0U)
                    {
                        NpcController npcController = AppGame.Instance.GetGameObjectComponent<NpcController>(this.NpcId);
                        if (npcController != null)
                        {
                            // paramaction is handed to the NPC click as its extra argument.
                            npcController.OnClickNpc(this.paramaction);
                        }
                    }
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_CHANGEMAP_AND_QUEST:
                {
                    if (this.questPrototype != null)
                    {
                        // The id is read before Clean because Clean nulls questPrototype on
                        // MyMoveToAction, which may be this object.
                        uint questId = this.questPrototype.Id;
                        Hero.MyHero.MyMoveToAction.Clean();
                        Hero.MyHero.GoToQuester(questId);
                        cleanAutoWay = false;
                    }
                    // Logged even when questPrototype is null, in which case cleanAutoWay stays
                    // true.
                    Debuger.Log("MoveToAction.MoveToType.MOVE_TO_CHANGEMAP_AND_QUEST");
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_WAIT_EXITGHOST_AND_QUEST:
                {
                    if (this.questPrototype != null)
                    {
                        uint questId = this.questPrototype.Id;
                        Hero.MyHero.MyMoveToAction.Clean();
                        Hero.MyHero.GoToQuester(questId);
                        cleanAutoWay = false;
                    }
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_CREATURE:
                {
                    // Only quest types 18 and 7 start an action; other types just fall through to
                    // the cleanup.
                    if (this.questPrototype.condition_type == 18U || this.questPrototype.condition_type == 7U)
                    {
                        // Nothing is started when the quest is no longer in the hero's log.
                        QuestLog questLog = Hero.MyHero.GetQuestLogByEntry(this.questPrototype.Id);
                        if (questLog == null)
                        {
                            break;
                        }
                        AutoAction autoAction = new AutoAction();
                        autoAction.autoActionType = AutoAction.Auto_Action_Type.EXE_QUEST;
                        autoAction.questProto = this.questPrototype;
                        autoAction.targetProtoId = -1;
                        autoAction.m_AutoActionBeginPos = Hero.MyHero.Controller.PositionReal;
                        Hero.MyHero.Controller.StartAutoAction(autoAction);
                        // Type 18 resets the hero's target and points it at the quest creature,
                        // while type 7 stores that creature's guid on the action after it is
                        // started.
                        if (this.questPrototype.condition_type == 18U)
                        {
                            Hero.MyHero.Controller.ResetTargetNew();
                            Hero.MyHero.Controller.SetTarget(ObjectDef.MAKE_GUID((uint)ObjectDef.OBJECT_TYPE.TYPE_CREATURE, questLog.m_CreateQuestCreatureGuid));
                        }
                        else
                        {
                            autoAction.targetGuid = ObjectDef.MAKE_GUID((uint)ObjectDef.OBJECT_TYPE.TYPE_CREATURE, questLog.m_CreateQuestCreatureGuid);
                        }
                    }
                    break;
                }
            case MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM_CHOOSE:
                {
                    if (isReach)
                    {
                        // paramaction is a key into ItemGuide.mTemplateList; the form opens in a
                        // coroutine run on AppGame.Instance, and only when the target was reached.
                        ItemGuide itemGuide = ItemGuide.mTemplateList[this.paramaction];
                        AppGame.Instance.StartCoroutine(ItemGuideItemSlot.OpenForm(itemGuide, 0U, true));
                    }
                    break;
                }
        }
        if (cleanAutoWay)
        {
            Hero.MyHero.CleanAutoWayInfo();
        }
    }

    /// <summary>
    /// Extra argument: passed to OnClickNpc for MOVE_TO_NPC_OPEN_FORM, or used as the ItemGuide key
    /// for MOVE_TO_NPC_OPEN_FORM_CHOOSE.
    /// </summary>
    public uint paramaction;

    /// <summary>
    /// Read without a null check by the accept, execute, finish, fail and creature branches, so
    /// those types need it set; only the two change-map and ghost branches test for null.
    /// </summary>
    public QuestPrototype questPrototype;

    /// <summary>
    /// Destination of the MOVE_TO_BIAOCHE walk, together with destRadius and autoTargetMapID.
    /// </summary>
    public Vector3 destPosition;

    public float destRadius;

    private uint _NpcId;

    /// <summary>
    /// In this class the teleporter list and autoWayFindTeleporter are only reset, by Clean.
    /// </summary>
    public List<TeleportPrototype> m_curTeleporterList;

    public uint autoWayFindTeleporter;

    /// <summary>
    /// 0 means any map; a nonzero value gates OnMoveFinished and is the map of the MOVE_TO_BIAOCHE
    /// walk.
    /// </summary>
    public uint autoTargetMapID;

    /// <summary>
    /// Members take implicit values from 0 in declaration order, so inserting one shifts the values
    /// of every later member.
    /// </summary>
    public enum MoveToType
    {
        MOVE_TO_NONE,

        MOVE_TO_ACCEPT_QUEST,

        MOVE_TO_EXECUTE_QUEST,

        MOVE_TO_FINISHED_QUEST,

        MOVE_TO_FAILED_QUEST,

        MOVE_TO_NPC,

        MOVE_TO_BIAOCHE,

        MOVE_TO_CHANGEMAP_AND_QUEST,

        MOVE_TO_NPC_OPEN_FORM,

        MOVE_TO_CREATURE,

        MOVE_TO_NPC_OPEN_FORM_CHOOSE,

        MOVE_TO_WAIT_EXITGHOST_AND_QUEST
    }
}
