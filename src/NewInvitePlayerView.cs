/*
 * Lists players the hero can invite to a team, building one of three lists according to the
 * selection held by InviteTeamForm: online friends, players on the current map, or online gang
 * members other than the hero. OnReset hides every empty-list tip and rebuilds the chosen list
 * from Hero.MyHero. It then either binds that list to gridTeam and shows hasTean, or hides hasTean
 * and shows the matching tip. An INVITE_TYPE_UPDATE event that arrives while the object is active
 * calls Dirty(true).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class NewInvitePlayerView : TableForm
{
    [HideInInspector]
    public List<UIItemData> friend_memeber = new List<UIItemData>();
    [HideInInspector]
    public List<UIItemData> near_memeber = new List<UIItemData>();
    [HideInInspector]
    public List<UIItemData> gang_memeber = new List<UIItemData>();

    /// <summary>
    /// Set in Awake to the most recently woken instance, so other code can reach this view.
    /// </summary>
    public static NewInvitePlayerView Instance = null;

    public UIItemGrid gridTeam;

    public GameObject hasTean;
    public GameObject noFriend;
    public GameObject noGang;
    public GameObject noNear;

    private static Comparison<UIItemData> nr;
    public UIScrollView sv;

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
    #endregion
    #region 打开界面后
    protected override void OnReset()
    {
        base.OnReset();
        // All three tips are cleared first, so after the switch only the tip for the current
        // selection can still be visible.
        CloseAllTip();
        // Without an InviteTeamForm nothing is rebuilt, and the grid keeps whatever it held
        // before.
        if (InviteTeamForm.Instance != null)
        {
            switch (InviteTeamForm.Instance.selectType)
            {
                case Invite_Type.Friend:
                    PrepareFriendData();
                    // PrepareFriendData leaves the list empty when social data is null, so a null
                    // here and an empty list both end with the no-friend tip.
                    if (Hero.MyHero.m_Social == null)
                    {
                        hasTean.SetActive(false);
                        noFriend.SetActive(true);
                    }
                    else
                    {
                        if (friend_memeber.Count == 0)
                        {
                            hasTean.SetActive(false);
                            noFriend.SetActive(true);
                        }
                        else
                        {
                            gridTeam.DataProvider = friend_memeber;
                            hasTean.SetActive(true);
                        }
                    }
                    break;
                case Invite_Type.Gang:
                    PrepareGangData();
                    if (gang_memeber.Count == 0)
                    {
                        hasTean.SetActive(false);
                        noGang.SetActive(true);
                    }
                    else
                    {
                        gridTeam.DataProvider = gang_memeber;
                        hasTean.SetActive(true);
                    }

                    break;
                case Invite_Type.Near:
                    PrepareNearData();
                    if (near_memeber.Count == 0)
                    {
                        hasTean.SetActive(false);
                        noNear.SetActive(true);
                    }
                    else
                    {
                        hasTean.SetActive(true);
                        gridTeam.DataProvider = near_memeber;
                    }
                    break;
                default:
                    break;
            }
        }
    }


    void CloseAllTip()
    {
        noFriend.SetActive(false);
        noGang.SetActive(false);
        noNear.SetActive(false);
    }

    /// <summary>
    /// Rebuilds friend_memeber from the friend list, keeping only entries whose m_isOnline is set.
    /// With no social data the list stays empty.
    /// </summary>
    void PrepareFriendData()
    {
        friend_memeber.Clear();
        if (Hero.MyHero.m_Social == null)
            return;

        foreach (SocialItemData item in Hero.MyHero.m_Social._FriendList)
        {
            if (!item.m_isOnline) continue;
            friend_memeber.Add(item);
        }
    }

    /// <summary>
    /// Copies every entry of the hero's map player list into near_memeber without filtering. A null
    /// list leaves it empty.
    /// </summary>
    void PrepareNearData()
    {
        near_memeber.Clear();
        if (Hero.MyHero.m_MapAllPlayer == null)
            return;
        foreach (UIItemData item in Hero.MyHero.m_MapAllPlayer)
        {
            var temp = (GameSession.PlayerInfo)item;
            near_memeber.Add(item);
        }
    }

    /// <summary>
    /// Rebuilds gang_memeber from the values of the gang's member dictionary. It skips the hero,
    /// matched by GuidLow, and any offline member, then orders the rest with
    /// GangHallView.SortCompare.
    /// </summary>
    void PrepareGangData()
    {
        gang_memeber.Clear();
        if (Hero.MyHero.m_gang == null)
        {
            return;
        }
        foreach (var item in Hero.MyHero.m_gang.m_members)
        {
            if (item.Value.playerId == Hero.MyHero.GuidLow)
            {
                continue;
            }
            if (!item.Value.isOnline)
            {
                continue;
            }
            gang_memeber.Add(item.Value);
        }
        gang_memeber.Sort(GangHallView.SortCompare);
    }

    /// <summary>
    /// Orders gang members so the higher score comes first, where score is 100 for being online
    /// plus 4 minus the low four bits of the title. For example, an online member with title bits 1
    /// scores 103 and sorts before an offline member with bits 0, which scores 4. Equal scores
    /// compare as 0. Both arguments are cast to GangMember, so any other item type throws
    /// InvalidCastException.
    /// </summary>
    public static int SortCompare(UIItemData item1, UIItemData item2)
    {
        int onlineBonus1 = 0;
        int onlineBonus2 = 0;
        GangMember gangMember1 = (GangMember)item1;
        GangMember gangMember2 = (GangMember)item2;
        if (gangMember1.isOnline)
            onlineBonus1 += 100;
        if (gangMember2.isOnline)
            onlineBonus2 += 100;
        int score1 = onlineBonus1 + (4 - ((int)gangMember1.title & 15));
        int score2 = onlineBonus2 + (4 - ((int)gangMember2.title & 15));
        if (score1 > score2)
            return -1;
        if (score1 == score2)
            return 0;
        return 1;
    }

    #endregion
    #region 关闭界面
    protected override void OnClose()
    {
        base.OnClose();
    }
    #endregion
    #region 消息事件处理
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the view's object is inactive.
        if (!this.gameObject.activeSelf)
            return;
        switch (args.Type)
        {
            case MPETypes.INVITE_TYPE_UPDATE:
                Dirty(true);
                break;
        }
    }
    #endregion
}
