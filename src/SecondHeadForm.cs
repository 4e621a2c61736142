/*
 * Shows the currently selected target in one of two ways. Ordinary units and NPCs get a small head
 * panel with name, level, portrait and HP. Boss-typed and PK-typed creatures get a segmented boss
 * HP bar instead. SetInteractiveGO switches the target: it unhooks the old attribute listeners and
 * hooks either PlayerAttrChange (panel) or AttrChange (boss bar) to the new unit, so each attach
 * helper must stay paired with its detach helper. OnReset fills the panel text, Update hides the
 * panel or boss bar when the target strays more than 20 units from the hero or the boss dies, and
 * a REMOVE_OBJECT event for the target clears the selection.
 */
using System;
using UnityEngine;
using ZalleVik;

public class SecondHeadForm : Form
{
    #region 头像属性
    public UISprite                     HeadIcon;               // 头像
    public UISlider                     Hp;                     // 血量
    public UILabel                      Name;                   // 名字
    public UILabel                      PlayerLevel;            // 等级
    #endregion

    /// <summary>
    /// Controller of the selected object; null when nothing is selected or the GUID did not
    /// resolve.
    /// </summary>
    public LocatableController          interGo = null;         // 选中玩家对象
    /// <summary>
    /// Whether the head panel is slid into view; ShowPanel is called with this flag whenever it
    /// changes.
    /// </summary>
    private bool m_bShowPanel;
    private static SecondHeadForm mInstance = null;
    /// <summary>
    /// The initial 255 differs from 0, so the SetInteractiveGO(0) call in Awake passes the
    /// same-GUID check and runs its reset path.
    /// </summary>
    private ulong  objGUID = 255;                               // 选中玩家对象GUID
    public static SecondHeadForm Instance { get { return mInstance; } }

    /// <summary>
    /// Set by ShowBossHp; Update hides the boss bar once this unit reports dead.
    /// </summary>
    public UnitController               m_bossController;
    public CreatureController           m_creaturecon;

    [Serializable]
    public struct BossBloodInfo
    {
        public UISlider             m_BossBlood;
        public UISprite             bossIcon;
        public UILabel              lblBossName;
        public UILabel              lblBosslv;
        public UILabel              bossBloodNum;
        /// <summary>
        /// Indexed by segment: the foreground uses index segment+1 and the background index
        /// segment, so the array needs at least lv+1 entries, which is 9 for the eight-segment bar.
        /// </summary>
        public Color[] bloodColor;
    }
    public BossBloodInfo _bossBloodInfo;

    /// <summary>
    /// Duration of the panel slide tween, passed to TweenPosition.Begin.
    /// </summary>
    private float m_showTime = 0.3f;
    protected override void Awake()
    {
        base.Awake();
        // Subscribed here and removed in OnDestroy, which also detaches the head-panel attribute
        // listener.
        MPEventManager.Instance.onMPEvent += OnMPEventHandler;
        mInstance = this;

        // Runs the empty-target path so the panel starts at its hidden position.
        SetInteractiveGO(0);
        _bossBloodInfo.m_BossBlood.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
		MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
		DeattachMessage();
        mInstance = null;
    }

    protected override void Start()
    {
        base.Start();
      
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        _bossBloodInfo.m_BossBlood.gameObject.SetActive(false);
    }
    

    /// <summary>
    /// Stamped with Time.realtimeSinceStartup whenever ShowBossHp draws the bar or AttrChange
    /// receives an attribute change.
    /// </summary>
    float m_lastShowBoosBloodtime = 0f;

    protected override void Update()
    {
        // While the boss bar is visible, it is hidden and the buff grid cleared when the target is
        // gone, its boss controller is dead, or it is more than 20 local-space units from the
        // hero.
        if (_bossBloodInfo.m_BossBlood.gameObject.activeSelf)
        {
            if (interGo == null)
            {
                _bossBloodInfo.m_BossBlood.gameObject.SetActive(false);
                MainView.Instance.gridSkillBuffer.DataProvider = null;
            }
            else
            {
                if (m_bossController != null && m_bossController.IsDead())
                {
                    _bossBloodInfo.m_BossBlood.gameObject.SetActive(false);
                    MainView.Instance.gridSkillBuffer.DataProvider = null; 
                }
                else if ((interGo.gameObject.transform.localPosition - Hero.MyHero.Controller.transform.localPosition).magnitude > 20)
                {
                    _bossBloodInfo.m_BossBlood.gameObject.SetActive(false);
                    MainView.Instance.gridSkillBuffer.DataProvider = null;
                }
            }
        }

        // The head panel slides out separately once the target is over 20 units away. It slides
        // back in only through SetInteractiveGO with a different GUID.
        if (m_bShowPanel && interGo && interGo.gameObject && interGo.gameObject.transform && Hero.MyHero.Controller != null)
        {
            if ((interGo.gameObject.transform.localPosition - Hero.MyHero.Controller.transform.localPosition).magnitude > 20)
            {
                m_bShowPanel = false;
                ShowPanel(m_bShowPanel);
            }
        }

    }

    #region 显示
    /// <summary>
    /// Slides the form between the shown position (y -80) and the hidden position (y 50) over
    /// m_showTime; the object stays active in both states.
    /// </summary>
    public void ShowPanel(bool show)
    {
        if (show)
        {
            TweenPosition.Begin(gameObject, m_showTime, new Vector3(-100, -80, 0));
        }
        else
        {
            TweenPosition.Begin(gameObject, m_showTime, new Vector3(-100, 50, 0));
        }
    }
    #endregion

    #region 设置/更新
    /// <summary>
    /// 设置当前选中Target
    /// </summary>
    /// <param name="goGUID">GameObjectUID</param>
    /// <param name="bAttack">是否设置操作对象颜色</param>
    public void SetInteractiveGO(ulong goGUID, bool bAttack = false)
    {
        // Reselecting the same GUID does nothing, which also keeps listeners from being attached
        // twice.
        if (objGUID == goGUID)
            return;

        // Both listener kinds are removed while objGUID and interGo still describe the old target,
        // so these calls must come before the reassignment below.
        DeattachMessageBlood();
        DeattachMessage();

        // 记录显示目标
        objGUID = goGUID;
        interGo = null;
        // GUID 0 means no selection: the panel is hidden and nothing is attached.
        if (objGUID == 0)
        {
            m_bShowPanel = false;
            ShowPanel(m_bShowPanel);
            return;
        }
			
        interGo = AppGame.Instance.GetGameObject(objGUID);
        // A GUID that no longer resolves leaves interGo null and the panel hidden.
        if (interGo == null)
        {
            m_bShowPanel = false;
            ShowPanel(m_bShowPanel);
            return;
        }

        if (interGo.IsDead())
        {
            Hp.value = 0;
        }
        else
        {
            // HP fraction as current over max; for example, 300 of 1200 gives 0.25.
            Hp.value = interGo._locatable.GetI32Value((uint)UNIT_FIELD_ID.UNIT_FIELD_HP) * 1.0f / interGo._locatable.GetI32Value((uint)ObjectDef.UnitField.OBJ_UINT_MAX_HP);
        }
		
		m_creaturecon = interGo.GetComponent<CreatureController>();
		// Bosses and PK-type creatures get the boss bar instead of the small head panel; other
		// creatures get the panel and no boss bar.
		if (m_creaturecon != null)
		{
            // A creature target never leaves the head panel in view, so any panel still showing is
            // slid out here.
            if (m_bShowPanel)
            {
                m_bShowPanel = false;
                ShowPanel(m_bShowPanel);
            }
			// 如果自动任务，就不取消
			if(SubMenu.Instance!= null && !Hero.MyHero.IsAutoAction && SubMenu.Instance.m_bShowMenu && !Hero.MyHero.Controller.m_PlayerAIController.isAutoQuest)
			{
				SubMenu.Instance.m_bShowMenu = false;
				SubMenu.Instance.SetMenuState();
				MainView.Instance.SetSpellGroupAndFunctionUnlockHide(false);
			}
            Creature creature = m_creaturecon.GetLocatable<Creature>();
            // Each type listed here returns with AttrChange hooked, so PlayerAttrChange is never
            // attached for such targets. Normal-type creatures fall through to the PK check.
            if (creature.m_CreatureProto.bossType == (uint)BossType.BOSSTYPE_ELITE || creature.m_CreatureProto.bossType == (uint)BossType.BOSSTYPE_BIG ||
                creature.m_CreatureProto.bossType == (uint)BossType.BOSSTYPE_WORLD || creature.m_CreatureProto.bossType == (uint)BossType.BOSSTYPE_BOSS
                || creature.m_CreatureProto.bossType == (uint)BossType.BOSSTYPE_FIELD)
            {
                ShowBossHp(m_creaturecon);
                AttachMessageBlood();
                return;
            }
            else if (ObjectDef.IS_TYPE(ObjectDef.GET_TYPE(objGUID), (int)TYPE_TYPE_ID.TYPE_PK))
            {
                //pk型目标,显示血条
                ShowBossHp(m_creaturecon);
                AttachMessageBlood();
                return;
            }
            
		}
        // Reached for non-creatures and for creatures that are neither boss-typed nor PK-typed:
        // the boss bar is hidden and the head panel is shown instead.
        _bossBloodInfo.m_BossBlood.gameObject.SetActive(false);
        MainView.Instance.gridSkillBuffer.DataProvider = null;

        // 血量条颜色
        Hp.foregroundWidget.color = bAttack ? Color.red : Color.white;
        AttachMessage();
        m_bShowPanel = true;
        ShowPanel(m_bShowPanel);
        Dirty(true);
    }
    #endregion

    #region 重置
    /// <summary>
    /// Fills the head panel from the selected target. Units get name and level, a class portrait
    /// only if they are players, and their HP via PlayerAttrChange. Other objects with an
    /// NpcController get their localized name, a blank level and a full bar.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();

        // 重置显示 玩家对象
        if (ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(objGUID), (int)TYPE_TYPE_ID.TYPE_UNIT) && interGo != null)
        {
            UnitController unit = interGo.GetComponent<UnitController>();
            if (unit != null)
            {
                Unit playerUnit = unit.GetLocatable<Unit>();

                Name.text = playerUnit.Name;
                PlayerLevel.text = playerUnit.Level.ToString();

                // 玩家对象
                if ( ObjectDef.IS_TYPE(ObjectDef.GET_TYPE(objGUID), (int)TYPE_TYPE_ID.TYPE_PLAYER) )
                {
                    HeadIcon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                    HeadIcon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)playerUnit.GetI32Value((int)UNIT_FIELD_ID.UNIT_FIELD_CLASS));
                    HeadIcon.gameObject.SetActive(true);
                }
                else
                {
                    HeadIcon.gameObject.SetActive(false);
                }

                // Reuses the HP listener to compute the initial bar fill.
                PlayerAttrChange((uint)(UNIT_FIELD_ID.UNIT_FIELD_HP));
            }
        }
        else if (interGo != null)
        {
            // 其他NPC对象
            NpcController npc = interGo.GetComponent<NpcController>();
            if (npc != null)
            {
                Npc npcUnit = npc.GetLocatable<Npc>();
                Name.text = DataManager.GetStringLangById(npcUnit.m_NpcPrototype.NameId);
                PlayerLevel.text = string.Empty;
                Hp.value = 1;
                HeadIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only player GUIDs open the player menu; interGo is cast to PlayerController, so a
    /// player-typed GUID must map to that controller.
    /// </summary>
    void OnClickHead()
    {
        // 玩家对象
        if (ObjectDef.IS_TYPE(ObjectDef.GET_TYPE(objGUID), (int)TYPE_TYPE_ID.TYPE_PLAYER))
        {
            PlayerController player = interGo as PlayerController;
            player.ShowPlayerMenu(player);
        }
    }
    #endregion

    #region Attach(绑定)

    /// <summary>
    /// The detach helpers must run while objGUID and interGo still point at the target the listener
    /// was added to. Both return without acting when there is no unit target.
    /// </summary>
    private void DeattachMessage()
    {
        if (ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(objGUID), (int)TYPE_TYPE_ID.TYPE_UNIT) && interGo != null)
        {
            // 玩家对象
            UnitController unit = interGo as UnitController;
            Unit player = unit.GetLocatable<Unit>();

            // 监听自身属性改变，需要去掉
            player.onAttrDataChanged -= PlayerAttrChange;
        }
    }
    private void DeattachMessageBlood()
    {
        if (ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(objGUID), (int)TYPE_TYPE_ID.TYPE_UNIT) && interGo != null)
        {
            // 玩家对象
            UnitController unit = interGo as UnitController;
            Unit player = unit.GetLocatable<Unit>();

            // 监听自身属性改变，需要去掉
            player.onAttrDataChanged -= AttrChange;
        }
    }
    /// <summary>
    /// Unlike the detach helpers, these do not test interGo for null; SetInteractiveGO calls them
    /// only after resolving a non-null target.
    /// </summary>
    private void AttachMessage()
    {
        if (ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(objGUID), (int)TYPE_TYPE_ID.TYPE_UNIT))
        {
            // 玩家对象
            UnitController unit = interGo as UnitController;
            Unit player = unit.GetLocatable<Unit>();

            // 监听自身属性改变
            player.onAttrDataChanged += PlayerAttrChange;
        }
    }
    private void AttachMessageBlood()
    {
        if (ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(objGUID), (int)TYPE_TYPE_ID.TYPE_UNIT))
        {
            // 玩家对象
            UnitController unit = interGo as UnitController;
            Unit player = unit.GetLocatable<Unit>();

            // 监听自身属性改变
            player.onAttrDataChanged += AttrChange;
        }
    }
    #endregion
    #region Event
    /// <summary>
    /// interGo is nulled before SetInteractiveGO(0), so the detach steps inside that call find no
    /// target and do not unhook the removed unit.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // 移除场景中对象事件
        if (args.Type == MPETypes.REMOVE_OBJECT)
        {
            if (args.UID == objGUID && objGUID != 0)
            {
                interGo = null;
                SetInteractiveGO(0);
            }
        }
    }
    #endregion
    // 当前选中的游戏对象
    public ulong GetTargetObjGUID()
    {
        return objGUID;
    }

    public LocatableController GetTargetObject()
    {
        return interGo;
    }

	/// <summary>
	/// Draws the segmented boss bar. World bosses split max HP into 4 segments, other non-normal
	/// types into 8, and normal-type creatures show a single segment. The label counts the
	/// remaining segments, and the slider shows the fill of the current one.
	/// </summary>
	public void ShowBossHp(CreatureController creatureController)
	{
		Creature creature = creatureController.GetLocatable<Creature>();
		uint hp = (uint)creature.GetI32Value(5);
        uint bosstype = creature.m_CreatureProto.bossType;
		// hp is unsigned, so this test catches only zero HP; the bar is then hidden and the buff
		// grid cleared instead of drawing an empty segment.
		if (hp <= 0.5f)
		{
            _bossBloodInfo.m_BossBlood.gameObject.SetActive(false);
            MainView.Instance.gridSkillBuffer.DataProvider = null;
		}
		else
		{
            uint lv = 1;
		    if (!_bossBloodInfo.m_BossBlood.gameObject.activeSelf)
		    {
				_bossBloodInfo.m_BossBlood.gameObject.SetActive(true);
            }

            if (bosstype == (uint)BossType.BOSSTYPE_WORLD)
            {
                lv = 4;
                _bossBloodInfo.bossIcon.spriteName = "CreatureIcon2";
                _bossBloodInfo.lblBossName.color = Color.red;

                _bossBloodInfo.lblBossName.text = string.Format(DataManager.GetStringLangById(520000445), creature.Name);
                
            }
            else if (bosstype == (uint)BossType.BOSSTYPE_NORMAL)
            {
                _bossBloodInfo.bossIcon.spriteName = "CreatureIcon1";
                _bossBloodInfo.lblBossName.color = Color.white;
                _bossBloodInfo.lblBossName.text = creature.Name;
            }
            else
            {
                lv = 8;
                _bossBloodInfo.bossIcon.spriteName = "CreatureIcon3";
                _bossBloodInfo.lblBossName.text = string.Format(DataManager.GetStringLangById(520000444), creature.Name);
                
                _bossBloodInfo.lblBossName.color = new Color32(200, 200, 57, 255);
            }

		    _bossBloodInfo.lblBosslv.text = creature.Level.ToString();

		    uint maxhp = creature.MaxHP;
		    // Worked example with 8 segments: maxhp 8000 gives segmentHp 1000; hp 3500 gives nowhp 3,
		    // label "x4", fill 0.5.
		    uint segmentHp = maxhp / lv ;
		    // A max HP below lv gives a segmentHp of 0, and nowhp is then set to 0 rather than
		    // divided.
		    uint nowhp = segmentHp == 0 ? 0 : hp / segmentHp;
		    // At full health hp / segmentHp equals lv, which is clamped to the last segment so the label
		    // never exceeds "x" + lv.
		    if (nowhp == lv) { nowhp = lv - 1; }
		    _bossBloodInfo.bossBloodNum.text = "x" + (nowhp + 1).ToString();
		    // Fill is the HP left within the current segment divided by one segment's HP.
		    _bossBloodInfo.m_BossBlood.value = (float)(hp - nowhp * segmentHp) * 1.0f / ((float)segmentHp * 1.0f);
			// The next segment's colour is drawn over the current one's; the bottom segment's
			// background uses index 0.
			_bossBloodInfo.m_BossBlood.foregroundWidget.color = _bossBloodInfo.bloodColor[nowhp+1];
			_bossBloodInfo.m_BossBlood.backgroundWidget.color = _bossBloodInfo.bloodColor[nowhp];
		    m_lastShowBoosBloodtime = Time.realtimeSinceStartup;

            // Remembered so Update can hide the bar when this boss dies.
            m_bossController = creatureController;
		}
	}

   /// <summary>
   /// Boss-bar listener hooked by AttachMessageBlood. On HP or HP-percent changes it recomputes the
   /// segments with the same 4/8/1 split as ShowBossHp, and it ignores units that are not
   /// creatures. Example: a world boss with 4000 max HP and 2500 HP has 1000-HP segments and nowhp
   /// 2, giving label x3 and fill 0.5.
   /// </summary>
   public void AttrChange(uint type)   
    {
        if (interGo == null)
            return;
		UnitController unit = interGo.GetComponent<UnitController>();
		Unit playerUnit = unit.GetLocatable<Unit>();

        Creature cre = playerUnit as Creature;
        if (cre == null)
            return;
		uint bosstype = cre.m_CreatureProto.bossType;
		m_lastShowBoosBloodtime = Time.realtimeSinceStartup;
		uint lv = 1;
        if (type == (uint)(UNIT_FIELD_ID.UNIT_FIELD_HP) || type == (uint)(UNIT_FIELD_ID.UNIT_FIELD_HP_PERCENT))
        {
            if (playerUnit.MaxHP > 0)
            {
				if (bosstype == (uint)BossType.BOSSTYPE_WORLD)
				{
					lv = 4;
				}
				else if (bosstype != (uint)BossType.BOSSTYPE_NORMAL)
				{
					lv = 8;
				}
                uint segmentHp = playerUnit.MaxHP / lv;
                uint nowhp = segmentHp == 0?0:playerUnit.HP / segmentHp;
                if (nowhp == lv) { nowhp = lv - 1; }
				_bossBloodInfo.bossBloodNum.text ="x" + (nowhp + 1).ToString();
				_bossBloodInfo.m_BossBlood.value = (float)(playerUnit.HP - nowhp * segmentHp) * 1.0f / ((float)segmentHp * 1.0f);
				_bossBloodInfo.m_BossBlood.foregroundWidget.color = _bossBloodInfo.bloodColor[nowhp+1];
				_bossBloodInfo.m_BossBlood.backgroundWidget.color = _bossBloodInfo.bloodColor[nowhp];
            }
            // A near-zero fill hides the bar; when MaxHP is 0 the test sees the slider's previous
            // value.
            if (_bossBloodInfo.m_BossBlood.value < 0.00001f)
            {
                _bossBloodInfo.m_BossBlood.gameObject.SetActive(false);

            }

        }
    }
    /// <summary>
    /// Head-panel listener: sets the fill to HP over MaxHP and slides the panel out when the fill
    /// reaches near zero. A MaxHP of 0 leaves the old value in place.
    /// </summary>
    private void PlayerAttrChange(uint type)
    {
        if (interGo == null)
            return;
        UnitController unit = interGo.GetComponent<UnitController>();
        Unit playerUnit = unit.GetLocatable<Unit>();



        if (type == (uint)UNIT_FIELD_ID.UNIT_FIELD_HP || type == (uint)UNIT_FIELD_ID.UNIT_FIELD_HP_PERCENT)
        {
            if (playerUnit.MaxHP > 0)
            {
                Hp.value = (float)playerUnit.HP / (float)playerUnit.MaxHP;
            }
            if (Hp.value < 0.00001f)
            {
                ShowPanel(false);
            }

        }
    }
}
