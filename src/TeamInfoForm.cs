/*
 * Drives a team panel whose contents depend on the map subtype, team type and map selection held
 * in TeamHallForm's static fields. OnReset sets the time-display and add-count button visibility,
 * fills a usage label, sets the match button text, and lists raid team members or shows an empty
 * placeholder. Button handlers create a team, refresh the team list, toggle auto-matching or buy
 * extra entries by sending requests through the game session's handlers. Opening and closing the
 * form report its form type to the server. Team-info and instance-count events call Dirty() while
 * the form is active.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class TeamInfoForm :  TableForm
{
    public UIItemGrid gridTeam;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened form.
    /// </summary>
    public static TeamInfoForm Instance;

    public GameObject hasTean;
    public GameObject noTeam;
    /// <summary>
    /// These static selection fields are copied from TeamHallForm in OnClickCreate just before the
    /// create request is sent.
    /// </summary>
    public static uint m_SelectMapId;
    public static uint m_SelectMapType;
    public static string m_SelectMapName = string.Empty;

    public UIButton btn_atuoMatch;
    public UILabel lbl_time;
    public GameObject timeShow;
    public GameObject addBtn;
    /// <summary>
    /// Remembers the slot whose matching flag was turned on, so cancelling can clear it even after
    /// the hall's current slot has changed.
    /// </summary>
    public TeamLeftInsSlot oldInstanceSlot;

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

        // Paired with the close notification in OnClose; both send the same form type.
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerOpenForm(GetFormType());
    }

    protected override void OnClose()
    {
        base.OnClose();

        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerCloseForm(GetFormType());
    }

    public override bool ReOpen()
    {
        return true;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_TEAMINFOVIEW;
    }

    void OnClickBuyAddEnterCount()
    {
        // Only the rift and mine-refresh subtypes send a purchase request; any other subtype does
        // nothing.
        if (TeamHallForm.curSelectMapType == (uint)MapInfo.EMAPSUBTYPE.MST_GREAT_RIFT_INS)
        {
            Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_RIFT_INS_BUY_ENTER_TIMES);
        }
        else if (TeamHallForm.curSelectMapType == (uint)MapInfo.EMAPSUBTYPE.MST_MINE_REFRESH)
        {
            Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_MINE_REFRESH_BUY_ENTER_TIMES);
        }
    }

    public void ShowMatchText()
    {
        // The button text follows the static matching flag, so it reflects matching state held
        // outside this form.
        if ((TeamHandler.m_isMathing))//已处于匹配状态
            UnityHelper.ShowOrHideBtn(btn_atuoMatch, true, DataManager.GetStringLangById(510001166), "AnNiu(Da)");//取消匹配
        else
            UnityHelper.ShowOrHideBtn(btn_atuoMatch, true, DataManager.GetStringLangById(510001167), "AnNiu(Da)");//自动匹配
    }

    protected override void OnReset()
    {
        base.OnReset();

        // Returns before changing anything when there is no hall instance, leaving the previous
        // display in place.
        if (TeamHallForm.Instance == null) return;
        // These are the defaults; the switch below only overrides them, so subtypes it does not
        // list keep the time display hidden and the add button shown.
        timeShow.SetActive(false);
        addBtn.SetActive(true);
        switch ((MapInfo.EMAPSUBTYPE)TeamHallForm.curSelectMapType)
        {
            case MapInfo.EMAPSUBTYPE.MST_NORMAL:
                {
                    timeShow.SetActive(false);


                }
                break;
            case MapInfo.EMAPSUBTYPE.MST_EXP_INS:
            case MapInfo.EMAPSUBTYPE.MST_MULTIPLE_PLAYER:
            case MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER:
                {
                    // The experience, multi-player and multi-tower subtypes cannot buy extra
                    // entries.
                    addBtn.SetActive(false);
                }
                break;
            case MapInfo.EMAPSUBTYPE.MST_GREAT_RIFT_INS:
                break;
            case MapInfo.EMAPSUBTYPE.MST_BLOOD_INS:
                {
                    addBtn.SetActive(false);
                }
                break;
            case MapInfo.EMAPSUBTYPE.MST_MINE_REFRESH:
                break;

        }

        // Cleared first so a subtype with no matching entry below shows a blank label rather than
        // the previous map's value.
        lbl_time.text = string.Empty;
        //无限副本
        if (TeamHallForm.curSelectMapType == (uint)MapInfo.EMAPSUBTYPE.MST_INFINITE_INS || TeamHallForm.curSelectMapType == (uint)MapInfo.EMAPSUBTYPE.MST_EXP_INS || TeamHallForm.curSelectMapType == (uint)MapInfo.EMAPSUBTYPE.MST_STORY)
        {
            // The infinite, experience and story subtypes show the unlimited text instead of a
            // count.
            lbl_time.text = DataManager.GetStringLangById(510001165);//不限
        }
        else if (TeamHallForm.curSelectMapType == (uint)MapInfo.EMAPSUBTYPE.MST_MINE_REFRESH)
        {
            int max = Hero.MyHero.GameServerSession.m_TeamHandler.evilPretendlimitTimes;
            // Remaining is the limit minus uses, clamped at zero; for example, a limit of 3 with 5
            // uses shows 0/3.
            int curr = UnityEngine.Mathf.Max(0, max - Hero.MyHero.GameServerSession.m_TeamHandler.evilPretendUseTimes);
            lbl_time.text = string.Format("{0}/{1}", curr, max);
        }
        else
        {
            TimeAndMax timeInfo;
            // The lookup key is the subtype cast to int; if there is no entry, the label stays
            // blank.
            if (Hero.MyHero.m_MapInstanceTime.TryGetValue((int)TeamHallForm.curSelectMapType, out timeInfo))
            {
                lbl_time.text = string.Format("{0}/{1}", timeInfo._time, timeInfo._maxTime);
            }
        }
        ShowMatchText();
        List<UIItemData> listPlayer = new List<UIItemData>();
        // Member data is copied in dictionary enumeration order.
        foreach (KeyValuePair<uint, UIItemData> kp in GameSession.Instance.m_TeamHandler.m_raidTeam.m_teamerInfo)
        {
            listPlayer.Add(kp.Value);
        }
        if (listPlayer.Count == 0)
        {
            hasTean.SetActive(false);
            noTeam.SetActive(true);
        }
        else
        {
            // DataProvider is only assigned when there are members, so an empty team leaves the
            // grid's old data in place behind the hidden panel.
            gridTeam.DataProvider = listPlayer;
            hasTean.SetActive(true);
            noTeam.SetActive(false);
        }
        // The scroll view position is reset in both cases.
        gridTeam.GetComponent<UIScrollView>().ResetPosition();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is inactive are dropped.
        if (!gameObject.activeSelf) return;
        switch (args.Type)
        {
            case MPETypes.QUIT_TEAM: //退出队伍
                {
                    break;
                }
            case MPETypes.TEAM_INFO_UPDATE:
                {
                    Dirty();
                    break;
                }
            case MPETypes.UPDATA_INSTANCE_NUM:
                {
                    Dirty();
                    break;
                }
            default:
                break;
        }
    }

    void OnClickCreate()
    {
        if (TeamHallForm.Instance == null)
        {
            return;
        }

        // The module entry check is skipped for the guaji target type.
        if (TeamHallForm.moduleConfig != null && TeamHallForm.curSelectTeamType != TeamDef.TeamTargetType.TTT_GUAJI_INSTANCE && !UnityHelper.CheckCanEnter(TeamHallForm.moduleConfig))
        {
            return;
        }

        if (Hero.MyHero.m_Team == null)
        {
            // For map id 9999, a player whose master guid is 0 gets a message and no team is
            // created.
            if (TeamHallForm.Instance != null && TeamHallForm.curSelectMapId == 9999 && GameSession.Instance.m_masterHandler.m_selfInfo.masterguid == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001149), true);
                return;
            }
            // Closes the hall and clears the challenge form's selection before copying the hall's
            // selection into this form's static fields.
            TeamHallForm.SafeClose(FormType.FORM_TYPE_NEW_TEAM_HALL);
            TeamChallengeForm.m_SelectMapType = 0;
            TeamChallengeForm.m_SelectMapId = 0;
            TeamChallengeForm.m_SelectMapName = string.Empty;

            m_SelectMapName = TeamHallForm.curSelectMapName;
            m_SelectMapId = TeamHallForm.curSelectMapId;
            m_SelectMapType = TeamHallForm.curSelectMapType;
            // The level range check applies to every target type except ALL, 0 and student quest.
            if (TeamHallForm.Instance != null && TeamHallForm.curSelectTeamType != TeamDef.TeamTargetType.TTT_ALL &&
                TeamHallForm.curSelectTeamType != 0 &&
                TeamHallForm.curSelectTeamType != TeamDef.TeamTargetType.TTT_STUDENT_QUEST)
            {
                if (Hero.MyHero.Level < TeamHallForm.curSelectMapMinLevel || Hero.MyHero.Level > TeamHallForm.curSelectMapMaxLevel)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000661), true);
                    return;
                }
            }
            GameSession.Instance.m_TeamHandler.SendCreateFTeam(TeamHallForm.curSelectTeamType);
        }
        else
        {
            // A player who is already in a team only gets a message.
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001168), true);
        }
    }

    public void OnClickRefresh()
    {
        // Unlike OnClickCreate, this check has no guaji exemption.
        if (TeamHallForm.moduleConfig != null && !UnityHelper.CheckCanEnter(TeamHallForm.moduleConfig))
        {
            return;
        }
        GameSession.Instance.m_TeamHandler.SendGetTeamsByTarget(TeamHallForm.curSelectTeamType);
    }
    void OnClickAutoMatch()
    {
        if (TeamHallForm.Instance == null)
        {
            return;
        }

        if (TeamHallForm.moduleConfig != null && !UnityHelper.CheckCanEnter(TeamHallForm.moduleConfig))
        {
            return;
        }

        // The same button toggles between cancelling and starting a match, depending on the static
        // matching flag.
        if (TeamHandler.m_isMathing)//自动匹配队伍
        {
            GameSession.Instance.m_TeamHandler.SendTeamMatchCancel();
            if (oldInstanceSlot != null)
                oldInstanceSlot.matchingFlag.SetActive(TeamHandler.m_isMathing);
            // Indexing element 0 requires allItemInfo to contain at least one entry.
            TeamHallForm.Instance.allItemInfo[0].allMatchFlag.SetActive(TeamHandler.m_isMathing);
        }
        else
        {
            GameSession.Instance.m_TeamHandler.SendTeamMatch((uint)TeamHallForm.curSelectTeamType, false);
            if (TeamHallForm.curSelectTeamType == TeamDef.TeamTargetType.TTT_ALL)
            {
                // Both branches set the flags from m_isMathing as it reads immediately after the
                // request is sent.
                TeamHallForm.Instance.allItemInfo[0].allMatchFlag.SetActive(TeamHandler.m_isMathing);
            }
            else if (TeamHallForm.Instance.curInstanceSlot != null)
            {
                TeamHallForm.Instance.curInstanceSlot.matchingFlag.SetActive(TeamHandler.m_isMathing);
                // Stored so that a later cancel can clear this slot's flag.
                oldInstanceSlot = TeamHallForm.Instance.curInstanceSlot;
            }

        }
        // Dirty() is called after either branch.
        Dirty();
    }
}
