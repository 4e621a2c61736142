/*
 * Drives the dialog that sets a team's target settings before they go to the server: the level
 * range, the auto-match flag and the speak flag. OnReset reads TeamHallForm's current selection
 * (team type, map type and map id). From it, OnReset fills the time, open-time and entry-level
 * labels and sets LevelLimitMin and LevelLimitMax, reusing the last ChangeScView range when one
 * was kept. OnClickConfirm runs its entry checks in turn and, when a blood team is over the member
 * cap, asks for confirmation first. ConfirmAdjust then cancels any running match, copies the
 * selection into this class's static fields and sends the adjust request.
 */
using UnityEngine;
using ZalleVik;

public class TeamChallengeForm : TableForm
{
    public static TeamChallengeForm Instance;
    private MapInstanceAttr mapData;
    public static uint m_SelectMapId;                                 //选中的地图Id
    public static uint m_SelectMapType;                               //选中的地图类型

    /// <summary>
    /// Minimum entry level taken from the module config in OnReset. It also seeds the default range
    /// and is passed to ChangeScView.
    /// </summary>
    public uint curEnterLevel;
    public uint minLimitNum;
    public uint m_levelLimitNum;

    public bool m_isAutoMatch = true;
    public bool m_isSpeak = true;
    public static string m_SelectMapName = string.Empty;

    /// <summary>
    /// Range sent with the adjust request. OnReset fills it and also writes it into
    /// lbl_levelChange.
    /// </summary>
    public uint LevelLimitMin;
    public uint LevelLimitMax;

    public UILabel lbl_levelEnter;
    public UILabel lbl_time;
    public UILabel lbl_open;
    public UILabel lbl_levelChange;
    public GameObject gbSetting;
    public GameObject gbShishen;
    public GameObject gbchangBtn;

    public GameObject go_matchCheck;                                        //匹配打上小勾 
    public GameObject go_speakCheck;                                        //发言打上小勾

    /// <summary>
    /// Upper wrap point for LevelLimit. OnClickAdd wraps from past this value to minLimitNum, and
    /// OnClickReduce wraps from below minLimitNum to this value.
    /// </summary>
    private uint maxLimitNum = 5;
    #region 打开界面
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnDestroy()
    {

    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    public override bool ReOpen()
    {
        return true;
    }
    /// <summary>
    /// Opens ChangeScView. For the all-targets type it passes 1, 1 and MAX_PLAYER_LEVEL; otherwise
    /// it passes the entry level and the current range.
    /// </summary>
    void OnClickChangeLv()
    {
        ChangeScView frm = MainUILayer.Instance.PushForm("ChangeScView") as ChangeScView;
        if (TeamHallForm.curSelectTeamType == TeamDef.TeamTargetType.TTT_ALL)
            frm.SetItem(1, 1, (uint)PlayerDef.MAX_PLAYER_LEVEL);
        else
            frm.SetItem(curEnterLevel, LevelLimitMin, LevelLimitMax);
    }
    #endregion
    #region 关闭界面
    protected override void OnReset()
    {

        #region 子标题文本
        base.OnReset();
        // Assigning through the properties also resets both checkmarks to on.
        IsSpeak = true;
        IsAutoMatch = true;
        // The level-change button is hidden for the GUAJI instance type, whose range comes from
        // the map template further down.
        gbchangBtn.SetActive(TeamHallForm.curSelectTeamType != TeamDef.TeamTargetType.TTT_GUAJI_INSTANCE);
        if (TeamHallForm.curSelectTeamType == TeamDef.TeamTargetType.TTT_ALL)
        {
            lbl_levelEnter.text = DataManager.GetStringLangById(510001143);
            lbl_time.text = DataManager.GetStringLangById(510001143);
            lbl_open.text = DataManager.GetStringLangById(510001143);
            gbSetting.SetActive(true);
            gbShishen.SetActive(false);
            // A range kept in ChangeScView is reused only when both ends are non-zero. Otherwise
            // the full 1 to MAX_PLAYER_LEVEL range applies.
            if (ChangeScView.Instance != null && ChangeScView.Instance.oldchangeLeftValue != 0 && ChangeScView.Instance.oldchangeRightValue != 0)
            {
                LevelLimitMin = ChangeScView.Instance.oldchangeLeftValue;
                LevelLimitMax = ChangeScView.Instance.oldchangeRightValue;
            }
            else
            {
                LevelLimitMin = 1;
                LevelLimitMax = (uint)PlayerDef.MAX_PLAYER_LEVEL;
            }
            lbl_levelChange.text = string.Format("{0}-{1}", LevelLimitMin, LevelLimitMax);
        }
        else
        {
            gbSetting.SetActive(true);
            gbShishen.SetActive(false);
            // The listed map types get a fixed time text, and type 37 gets a text formatted with
            // the team handler's limit count. Any other type falls through to the per-map time
            // table.
            if (TeamHallForm.curSelectMapType == 35 || TeamHallForm.curSelectMapType == 31 || TeamHallForm.curSelectMapType == 38 || TeamHallForm.curSelectMapType == 4)
            {
                lbl_time.text = DataManager.GetStringLangById(510001145);
            }
            else if (TeamHallForm.curSelectMapType == 37)
            {
                lbl_time.text = string.Format(DataManager.GetStringLangById(98335150), Hero.MyHero.GameServerSession.m_TeamHandler.evilPretendlimitTimes);
            }
            else
            {
                TimeAndMax tmTemp;
                // These checks run in order, so types 33 and 24 overwrite the generic text. A type
                // with no entry in the time table leaves lbl_time holding its earlier text.
                bool hasTime = Hero.MyHero.m_MapInstanceTime.TryGetValue((int)TeamHallForm.curSelectMapType, out tmTemp);
                if (hasTime)
                {
                    lbl_time.text = string.Format(DataManager.GetStringLangById(510001146), tmTemp._maxTime);
                }
                if (hasTime && TeamHallForm.curSelectMapType == 33)
                {
                    lbl_time.text = string.Format(DataManager.GetStringLangById(510001147), tmTemp._maxTime);
                }
                if (hasTime && TeamHallForm.curSelectMapType == 24)
                {
                    lbl_time.text = string.Format(DataManager.GetStringLangById(40052), tmTemp._maxTime);
                }
                if (TeamHallForm.curSelectMapType == 37)
                {
                    Struct_ModuleConfig moduleConfig = null;
                    if (Struct_ModuleConfig.mTemplateList.TryGetValue(99, out moduleConfig))
                    {
                        lbl_time.text = string.Format(DataManager.GetStringLangById(510001147), moduleConfig.limitnum);
                    }
                }
            }

            Struct_ModuleConfig.EModule configId = DataManager.GetConfigIdByTeamType(TeamHallForm.curSelectTeamType);
            lbl_open.text = UnityHelper.GetModuleConfigBeginTime(configId);

            // Student-quest targets override the time and open texts set above, swap the settings
            // panel for gbShishen and turn speaking off.
            if (TeamHallForm.curSelectTeamType == TeamDef.TeamTargetType.TTT_STUDENT_QUEST)
            {
                lbl_time.text = DataManager.GetStringLangById(510001144);
                lbl_open.text = DataManager.GetStringLangById(510001143);

                gbSetting.SetActive(false);
                gbShishen.SetActive(true);
                IsSpeak = false;
            }

            if (TeamHallForm.curSelectTeamType != TeamDef.TeamTargetType.TTT_GUAJI_INSTANCE)
            {
                Struct_ModuleConfig moduleConfig = null;
                // If no config is found, curEnterLevel keeps the value from an earlier reset.
                if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)configId, out moduleConfig))
                {
                    lbl_levelEnter.text = string.Format(DataManager.GetStringLangById(510001148), moduleConfig.minLv);
                    curEnterLevel = moduleConfig.minLv;
                }

                if (ChangeScView.Instance != null && ChangeScView.Instance.oldchangeLeftValue != 0 && ChangeScView.Instance.oldchangeRightValue != 0)
                {
                    LevelLimitMin = ChangeScView.Instance.oldchangeLeftValue;
                    LevelLimitMax = ChangeScView.Instance.oldchangeRightValue;
                }
                else
                {
                    // When no range was kept, the great-rift type spans from the entry level to
                    // the maximum level. Every other type takes the hero-centred window from
                    // CalculateDefalutLv.
                    if (TeamHallForm.curSelectTeamType == TeamDef.TeamTargetType.TTT_GREAT_RIFT)
                    {
                        LevelLimitMin = curEnterLevel;
                        LevelLimitMax = (uint)PlayerDef.MAX_PLAYER_LEVEL;
                    }
                    else
                    {
                        CalculateDefalutLv(curEnterLevel, (uint)PlayerDef.MAX_PLAYER_LEVEL, out LevelLimitMin, out LevelLimitMax);
                    }
                }
            }
            else
            {
                // GUAJI ranges come from the map template. When the map id is 0 or is missing from
                // the template, LevelLimitMin and LevelLimitMax keep their previous values.
                if (TeamHallForm.curSelectMapId != 0 && TeamHallForm.curSelectTeamType == TeamDef.TeamTargetType.TTT_GUAJI_INSTANCE)
                {
                    lbl_time.text = DataManager.GetStringLangById(510001145);
                    MapInfo mapInfo;
                    if (MapInfo.mTemplateList.TryGetValue(TeamHallForm.curSelectMapId, out mapInfo))
                    {
                        LevelLimitMin = mapInfo.min_level;
                        LevelLimitMax = mapInfo.max_level;
                        if (TeamHallForm.curSelectMapId == 201)
                        {
                            lbl_levelEnter.text = DataManager.GetStringLangById(520000656);
                        }
                        if (TeamHallForm.curSelectMapId == 202)
                        {
                            lbl_levelEnter.text = DataManager.GetStringLangById(520000657);
                        }
                        if (TeamHallForm.curSelectMapId == 203)
                        {
                            lbl_levelEnter.text = DataManager.GetStringLangById(520000658);
                        }                        
                    }
                }
            }
            lbl_levelChange.text = string.Format("{0}-{1}", LevelLimitMin, LevelLimitMax);
        }
        #endregion
    }

    /// <summary>
    /// Builds a window of ten levels on either side of the hero's level, clamped to min and max.
    /// For example, a level 35 hero with min 30 gives left = max(25, 30) = 30, and right = min(45,
    /// max) = 45 when max is at least 45.
    /// </summary>
    void CalculateDefalutLv(uint min, uint max, out uint left, out uint right)
    {
        left = (uint)System.Math.Max(Hero.MyHero.Level - 10, min);
        right = (uint)System.Math.Min(Hero.MyHero.Level + 10, max);
    }

    protected override void OnClose()
    {
        base.OnClose();
    }
    #endregion
    #region 界面事件

    /// <summary>
    /// The setter keeps go_matchCheck in step with the flag, so change the flag through this
    /// property rather than the field.
    /// </summary>
    public bool IsAutoMatch
    {
        get { return m_isAutoMatch; }
        set
        {
            m_isAutoMatch = value;
            go_matchCheck.SetActive(m_isAutoMatch);
        }
    }

    /// <summary>
    /// The setter keeps go_speakCheck in step with the flag in the same way.
    /// </summary>
    public bool IsSpeak
    {
        get { return m_isSpeak; }
        set
        {
            m_isSpeak = value;
            go_speakCheck.SetActive(m_isSpeak);
        }
    }
    void OnClickMatchTog()
    {
        IsAutoMatch = !IsAutoMatch;
    }
    void OnClickSpeakTog()
    {
        IsSpeak = !IsSpeak;
    }
    /// <summary>
    /// Checks run in this order, and each failure stops the confirm. Student quests need a master,
    /// module-config targets other than GUAJI must pass CheckCanEnter, and the remaining specific
    /// targets need the hero's level inside the selected map's range.
    /// </summary>
    void OnClickConfirm()
    {
        if (TeamHallForm.Instance != null && TeamHallForm.curSelectTeamType == TeamDef.TeamTargetType.TTT_STUDENT_QUEST)
        {
            if (GameSession.Instance.m_masterHandler.m_selfInfo.masterguid == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001149), true);
                return;
            }
        }

        if (TeamHallForm.moduleConfig != null && TeamHallForm.curSelectTeamType != TeamDef.TeamTargetType.TTT_GUAJI_INSTANCE)
        {
            if (!UnityHelper.CheckCanEnter(TeamHallForm.moduleConfig, true))
            {
                return;
            }
        }

        if (TeamHallForm.Instance != null && TeamHallForm.curSelectTeamType != TeamDef.TeamTargetType.TTT_ALL && TeamHallForm.curSelectTeamType != 0 && TeamHallForm.curSelectTeamType != TeamDef.TeamTargetType.TTT_STUDENT_QUEST)
        {      
            if (Hero.MyHero.Level < TeamHallForm.curSelectMapMinLevel ||
            Hero.MyHero.Level > TeamHallForm.curSelectMapMaxLevel)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000661), true);
                return;
            }

                
        }

        // For an over-full team the adjust waits for the OK button of the message box, which calls
        // ConfirmAdjust; the cancel button is given no callback.
        if (NeedKickOtherMem())
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(97100715), DataManager.GetCommandName(CommandName.eOK), new Response(ConfirmAdjust), DataManager.GetCommandName(CommandName.eCancel), null);
        }
        else
        {
            ConfirmAdjust(null);
        }
    }

    /// <summary>
    /// Does nothing unless TeamHallForm is open. It clears TeamInfoForm's selected map, copies
    /// TeamHallForm's selection into this class's statics, then sends the chosen type, the range
    /// and both flags.
    /// </summary>
    void ConfirmAdjust(MessageBox messageBox)
    {
        if (TeamHallForm.Instance != null)
        {
            // Any running match is cancelled before the new settings are sent.
            CancelOldMatch();
            TeamInfoForm.m_SelectMapId = 0;
            TeamInfoForm.m_SelectMapType = 0;
            TeamInfoForm.m_SelectMapName = string.Empty;

            m_SelectMapName = TeamHallForm.curSelectMapName;
            m_SelectMapId = TeamHallForm.curSelectMapId;
            m_SelectMapType = TeamHallForm.curSelectMapType;

            GameSession.Instance.m_TeamHandler.SendTeamAdjust(TeamHallForm.curSelectTeamType, LevelLimitMin, LevelLimitMax, IsAutoMatch, IsSpeak);
        }
    }

    void CancelOldMatch()
    {
        if (TeamHandler.m_isMathing)
        {
            GameSession.Instance.m_TeamHandler.SendTeamMatchCancel();
        }
    }

    /// <summary>
    /// True only for the blood target, and only when the hero's team has more members than
    /// TeamDef.MAX_TEAM_MEMBER.
    /// </summary>
    public bool NeedKickOtherMem()
    {
        TeamDef.TeamTargetType teamTT = TeamHallForm.curSelectTeamType;
        if (teamTT == TeamDef.TeamTargetType.TTT_BLOOD)
        {
            if (Hero.MyHero.m_Team.m_members.Count > TeamDef.MAX_TEAM_MEMBER)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Steps LevelLimit up and wraps to minLimitNum once it passes maxLimitNum; with minLimitNum 1,
    /// the value 5 becomes 6 and then 1. OnClickReduce mirrors this, so with minLimitNum 2 the
    /// value 2 becomes 1 and then 5.
    /// </summary>
    void OnClickAdd()
    {
        LevelLimit += 1;
        if (LevelLimit > maxLimitNum)
            LevelLimit = minLimitNum;
    }

    void OnClickReduce()
    {
        LevelLimit -= 1;
        if (LevelLimit < minLimitNum)
            LevelLimit = maxLimitNum;
    }
    public uint LevelLimit
    {
        get { return m_levelLimitNum; }
        set { m_levelLimitNum = value; }
    }
    #endregion
    #region 消息事件处理
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the object is inactive; a level-change update calls
        // Dirty(true).
        if (!this.gameObject.activeSelf)
            return;
        switch (args.Type)
        {
            case MPETypes.TEAM_CHANGE_LV_UPDATE:
                Dirty(true);
                break;
        }
    }
    #endregion
}
