/*
 * Fills one row of a gang member list from the GangMember bound to the slot: name, level, title,
 * class head icon, contribution, last fighting value, class name and online status. OnReset skips
 * slots whose index is -1, and otherwise runs the base reset before reading the bound data. Online
 * members get a fixed localized label in green. Offline members get the time since their last
 * login, measured against the hero's game server time by DateStringFromNow.
 */
using System;
using ZalleVik;
using UnityEngine;

class DiscipleItemSlot : UIItemSlot
{
    public UILabel lblName;
    public UILabel lblLV;
    public UILabel lblDuty;
    public UILabel lblContribute;
    public UILabel lblFight;
    public UILabel lblOnlineTime;
    public UILabel lblProfe;
    public UISprite icon;

    GangMember gangMember;

    void Start()
    {
        
    }

    void OnDestroy()
    {
        
    }

    /// <summary>
    /// Picks the coarsest unit that fits the time from dt to the server time. Over 60 days shows
    /// the short date. From 30 to 60 days shows whole months, so 45 days gives 1. From 1 to 30 days
    /// shows whole days, then whole hours, then whole minutes. Each unit has its own localized
    /// format string.
    /// </summary>
    public string DateStringFromNow(DateTime dt)
    {
        TimeSpan span = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime) - dt;
        if (span.TotalDays > 60)
        {
            return dt.ToShortDateString();
        }
        else if (span.TotalDays >= 30)
        {
            return string.Format(DataManager.GetStringLangById(510001313), (uint)span.TotalDays / 30);
        }
        else if (span.TotalDays >= 1)
        {
            return string.Format(DataManager.GetStringLangById(510001314), (int)Math.Floor(span.TotalDays));
        }
        else if (span.TotalHours >= 1)
        {
            return string.Format(DataManager.GetStringLangById(510001315), (int)Math.Floor(span.TotalHours));
        }
        else
        {
            return string.Format(DataManager.GetStringLangById(510001316), (int)Math.Floor(span.TotalMinutes));
        }
    }

    protected override void OnReset()
    {
        if (nIndex == -1)
            return;
        base.OnReset();
        gangMember = GetItemData<GangMember>();
        lblName.text = gangMember.playerName;
        lblLV.text = string.Format("{0}", gangMember.level.ToString());
        GANG_TITLE_TYPE a = Gang.GetTitle(gangMember.title);
        lblDuty.text = DataManager.GetTitleName(a);
        icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
        icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)gangMember.cls);
        lblContribute.text = gangMember.contribute.ToString();
        lblFight.text = gangMember.lastFighting.ToString();
        if (gangMember.isOnline)
        {
            lblOnlineTime.text = DataManager.GetStringLangById(400000245); 
            lblOnlineTime.color = Color.green;
        }
        else
        {
            DateTime dt = UnityHelper.ConvertIntDatetime(gangMember.lastOnlineTime);
            lblOnlineTime.text = DateStringFromNow(dt);
            // Offline members are shown in dark grey instead of the green used for online ones.
            lblOnlineTime.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
        }
        lblProfe.text = DataManager.GetPlayerClassById(gangMember.cls);
    }
}
