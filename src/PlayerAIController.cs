/*
 * Drives the hero's automatic play each frame. Update counts down its timers, holds off after
 * manual input, and follows the team leader when that mode applies. Otherwise it runs either the
 * assigned AutoAction or a default action that fights nearby. Assigned actions are dispatched by
 * type to the quest, idle-fight and map-target handlers, which end in CheckValidTarget to pick an
 * enemy and UpdateAutoCombat to approach it or cast. The Process* methods, called around manual
 * moves and spells, set m_PauseTime, drop the assigned action and switch IsEnableDefault and
 * CombatPosition, which decide where the default fight resumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class PlayerAIController
{
    /// <summary>
    /// The assigned action (quest, idle fight or map target); null means the default behaviour in
    /// Update applies instead.
    /// </summary>
    private AutoAction m_autoAction;
    /// <summary>
    /// Reused action for default and leader-follow fighting; Update and UpdateFollowPos overwrite
    /// its type, centre and radii before each ExeKillCreature call, and CleanLeaderAttack resets
    /// it.
    /// </summary>
    private AutoAction m_defaultAction = new AutoAction();
    public bool isAutoQuest;
    /// <summary>
    /// Seconds left during which Update does nothing after manual input, counted down by real frame
    /// time; e.g. 2.0 lasts about 120 frames at 60 fps.
    /// </summary>
    public float m_PauseTime;
    /// <summary>
    /// A countdown in seconds, not a flag: UpdateAutoCombat sets it to 2, Update lowers it every
    /// frame, and the auto-fight indicator shows while it stays above 0.
    /// </summary>
    public float m_bInAutoKill;
    /// <summary>
    /// Queued attack requests while following the leader; UpdateFollowPos runs down its timer and
    /// count.
    /// </summary>
    public FollowAttack m_FollowAttack;
    public PlayerController m_PlayerController;

    /// <summary>
    /// Spell slots UpdateAutoCombat tries in list order; slot 0 is used separately as the fallback.
    /// </summary>
    public List<int> m_lstSpell = new List<int>();
    private Vector3 _CombatPosition;

    public AutoAction MyAutoAction
    {
        get
        {
            return m_autoAction;
        }
        set
        {
            m_autoAction = value;
        }
    }
    /// <summary>
    /// When true and CombatPosition is set, Update runs the default fight around CombatPosition on
    /// maps that do not already fight around the hero.
    /// </summary>
    public bool IsEnableDefault { get; set; }
    /// <summary>
    /// True between ProcessMoveBegin and ProcessMoveEnd; while set, Update skips leader following.
    /// </summary>
    public bool IsInManulOp { get; set; }
    /// <summary>
    /// Centre of the default fight; ProcessMoveEnd and Update treat Vector3.zero as no centre set.
    /// </summary>
    public Vector3 CombatPosition
    {
        get { return _CombatPosition; }
        set { _CombatPosition = value; }
    }
    public PlayerAIController()
    {
        IsEnableDefault = true;
        IsInManulOp = false;
        m_FollowAttack = new FollowAttack();
        m_FollowAttack.Clean();

        // Fixes the try order 1, 2, 3, 4, 9 for UpdateAutoCombat.
        m_lstSpell.Add(1);
        m_lstSpell.Add(2);
        m_lstSpell.Add(3);
        m_lstSpell.Add(4);
        m_lstSpell.Add(9);
    }
    /// <summary>
    /// The pause and the manual flag are set even when auto play is off; only dropping the assigned
    /// action and disabling the default fight depend on IsAutoAction.
    /// </summary>
    public void ProcessMoveBegin()//处理主动移动
    {
        IsInManulOp = true;
        m_PauseTime = 2.0f;//主动操作后，
        if (!Hero.MyHero.IsAutoAction)
        {
            return;
        }
        if (MyAutoAction != null)
        {
            MyAutoAction = null;
        }
        IsEnableDefault = false;
    }
    /// <summary>
    /// On release Update waits only 0.5 s. The default fight is re-enabled only if the hero is
    /// still within WildCombatFindRadius of CombatPosition; otherwise the centre is forgotten and
    /// IsEnableDefault stays as it was, so fighting around the old spot does not resume.
    /// </summary>
    public void ProcessMoveEnd()//处理主动移动
    {
        IsInManulOp = false;
        m_PauseTime = 0.5f;//主动操作后，
        if (!Hero.MyHero.IsAutoAction)
        {
            return;
        }
        if (MyAutoAction != null)
        {
            MyAutoAction = null;
        }

        if (CombatPosition != Vector3.zero)
        {
            // Compares squared distances to avoid a square root; e.g. a radius of 10 is checked
            // against 100.
            if ((m_PlayerController.PositionReal - CombatPosition).sqrMagnitude < AutoAction.WildCombatFindRadius * AutoAction.WildCombatFindRadius)
            {
                IsEnableDefault = true;
            }
            else
            {
                CombatPosition = Vector3.zero;
            }
        }
    }
    /// <summary>
    /// Same as ProcessMoveBegin except that IsInManulOp is left unchanged.
    /// </summary>
    public void ProcessManualSpellBegin()
    {
        m_PauseTime = 2.0f;//主动操作后，
        if (!Hero.MyHero.IsAutoAction)
        {
            return;
        }
        if (MyAutoAction != null)
        {
            MyAutoAction = null;
        }
        IsEnableDefault = false;
    }
    /// <summary>
    /// After a manual spell the hero's current spot becomes CombatPosition and the default fight is
    /// enabled, so once the 2 s pause ends Update keeps fighting around where the player fought.
    /// </summary>
    public void ProcessManualSpellEnd()
    {
        m_PauseTime = 2.0f;//主动操作后，
        if (!Hero.MyHero.IsAutoAction)
        {
            return;
        }
        if (MyAutoAction != null)
        {
            MyAutoAction = null;
        }
        IsEnableDefault = true;
        CombatPosition = m_PlayerController.PositionReal;
    }
    /// <summary>
    /// Clears CombatPosition in every case; returns true only when an assigned action was actually
    /// dropped.
    /// </summary>
    public bool EndAutoAction()
    {
        CombatPosition = Vector3.zero;
        if (MyAutoAction != null)
        {
            MyAutoAction = null;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Runs one frame of a quest action, chosen by the quest's condition_type. Type 7 first fights
    /// a stored enemy if it is still valid, then walks toward the quest object at most every 0.8 s.
    /// Types 3 and 17 go to UpdateMineItem. All other types find an enemy of targetProtoId around
    /// the action's start and fight it, and end the action when nothing is held and the hero has no
    /// log for the quest.
    /// </summary>
    private void ExeQuest(AutoAction autoAction)
    {
        if (autoAction.questProto.condition_type == 7)
        {
            if (autoAction.m_EnemyGuid != 0)
            {
                m_PlayerController.SetTarget(autoAction.m_EnemyGuid);
                UnitController controller = CheckValidTarget();
                if (controller != null)
                {
                    UpdateAutoCombat(autoAction, controller);
                    return;
                }
                else
                {
                    // The stored enemy is no longer valid, so it is forgotten and the walk below
                    // takes over.
                    autoAction.m_EnemyGuid = 0;
                }
            }
            LocatableController questTarget = AppGame.Instance.GetGameObjectComponent<LocatableController>(autoAction.targetGuid);
            if (questTarget != null)
            {
                // Throttle: no new move order while a route is running or within 0.8 s of the last
                // one.
                if (Time.realtimeSinceStartup - autoAction.m_UpdateTime < 0.8f || m_PlayerController.IsInNav())
                    return;
                autoAction.m_UpdateTime = Time.realtimeSinceStartup;
                m_PlayerController.MoveToTarget(questTarget.PositionReal, 0.2f);
            }
            return;
        }
        else if (autoAction.questProto.condition_type == 3 || autoAction.questProto.condition_type == 17)//挖矿
        {
            UpdateMineItem((uint)autoAction.targetProtoId, autoAction.combatFindRadius);
            return;
        }

        // These condition types search out to 100 units; the value is written into the action, so
        // it persists on later frames.
        if( autoAction.questProto.condition_type == 9
			|| autoAction.questProto.condition_type == 15
			|| autoAction.questProto.condition_type ==16 
			|| autoAction.questProto.condition_type == 1
			|| autoAction.questProto.condition_type == 36
			)
            autoAction.combatFindRadius = 100.0f;

        UnitController combatTarget = CheckValidTarget();
        // With targetProtoId -1 no search is made and only an already held target is fought.
        if (combatTarget == null && autoAction.targetProtoId != -1)
        {
            m_PlayerController.UpdateTarget((uint)autoAction.targetProtoId, autoAction.m_AutoActionBeginPos, autoAction.combatFindRadius);
            combatTarget = CheckValidTarget();
        }

        if (combatTarget != null)
        {
            UpdateAutoCombat(autoAction, combatTarget);
        }

        if (m_PlayerController.GetTargetNew() == 0 && combatTarget == null)
        {
            QuestLog questLogById = Hero.MyHero.GetQuestLogById(autoAction.questProto.Id);
            if (questLogById == null)
            {
                this.EndAutoAction();
            }
        }

    }
        /// <summary>
        /// Returns the current auto target as a living, attackable UnitController, or null. A
        /// missing, non-unit or dead target is cleared and the target check timer reset, so the
        /// next search runs at once. A target that merely cannot be attacked keeps its id but loses
        /// its selection highlight.
        /// </summary>
        private UnitController CheckValidTarget()
    {
        ulong autoTarget = m_PlayerController.GetAutoTarget();
        if (autoTarget == 0UL)
        {
            m_PlayerController.ResetCheckTargetTime();
            return null;
        }
        else if (autoTarget != 0UL)
        {
            LocatableController gameObject = AppGame.Instance.GetGameObject(m_PlayerController.GetAutoTarget());
            if (gameObject == null)
            {
                m_PlayerController.ResetTargetNew();
                m_PlayerController.ResetCheckTargetTime();
                return null;
            }
            else if (!m_PlayerController.CanAttack(gameObject))
            {
                m_PlayerController.PlaySelecterSFX(0UL, false, false);
                if (SecondHeadForm.Instance != null)
                {
                    SecondHeadForm.Instance.SetInteractiveGO(0UL, false);
                }
                return null;
            }
            else
            {
                UnitController unitController = gameObject as UnitController;
                if (unitController == null || unitController.IsDead())
                {
                    m_PlayerController.ResetTargetNew();
                    m_PlayerController.ResetCheckTargetTime();
                    return null;
                }
                return unitController;
            }
        }
        return null;
    }
    /// <summary>
    /// Fights whatever is nearest the action's start point within combatFindRadius. A new search is
    /// made when no target is valid or 5 s have passed since the last one, so a closer enemy can
    /// replace the current one; Step_None is set when nothing is found. Instance actions then also
    /// steer toward particular creatures or mines.
    /// </summary>
    private void ExeKillCreature(AutoAction autoAction)
    {
        // While this hero value is nonzero, the action is parked at Step_None and nothing else
        // happens this frame.
        if (Hero.MyHero.GetI32Value(24u) != 0)
        {
            autoAction.m_autoActionStep = AutoAction.Auto_Action_Step.Step_None;
            return;
        }

        float combatRadius = m_PlayerController.GetCombatRadius();
        // Leash: e.g. with radius 18 and the hero 20 units from the start, it walks back to within
        // 0.5 and drops its target.
        if ((m_PlayerController.PositionReal - autoAction.m_AutoActionBeginPos).magnitude > autoAction.combatFindRadius)
        {
            m_PlayerController.MoveToTarget(autoAction.m_AutoActionBeginPos, 0.5f, null);
            m_PlayerController.ResetTargetNew();
            return;
        }
        //先查找目标
        UnitController controller = CheckValidTarget();
        if (CheckValidTarget() == null || (Time.realtimeSinceStartup - autoAction.m_UpdateTime) > 5.0f)
        {
            autoAction.m_UpdateTime = Time.realtimeSinceStartup;
            m_PlayerController.UpdateTarget(0, autoAction.m_AutoActionBeginPos, autoAction.combatFindRadius);
            controller = CheckValidTarget();
        }

        if (controller != null)
        {
            UpdateAutoCombat(autoAction, controller);
        }
        else
        {
            autoAction.m_autoActionStep = AutoAction.Auto_Action_Step.Step_None;
        }

        // Instance behaviour runs in addition to the fight above, and only when no route is
        // active.
        if (autoAction.autoActionType == AutoAction.Auto_Action_Type.EXE_AUTO_INSTACNE)
        {
            if (m_PlayerController.IsInNav())
            {
                return;
            }
            if (Hero.MyHero.mapInfo.subType == 39)
            {
                // Only when at most one creature entry remains does the hero walk, to within 1
                // unit, toward a creature of type 15 found in m_CreatureDir.
                if (AppGame.Instance.m_CreatureDir.Count > 1)
                {
                    return;
                }
                if (m_PlayerController.IsInNav())
                {
                    return;
                }
                CreatureController treeActive = null;
                foreach (KeyValuePair<ulong, LocatableController> item in AppGame.Instance.m_CreatureDir)
                {
                    treeActive = item.Value as CreatureController;
                    if (treeActive.GetLocatable<Creature>().m_CreatureProto.CreatureType == 15u)
                        break;
                }

                if (treeActive != null)
                {
                    m_PlayerController.MoveToTarget(treeActive.PositionReal, 1.0f);
                }
            }
            else
            {
                // Skipped while the current animation is spell_99999_go. With no enemy, the first
                // targetable mine in m_MineDir is clicked if within 1 unit, otherwise approached
                // to 0.5.
                if (!m_PlayerController.m_AnimationComponent.GetCurAnim().Equals("spell_99999_go"))
                {
                    if (controller == null && AppGame.Instance.m_MineDir.Count > 0)
                    {
                        foreach (KeyValuePair<ulong, LocatableController> item in AppGame.Instance.m_MineDir)
                        {
                            MineController mine = item.Value as MineController;
                            if (mine.CanBeTarget())
                            {
                                if ((mine.PositionReal - m_PlayerController.PositionReal).magnitude < 1)
                                {
                                    mine.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                                }
                                else
                                {
                                    m_PlayerController.MoveToTarget(mine.PositionReal, 0.5f);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts on the hero's current map quest target; with none, the player controller ends auto
    /// play. Switches and triggers wait for any running route to finish before issuing another.
    /// </summary>
    private void ExeMapTarget(AutoAction autoAction)
    {
        MapQuestTarget mapQuestTarget = Hero.MyHero.m_MapQuestTarget;
        if (mapQuestTarget == null)
        {
            m_PlayerController.EndAutoAction();
            return;
        }
        switch (mapQuestTarget.questtargetType)
        {
            case MapQuestTarget.QUEST_TARGET.OPEN_SWITCH:
                {
                    if (m_PlayerController.IsInNav())
                    {
                        return;
                    }
                    LocatableController switchController = null;
                    // The switch guid is built by ObjectDef.MAKE_GUID from a fixed type value and
                    // the target param, then looked up among the mines; if no such entry exists,
                    // nothing happens.
                    ulong switchGuid = ObjectDef.MAKE_GUID(262146u, mapQuestTarget.param);
                    AppGame.Instance.m_MineDir.TryGetValue(switchGuid, out switchController);
                    if (switchController != null)
                    {
                        if ((switchController.PositionReal - m_PlayerController.PositionReal).magnitude < 1)
                        {
                            switchController.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                        }
                        else
                        {
                            m_PlayerController.MoveToTarget(switchController.PositionReal, 0.5f, null);
                        }
                    }
                }
                break;
            case MapQuestTarget.QUEST_TARGET.OPEN_TRIGGER:
                {
                    if (m_PlayerController.IsInNav())
                    {
                        return;
                    }
                    Vector3 tragetPostion = Vector3.zero;
                    float yaw = 0;
                    ObjectDef.OBJECT_TYPE type = ObjectDef.OBJECT_TYPE.TYPE_OBJECT;
                    // Moves to within 0.1 units only when the map data yields a position for
                    // param.
                    bool bFind = DataManager.GetGMapPosition(mapQuestTarget.param, ref tragetPostion, ref yaw, ref type);
                    if (bFind)
                    {
                        m_PlayerController.MoveToTarget(tragetPostion, 0.1f, null);
                    }
                }
                break;
            case MapQuestTarget.QUEST_TARGET.KILL_CREATURE:
                // Widens the search to 10000 units and stores it on the action. Acquiring and
                // fighting happen on different frames: a frame with no target only searches, and a
                // later frame fights what was found.
                autoAction.combatFindRadius = 10000f;
                UnitController controller = CheckValidTarget();
                if (controller == null && autoAction.targetProtoId != -1)
                {
                    m_PlayerController.UpdateTarget((uint)autoAction.targetProtoId, autoAction.m_AutoActionBeginPos, autoAction.combatFindRadius);
                }
                else if (controller != null)
                {
                    UpdateAutoCombat(autoAction, controller);
                }
                // For condition_type 16, with no target held the hero walks to the quest's
                // targetPosition, stopping at combatAttackRadius.
                if (m_PlayerController.GetTargetNew() == 0 && autoAction.questProto != null && autoAction.questProto.condition_type==16)
                {
                    m_PlayerController.MoveToTarget(autoAction.targetPosition, autoAction.combatAttackRadius);
                }
                break;
        }
    }

    /// <summary>
    /// Resets the queued leader attack, the hero's target and the default action together, so the
    /// next fight starts without a stale enemy.
    /// </summary>
    private void CleanLeaderAttack()
    {
        m_FollowAttack.Clean();
        m_PlayerController.ResetTargetNew();
        m_defaultAction.Clean();
    }

    /// <summary>
    /// UpdateFollowPos lowers m_AttackCount once for each frame in which a spell is cast.
    /// </summary>
    public void FollowLeaderAttack(Vector3 pos, int attackCount = 1)
    {
        m_FollowAttack.AddAttack(pos, attackCount);
    }

    /// <summary>
    /// 检查是否要跨地图跟随队长
    /// </summary>
    /// <returns></returns>
    private bool UpdateCheckExitMapFollowLeader()
    {
        // The instance check runs once while bCheckMyInstance is false. On map types other than 1
        // and 4 the player is asked to confirm: OK grants the pass and Cancel stops following.
        // Until the pass is granted, each call returns false. On map types 1 and 4 the pass is
        // granted directly.
        if (!m_PlayerController.m_TeamFollowTargetComponent.bCheckMyInstance)
        {
            m_PlayerController.m_TeamFollowTargetComponent.bCheckMyInstance = true;
            if (Hero.MyHero.mapInfo.maptype != 1 &&
                Hero.MyHero.mapInfo.maptype != 4)
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98306022), DataManager.GetCommandName(CommandName.eOK), delegate (MessageBox box)
                {
                    m_PlayerController.m_TeamFollowTargetComponent.HasPassCanToTargetMap = true;
                }, DataManager.GetCommandName(CommandName.eCancel), delegate (MessageBox box)
                {
                    Hero.MyHero.GameServerSession.m_TeamHandler.SendTeamCancelFollow(false);
                });
                m_PlayerController.m_TeamFollowTargetComponent.HasPassCanToTargetMap = false;
                return false;
            }
            else
            {
                m_PlayerController.m_TeamFollowTargetComponent.HasPassCanToTargetMap = true;
            }
        }

        if (!m_PlayerController.m_TeamFollowTargetComponent.HasPassCanToTargetMap)
        {
            return false;
        }
        //需要传送到目标地图
        CastbarForm castbarform = HintUILayer.Instance.GetCastbarForm();
        // With the pass granted, each call asks the cast bar to show the teleport to the leader's
        // map; when it is shown, touch input is disabled and the auto-way info cleared. The method
        // returns false in every case.
        if(castbarform.ShowTeleportMap(true, m_PlayerController.m_TeamFollowTargetComponent.LastTargetMap, 4000, 98321029u))
        {//禁止玩家操作
            Hero.MyHero.Controller.EnableTouchInputController(false);
            Hero.MyHero.Controller.m_TouchInput.ResetInput();
            Hero.MyHero.CleanAutoWayInfo();
        }
        return false;
    }

    /// <summary>
    /// Returns true only when follow mode is on and the hero shares the leader's instance; Update
    /// then runs UpdateFollowPos. On another map the leader's map template is checked once. Blocked
    /// map types, or a level outside min_level..max_level, pop a message and return false. Since
    /// _lastmapInfo then stays set, later frames return early without repeating the message.
    /// </summary>
    private bool UpdateFollowTargetMap()
    {
        //跟随队长模式
        if (!Hero.MyHero.IsFollowLeader || m_PlayerController.m_TeamFollowTargetComponent.LastTargetMap.instanceGUID == 0ul)
            return false;
        //已经同地图了
        if (m_PlayerController.m_TeamFollowTargetComponent.LastTargetMap.instanceGUID == Hero.MyHero.InstanceID.instanceGUID)
        {
            return true;
        }
        if (!m_PlayerController.m_TeamFollowTargetComponent.HasCheckTargetMap)
        {
            if( m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo != null)
                return false;
            if (MapInfo.mTemplateList.TryGetValue(m_PlayerController.m_TeamFollowTargetComponent.LastTargetMap.MAPID, out m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo))
            {
                if (m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.subType == 36 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.subType == 13 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.subType == 41 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.maptype == 8 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.maptype == 9 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.maptype == 10 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.maptype == 3 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.maptype == 5 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.maptype == 2 ||
                    m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.subType == 38
                   )
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306003), true);
                    return false;
                }
                else if (Hero.MyHero.Level < m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.min_level
                    || Hero.MyHero.Level > m_PlayerController.m_TeamFollowTargetComponent._lastmapInfo.max_level)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335287), true);
                    return false;
                }
                else
                {
                    m_PlayerController.m_TeamFollowTargetComponent.HasCheckTargetMap = true;
                }
            }
        }

        return UpdateCheckExitMapFollowLeader();
    }

    /// <summary>
    /// Keeps the hero in a formation slot near the leader and fights alongside. rot = MyOrder / 2
    /// widens both the trigger distance and the slot offset. E.g. for MyOrder 2 of 4 members while
    /// riding, rot is 1 and checkDis is (5+1)*1.5 = 9. Once farther than 9 units away, the slot
    /// angle is 2*180/4 = 90, so the leader's forward is turned 180 degrees and the hero walks to
    /// 2.5 units from the leader. Returns true in every case.
    /// </summary>
    private bool UpdateFollowPos()
    {
        m_PlayerController.m_TeamFollowTargetComponent.Update();
        //正在寻路
        if (m_PlayerController.m_MovementComponent.m_eMoveMethod == MovementComponent.MOVE_MEHTOD.CHAR_NAV && !m_PlayerController.m_TeamFollowTargetComponent._blastTargetPosChange)
            return true;

        float rot = Hero.MyHero.m_Team.MyOrder / 2f;
        float riding = m_PlayerController._locatable.GetU32Value(23u) != 0 ? 1.5f : 1.0f;
        float checkDis = (5 + rot) * riding;
        if (m_defaultAction.autoActionType == AutoAction.Auto_Action_Type.EXE_FOLLOW_LEADER_COMBAT)
        {
            // In leader-combat mode the hero may stray 20 + rot units, without the riding factor.
            checkDis = 20 + rot;
        }

        //攻击队伍目标
        if (m_FollowAttack.m_AttackTime > 0 && m_defaultAction.m_autoActionStep != AutoAction.Auto_Action_Step.Step_Find_Way)
        {
            m_FollowAttack.m_AttackTime -= AppGame.Instance.realDeltaTime;
            if (m_FollowAttack.m_AttackTime < 0)
            {
                CleanLeaderAttack();
            }
        }
        // Repositioning waits for a running cast to finish.
        if (!m_PlayerController.IsCastingSpell(true))
        {
            if ((m_PlayerController.m_TeamFollowTargetComponent._lastTargetPos - m_PlayerController.PositionReal).sqrMagnitude > checkDis * checkDis)
            {
                m_PlayerController.m_TeamFollowTargetComponent._blastTargetPosChange = false;

                float angle = Hero.MyHero.m_Team.MyOrder * 180f / Hero.MyHero.m_Team.GetTeamMemberCount();
                Quaternion rotation = Quaternion.Euler(0, 90 + angle, 0);
                Vector3 newForward = rotation * m_PlayerController.m_TeamFollowTargetComponent.Forward;
                Vector3 destPos = m_PlayerController.m_TeamFollowTargetComponent._lastTargetPos + newForward * (1.5f + rot);
                // If the slot is off the nav mesh, the hero paths to the leader's position
                // instead, stopping 1.5 + rot short.
                if (MovementComponent.GetPositionOnNavMesh(ref destPos))
                {
                    m_PlayerController.m_MovementComponent.AutoFindWay(destPos, 0.0f);
                }
                else
                {
                    m_PlayerController.m_MovementComponent.AutoFindWay(m_PlayerController.m_TeamFollowTargetComponent._lastTargetPos, 1.5f + rot);
                }
                CleanLeaderAttack();
                return true;
            }
        }

        bool canAttackPos = false;
        if (Hero.MyHero.IsAutoAction)
        {
            // Under auto play, ghost maps and map type 2 fight around the hero's own spot; map
            // types 4 and 1 fight only while queued attacks remain. In every other case the leader
            // attack is cleared.
            if (Hero.MyHero.ghostMapGUID.ghostGUID != 0ul || Hero.MyHero.mapInfo.maptype == 2)
            {
                canAttackPos = true;
                m_FollowAttack.m_AttackPos = m_PlayerController.PositionReal;
            }
            else if (m_FollowAttack.m_AttackCount > 0 && (Hero.MyHero.mapInfo.maptype == 4
                || Hero.MyHero.mapInfo.maptype == 1))
            {
                canAttackPos = true;
            }
        }
        if (canAttackPos)
        {
            m_defaultAction.autoActionType = AutoAction.Auto_Action_Type.EXE_FOLLOW_LEADER_COMBAT;
            m_defaultAction.m_AutoActionBeginPos = m_FollowAttack.m_AttackPos;
            m_defaultAction.combatAttackRadius = m_PlayerController.GetCombatRadius();
            ExeKillCreature(m_defaultAction);
            // One queued attack is used up in each frame that casts a spell.
            if (m_defaultAction.m_autoActionStep == AutoAction.Auto_Action_Step.Step_Spell)
            {
                if (m_FollowAttack.m_AttackCount > 0)
                {
                    m_FollowAttack.m_AttackCount--;
                }
            }
        }
        else
        {
            CleanLeaderAttack();
        }

        
        return true;
    }
    public void CheckStopAutoAction()
    {
    }
    /// <summary>
    /// Returns false when it did nothing this frame: a loading screen is on top, a pause is
    /// running, or the teleport state is not ready. m_bInAutoKill is lowered before the pause
    /// check, so that timer keeps running during pauses. Leader following takes the frame unless
    /// the player is mid-move or the map has subType 39.
    /// </summary>
    public bool Update()
    {
        if (MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_LOADING)) return false;

        m_bInAutoKill -= AppGame.Instance.realDeltaTime;
        if (m_PauseTime > 0.0f)
        {
            m_PauseTime -= AppGame.Instance.realDeltaTime;
            return false;
        }

        if (m_PlayerController.TeleportState != TeleportStateType.TST_Ready)
            return false;

        if (UpdateFollowTargetMap() && !IsInManulOp)
        {
            if(Hero.MyHero.mapInfo.subType != 39)
            {
                UpdateFollowPos();
                return true;
            }
        }

        if (MyAutoAction != null)
        {
            UpdateAutoAction();
        }
        else
        {
            if (Hero.MyHero.IsAutoAction)
            {
                // With no assigned action the default fight runs. On map type 2 (except subTypes
                // 36 and 41) or on a ghost map, it centres on the hero's current position.
                // Otherwise it centres on CombatPosition, and only when IsEnableDefault is on and
                // a centre is set.
                Vector3 followPosition = CombatPosition;
                bool canUpdate = false;

                bool canAttackPos = false;
                if (Hero.MyHero.mapInfo.maptype == 2 && Hero.MyHero.mapInfo.subType != 36 && Hero.MyHero.mapInfo.subType != 41)
                {
                    canAttackPos = true;
                }
                if (canAttackPos || Hero.MyHero.ghostMapGUID.ghostGUID != 0ul)
                {
                    canUpdate = true;
                    followPosition = m_PlayerController.PositionReal;
                }
                else if (IsEnableDefault)
                {
                    if (CombatPosition != Vector3.zero)
                        canUpdate = true;
                }

                if (canUpdate)
                {
                    m_defaultAction.autoActionType = (canAttackPos ? AutoAction.Auto_Action_Type.EXE_FOLLOW_LEADER_COMBAT : AutoAction.Auto_Action_Type.EXE_KILL_CREATURE);
                    m_defaultAction.m_AutoActionBeginPos = followPosition;
                    m_defaultAction.combatAttackRadius = m_PlayerController.GetCombatRadius();
                    // Search radius is 100000 on map type 2 or ghost maps, else 18 around the
                    // centre.
                    m_defaultAction.combatFindRadius = (Hero.MyHero.mapInfo.maptype == 2 || Hero.MyHero.ghostMapGUID.ghostGUID != 0UL) ? 100000f : 18f;

                    ExeKillCreature(m_defaultAction);
                }
            }


        }
        // The auto-fight indicator follows m_bInAutoKill, showing for about 2 s after the last
        // combat frame; SetActive is called only when the state changes.
        if (MainView.Instance != null)
        {
            if (m_bInAutoKill > 0)
            {
                if (!MainView.Instance._guaJiInstanceInfo.gbAutoFight.activeSelf)
                {
                    MainView.Instance._guaJiInstanceInfo.gbAutoFight.SetActive(true);
                }
            }
            else
            {
                if (MainView.Instance._guaJiInstanceInfo.gbAutoFight.activeSelf)
                {
                    MainView.Instance._guaJiInstanceInfo.gbAutoFight.SetActive(false);
                }
            }
        }
        return true;
    }
    
    /// <summary>
    /// Dispatches the assigned action by type once CanAutoAction allows it; other types do nothing.
    /// UpdateAutoPick returns false, so it never ends the frame early; the radius passed is
    /// combatFindRadius + 15.
    /// </summary>
    public void UpdateAutoAction()
    {
        AutoAction autoAction = MyAutoAction;
        if (autoAction == null)
        {
            return;
        }
        if (!m_PlayerController.CanAutoAction(autoAction))
        {
            return;
        }
        if (this.UpdateAutoPick(autoAction.combatFindRadius + 15f))
        {
            return;
        }
        if (autoAction != null)
        {
            switch (autoAction.autoActionType)
            {
                case AutoAction.Auto_Action_Type.EXE_QUEST:
                    this.ExeQuest(autoAction);
                    break;
                case AutoAction.Auto_Action_Type.EXE_GUAJI:
                    this.ExeKillCreature(autoAction);
                    break;
                case AutoAction.Auto_Action_Type.EXE_MAPTARGET:
                    this.ExeMapTarget(autoAction);
                    break;
            }
        }

    }
    
    /// <summary>
    /// Approaches or attacks unitController for one frame and returns true in every case. It first
    /// marks combat (m_bInAutoKill = 2, indicator on), then waits while a route runs or a non-combo
    /// spell is casting. Outside combatAttackRadius it paths toward the enemy and sets
    /// Step_Find_Way. Inside, it highlights and faces the enemy and casts, setting Step_Spell or
    /// Step_Spell_Wait, which UpdateFollowPos reads.
    /// </summary>
    private bool UpdateAutoCombat(AutoAction autoAction, UnitController unitController)
    {
        if (!m_PlayerController.CanAutoCombat())
        {
            return true;
        }
        if (MainView.Instance != null)
        {
            MainView.Instance._guaJiInstanceInfo.gbAutoFight.SetActive(true);
        }
        m_bInAutoKill = 2f;
        if (m_PlayerController.IsInNav())
        {
            return true;
        }
        if (!m_PlayerController.m_SpellSync.m_bIsInComboSpell && m_PlayerController.IsCastingSpell(true))
        {
            return true;
        }
        float magnitude = (unitController.PositionReal - m_PlayerController.PositionReal).magnitude;
        if (magnitude >= autoAction.combatAttackRadius)
        {
            // A new route is issued only when the current move target has drifted more than 1 unit
            // (squared distance above 1) from the enemy.
            if (!m_PlayerController.IsInNav() || (m_PlayerController.m_MovementComponent.m_moveTargetPos - unitController.PositionReal).sqrMagnitude > 1)
            {
                Vector3 positionReal = unitController.PositionReal;
                // Stops 2.5 units short of the attack radius; a negative result is replaced by
                // 0.
                float stopDistance = autoAction.combatAttackRadius - 2.5f;
                if (stopDistance < 0)
                    stopDistance = 0f;
                autoAction.m_autoActionStep = AutoAction.Auto_Action_Step.Step_Find_Way;
                m_PlayerController.MoveToTarget(positionReal, stopDistance, new MovementComponent.OnFinishedMove(this.OnAttackMoveFinished));
            }
            return true;
        }
        else
        {
            m_PlayerController.PlaySelecterSFX(unitController._locatable.Guid, true, true);
            if (SecondHeadForm.Instance != null)
            {
                SecondHeadForm.Instance.SetInteractiveGO(unitController._locatable.Guid, true);
            }

            if (!m_PlayerController.m_SpellSync.m_bIsInComboSpell)
            {
                Vector3 direction = unitController.PositionReal - m_PlayerController.PositionReal;
                direction.Normalize();
                m_PlayerController.SetDirection(direction, true);
            }
            bool bMonsterAssult = false;
            if (m_PlayerController._locatable.HasOneOfFlag(11, 1 << 16)) //! 怪物冲锋时不能被中断
                bMonsterAssult = true;

            bool spellCast = false;
            // Slot 0 is cast when HasSpellCoolDownComplete reports false or during a charge.
            // Otherwise, at most once a second and only when not casting or in a combo, the first
            // slot in m_lstSpell that casts wins. E.g. if slot 1 fails and slot 2 succeeds,
            // lastCastTime is stamped and 3, 4 and 9 are not tried.
            if (m_PlayerController.HasSpellCoolDownComplete() == false || bMonsterAssult)
            {
                spellCast = m_PlayerController.TryCastSpellSlot(0);
            }
            else if (!m_PlayerController.m_SpellSync.m_bIsInComboSpell && Time.realtimeSinceStartup - autoAction.lastCastTime > 1.0f && !m_PlayerController.IsCastingSpell(true))
            {
                for (int index = 0; index < m_lstSpell.Count; ++index)
                {
                    if (m_PlayerController.TryCastSpellSlot(m_lstSpell[index]))
                    {
                        spellCast = true;
                        autoAction.lastCastTime = Time.realtimeSinceStartup;
                        break;
                    }
                }
            }
            if (spellCast)
            {
                autoAction.m_autoActionStep = AutoAction.Auto_Action_Step.Step_Spell;
            }
            else
            {
                autoAction.m_autoActionStep = AutoAction.Auto_Action_Step.Step_Spell_Wait;
            }
            return true;
        }
    }

    public void OnAttackMoveFinished(bool isReach)
    {
        if (isReach)
        {
        }
    }

    private bool UpdateAutoPick(float findRadius)
    {
        return false;
    }
    /// <summary>
    /// Walks to and clicks the nearest mine of mineProtoId within findRadius, resetting the hero's
    /// target first. The 360 degree limit lets the angle test pass in any direction. Nothing
    /// happens while a route runs or the cast bar shows. Beyond 1 unit (squared distance above 1)
    /// the hero moves to within 0.5; otherwise it faces the mine and sends OnClick.
    /// </summary>
    private void UpdateMineItem(uint mineProtoId, float findRadius)
    {
        if (m_PlayerController.IsInNav())
        {
            return;
        }
        if (HintUILayer.Instance.GetCastbarForm().IsShow())
        {
            return;
        }
        m_PlayerController.ResetTargetNew();
        //先查找目标
        ulong findTargetGuid = PlayerActionComponent.FindTargetByAngle(m_PlayerController, AppGame.Instance.m_MineDir, 360f, m_PlayerController.RotationReal, mineProtoId, m_PlayerController.PositionReal, findRadius);
        LocatableController controller = AppGame.Instance.GetGameObject(findTargetGuid);
        if (controller != null)
        {
            if ((controller.transform.position - m_PlayerController.PositionReal).sqrMagnitude > 1.0f)
            {
                m_PlayerController.MoveToTarget(controller.transform.position, 0.5f, null);
                return;
            }
            Vector3 direction = controller.PositionReal - m_PlayerController.PositionReal;
            direction.Normalize();
            m_PlayerController.SetDirection(direction, true);
            controller.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
