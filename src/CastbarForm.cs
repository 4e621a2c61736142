/*
 * Drives a cast-bar panel with an action button and a ring-shaped progress timer for quest
 * interactions, mining, exploring, morphing, treasure digging and teleporting. TargetOpenType
 * holds the current mode and acts as a lock: ShowQuest, ShowMineCast and ShowExploreItem do
 * nothing while another mode is active, whereas ShowTeleportMap cancels that mode and takes over.
 * BeginShowProgressBar starts a timer that Update counts down while filling _ProgressRing.
 * EndShowProgreesBar then either completes the action, sending quest, creature or teleport
 * requests to the server, or cancels it, hiding effects and unlocking a mine; both paths reset
 * every field to the idle state. MoveInterupt cancels most modes when movement is reported in a
 * later frame than the one in which the mode was set.
 */
using UnityEngine;
using System;
using ZalleVik;

public class CastbarForm : Form
{
    public UnityEngine.GameObject _Progress;
    public UISprite _Icon;
    public UISprite _ProgressRing;
    public UnityEngine.GameObject _QuestSpell;
    public UILabel lblState;
    
    /// <summary>
    /// Remaining time in seconds, counted down by Update.
    /// </summary>
    private float _cdTime;
    /// <summary>
    /// Full chant length in milliseconds, as passed to BeginShowProgressBar.
    /// </summary>
    private float _chantTime;
    private ItemPrototype _ItemPrototype;
    private QuestLog _pQuestLog;
    private QuestPrototype _questProto;
    /// <summary>
    /// The object the current mode targets; BeginShowProgressBar only starts when it is given this
    /// same guid.
    /// </summary>
    private ulong _targetGuid;
    private InstanceGUID _targetInstanceGUID;
    /// <summary>
    /// Handle returned by PlayEffect for the teleport effect; it is -1 until one is played.
    /// </summary>
    public long teleSfxHandle = -1;
    /// <summary>
    /// Teleport effect object, kept after its first load and reused by later teleports until a
    /// finished cast clears it.
    /// </summary>
    private UnityEngine.GameObject sFXObj;

    public InstanceGUID TargetInstanceGuid
    {
        get { return _targetInstanceGUID; }
    }

    public enum OpenType
    {
        Open_None,
        Quest_Hint_Type,
        Quest_Create_Type,
        Explore_Hint_Type,
        Mine_Hint_Type,
        Morph_Hint_Type,  //  变身
        Teleport_Hint_Type,
    }

    CastbarForm.OpenType _openType;
    public CastbarForm.OpenType TargetOpenType
    {
        get
        {
            return _openType; ;
        }
        set
        {
            _openType = value;
            // Recording the frame of every mode change lets MoveInterupt ignore movement reported
            // in that same frame.
            m_frameTime = UnityEngine.Time.frameCount;
        }
    }

    private int m_frameTime;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CASTBARFORM;
    }

    protected override void Awake()
    {
        NGUITools.SetActive(_Progress, false);
        NGUITools.SetActive(_QuestSpell, false);
        sFXObj = null;
        base.Awake();
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        _cdTime = 0.0f;
        _chantTime = 0.0f;
        _targetGuid = 0;
        _questProto = null;

        NGUITools.SetActive(_Progress, false);
        NGUITools.SetActive(_QuestSpell, false);

        NGUITools.SetActive(_Progress, false);
        NGUITools.SetActive(_QuestSpell, false);
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Closing cancels any running cast as unfinished, so a mine is unlocked and the teleport
        // effect is hidden.
        EndShowProgreesBar(false);
    }

    public QuestLog GetShowQuestLog()
    {
        return _pQuestLog;
    }

    public bool IsShow()
    {
        // Any mode other than Open_None counts as shown, even before a progress bar starts.
        return TargetOpenType != OpenType.Open_None;
    }

    private bool _showTime = false;
    protected override void Update()
    {
        base.Update();
        if (_showTime)
        {
            // _cdTime is in seconds and _chantTime in milliseconds. For 3000 ms the ring starts at
            // 0, reads 0.5 after 1.5 s, and the cast completes once _cdTime reaches 0.
            _cdTime -= AppGame.Instance.realDeltaTime;
            _ProgressRing.fillAmount = 1.0f - _cdTime / (_chantTime / 1000.0f);

            if (_cdTime <= 0)
            {
                EndShowProgreesBar(true);
            }
        }

        // For an item-based quest, once the quest log is gone or can be finished, the button is
        // withdrawn and the cast completed; this happens only while the button is still visible.
        if (_ItemPrototype != null)
        {
            if (_pQuestLog == null || (_pQuestLog != null && _pQuestLog.CanBeFinished))
            {
                if (_QuestSpell.gameObject.activeSelf)
                {
                    NGUITools.SetActive(_QuestSpell, false);
                    EndShowProgreesBar(true);
                }
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    private void SetIcon(string iconname)
    {
        _Icon.atlas = IconSet.Instance.FindAtlasBySpriteName(iconname);
        _Icon.spriteName = iconname;
        _Icon.SetDirty();
    }

    private void OnClickSpell()
    {
        // The button does nothing while a progress bar is running.
        if (_Progress.activeSelf == false)
        {
            switch (TargetOpenType)
            {
                case OpenType.Quest_Hint_Type:
                    {
                        GameSession.Instance.m_SpellHandler.SendDisMount(true);

                        SpellCastTarget target = null;
                        if (_questProto != null)
                        {
                            target = new SpellCastTarget(_targetGuid);
                        }
                        else if (Hero.MyHero.Controller.GetTargetNew() != 0)
                        {
                            target = new SpellCastTarget(Hero.MyHero.Controller.GetTargetNew());
                        }
                        else if (Hero.MyHero.Controller.MouseTargetSelectController != null)
                        {
                            target = new SpellCastTarget(Hero.MyHero.Controller.MouseTargetSelectController.MyGuid);
                        }
                        // After dismounting, casts the quest item's spell on _targetGuid at the
                        // hero's current position.
                        Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellCast(_ItemPrototype.spellId, _targetGuid, Hero.MyHero.Controller.PositionReal.x, Hero.MyHero.Controller.PositionReal.y, Hero.MyHero.Controller.PositionReal.z);
                    }
                    break;
                case OpenType.Mine_Hint_Type:
                    {
                        // Mining walks the hero to the mine, using the low part of its guid.
                        Hero.MyHero.AutoWayToNpc(ObjectDef.GET_LOW_GUID(_targetGuid));
                    }
                    break;
            }
        }
    }

    public void ShowQuest(bool isShowQuest, uint questId, ulong targetGuid)
    {
        if (isShowQuest)
        {
            // Another active mode blocks the new quest prompt; the call is dropped, not queued.
            if (TargetOpenType != OpenType.Open_None)
            {
                return;
            }
            NGUITools.SetActive(_Progress, false);
            NGUITools.SetActive(_QuestSpell, true);
            TargetOpenType = OpenType.Quest_Hint_Type;
            // The target guid is stored first, so the BeginShowProgressBar calls below
            // pass the same value and are not cancelled.
            _targetGuid = targetGuid;
            _pQuestLog = Hero.MyHero.GetQuestLogById(questId);
			if (QuestPrototype.mTemplateList.TryGetValue(questId, out _questProto))
            {
                // Explore and morph quests switch the mode away from Quest_Hint_Type and start a
                // 3000 ms bar at once.
                if (_questProto.condition_type == 13) //  探索任务  时间差区域
                {
                    SetIcon("tansuo");
                    TargetOpenType = OpenType.Explore_Hint_Type;
                    BeginShowProgressBar(_targetGuid, 3000,203);
                }
                else if (_questProto.condition_type == 2)//  修理任务
                {
                    // Repair quests show the source item icon and cast its spell right away
                    // through OnClickSpell, staying in Quest_Hint_Type.
                    if (ItemPrototype.mTemplateList.TryGetValue(_questProto.srcitem, out _ItemPrototype))
                    {
                        DataManager.GetItemIconPath(_ItemPrototype.itemId, _Icon);
                        _Icon.SetDirty();
                    }
                    OnClickSpell();
                }
                else if (_questProto.condition_type == 19)  //  变身
                {
                    SetIcon("1074_Item_bianshenfuwen1");
                    TargetOpenType = OpenType.Morph_Hint_Type;
                    BeginShowProgressBar(_targetGuid, 3000,204);

                }
                else if (_questProto.condition_type == 1)  //  迷雾探宝
                {
                    TargetOpenType = OpenType.Quest_Create_Type;
                    // The digging bar starts only if the source item exists; otherwise the mode
                    // stays Quest_Create_Type with no timer.
                    if (ItemPrototype.mTemplateList.TryGetValue(_questProto.srcitem, out _ItemPrototype))
                    {
                        DataManager.GetItemIconPath(_ItemPrototype.itemId, _Icon);
                        _Icon.SetDirty();
                        BeginShowProgressBar(_targetGuid, 3000,98335314);   //  98335314 = 挖宝藏
                    }
                }
                else
                {
                    if (ItemPrototype.mTemplateList.TryGetValue(_questProto.srcitem, out _ItemPrototype))
                    {
                        DataManager.GetItemIconPath(_ItemPrototype.itemId, _Icon);
                        _Icon.SetDirty();
                    }
                }
            }
        }
        else
        {
            // Hiding only cancels a plain Quest_Hint_Type prompt for the same guid; the explore,
            // morph and create modes set above are not cancelled here.
            if (TargetOpenType != OpenType.Quest_Hint_Type ||
                _targetGuid != targetGuid)
            {
                return;
            }
            EndShowProgreesBar(false);
        }
    }

    public void ShowMineCast(bool isShow,ulong mineGuid)
    {
        if (isShow)
        {
            // Mining shows only the button; no timer starts here.
            if (TargetOpenType != OpenType.Open_None)
            {
                return;
            }
            NGUITools.SetActive(_Progress, false);
            NGUITools.SetActive(_QuestSpell, true);

            SetIcon("hand");
            _targetGuid = mineGuid;
            TargetOpenType = OpenType.Mine_Hint_Type;
        }
        else
        {
            if (TargetOpenType != OpenType.Mine_Hint_Type ||
                _targetGuid != mineGuid)
            {
                return;
            }
            EndShowProgreesBar(false);
        }
    }

    private void ShowExploreItem()
    {
        if (TargetOpenType != OpenType.Open_None)
        {
            return;
        }
        NGUITools.SetActive(_Progress, false);
        NGUITools.SetActive(_QuestSpell, true);

        SetIcon("tansuo");
        // With guid 0, a later BeginShowProgressBar must also pass 0 to start.
        _targetGuid = 0;
        TargetOpenType = OpenType.Explore_Hint_Type;
      
    }

    public bool ShowTeleportMap(bool isShow, InstanceGUID ins, int chantTime, uint hintId)
    {
        if (isShow)
        {
            // A repeat request for the same instance keeps the running bar and reports success.
            if (TargetOpenType == OpenType.Teleport_Hint_Type && _targetInstanceGUID.instanceGUID == ins.instanceGUID)
            {
                return true;
            }
            else if (TargetOpenType != OpenType.Open_None)
            {
                //如果当前正在读条 强行
                this.EndShowProgreesBar(false);
            }
            NGUITools.SetActive(_Progress, false);
            NGUITools.SetActive(_QuestSpell, true);
            AudioController.Play("ui_42");
            SetIcon("chuansong");
            _targetInstanceGUID = ins;
            TargetOpenType = OpenType.Teleport_Hint_Type;
            // Guid 0 matches _targetGuid, which EndShowProgreesBar and OnOpen reset to 0, so the
            // bar starts.
            BeginShowProgressBar(0, chantTime, hintId,true);
            // 传送时 停止自动移动
            Hero.MyHero.Controller.m_MovementComponent.StopFindWay();
        }
        else
        {
            if (TargetOpenType != OpenType.Teleport_Hint_Type)
            {
                // Hiding returns false only when no teleport is running.
                return false;
            }
            EndShowProgreesBar(false);

        }
        return true;
    }

    public void MoveInterupt(int frame)
    {
        // Movement cancels every mode except mining, unless it is reported in the same frame the
        // mode was last set.
        if (TargetOpenType != OpenType.Open_None && TargetOpenType != OpenType.Mine_Hint_Type && frame != m_frameTime)
            EndShowProgreesBar(false);
    }

    public void BeginShowProgressBar(ulong objGuid, int chantTime, uint hintId, bool tele = false)
    {
        // A different guid cancels the current mode instead of starting a bar.
        if (_targetGuid != objGuid)
        {
            EndShowProgreesBar(false);
            return;
        }

        GameSession.Instance.m_SpellHandler.SendDisMount(true);
        NGUITools.SetActive(_Progress, true);
        // 3000 gives _cdTime 3.0 seconds while _chantTime keeps 3000 milliseconds.
        _cdTime = chantTime / 1000.0f;
        _chantTime = chantTime;
        _ProgressRing.fillAmount = 0.0f;
        _showTime = true;
        // Hint id 0 leaves lblState with its previous text.
        if (hintId != 0)
        {
            lblState.text = DataManager.GetStringLangById(hintId);   //  setting text
        }
        AudioController.Play("ui_18");

        // When the unit's auto-spell field is 0, the hero plays the chant animation for chantTime;
        // otherwise the hero goes back to idle.
        if (Hero.MyHero.Controller.GetLocatable<Unit>().GetI32Value((int)EUnitFields.UNIT_FIELD_AUTO_SPELL) == 0)
        {
            Hero.MyHero.Controller.GetComponent<AnimationComponent>().EnterState(STATE_ID.ACTION_STATE_SPELL_CHANT, "99999");
            Hero.MyHero.Controller.GetComponent<AnimationComponent>().ChantEnd(chantTime);
        }
        else
        {
            Hero.MyHero.Controller.GetComponent<AnimationComponent>().EnterState(STATE_ID.ACTION_STATE_IDLE);
        }

        if (tele)   //传送 施放特效
        {
            Hero.MyHero.Controller.EndAutoAction();
            // The effect is loaded once through PlayEffect and its callback; later teleports
            // reactivate the kept object at the hero's position.
            if (sFXObj == null)
            {
                teleSfxHandle = EffectManager.Instance.PlayEffect(Hero.MyHero.Controller, "sfx_58095_chuansong", Hero.MyHero.Controller.gameObject, true, false,
                             LoadWeaponEffectComplete);
            }
            else
            {
                sFXObj.SetActive(true);
                sFXObj.transform.position = Hero.MyHero.Controller.transform.position;
            }
        }
    }

    public void LoadWeaponEffectComplete(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        GameObject go = (obj as GameObject);
        if (go != null)
        {
            // Keeps the loaded object's parent, which is the object later shown, hidden and moved.
            sFXObj = go.transform.parent.gameObject;
            sFXObj.SetActive(true);
        }
    }

    public void EndShowProgreesBar(bool isFinished = false)
    {
        // With no mode open and no timer running there is nothing to end, so repeated calls return
        // here.
        if (TargetOpenType == OpenType.Open_None && !_showTime)
        {
            return;
        }
        if (isFinished)
        {
            if (TargetOpenType == OpenType.Mine_Hint_Type)
            {
                AudioController.Play("ui_47");
            }
            // A finished cast drops the reference without hiding the object, so the next teleport
            // loads the effect again through PlayEffect.
            if (sFXObj != null)
            {
                sFXObj = null;
            }
            if (_questProto != null)
            {
                uint spellId = 0;
                Vector3 areaPos = Vector3.zero;
                // Explore uses condition_ext2 as the effect id, set back to 0 when no area trigger
                // exists for the target's low guid; the quest is reported in either case.
                if (_questProto.condition_type == 13)
                {
                    spellId = _questProto.condition_ext2;
                    AreaTriggerObjectPrototype pAreaPro = null;
                    if (!AreaTriggerObjectPrototype.mTemplateList.TryGetValue(ObjectDef.GET_LOW_GUID(_targetGuid), out pAreaPro))
                    {
                        spellId = 0;
                    }
                    else
                    {
                        areaPos.Set(pAreaPro.x, pAreaPro.y, pAreaPro.z);
                    }
                    Hero.MyHero.GameServerSession.SendEexcuteQuest(_pQuestLog.GetQuestId());
                }
                else if (_questProto.condition_type == 2)
                {
                    spellId = _questProto.condition_ext2;
                }
                else if (_questProto.condition_type == 19)  //  变身
                {
                    spellId = 11006;  // 强制变身技能    
                    Hero.MyHero.GameServerSession.SendEexcuteQuest(_pQuestLog.GetQuestId());//往服务器发送任务id  同步服务器
                }
                else if (_questProto.condition_type == 1) //  迷雾探宝     挖宝藏成功，下发副本吧
                {
                    Hero.MyHero.GameServerSession.m_QuestHandler.SendQuestCreateQuestCreature(_questProto.Id);
                }

                // A non-zero spell id that has a ResourceNodeInfo entry plays that effect on the
                // hero.
                if (spellId != 0)
                {
                    ResourceNodeInfo nodeInfo = null;
                    if (ResourceNodeInfo.mTemplateList.TryGetValue(spellId, out nodeInfo))
                    {
                        EffectManager.Instance.PlayEffect(Hero.MyHero.Controller, nodeInfo.path, Hero.MyHero.Controller.gameObject,
                            true, Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, 1f), false, null, false);
                    }
                }
            }
            else if (TargetOpenType == OpenType.Teleport_Hint_Type)
            {
                // A teleport completes only when no quest prototype is set: the hero is marked as
                // requesting a teleport and the server is sent the target instance.
                Hero.MyHero.Controller.TeleportState = PlayerController.ETeleportState.Teleport_Request;
                Hero.MyHero.GameServerSession.SendTeleportSpot(_targetInstanceGUID);
                //  传送完成关闭大地图界面
                if (WorldMapView.Instance != null)
                {
                    WorldMapView.Instance.OnClickClose();
                }
            }
        }
        else
        {
            // Cancelling hides the teleport effect and stops its sound but keeps the object for
            // reuse.
            if (sFXObj != null)
            {
                sFXObj.SetActive(false);
                AudioController.Stop("ui_42");
            }
            if (TargetOpenType == OpenType.Mine_Hint_Type)
            {
                // Cancelled mining releases the mine's lock so it can be tried again.
                MineController minectr = AppGame.Instance.GetGameObjectComponent<MineController>(_targetGuid);
                if (minectr != null)
                {
                    minectr.IsLock = false;
                }
            }
        }
        // Both outcomes reset to idle; setting TargetOpenType also records this frame for
        // MoveInterupt.
        NGUITools.SetActive(_Progress, false);
        NGUITools.SetActive(_QuestSpell, false);

        _ItemPrototype = null;
        _pQuestLog = null;
        _cdTime = 0.0f;
        _targetGuid = 0;
        _questProto = null;
        _showTime = false;
        TargetOpenType = OpenType.Open_None;
        _targetInstanceGUID.instanceGUID = 0;
    }
}
