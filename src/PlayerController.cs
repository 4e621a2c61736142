/*
 * Drives one player's GameObject. OnLocatableSet compares the unit with Hero.MyHero, adds the
 * components that case needs and dresses the model from the unit's fields. Each frame Update runs
 * the base first; for the hero only it then runs touch input, the anim-motion timeout, the AI
 * while alive and the expiry of marked enemies. Target choice, selection effects and spell casts
 * share the base target guid and m_SpellSync, and casts go to the server through the hero's
 * session. The looks methods reread unit fields into m_FashionComponet whenever they are called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

// A player in the scene. For the hero it also holds the input, auto play, tutorial, spell hint and
// team-follow parts; other players are moved by the server (RemotePlayerComponent).
public class PlayerController : UnitController
{
    // Auto-fight walks to 2.5 short of this radius and casts only inside it (PlayerAIController.UpdateAutoCombat).
    public const float DEFAULT_COMBAT_RADIUS = 5.0f;
    /// <summary>
    /// Seconds an AddGrayPlayer entry lasts; adding the same player again restarts the count.
    /// </summary>
    public const float GRAY_PLAYER_TIME = 30f;

    /// <summary>
    /// Any state other than Teleport_None makes CanAutoAction refuse; SceneLoadFinished sets it
    /// back to None.
    /// </summary>
    public enum ETeleportState
    {
        Teleport_None = 0,
        Teleport_Request,
        Teleport_Start,
    }

    public enum Click_Action
    {
        C_None = 0,
        C_AutoNPC,
    }

    /// <summary>
    /// The movement, tutorial, touch, AI and team-follow parts are made only for the hero and stay
    /// null on other players, which get m_RemotePlayerComponent instead.
    /// </summary>
    public MovementComponent m_MovementComponent;
    public RemotePlayerComponent m_RemotePlayerComponent;
    public FashionComponet m_FashionComponet;
    public TutorialComponent m_TutorialComponent;
    public TouchInput m_TouchInput;
    public PlayerAIController m_PlayerAIController;
    public TeamFollowTargetComponent m_TeamFollowTargetComponent;
    public SpellHint m_SpellHint = new SpellHint();
    public SpellSync m_SpellSync;

    /// <summary>
    /// Maps a player guid to the Time.time at which that mark runs out.
    /// </summary>
    public Dictionary<ulong, float> m_EnemyPlayer = new Dictionary<ulong, float>();
    public List<uint> openSwitch = new List<uint>();
    public GameObject m_CheckCatchObject;
    public long m_ClickEffectHandle = -1;
    /// <summary>
    /// When true, PressCombo aims along GetSpellOffset instead of at the target; ResetAllInput and
    /// StopAnimMotion clear it.
    /// </summary>
    public bool m_ManualSetComboDir;
    public bool m_bCombatPose;
    public uint m_nSpellId;
    /// <summary>
    /// A nonzero value overrides the unit's own MOUNTID in ResetMount; 0 uses the unit's mount.
    /// </summary>
    public uint m_SpecificMountId;
    /// <summary>
    /// Nonzero only while a walk started by MoveToHelpPoint is on its way.
    /// </summary>
    public uint HelpPointId;
    public ETeleportState TeleportState = ETeleportState.Teleport_None;

    private LocatableController m_mouseTarget;
    private Click_Action m_clickAction = Click_Action.C_None;
    /// <summary>
    /// Handle of the selection effect, or -1 when none is shown.
    /// </summary>
    private long m_selecterHandle = -1;
    /// <summary>
    /// UpdateTarget does nothing before this realtimeSinceStartup value; 0 lets the next call scan.
    /// </summary>
    private float m_checkTargetTime;
    /// <summary>
    /// MoveToTarget is ignored before this Time.time value.
    /// </summary>
    private float m_preventMoveUntil;
    private float m_animMotionEnd;
    private bool m_bInAnimMotion;
    private bool m_bTouchEnabled = true;
    private bool m_bHero;

    public bool IsHero
    {
        get { return m_bHero; }
    }

    public RemotePlayerComponent RemotePlayer
    {
        get { return m_RemotePlayerComponent; }
    }

    public LocatableController MouseTargetSelectController
    {
        get { return m_mouseTarget; }
        set { m_mouseTarget = value; }
    }

    /// <summary>
    /// Forwards to the base m_PathMoveComponent; it reads false and ignores writes when that
    /// component is missing. While it is true, CanAutoAction and CanAutoCombat refuse.
    /// </summary>
    public bool Suspend
    {
        get { return m_PathMoveComponent != null && m_PathMoveComponent.Suspend; }
        set
        {
            if (m_PathMoveComponent != null)
            {
                m_PathMoveComponent.Suspend = value;
            }
        }
    }

    /// <summary>
    /// This can run again for the same object. Each add is guarded by a null check, and the whole
    /// hero group is guarded by m_MovementComponent alone, so its parts are made once and together.
    /// </summary>
    protected override void OnLocatableSet()
    {
        base.OnLocatableSet();
        // If Hero.MyHero is not yet set, the unit is handled as a remote player.
        m_bHero = Hero.MyHero != null && _locatable == Hero.MyHero;
        if (m_FashionComponet == null)
        {
            m_FashionComponet = gameObject.AddComponent<FashionComponet>();
        }
        if (m_SpellSync == null)
        {
            m_SpellSync = new SpellSync(this);
        }
        if (m_bHero)
        {
            Hero.MyHero.Controller = this;
            if (m_MovementComponent == null)
            {
                m_MovementComponent = gameObject.AddComponent<MovementComponent>();
                m_TutorialComponent = gameObject.AddComponent<TutorialComponent>();
                m_TouchInput = new TouchInput();
                // Joystick events reach OnMouseHandler through this registration.
                m_TouchInput.RigsterDelegate(OnMouseHandler);
                m_PlayerAIController = new PlayerAIController();
                m_PlayerAIController.m_PlayerController = this;
                m_TeamFollowTargetComponent = new TeamFollowTargetComponent();
            }
            m_MovementComponent.MyHero = Hero.MyHero;
        }
        else if (m_RemotePlayerComponent == null)
        {
            m_RemotePlayerComponent = gameObject.AddComponent<RemotePlayerComponent>();
        }
        // This comes last because it needs m_FashionComponet.
        LoadModel();
    }

    // Body, hair, weapon and wings as the player's values give them.
    private void LoadModel()
    {
        Unit unit = GetLocatable<Unit>();
        m_FashionComponet.SetBody((uint)unit.GetI32Value(UNIT_FIELDS.INT_BODY_ID));
        m_FashionComponet.SetHair((uint)unit.GetI32Value(UNIT_FIELDS.INT_HAIR_ID));
        m_FashionComponet.SetWing((uint)unit.GetI32Value(UNIT_FIELDS.INT_WING_ID), (uint)unit.GetI32Value(UNIT_FIELDS.INT_WING_ID_1));
        ResetWeapon(false, true);
        ResetWeaponEffect(false, true);
        ResetMount();
    }

    protected override void Update()
    {
        // The base update runs for every player; everything after this point is hero-only.
        base.Update();
        if (!m_bHero)
        {
            return;
        }
        if (m_TouchInput != null && m_bTouchEnabled)
        {
            m_TouchInput.Update();
        }
        // Ends an anim motion once its time is up, even if nothing else stops it.
        if (m_bInAnimMotion && Time.time >= m_animMotionEnd)
        {
            StopAnimMotion();
        }
        if (m_PlayerAIController != null && !IsDead())
        {
            m_PlayerAIController.Update();
        }
        UpdateEnemyPlayers();
    }

    void OnDestroy()
    {
        if (m_TouchInput != null)
        {
            m_TouchInput.Destroy();
        }
        // Cleared only if MyHero still points here, so a newer controller is left in place.
        if (m_bHero && Hero.MyHero != null && Hero.MyHero.Controller == this)
        {
            Hero.MyHero.Controller = null;
        }
    }

    // A new map is in: the hero stands ready and any walk across maps goes on. The main view is open
    // by now and has set ShowJoyStrick, which TouchInput.Init needs to make the joystick.
    public void SceneLoadFinished()
    {
        // The joystick is made only once; later scene loads keep the same one.
        if (m_TouchInput != null && m_TouchInput.GetJoystick() == null)
        {
            m_TouchInput.Init();
        }
        TeleportState = ETeleportState.Teleport_None;
        if (m_AnimationComponent != null)
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
        }
        if (m_bHero)
        {
            Hero.MyHero.ContinueAutoWay();
        }
    }

    public void OnDisconnect()
    {
        // Drops auto play and input, then stops navigation and the path walk without running their
        // finish callbacks.
        EndAutoAction();
        ResetAllInput();
        if (m_MovementComponent != null)
        {
            m_MovementComponent.StopFindWay(false);
        }
        m_PathMoveComponent.InterruptPathMove(false);
    }

    #region input and auto play

    public void EnableTouchInputController(bool enable)
    {
        // While input is off, Update skips TouchInput.Update, and the input state is reset once
        // here.
        m_bTouchEnabled = enable;
        if (!enable && m_TouchInput != null)
        {
            m_TouchInput.ResetInput();
        }
    }

    public void ResetAllInput()
    {
        if (m_TouchInput != null)
        {
            m_TouchInput.ResetInput();
        }
        if (m_MovementComponent != null)
        {
            // A zero move vector stops joystick walking.
            m_MovementComponent.SetMoveDis(Vector3.zero);
        }
        m_ManualSetComboDir = false;
    }

    // The joystick walks the hero along its direction, seen from the camera, and its release stops
    // him. It breaks off a walk to a place; the AI pauses for such a move and, at its end, keeps or
    // clears its combat spot.
    protected void OnMouseHandler(TouchInput.MouseEventArg e)
    {
        switch (e.e)
        {
            case TouchInput.MouseEvent.M_JOYSTICKMOVE:
                // A zero move vector marks the first event of a drag. Only then is navigation
                // stopped and the AI told, so later events just turn the hero.
                if (m_MovementComponent.m_moveDis == Vector3.zero)
                {
                    m_MovementComponent.StopFindWay();
                    m_PlayerAIController.ProcessMoveBegin();
                }
                float yaw = Camera.main != null ? Camera.main.transform.eulerAngles.y : 0f;
                // Stick (x, y) becomes (x, 0, y), normalised so tilt depth does not change speed,
                // then turned by the camera yaw: with yaw 90, pushing up gives world +x. A missing
                // main camera uses yaw 0.
                m_MovementComponent.SetMoveDis(Quaternion.Euler(0, yaw, 0) * new Vector3(e.pos.x, 0, e.pos.y).normalized);
                break;
            case TouchInput.MouseEvent.M_JOYSTICKMOVE_END:
                m_MovementComponent.SetMoveDis(Vector3.zero);
                m_PlayerAIController.ProcessMoveEnd();
                break;
        }
    }

    public void SetClickAction(Click_Action action)
    {
        m_clickAction = action;
    }

    public Click_Action GetClickAction()
    {
        return m_clickAction;
    }

    public void StartAutoAction(AutoAction autoAction)
    {
        if (m_PlayerAIController == null)
        {
            return;
        }
        m_PlayerAIController.MyAutoAction = autoAction;
        // Only an EXE_QUEST action counts as an auto quest, and null clears both values. Players
        // without AI skip this, so nothing happens for them.
        m_PlayerAIController.isAutoQuest = autoAction != null && autoAction.autoActionType == AutoAction.Auto_Action_Type.EXE_QUEST;
    }

    public bool EndAutoAction()
    {
        if (m_PlayerAIController == null)
        {
            return false;
        }
        m_PlayerAIController.isAutoQuest = false;
        // Returns the AI's answer; the guard above gives false for a player without AI.
        return m_PlayerAIController.EndAutoAction();
    }

    public bool CanAutoAction(AutoAction autoAction)
    {
        return autoAction != null && !IsDead() && TeleportState == ETeleportState.Teleport_None && !Suspend;
    }

    public bool CanAutoCombat()
    {
        // The unit's MOUNTPOINT field must read 0, which is also what GetI32Value gives when there
        // is no Unit.
        return !IsDead() && !Suspend && GetI32Value(UnitFields.MOUNTPOINT) == 0;
    }

    private int GetI32Value(UnitFields field)
    {
        Unit unit = GetLocatable<Unit>();
        return unit != null ? unit.GetI32Value((uint)field) : 0;
    }

    public bool IsInNav()
    {
        return m_MovementComponent != null && m_MovementComponent.m_eMoveMethod == MovementComponent.MOVE_MEHTOD.CHAR_NAV;
    }

    public void MoveToTarget(Vector3 position, float radius, MovementComponent.OnFinishedMove onFinished = null)
    {
        // Ignored, without calling onFinished, for players without movement and while a
        // PreventMove window lasts.
        if (m_MovementComponent == null || Time.time < m_preventMoveUntil)
        {
            return;
        }
        m_MovementComponent.AutoFindWay(position, radius, onFinished, false);
    }

    public void PreventMove(float seconds)
    {
        // Replaces any earlier window, so it can also shorten one: PreventMove(2) at time 10
        // blocks MoveToTarget until 12.
        m_preventMoveUntil = Time.time + seconds;
    }

    public void MoveToHelpPoint(uint helpPointId)
    {
        HelpPoint point;
        // An unknown id clears HelpPointId and starts nothing.
        if (!HelpPoint.mTemplateList.TryGetValue(helpPointId, out point))
        {
            HelpPointId = 0;
            return;
        }
        HelpPointId = helpPointId;
        Hero.MyHero.AutoWayToPosition((ushort)point.mapid, new Vector3(point.x, point.y, point.z), 0.5f);
        // If the walk left the movement outside CHAR_NAV mode, the id is cleared at once.
        // Otherwise OnHelpPointReached clears it through _MoveFinishedSuccessMove.
        if (m_MovementComponent != null && !IsInNav())
        {
            HelpPointId = 0;
        }
        else if (m_MovementComponent != null)
        {
            m_MovementComponent._MoveFinishedSuccessMove += OnHelpPointReached;
        }
    }

    private void OnHelpPointReached(bool isReach)
    {
        HelpPointId = 0;
    }

    public float GetCombatRadius()
    {
        SpellPrototype spell;
        uint spellId = GetSlotSpell(0);
        // Uses slot 0's requireDisMax divided by 100 (350 gives 3.5), else the unit's AttackRange
        // if positive, else DEFAULT_COMBAT_RADIUS. Non-hero players have no slot spell, so they
        // start at AttackRange.
        if (spellId != 0 && SpellPrototype.mTemplateList.TryGetValue(spellId, out spell) && spell.requireDisMax > 0)
        {
            return spell.requireDisMax / 100f;
        }
        Unit unit = GetLocatable<Unit>();
        return unit != null && unit.AttackRange > 0f ? unit.AttackRange : DEFAULT_COMBAT_RADIUS;
    }

    public void SetCombatPos()
    {
        m_bCombatPose = true;
        if (m_PlayerAIController != null)
        {
            // The AI keeps the spot where this was called as its combat position.
            m_PlayerAIController.CombatPosition = PositionReal;
        }
    }

    #endregion

    #region targets

    /// <summary>
    /// Returns the same value as GetAutoTarget, the base target guid.
    /// </summary>
    public ulong GetTargetNew()
    {
        return m_targetGuid;
    }

    public ulong GetAutoTarget()
    {
        return m_targetGuid;
    }

    public override void SetTarget(ulong targetGuid)
    {
        base.SetTarget(targetGuid);
        if (m_bHero)
        {
            // A guid of 0 removes the selection effect.
            PlaySelecterSFX(targetGuid, targetGuid != 0);
        }
    }

    public void ResetTargetNew()
    {
        // Clears the guid directly, without base.SetTarget, together with the mouse target and the
        // selection effect.
        m_targetGuid = 0;
        m_mouseTarget = null;
        PlaySelecterSFX(0UL, false);
    }

    public void ResetCheckTargetTime()
    {
        m_checkTargetTime = 0f;
    }

    // The nearest living enemy of the prototype (0: any) within radius of the centre.
    public void UpdateTarget(uint protoId, Vector3 center, float radius)
    {
        // Scans at most once every 0.5 s of real time, unaffected by time scale;
        // ResetCheckTargetTime forces the next call through.
        if (Time.realtimeSinceStartup < m_checkTargetTime)
        {
            return;
        }
        m_checkTargetTime = Time.realtimeSinceStartup + 0.5f;
        ulong best = 0;
        float bestDistance = float.MaxValue;
        foreach (KeyValuePair<ulong, LocatableController> pair in AppGame.Instance.m_CreatureDir)
        {
            LocatableController controller = pair.Value;
            if (controller == null || !controller.CanBeTarget(protoId) || !CanAttack(controller))
            {
                continue;
            }
            // Candidates must lie within radius of center, but the winner is the one nearest the
            // player, compared by squared distance.
            if ((controller.PositionReal - center).sqrMagnitude > radius * radius)
            {
                continue;
            }
            float distance = (controller.PositionReal - PositionReal).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = pair.Key;
            }
        }
        // When nothing qualifies, the current target stays.
        if (best != 0)
        {
            SetTarget(best);
        }
    }

    public void PlaySelecterSFX(ulong targetGuid, bool show, bool isEnemy = false)
    {
        // The old effect always goes first, so only one selection effect exists; the handle stays
        // -1 until a new one plays.
        EffectManager.Instance.RemoveEffect(m_selecterHandle);
        m_selecterHandle = -1;
        if (!show || targetGuid == 0)
        {
            return;
        }
        LocatableController target = AppGame.Instance.GetGameObject(targetGuid);
        if (target != null)
        {
            m_selecterHandle = EffectManager.Instance.PlayEffect(this, isEnemy ? "sfx_select_enemy" : "sfx_select", target.gameObject, true);
        }
    }

    // Players who hit the hero (or whom the hero hit) in a PK map show as enemies for a while.
    public void AddGrayPlayer(PlayerController player)
    {
        if (player != null)
        {
            m_EnemyPlayer[player.MyGuid] = Time.time + GRAY_PLAYER_TIME;
        }
    }

    private void UpdateEnemyPlayers()
    {
        if (m_EnemyPlayer.Count == 0)
        {
            return;
        }
        // Expired keys are gathered first because a Dictionary cannot be changed while it is
        // enumerated; the list is only made when something has expired.
        List<ulong> expired = null;
        foreach (KeyValuePair<ulong, float> pair in m_EnemyPlayer)
        {
            if (pair.Value < Time.time)
            {
                if (expired == null)
                {
                    expired = new List<ulong>();
                }
                expired.Add(pair.Key);
            }
        }
        if (expired != null)
        {
            for (int i = 0; i < expired.Count; ++i)
            {
                m_EnemyPlayer.Remove(expired[i]);
            }
        }
    }

    public void ShowPlayerMenu(PlayerController player)
    {
        // Nothing opens unless the controller holds a Player.
        Player target = player != null ? player.GetLocatable<Player>() : null;
        if (target == null)
        {
            return;
        }
        PlayerMenuForm form = MainUILayer.Instance.PushForm("PlayerMenuForm") as PlayerMenuForm;
        if (form != null)
        {
            form.ShowPlayerInfo(target.Guid, target.m_gangId, target.Name, (uint)target.Class, (byte)target.Level);
        }
    }

    public void ShowNavIconTarget(int navType, float lifeTime, int index)
    {
        if (MainView.Instance != null)
        {
            // Shows the icon for a positive lifeTime and hides it otherwise.
            MainView.Instance.ShowNavIcon(lifeTime > 0f);
        }
    }

    #endregion

    #region spells

    // The spell of a skill bar slot; slot 0 is the class's normal attack.
    public uint GetSlotSpell(int slot)
    {
        // Other players have no skill bar and get 0.
        if (!m_bHero)
        {
            return 0;
        }
        // Slots above 0 come from m_EquipSpells when the slot is in range and nonzero; slot 0
        // never reads that list.
        if (slot > 0 && slot < Hero.MyHero.m_EquipSpells.Count && Hero.MyHero.m_EquipSpells[slot] != 0)
        {
            return (uint)Hero.MyHero.m_EquipSpells[slot];
        }
        if (slot == 0)
        {
            // Slot 0 is the default spell of the hero's class from HeroCreateInfo; a missing class
            // gives 0.
            HeroCreateInfo info;
            if (HeroCreateInfo.mTemplateList.TryGetValue((uint)Hero.MyHero.Class, out info))
            {
                return info.defSpellId;
            }
        }
        return 0;
    }

    public bool HasSpellCoolDownComplete()
    {
        CoolDown cd;
        uint spellId = GetSlotSpell(0);
        // Checks slot 0 only; returns true when there is no spell or no cooldown entry for it.
        return spellId == 0 || !CoolDownMgr.Instance.GetCoolDownSpell(spellId, out cd) || cd == null;
    }

    public bool TryCastSpellSlot(int slot)
    {
        uint spellId = GetSlotSpell(slot);
        if (spellId == 0 || IsDead())
        {
            return false;
        }
        CoolDown cd;
        CoolDownMgr.Instance.GetCoolDownSpell(spellId, out cd);
        // Refused while the spell has a cooldown entry or SpellSync has it frozen.
        if (cd != null || m_SpellSync.IsSpellFreezed((int)spellId))
        {
            return false;
        }
        ulong target = GetTargetNew();
        Vector3 position = PositionReal;
        // Aims at the target's position and turns to it; with no target found, it casts at the
        // hero's own position.
        LocatableController targetController = target != 0 ? AppGame.Instance.GetGameObject(target) : null;
        if (targetController != null)
        {
            position = targetController.PositionReal;
            FaceToTarget(targetController);
        }
        // Sent with false here; CastSpellByPress sends true.
        Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellCast(spellId, target, position.x, position.y, position.z, false);
        return true;
    }

    // A spell pressed on the skill bar, cast along dir or at the target.
    public void CastSpellByPress(uint spellId, Vector3 dir)
    {
        ulong target = GetTargetNew();
        Vector3 position = PositionReal + dir;
        LocatableController targetController = target != 0 ? AppGame.Instance.GetGameObject(target) : null;
        // A zero dir with a target aims at the target. A nonzero dir aims at PositionReal + dir
        // and turns that way. With neither, the spell is cast at the hero's own spot.
        if (targetController != null && dir == Vector3.zero)
        {
            position = targetController.PositionReal;
            FaceToTarget(targetController);
        }
        else if (dir != Vector3.zero)
        {
            SetDirection(dir, true);
        }
        Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellCast(spellId, target, position.x, position.y, position.z, true);
    }

    public void PressCombo(uint spellId)
    {
        // While a combo spell or another cast is running, the press is stored with SetProspect
        // instead of sent; EndSpell later calls ActiveSpellCombo on the same SpellSync.
        if (m_SpellSync.m_bIsInComboSpell || IsCastingSpell(true))
        {
            m_SpellSync.SetProspect(spellId);
            return;
        }
        m_SpellSync.m_bIsInComboSpell = true;
        CastSpellByPress(spellId, m_ManualSetComboDir ? GetSpellOffset() : Vector3.zero);
    }

    public void ReleaseCombo(uint spellId = 0)
    {
        // Clears the combo flag and any stored spell.
        m_SpellSync.m_bIsInComboSpell = false;
        m_SpellSync.SetProspect(0);
    }

    public void SetIsCastSpell(bool isCasting, uint spellId = 0)
    {
        m_bCastingSpell = isCasting;
        // Reset to 0 whenever casting ends.
        m_nSpellId = isCasting ? spellId : 0;
    }

    public override void EndSpell()
    {
        // The base runs first, then the id is cleared before any stored combo spell is activated.
        base.EndSpell();
        m_nSpellId = 0;
        m_SpellSync.ActiveSpellCombo();
    }

    public void ShowSpellRangeEffect(uint spellId)
    {
        SpellPrototype spell;
        if (!SpellPrototype.mTemplateList.TryGetValue(spellId, out spell))
        {
            return;
        }
        // The hint takes the hero's current facing.
        m_SpellHint.ShowHint(spell, this, Vector3.zero, transform.rotation);
        m_SpellHint.m_bNowInHint = true;
    }

    public void HideSpellRangeEffect()
    {
        EffectManager.Instance.RemoveEffect(m_SpellHint.m_HintHandle);
        EffectManager.Instance.RemoveEffect(m_SpellHint.m_HintBGHandle);
        // Handles go back to -1 so that another call removes nothing stale.
        m_SpellHint.m_HintHandle = -1;
        m_SpellHint.m_HintBGHandle = -1;
        m_SpellHint.m_bNowInHint = false;
    }

    public Vector3 GetSpellOffset()
    {
        // A position hint returns its offset. Any other type returns the hint's facing as a unit
        // vector; for example, a 90° yaw gives (1, 0, 0).
        if (m_SpellHint.m_HintType == SpellHint.SPELL_HINT_TYPE.SHT_POSITION)
        {
            return m_SpellHint.m_HintOffset;
        }
        return m_SpellHint.m_HintQuaternion * Vector3.forward;
    }

    public void LoadHintSFXComplete(Object obj, LoadFinishedProcessor customParams)
    {
        GameObject hint = obj as GameObject;
        if (hint != null)
        {
            // Applies the hint rotation as it stands when loading ends.
            hint.transform.rotation = m_SpellHint.m_HintQuaternion;
        }
    }

    // The client shows the effect of its own spell at once instead of waiting for the server.
    public void ParseEffect(Spell_Effect effect, ulong targetGuid, float x, float y, float z)
    {
        if (effect == null || string.IsNullOrEmpty(effect.effectSfx1))
        {
            return;
        }
        LocatableController target = targetGuid != 0 ? AppGame.Instance.GetGameObject(targetGuid) : null;
        // The effect plays on the target only when effectSfx1Pos is 1 and the target exists;
        // otherwise it plays on this player.
        GameObject holder = target != null && effect.effectSfx1Pos == 1 ? target.gameObject : gameObject;
        EffectManager.Instance.PlayEffect(this, effect.effectSfx1, holder, false);
    }

    public void WaitParseEffect(float delay, Spell_Effect effect, ulong targetGuid, float x, float y, float z)
    {
        // The coroutine belongs to this component, so it ends with the GameObject if that is
        // destroyed or deactivated before the delay, which runs in scaled time.
        StartCoroutine(WaitAndParseEffect(delay, effect, targetGuid, x, y, z));
    }

    private IEnumerator WaitAndParseEffect(float delay, Spell_Effect effect, ulong targetGuid, float x, float y, float z)
    {
        yield return new WaitForSeconds(delay);
        ParseEffect(effect, targetGuid, x, y, z);
    }

    // A scene element the server triggers: the map object named after the event turns on.
    public void PlayEffectEvent(uint eventId)
    {
        // Only ids listed in MapEffectEvent are acted on.
        if (!MapEffectEvent.mTemplateList.ContainsKey(eventId))
        {
            return;
        }
        GameObject element = GameObject.Find(eventId.ToString());
        if (element != null)
        {
            element.SetActive(true);
        }
    }

    public void CheckShowFunctionUnLock(bool show)
    {
        // False does nothing.
        if (show)
        {
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FUNCTIONUNLOCKSHOW);
        }
    }

    // A spell's animation may push the hero along for a while (the "anim motion").
    public bool CanAnimMotion()
    {
        return m_bHero && !IsDead() && !m_bInAnimMotion;
    }

    public void StartAnimMotion(float maxTime)
    {
        // Update calls StopAnimMotion on the first frame where Time.time reaches the end: maxTime
        // 0.8 at time 5 ends at 5.8 or just after.
        m_bInAnimMotion = true;
        m_animMotionEnd = Time.time + maxTime;
    }

    public void ServerAnimMotion(float motionTime, uint index)
    {
        // Same as StartAnimMotion, using the server's time.
        StartAnimMotion(motionTime);
    }

    public void StopAnimMotion()
    {
        m_bInAnimMotion = false;
        // Also drops a manual combo direction.
        m_ManualSetComboDir = false;
    }

    #endregion

    #region looks

    public void ResetWeapon(bool isLow, bool force)
    {
        Unit unit = GetLocatable<Unit>();
        if (unit != null && m_FashionComponet != null)
        {
            // Takes the weapon id from the unit fields and attaches it at
            // FashionComponet.weaponpoint.
            m_FashionComponet.SetWeapon((uint)unit.GetI32Value(UNIT_FIELDS.INT_WEAPON_ID), FashionComponet.weaponpoint);
        }
    }

    public void ResetWeaponEffect(bool isLow, bool force)
    {
        Unit unit = GetLocatable<Unit>();
        if (unit != null && m_FashionComponet != null)
        {
            m_FashionComponet.SetWeaponEffect((uint)unit.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_EQUIT_WEAPON));
        }
    }

    public void ResetMount()
    {
        Unit unit = GetLocatable<Unit>();
        if (unit == null || m_FashionComponet == null)
        {
            return;
        }
        // A mount set by ResetSpecificMount wins over the unit's MOUNTID field, and the idle
        // animation data follows the chosen id.
        uint mount = m_SpecificMountId != 0 ? m_SpecificMountId : (uint)unit.GetI32Value((uint)UnitFields.MOUNTID);
        m_FashionComponet.SetMount(mount, null);
        if (m_AnimationComponent != null)
        {
            m_AnimationComponent.ResetIdleStateData(mount);
        }
    }

    public void ResetSpecificMount(uint mountId)
    {
        // Passing 0 goes back to the unit's own mount.
        m_SpecificMountId = mountId;
        ResetMount();
    }

    public void DisMountInClient()
    {
        // Only the hero asks, and only when the MOUNTID field is nonzero; this sends a request and
        // changes nothing locally.
        if (m_bHero && GetI32Value(UnitFields.MOUNTID) != 0)
        {
            Hero.MyHero.GameServerSession.m_SpellHandler.SendDisMount();
        }
    }

    #endregion
}
