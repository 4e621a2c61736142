/*
 * Drives a unit's legacy Unity Animation components through a table of action states. EnterState
 * looks up the StateData for a STATE_ID and asks the current state's CanTransition. If that
 * passes, it runs onExit and onEnter, then SetAnimByState turns the state into entries on two
 * queues: a primary queue for one-shot actions and a secondary queue for the base loop. Update
 * works through them one step per frame. It waits while a primary clip plays, else plays the next
 * primary, else the next secondary. Every play is broadcast to each child Animation that owns the
 * clip, and SetCurAnim records the name. Events from m_animEventDispatcher are forwarded through
 * OnAnimEvent, together with the name of a playing clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationComponent : MonoBehaviour
{
    /// <summary>
    /// One queued play request; Update and PlayerAnimImm copy it into m_curAnim, whose canMove is
    /// what IsBlockMove returns.
    /// </summary>
    public struct AnimationData
    {
        public string animName;
        public bool canMove;
        public bool beInterruptedbymove;
        public float blendTime;

        /// <summary>
        /// beInterruptedbymove is always set to false here; callers cannot choose it through this
        /// constructor.
        /// </summary>
        public AnimationData(string name, bool cMove, float blend = 0f)
        {
            animName = name;
            canMove = cMove;
            beInterruptedbymove = false;
            blendTime = blend;
        }
    }

    /// <summary>
    /// Describes one state. primName is either a keyword that SetAnimByState handles specially
    /// ("break", "custom", "spellgo", "spellcombo", "spellchant", "stun") or a literal clip name,
    /// and empty means no primary step. secName is the base clip queued after the primary one.
    /// </summary>
    public class StateData
    {
        public string primName;
        public string secName;
        public float blendTime;
        public bool canMove;
        protected string spellStr;
        public int spellEffectId;

        public string targetSpellAnim;
        public string targetSecSpellAnim;

        public StateData(string prName, string scName, float bTime, bool cMove)
        {
            primName = prName;
            secName = scName;
            blendTime = bTime;
            canMove = cMove;
        }

        public StateData(string prName, string scName)
        {
            primName = prName;
            secName = scName;
            blendTime = 0.2f;
            canMove = false;
        }

        /// <summary>
        /// Every assignment reruns Init, so the target clip names are rebuilt each time EnterState
        /// passes a new spell id.
        /// </summary>
        public string SpellAnim
        {
            get { return spellStr; }
            set
            {
                spellStr = value;
                Init();
            }
        }

        /// <summary>
        /// This is called on the state being left. Here it refuses every transition while
        /// bStateBlocked is set, which StateDataDead.onEnter does.
        /// </summary>
        public virtual bool CanTransition(STATE_ID state, AnimationComponent animationComponent)
        {
            return !animationComponent.IsStateLevelBlocked();
        }

        public virtual void onEnter(AnimationComponent animationComponent)
        {
        }

        public virtual void onExit(AnimationComponent animationComponent)
        {
        }

        /// <summary>
        /// Example: primName "spellgo" with spellStr "12|3" splits to ["12","3"], giving
        /// "spell_12_go" and "spell_12_go_s". The combo and chant branches use the whole unsplit
        /// string, so "12|3" there gives "spell_12|3_go". Chant sets only targetSpellAnim and
        /// leaves targetSecSpellAnim as it was. Other primNames leave both targets untouched.
        /// </summary>
        public void Init()
        {
            if (string.IsNullOrEmpty(spellStr))
            {
                targetSpellAnim = null;
                targetSecSpellAnim = null;
                return;
            }
            string[] array = spellStr.Split('|');
            if (array.Length != 0)
            {
                if (primName == "spellgo")
                {
                    if (array.Length > 0)
                    {
                        targetSpellAnim = "spell_" + array[0] + "_go";
                        targetSecSpellAnim = "spell_" + array[0] + "_go_s";
                    }
                }
                else if (primName == "spellcombo")
                {
                    targetSpellAnim = "spell_" + SpellAnim + "_go";
                    targetSecSpellAnim = "spell_" + SpellAnim + "_go_s";
                }
                else if (primName == "spellchant")
                {
                    targetSpellAnim = "spell_" + SpellAnim + "_go";
                }
            }
        }
    }

    /// <summary>
    /// Entering this state sets the state-level block, so the base CanTransition then refuses to
    /// leave it until BlockStateLevel(false) is called.
    /// </summary>
    public class StateDataDead : StateData
    {
        public StateDataDead(string prName, string scName, float bTime, bool cMove)
            : base(prName, scName, bTime, cMove)
        {
        }

        public StateDataDead(string prName, string scName)
            : base(prName, scName)
        {
        }

        public override void onEnter(AnimationComponent animationComponent)
        {
            animationComponent.BlockStateLevel(true);
        }
    }

    /// <summary>
    /// Its enter and exit overrides are empty, so it behaves like the base StateData apart from its
    /// type.
    /// </summary>
    public class StateDataRun : StateData
    {
        public StateDataRun(string prName, string scName, float bTime, bool cMove)
            : base(prName, scName, bTime, cMove)
        {
        }

        public StateDataRun(string prName, string scName)
            : base(prName, scName)
        {
        }

        public override void onEnter(AnimationComponent animationComponent)
        {
        }

        public override void onExit(AnimationComponent animationComponent)
        {
        }
    }

    /// <summary>
    /// Its enter and exit overrides are empty, so it behaves like the base StateData apart from its
    /// type.
    /// </summary>
    public class StateDataSpell : StateData
    {
        public StateDataSpell(string prName, string scName, float bTime, bool cMove)
            : base(prName, scName, bTime, cMove)
        {
        }

        public StateDataSpell(string prName, string scName)
            : base(prName, scName)
        {
        }

        public override void onEnter(AnimationComponent animationComponent)
        {
        }

        public override void onExit(AnimationComponent animationComponent)
        {
        }
    }

    public delegate void AnimEventHandler(GameObject sender, string curAnim, string eventName);

    /// <summary>
    /// Every Animation under the object, including inactive ones. Play calls are sent to each one
    /// that has the requested clip.
    /// </summary>
    public Animation[] m_animations;
    /// <summary>
    /// The reference Animation used for clip lookups, wrap modes, normalizedTime and IsPlaying
    /// checks. When it is null, the queue-driven methods play nothing.
    /// </summary>
    public Animation m_animation;
    public Animation m_animationHair;
    public Animation m_animationMount;

    private STATE_ID m_curState;
    [HideInInspector]
    public bool bStateBlocked;
    /// <summary>
    /// True while a primary clip counts as running; while it is set, Update serves neither queue.
    /// </summary>
    private bool m_primAnmPlaying;
    private AnimationData m_curAnim;
    private bool m_bIsSpellAnim;
    private PlayerController m_PlayerController;
    public AnimEventDispatcher m_animEventDispatcher;
    public AnimEventHandler OnAnimEvent;
    private AnimationClip m_curAnimClip;
    private AnimationClip m_lastAnimClip;
    public Dictionary<STATE_ID, StateData> m_StateData = new Dictionary<STATE_ID, StateData>();

    [HideInInspector]
    public Transform upBody;
    private bool m_partUpLowerBody;
    /// <summary>
    /// Filled only through PlayPriAnim and PlaySecAnim. Primary entries always take precedence over
    /// secondary ones in Update.
    /// </summary>
    private Queue<AnimationData> m_priAnimQueue = new Queue<AnimationData>();
    private Queue<AnimationData> m_secAnimQueue = new Queue<AnimationData>();

    [HideInInspector]
    public string m_curAnimString = string.Empty; // Records the current animation
    public string m_lastAnimString = string.Empty; // Records the previous animation
    private ulong m_guid;
    private UnitController unitController;

    /// <summary>
    /// This requires a LocatableController on the same object, because its _locatable is
    /// dereferenced directly.
    /// </summary>
    private void Awake()
    {
        

        m_guid = this.gameObject.GetComponent<LocatableController>()._locatable.Guid;

        Locatable tempUnit = this.gameObject.GetComponent<LocatableController>()._locatable;



        // The true argument includes inactive children. A child whose name contains "cloth"
        // becomes m_animation, unless the type check below replaces it.
        m_animations = this.gameObject.GetComponentsInChildren<Animation>(true);
        for (int i = 0; i < m_animations.Length; i++)
        {
            if (m_animations[i].name.IndexOf("cloth") != -1)
            {
                m_animation = m_animations[i];
            }
            m_animations[i].cullingType = AnimationCullingType.BasedOnRenderers;
        }



        // For anything that is not an ITEM type, m_animation is replaced by the first Animation
        // found through GetComponentInChildren, so the "cloth" pick only survives for items.
        if (!ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(tempUnit.Guid), (uint)ObjectDef.TYPE_MASK.ITEM))
        {
            m_animation = this.gameObject.GetComponentInChildren<Animation>();
        }
        if (m_animEventDispatcher != null)
        {
            m_animEventDispatcher.OnEvent += DispatchAnimEvent;
        }
        m_curAnim = new AnimationData
        {
            animName = "idle",
            canMove = false
        };
        m_PlayerController = GetComponent<PlayerController>();

        unitController = GetComponent<UnitController>();
        // This must run before EnterState, because EnterState returns without effect for a state
        // that has no StateData entry.
        InitStateData();
        EnterState(STATE_ID.ACTION_STATE_IDLE);
    }

    public void DisMount()
    {
        m_animationMount = null;
    }

    /// <summary>
    /// time is in milliseconds; for example, 1500 becomes a 1.5 s wait. Stopping by name first
    /// keeps only one pending return to idle.
    /// </summary>
    public void ChantEnd(float time)
    {
        StopCoroutine("WaitChantToIdle");
        StartCoroutine("WaitChantToIdle", time / 1000.0f);
    }

    public System.Collections.IEnumerator WaitChantToIdle(float time)
    {
        yield return new WaitForSeconds(time);
        ChantToIdle();
    }

    /// <summary>
    /// While chanting, IsFinishedCurAnim returns false, so m_primAnmPlaying stays true for the
    /// whole chant; that is what this check relies on.
    /// </summary>
    public void ChantToIdle()
    {
        if (m_curState == STATE_ID.ACTION_STATE_SPELL_CHANT
            && m_primAnmPlaying)
        {
            EnterState(STATE_ID.ACTION_STATE_IDLE);
        }
    }

    public void ResetCurAnimString()
    {
        m_curAnimString = string.Empty;
    }

    /// <summary>
    /// This repeats Awake's setup, but switches culling to AlwaysAnimate.
    /// </summary>
    public void ReInit()
    {
        Locatable tempUnit = this.gameObject.GetComponent<LocatableController>()._locatable;
        m_animations = this.gameObject.GetComponentsInChildren<Animation>(true);
        for (int i = 0; i < m_animations.Length; i++)
        {
            if (m_animations[i].name.IndexOf("cloth") != -1)
            {
                m_animation = m_animations[i];
            }
            if (m_animations[i] != null && m_animations[i].cullingType != AnimationCullingType.AlwaysAnimate)
            {
                m_animations[i].cullingType = AnimationCullingType.AlwaysAnimate;
            }
        }
        if (!ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(tempUnit.Guid), (uint)ObjectDef.TYPE_MASK.ITEM))
        {
            m_animation = this.gameObject.GetComponentInChildren<Animation>();
        }
        // The handler is removed before being added, so events dispatch once however often this runs.
        if (m_animEventDispatcher != null)
        {
            m_animEventDispatcher.OnEvent -= DispatchAnimEvent;
            m_animEventDispatcher.OnEvent += DispatchAnimEvent;
        }

        // For a dead player, the death clip (DEAD's secName) is played directly on each Animation,
        // bypassing the queues and SetCurAnim.
        if (m_PlayerController != null)
        {
            bool isDead = unitController.IsDead();

            if (isDead)
            {
                for (int i = 0; i < m_animations.Length; i++)
                {
                    if (m_animations[i].GetClip(m_StateData[STATE_ID.ACTION_STATE_DEAD].secName) != null)
                    {
                        m_animations[i].Play(m_StateData[STATE_ID.ACTION_STATE_DEAD].secName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Start runs after Awake has already entered IDLE, so a unit that is dead when spawned is
    /// moved on to DEAD here.
    /// </summary>
    public void Start()
    {
        UnitController unitController = GetComponent<UnitController>();
        if (unitController != null && unitController.IsDead())
        {
            EnterState(STATE_ID.ACTION_STATE_DEAD);
        }
    }

    /// <summary>
    /// Re-enabling replays the last recorded clip name, so a hidden unit resumes its pose instead
    /// of starting from an unplayed state.
    /// </summary>
    public void EnableAnimation(bool isEnable)
    {
        for (int i = 0; i < m_animations.Length; i++)
        {
            if (m_animations[i] != null) m_animations[i].enabled = isEnable;
        }

        if (isEnable && !string.IsNullOrEmpty(m_curAnimString))
        {
            for (int i = 0; i < m_animations.Length; i++)
            {
                if (m_animations[i] != null)
                {
                    m_animations[i].Play(m_curAnimString);
                }
            }
        }
    }
    /// <summary>
    /// This rebuilds only IDLE and RUN, both with primName "break", so entering either cancels
    /// queued primary clips. A nonzero m_SpecificMountId takes precedence over the mountId
    /// argument. Otherwise the unit counts as mounted when the MOUNTID or MOUNTPOINT field is
    /// nonzero. A mounted unit without a matching template keeps "idle"/"run" with a 0.2 blend.
    /// </summary>
    public void ResetIdleStateData(uint mountId)
    {
        if (m_PlayerController != null && m_PlayerController.m_SpecificMountId != 0)
        {
            ItemPet petItem = null;
            ItemPet.mTemplateList.TryGetValue(m_PlayerController.m_SpecificMountId, out petItem);
            if (petItem != null)
            {
                m_StateData[STATE_ID.ACTION_STATE_IDLE] = new StateData("break", petItem.idleanim, 0.0f, false);
                m_StateData[STATE_ID.ACTION_STATE_RUN] = new StateDataRun("break", petItem.runanim, 0.0f, false);
            }
        }
        else {
            bool mounted = false;
            if (m_PlayerController != null)
            {
                if (m_PlayerController.GetLocatable<Unit>().GetI32Value((uint)UnitFields.MOUNTID) != 0
                 || m_PlayerController.GetLocatable<Unit>().GetI32Value((uint)UnitFields.MOUNTPOINT) != 0)
                    mounted = true;
            }

            string idleAnim = "idle";
            string runAnim = "run";
            float normalTime = 0.2f;
            if (mounted)
            {
                ItemPet petItem = null;
                ItemPet.mTemplateList.TryGetValue(mountId, out petItem);
                if (petItem != null)
                {
                    idleAnim = petItem.idleanim;
                    runAnim = petItem.runanim;
                    normalTime = 0.0f;
                }
            }
            m_StateData[STATE_ID.ACTION_STATE_IDLE] = new StateData("break", idleAnim, normalTime, false);
            m_StateData[STATE_ID.ACTION_STATE_RUN] = new StateDataRun("break", runAnim, normalTime, false);
        }
    }

    /// <summary>
    /// A primName of "0" falls through to the literal-name branch in SetAnimByState. "0" is queued
    /// as a clip name, and Update drops it unless a clip with that name exists. An empty primName
    /// (DEAD, DYING) leaves the primary queue as it is.
    /// </summary>
    private void InitStateData()
    {
        m_StateData[STATE_ID.ACTION_STATE_IDLE] = new StateData("break", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_RUN] = new StateDataRun("0", "run", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_ATTACK_READY] = new StateData("0", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_MINE] = new StateData("0", "mine", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_SLEEP] = new StateData("0", "sleep", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_DEAD] = new StateData(string.Empty, "death", 0f, false);
        m_StateData[STATE_ID.ACTION_STATE_REVIVE] = new StateData("0", "revive", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_SPELL_CHANT] = new StateData("spellchant", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_SPELL_GO] = new StateDataSpell("spellgo", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_SPELL_COMBO] = new StateData("spellcombo", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_HURT] = new StateData("hurt", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_DYING] = new StateDataDead(string.Empty, "dead", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_FIGHT_OFF] = new StateData("custom", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_SUCK] = new StateData("suck", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_STUN] = new StateData("stun", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_IMMOBILIZE] = new StateData("immobilize", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_FLY] = new StateData("break", "fly", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_FLYEND] = new StateData("break", "fly_end", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_WIN] = new StateData("break", "win", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_LOSE] = new StateData("break", "lose", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_BORN] = new StateData("born", "idle", 0.2f, false);
        m_StateData[STATE_ID.ACTION_STATE_DIALOG] = new StateData("custom", "idle", 0.2f, false);

    }

    public STATE_ID GetCurState()
    {
        return m_curState;
    }

    /// <summary>
    /// For players, entering IDLE from another unblocked state starts a relax timer of 15 to 24
    /// seconds (the int Random.Range excludes its maximum), and any non-IDLE request stops it. This
    /// runs before the transition check, using the state held before the request.
    /// </summary>
    public void EnterState(STATE_ID state)
    {
        if (m_PlayerController != null)
        {
            if (state == STATE_ID.ACTION_STATE_IDLE)
            {
                if (m_curState != STATE_ID.ACTION_STATE_IDLE && !IsStateLevelBlocked())
                {
                    int RelaxTimer = Random.Range(15, 25);
                    StopCoroutine("WaitPlayRelax");
                    StartCoroutine("WaitPlayRelax", RelaxTimer);
                }
            }
            else
            {
                StopCoroutine("WaitPlayRelax");
            }
        }

        EnterState(state, string.Empty, 0);

        // isInHurt is set on HURT and cleared only on IDLE, so other states leave it as it was.
        if (unitController != null)
        {
            if (state == STATE_ID.ACTION_STATE_HURT)
            {
                if (!unitController.isInHurt)
                    unitController.isInHurt = true;
            }
            else if (state == STATE_ID.ACTION_STATE_IDLE)
            {
                if (unitController.isInHurt)
                    unitController.isInHurt = false;
            }
        }
    }

    /// <summary>
    /// After the delay, this cross-fades "relax" (or "ride_relax" when IDLE's secName is
    /// "ride_idle") and queues a return to the idle clip. It then reschedules itself, so it repeats
    /// until EnterState stops it. These plays bypass the queues and do not update m_curAnimString.
    /// </summary>
    public System.Collections.IEnumerator WaitPlayRelax(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_animation != null)
        {
            if (m_StateData[STATE_ID.ACTION_STATE_IDLE].secName.Equals("idle"))
            {
                AnimationClip relaxClip = m_animation.GetClip("relax");

                if (relaxClip != null)
                {
                    for (int i = 0; i < m_animations.Length; i++)
                    {
                        if (m_animations[i] != null && m_animations[i].GetClip("relax") != null)
                        {
                            m_animations[i].CrossFade("relax", 0.1f, PlayMode.StopAll);
                            m_animations[i].CrossFadeQueued("idle", 0.1f, QueueMode.CompleteOthers);
                        }

                    }
                }
            }
            else if (m_StateData[STATE_ID.ACTION_STATE_IDLE].secName.Equals("ride_idle"))
            {
                for (int i = 0; i < m_animations.Length; i++)
                {
                    if (m_animations[i] != null && m_animations[i].GetClip("ride_relax") != null)
                    {
                        m_animations[i].CrossFade("ride_relax", 0.1f, PlayMode.StopAll);
                        m_animations[i].CrossFadeQueued("ride_idle", 0.1f, QueueMode.CompleteOthers);
                    }
                }
            }
            
            int RelaxTimer = Random.Range(15, 25);
            StartCoroutine("WaitPlayRelax", RelaxTimer);
        }
    }

    public void EnterState(STATE_ID state, string spellAnimId)
    {
        EnterState(state, spellAnimId, 0);
    }

    /// <summary>
    /// The state being left is looked up before anything changes. If m_curState has no entry, the
    /// transition is allowed unconditionally.
    /// </summary>
    public void EnterState(STATE_ID state, string spellAnimId, int spellEffectId)
    {
        StateData prevStateData;
        m_StateData.TryGetValue(m_curState, out prevStateData);

        // SetCombatPos runs for SPELL_GO even if the state is missing or the transition is refused
        // later.
        if (state == STATE_ID.ACTION_STATE_SPELL_GO
            && m_PlayerController != null)
        {
            m_PlayerController.SetCombatPos();
        }
        StateData stateData;
        if (!m_StateData.TryGetValue(state, out stateData))
        {
            return;
        }
        // The spell id is written into the target state's data before the transition check, so the
        // data changes even when the transition is refused.
        stateData.SpellAnim = spellAnimId;
        stateData.spellEffectId = spellEffectId;
        // Re-entering the current state is allowed: the same object gets onExit, then onEnter, and
        // its animations are queued again.
        if (null == prevStateData || prevStateData.CanTransition(state, this))
        {
            if (prevStateData != null)
            {
                prevStateData.onExit(this);
            }
            m_curState = state;
            stateData.onEnter(this);

            SetAnimByState(stateData);

        }
    }

    public void BlockStateLevel(bool block)
    {
        bStateBlocked = block;
    }

    public bool IsStateLevelBlocked()
    {
        return bStateBlocked;
    }


    /// <summary>
    /// The primary step is queued first, then the secondary one. Update therefore plays the action
    /// and only reaches the base clip once the primary queue is empty and nothing primary is
    /// playing. Example: SPELL_GO with id "12" queues primary "spell_12_go". It then clears the
    /// secondary queue and queues "spell_12_go_s" (if that clip exists) followed by "idle".
    /// </summary>
    private void SetAnimByState(StateData stateData)
    {
        if (m_animation == null)
        {
            return;
        }

        if (stateData.primName != string.Empty)
        {
            // "break" enqueues nothing; it clears the primary queue and the playing flag, so the
            // secondary clip starts on the next Update.
            if (stateData.primName == "break")
            {
                BreakPrimAnm();
            }
            else if (stateData.primName == "custom")
            {
                // "custom" treats the spell id itself as the clip name.
                PlayPriAnim(stateData.SpellAnim, stateData.blendTime);
            }
            else if (stateData.primName == "spellgo")
            {
                if (!string.IsNullOrEmpty(stateData.targetSpellAnim))
                {
                    PlayPriAnim(stateData.targetSpellAnim, stateData.blendTime);
                }
            }
            else if (stateData.primName == "stun")
            {
                // For stun, a spell id of "1" selects "hurtfly" and any other value selects
                // "stun". Both cut in with no blend.
                if (stateData.SpellAnim == "1")
                {
                    PlayPriAnim("hurtfly", 0f);
                }
                else
                {
                    PlayPriAnim("stun", 0f);
                }
            }
            else if (stateData.primName == "spellcombo")
            {
                if (!string.IsNullOrEmpty(stateData.targetSpellAnim))
                {
                    PlayPriAnim(stateData.targetSpellAnim, stateData.blendTime);
                }
            }
            else if (stateData.primName == "spellchant")
            {
                if (!string.IsNullOrEmpty(stateData.targetSpellAnim))
                {
                    PlayPriAnim(stateData.targetSpellAnim, stateData.blendTime);
                }
            }
            else
            {
                PlayPriAnim(stateData.primName, stateData.blendTime);
            }
        }

        if (stateData.secName != string.Empty)
        {
            // A secName of "custom" queues no secondary clip, so pending secondary entries stay as
            // they are.
            if (stateData.secName == "custom")
            {

            }
            else if (stateData.secName == "spellchant")
            {
                PlaySecAnim(stateData.targetSpellAnim, stateData.blendTime);
            }
            else if (stateData.primName == "spellgo")
            {
                bool playsecond = false;
                if (!string.IsNullOrEmpty(stateData.targetSecSpellAnim)
                    && m_animation.GetClip(stateData.targetSecSpellAnim) != null)
                {
                    // The "_s" follow-up is queued with a clearing call, and the base clip is
                    // appended without clearing. Update takes one secondary entry per frame and
                    // does not wait for the first to finish.
                    playsecond = true;
                    PlaySecAnim(stateData.targetSecSpellAnim, 0f);
                    PlaySecAnim(stateData.secName, stateData.blendTime, false);
                }
                if (!playsecond)
                {
                    PlaySecAnim(stateData.secName, stateData.blendTime);
                }
            }
            else if (stateData.primName == "spellcombo")
            {
                // Unlike the spellgo branch, this does not test targetSecSpellAnim for null or
                // empty before the lookup.
                if (m_animation.GetClip(stateData.targetSecSpellAnim) != null)
                {
                    PlaySecAnim(stateData.targetSecSpellAnim, 0f);
                    PlaySecAnim(stateData.secName, stateData.blendTime, false);
                }
                else
                {
                    PlaySecAnim(stateData.secName, stateData.blendTime);
                }
            }
            else
            {
                PlaySecAnim(stateData.secName, stateData.blendTime);
            }
        }
    }

    /// <summary>
    /// After 0.2 s, this checks the weapon at FashionComponet.weaponpoint, whatever point was
    /// passed.
    /// </summary>
    public System.Collections.IEnumerator WaitCheckWeapon(string point)
    {
        yield return new WaitForSeconds(0.2f);
        m_PlayerController.m_FashionComponet.CheckWeapon(FashionComponet.weaponpoint);
    }

    public void CheckWeapon(string point)
    {
        m_PlayerController.m_FashionComponet.CheckWeapon(point);
    }

    /// <summary>
    /// This may rewrite the clip name in place: "idle" becomes "idle_1" while the player is in
    /// combat pose. For "run" the weapon check is deferred 0.2 s, and the idle path cancels such a
    /// pending check. It does nothing unless a PlayerController with a fashion component exists.
    /// </summary>
    private void CheckCombatPose(ref string animName)
    {
        if (m_PlayerController == null || m_PlayerController.m_FashionComponet == null)
            return;

        if (animName.CompareTo("idle") == 0)
        {
            if (m_PlayerController.m_bCombatPose == true)
            {
                animName = "idle_1";

                StopCoroutine("WaitCheckWeapon");
                CheckWeapon(FashionComponet.weaponpoint);
            }
            else
            {
                CheckWeapon(FashionComponet.weaponpoint);
            }
        }
        else if (animName.CompareTo("run") == 0)
        {
            StartCoroutine("WaitCheckWeapon", "weaponpoint001");
        }
        else
        {
            CheckWeapon(FashionComponet.weaponpoint);
        }
    }


    /// <summary>
    /// Primary entries accumulate; only BreakPrimAnm or ClearPrimAnm empties the queue.
    /// </summary>
    private void PlayPriAnim(string animName, float blendTime = 0f)
    {
        AnimationData animData = new AnimationData(animName, false, blendTime);
        m_priAnimQueue.Enqueue(animData);
    }

    /// <summary>
    /// By default the new entry replaces every pending secondary one; pass clear = false to append
    /// after them.
    /// </summary>
    private void PlaySecAnim(string animName, float blendTime = 0f, bool clear = true)
    {
        if (clear)
        {
            m_secAnimQueue.Clear();
        }
        AnimationData animData = new AnimationData(animName, false, blendTime);
        m_secAnimQueue.Enqueue(animData);
    }

    /// <summary>
    /// Clearing the recorded name first makes the comparison below pass for any non-empty clip
    /// name. The secondary clip of the new state is therefore cut in immediately, instead of
    /// waiting for Update. Primary entries queued by the state are left for Update.
    /// </summary>
    public void PlayerAnimImm(STATE_ID state)
    {
        ResetCurAnimString();
        EnterState(state);
        if (m_secAnimQueue.Count > 0)
        {
            m_curAnim = m_secAnimQueue.Dequeue();
            CheckCombatPose(ref m_curAnim.animName);

            if (m_animation == null)
            {
                return;
            }

            m_curAnimClip = m_animation.GetClip(m_curAnim.animName);
            if (m_curAnimClip != null)
            {
                if (m_curAnimString != m_curAnim.animName)
                {
                    for (int i = 0; i < m_animations.Length; i++)
                    {
                        if (m_animations[i] != null && m_animations[i].GetClip(m_curAnim.animName) != null)
                        {
                            m_animations[i].CrossFade(m_curAnim.animName, 0.0f);
                        }
                    }

                    SetCurAnim(m_curAnim.animName);
                }

            }
        }
    }

    /// <summary>
    /// Only one of the three branches runs per frame.
    /// </summary>
    public void Update()
    {
        if (m_primAnmPlaying)
        {
            m_primAnmPlaying = !IsFinishedCurAnim();

            // When a primary clip ends, the spell-sync component (if any) gets the chance to chain
            // the next combo step.
            if (!m_primAnmPlaying
            && m_PlayerController != null
                && m_PlayerController.m_SpellSync != null
                )
            {
                m_PlayerController.m_SpellSync.ActiveSpellCombo();
            }
        }
        else if (m_priAnimQueue.Count > 0)
        {
            m_curAnim = m_priAnimQueue.Dequeue();
            if (m_animation == null)
            {
                return;
            }

            CheckCombatPose(ref m_curAnim.animName);

            // A missing clip drops the entry and leaves m_primAnmPlaying false, so the next frame
            // moves on to the next entry.
            m_curAnimClip = m_animation.GetClip(m_curAnim.animName);
            if (m_curAnimClip == null)
            {
                return;
            }
            // A looping clip that is already current is not restarted. Since IsFinishedCurAnim
            // reports loops as finished, the flag also stays false here.
            if (m_curAnimClip.wrapMode == WrapMode.Loop && m_curAnimString == m_curAnim.animName)
            {
                return;
            }

            // For one-shot wrap modes the clip is stopped first, so the following CrossFade
            // replays it from the start rather than leaving it at its end.
            if (m_curAnimClip.wrapMode == WrapMode.Default || m_curAnimClip.wrapMode == WrapMode.Once || m_curAnimClip.wrapMode == WrapMode.ClampForever)
            {
                for (int i = 0; i < m_animations.Length; i++)
                {
                    if (m_animations[i] != null)
                    {
                        m_animations[i].Stop(m_curAnim.animName);
                    }
                }
            }

            PlayAnimationData(m_curAnim);
            SetCurAnim(m_curAnim.animName);

            m_primAnmPlaying = true;
        }
        else if (m_secAnimQueue.Count > 0)
        {
            m_curAnim = m_secAnimQueue.Dequeue();
            if (m_animation == null)
            {
                return;
            }

            CheckCombatPose(ref m_curAnim.animName);

            m_curAnimClip = m_animation.GetClip(m_curAnim.animName);
            // Secondary clips use the entry's blend time and do not set the playing flag.
            if (m_curAnimClip != null)
            {
                for (int i = 0; i < m_animations.Length; i++)
                {
                    if (m_animations[i] != null && m_animations[i].GetClip(m_curAnim.animName) != null)
                    {
                        m_animations[i].CrossFade(m_curAnim.animName, m_curAnim.blendTime);
                    }

                }

                SetCurAnim(m_curAnim.animName);
            }
        }
    }

    /// <summary>
    /// This bypasses both queues and does not update m_curAnimString.
    /// </summary>
    public void ForcePlayNoBlend(string animName)
    {
        for (int i = 0; i < m_animations.Length; i++)
        {
            if (m_animations[i] != null && m_animations[i].GetClip(animName) != null)
            {
                m_animations[i].CrossFade(animName, 0.0f);
            }
        }
    }

    /// <summary>
    /// This reads the field m_curAnim, which Update has just set to the same value as the argument.
    /// The fade time is always 0, so the entry's blendTime has no effect for primary clips.
    /// </summary>
    private void PlayAnimationData(AnimationData curAnim)
    {
        for (int i = 0; i < m_animations.Length; i++)
        {
            if (m_animations[i] != null && m_animations[i].GetClip(m_curAnim.animName) != null)
            {
                m_animations[i].CrossFade(m_curAnim.animName, 0.0f);
            }
        }
    }

    /// <summary>
    /// A chant never counts as finished, so it holds the primary slot until ChantToIdle or a
    /// "break" state.
    /// </summary>
    private bool IsFinishedCurAnim()
    {
        if (GetCurState() == STATE_ID.ACTION_STATE_SPELL_CHANT)
        {
            return false;
        }


        // A missing or looping clip counts as finished at once, which frees the primary slot on
        // the next frame while the loop keeps playing.
        if (m_curAnimClip == null || m_curAnimClip.wrapMode == WrapMode.Loop || m_curAnim.animName == null)
        {
            return true;
        }

        // A ClampForever clip never stops playing on its own, so it is treated as done once it
        // passes 99% of its length.
        if (m_curAnimClip.wrapMode == WrapMode.ClampForever)
        {
            if (m_animation[m_curAnim.animName].normalizedTime > .99f)
            {
                return true;
            }

        }

        if (!m_animation.IsPlaying(m_curAnim.animName))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only "dying" and "hurt" are reported here, and only while m_animation is actually playing
    /// them; other primary clips return false.
    /// </summary>
    public bool IsPrimAnmPlaying()
    {
        if (m_curAnim.animName == "dying" || m_curAnim.animName == "hurt")
        {
            if (m_animation.IsPlaying(m_curAnim.animName))
            {
                return true;
            }
        }
        return false;
    }

    // Set current animation
    public void SetCurAnim(string anim)
    {
        // Remember the previous animation
        m_lastAnimString = m_curAnimString;
        m_curAnimString = anim;
        // Any name containing "spell" counts: "spell_12_go" yields true, while "idle_1" yields
        // false.
        if (m_curAnimString.IndexOf("spell") != -1)
        {
            m_bIsSpellAnim = true;
        }
        else
        {
            m_bIsSpellAnim = false;
        }
    }

    public string GetCurAnim()
    {
        return m_curAnimString;
    }

    public bool CanTransAnimToHurt()
    {
        // Only these four recorded names allow a switch to the hurt clip; spell and other action
        // clips refuse it.
        if (m_curAnimString == "attack_ready" || m_curAnimString == "hurt" || m_curAnimString == "idle_1" || m_curAnimString == "idle")
        {
            return true;
        }
        return false;
    }

    public bool IsSpellAnim()
    {
        return m_bIsSpellAnim;
    }

    /// <summary>
    /// The shown code creates every queued entry, and the initial idle entry, with canMove false.
    /// </summary>
    public bool IsBlockMove()
    {
        return m_curAnim.canMove;
    }

    public void ClearPrimAnm()
    {
        m_priAnimQueue.Clear();
    }

    /// <summary>
    /// Clearing m_curAnimClip and the flag ends the current primary without stopping the clip
    /// itself. The next secondary cross-fade replaces it.
    /// </summary>
    public void BreakPrimAnm()
    {
        if (m_PlayerController != null)
        {
            m_PlayerController.StopAnimMotion();
            // The camera follow is reset only when this unit is the local hero.
            if (Hero.MyHero != null && m_PlayerController._locatable.Guid == Hero.MyHero.Guid)
            {
                CameraController.Instance.ResetObjectFollowLocal();
            }
        }
        m_curAnimClip = null;
        m_priAnimQueue.Clear();
        m_primAnmPlaying = false;
    }


    /// <summary>
    /// The reported clip is the first playing state found in m_animation's enumeration order, or
    /// empty if none is playing. Nothing is resolved when there are no subscribers.
    /// </summary>
    private void DispatchAnimEvent(string eventName)
    {
        if (OnAnimEvent != null)
        {
            string curAnim = string.Empty;
            foreach (AnimationState state in m_animation)
            {
                if (m_animation.IsPlaying(state.name))
                {
                    curAnim = state.name;
                    break;
                }
            }
            OnAnimEvent(this.gameObject, curAnim, eventName);
        }
    }
}
