/*
 * Shows one dungeon at a time from MapLevel.mTemplateList and lets the hero page through them,
 * invite a team over chat and start a challenge. OnOpen and the paging handlers pick a position in
 * the template enumeration, and ShowItemByIndex hands that single MapLevel to m_grid_Instance. The
 * InstanceItemSlot inside the grid then chooses a difficulty. It exposes that difficulty's id and
 * lock state, which the invite and challenge handlers read back. The static Instance, set in Awake
 * and cleared in OnDestroy, is how that slot reaches btnFight on this form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class DungeonView : Form
{
    static private DungeonView m_Instance = null;
    static public new DungeonView Instance
    {
        get { return DungeonView.m_Instance; }
    }

    public UILabel lblGold;
    public UILabel lblSilver;
    public UILabel lblBindGold;
    public UILabel m_lbl_Num;
    public GameObject m_ButtonInviteTeam;
    public UIGrid BtnGrid;
    // 大副本按钮列表
    public UIItemGrid m_grid_Instance;
    public UIButton btnFight;
    public GameObject gbPre;
    public GameObject gbNext;

    /// <summary>
    /// Set to Time.time only when an invite is actually sent; OnClickSendInviteTeam refuses a new
    /// one until 10 seconds have passed.
    /// </summary>
    private float m_lastSendInviteTime = 0f;// 队伍邀请发送时间
    /// <summary>
    /// Copied from the grid's slot before a challenge or invite; a value of zero means no
    /// difficulty was chosen, and the challenge is refused.
    /// </summary>
    private uint m_SelectDungeonId = 0;
    /// <summary>
    /// Never holds more than the one MapLevel that ShowItemByIndex picked, because that method
    /// clears the list before it adds an entry.
    /// </summary>
    private List<UIItemData> m_list_Instance = new List<UIItemData>();

    /// <summary>
    /// Kept in the range 0 to Count-4 by OnOpen, OnClickNext and OnClickPre, because
    /// ShowItemByIndex ignores anything outside that range.
    /// </summary>
    private int m_index;

    public UILabel lbl_team;

    public override bool ReOpen()
    {
        // 再次打开时执行OnOpen
        return true;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_DUNGEONVIEW;
    }

    protected override void Awake()
    {
        base.Awake();

        m_Instance = this;

        m_lastSendInviteTime = 0f;
    }

    void OnDestroy()
    {
        m_Instance = null;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        // Starting at -1 makes the index end one below the number of qualifying templates. For
        // example, 10 templates with 8 open to the hero give 7, which the clamp below lowers to 6.
        m_index = -1;
        foreach (var data in MapLevel.mTemplateList)
        {
            if (Hero.MyHero.GetLevel() >= data.Value.minrequiredlevel)
            {
                m_index++;
            }
        }
        // A hero past the last dungeon that can be shown opens on that one.
        if (m_index > MapLevel.mTemplateList.Count - 4)
        {
            m_index = MapLevel.mTemplateList.Count - 4;
        }
        // This covers a hero who qualifies for nothing, and a list shorter than four. With 3
        // templates, the clamp gives -1 and then 0, and ShowItemByIndex(0) returns because 0 >=
        // 3-3, so nothing is shown.
        if (m_index < 0)
        {
            m_index = 0;
        }
        ShowItemByIndex(m_index);
    }

    /// <summary>
    /// An index that is out of range returns early and leaves the grid unchanged. The collection is
    /// walked in enumeration order to reach the index-th entry.
    /// </summary>
    void ShowItemByIndex(int index)
    {
        if (index >= MapLevel.mTemplateList.Count - 3 || index < 0)
        {
            return;
        }
        gbNext.SetActive(index != MapLevel.mTemplateList.Count - 3);
        gbPre.SetActive(index != 0);
        m_list_Instance.Clear();
        int count = 0;
        foreach (var data in MapLevel.mTemplateList)
        {
            if (index == count)
            {
                m_list_Instance.Add(data.Value);
                break;
            }
            count++;

        }
        // Giving the list to the grid is what makes the InstanceItemSlot child reset with this
        // MapLevel.
        m_grid_Instance.DataProvider = m_list_Instance;
    }

    void AutoSelectMapLevel(int index)
    {
        // m_index is updated first, so that Next and Pre continue from the dungeon chosen here.
        ShowItemByIndex(m_index = index);
    }

    public void SelectMapLevel(uint maplevel)
    {
        // count ends as the position of the entry whose mainlevelid matches. If no entry matches,
        // count equals Count, which ShowItemByIndex rejects, as it does any position at or above
        // Count-3.
        int count = 0;
        foreach (var data in MapLevel.mTemplateList)
        {
            m_list_Instance.Add(data.Value);
            if (maplevel == data.Value.mainlevelid)
            {
                break;
            }
            count++;

        }
        AutoSelectMapLevel(count);
    }

    protected override void Start()
    {

    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is hidden are dropped. Both the instance-count update
        // and the dungeon update only mark the form dirty.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (args.Type == MPETypes.UPDATA_INSTANCE_NUM || args.Type == MPETypes.DUNGEON_UPDATA)
        {
            Dirty();
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        if (Hero.MyHero.m_Team != null)
        {
            lbl_team.text = DataManager.GetStringLangById(510000610);
        }
        else
        {
            lbl_team.text = DataManager.GetStringLangById(510000611);
        }
        TimeAndMax dailyLeftTime;
        // The count label changes only when the hero has an entry for key 35; that entry is
        // formatted as its current value and its maximum.
        if (Hero.MyHero.m_MapInstanceTime.TryGetValue(35, out dailyLeftTime))
        {
            m_lbl_Num.text = string.Format(DataManager.GetStringLangById(510000612), dailyLeftTime._time, dailyLeftTime._maxTime);
        }
        lblGold.text = Hero.MyHero.GetMoney(2).ToString();
        lblSilver.text = Hero.MyHero.GetMoney(1).ToString();
        lblBindGold.text = Hero.MyHero.GetMoney(3).ToString();
    }

    void OnClickRandomTeam()
    {
    }

    void OnClickSendInviteTeam()
    {
        float now = Time.time;
        // This 10-second check comes first, so a hero is rate-limited even when they would fail
        // the leader check below.
        if ((now - m_lastSendInviteTime) < 10f)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000095), true);
            return;
        }

        // A hero with no team passes; only a team member who is not the leader is refused.
        if (Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_leaderGuid != Hero.MyHero.Guid)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000096), true);
            return;
        }

        InstanceItemSlot slot = m_grid_Instance.GetComponentInChildren<InstanceItemSlot>();
        if (slot == null)
        {
            return;
        }

        // The cooldown is stamped after the slot lookup, so an invite with no slot does not
        // start the cooldown.
        m_lastSendInviteTime = now;
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000097), true);

        // The id comes from the difficulty currently selected in the slot, so the invite names the
        // dungeon on screen.
        m_SelectDungeonId = slot.m_SelectDungeonId;
        // 队伍副本邀请，添加发送聊天链接
        string str = "map" + Hero.MyHero.Guid;
        // The chat link id is "map" plus the hero guid, and the dungeon name is colored FFFF7F.
        string txt = string.Format("[url={0}][{1}]【{2}】[-][/url]{3}",str,"FFFF7F",slot.m_MapLevel.maplevelname, DataManager.GetStringLangById(510000613));
        // The link text is sent to the server chat channel. The invite does not call the team
        // handler.
        GameSession.Instance.m_ChatSocialHandler.SendChatMessage(ChatDef.MessageType.tServer, 0, txt);
    }

    void OnClickStartChallenge()
    {        
        // With no slot, the level and lock checks are skipped, and the challenge relies on
        // whatever m_SelectDungeonId already holds.
        InstanceItemSlot slot = m_grid_Instance.GetComponentInChildren<InstanceItemSlot>();
        if (slot != null)
        {
            m_SelectDungeonId = slot.m_SelectDungeonId;
            if(Hero.MyHero.Level < slot.m_MapLevel.minrequiredlevel)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000614), true); 
                return;
            }
            if (slot.IsLock())
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000994), true);
                return;
            }
        }

        // A current map of type 2 blocks the challenge before the daily-count check runs.
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == 2)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000101),
                DataManager.GetCommandName(CommandName.eOK), null);
            return;
        }

        TimeAndMax dailyLeftTime;
        // The daily count stops the challenge only when the entry exists and has reached zero; a
        // missing entry does not block.
        if (Hero.MyHero.m_MapInstanceTime.TryGetValue(35, out dailyLeftTime))
        {
            if( dailyLeftTime._time == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000615), true); 
                return;
            }
        }

        if (m_SelectDungeonId == 0)
        {
            // 没有选择副本
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000103),
                DataManager.GetCommandName(CommandName.eOK), null);
            return;
        }
        
        // A solo hero sends a single challenge, and a team leader sends one for the whole team. A
        // team member only gets a message.
        if (Hero.MyHero.m_Team == null)
        {
            Hero.MyHero.GameServerSession.m_TeamHandler.SendOneCanChallenge(m_SelectDungeonId);
        }
        else
        {
            if (Hero.MyHero.m_Team.m_leaderGuid == Hero.MyHero.Guid)
            {
                Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(m_SelectDungeonId);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000100), true);
            }
        }
    }

    void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_DUNGEONVIEW);
    }

    /// <summary>
    /// Has the signature of a message-box callback and sends the leader challenge with the stored
    /// id. It does not repeat the checks in OnClickStartChallenge.
    /// </summary>
    void TeamChallenge(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(m_SelectDungeonId);
    }

    void OnClickSendAddTimes()
    {
        Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_MUL_INS_BUY_ENTER_TIMES);
    }

    void OnClickBuyPower()
    {
        ItemGuideView guideView = (ItemGuideView)MainUILayer.Instance.PushFormOne("ItemGuideView");
        guideView.Show(2004005);
    }

    void OnClickSendMatchTeam()
    {
    }

    void OnClickNext()
    {
        // The bound Count-3 keeps m_index at or below Count-4, the last position ShowItemByIndex
        // accepts.
        if (m_index + 1 < MapLevel.mTemplateList.Count - 3)
        {
            m_index++;
            ShowItemByIndex(m_index);
        }
    }

    void OnClickPre()
    {
        if (m_index - 1 >= 0)
        {
            m_index--;
            ShowItemByIndex(m_index);
        }
    }

    void OnClickOpenTeamHall()
    {
        // A hero already in a team gets their own team form. Otherwise the team hall opens, with
        // its next table and title set when the cast succeeds.
        if (Hero.MyHero.m_Team != null)
        {
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
        }
        else
        {
            //组队大厅
            var form = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_TEAM_HALL) as TeamHallForm;
            if (form != null)
            {
                form.SetNextTable("TeamInfoForm", true);
                form.lbl_title.text = DataManager.GetStringLangById(510000616);
            }
        }
    }
}
