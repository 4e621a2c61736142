/*
 * Fills a calendar slot for one activity: its name, its HH:MM start, and a background kept at half
 * alpha unless the hero meets the level need and the parent week entry is today. Both click
 * handlers use the record loaded on reset.
 */
using UnityEngine;
using ZalleVik;
using System;

public class DayItemSlot : UIItemSlot
{
    public UISprite bg;
    public UILabel lblName;
    public UILabel lblTime;
    /// <summary>
    /// Set in OnReset and read by both click handlers, so a click before any reset finds it null.
    /// </summary>
    Game_calendar_attri attrData;
    protected override void OnReset()
    {
        base.OnReset();

        attrData = GetItemData<Game_calendar_attri>();
        lblName.text = DataManager.GetStringLangById(attrData.nameid);
        // beginTime is read as HHMM, so "0930" shows as "09:30".
        lblTime.text = string.Format("{0}:{1}", attrData.beginTime.Substring(0, 2), attrData.beginTime.Substring(2, 2));
        bg.alpha = 0.5f;

        if (Hero.MyHero.Level < attrData.needLv)
        {
            return;
        }

        // Needs a WeekItemSlot on this object or an ancestor, or the next line throws.
        WeekItemSlot week = GetComponentInParent<WeekItemSlot>();
        if (week.attrData.bToday)
        {
            bg.alpha = 1.0F;
            DateTime time = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
            int iBeginHour = int.Parse(attrData.beginTime.Substring(0, 2));
            int iBeginMin = int.Parse(attrData.beginTime.Substring(2, 2));
            // "0930" gives 9*60+30 = 570 minutes.
            int iBeginMinTotal = iBeginHour * 60 + iBeginMin;
            int iEndHour = int.Parse(attrData.endTime.Substring(0, 2));
            int iEndMin = int.Parse(attrData.endTime.Substring(2, 2));
            int iEndMinTotal = iEndHour * 60 + iEndMin;
            int iNowHourAndMin = time.Hour * 60 + time.Minute;
        }
    }

    // A pick of the day's activity shows its detail in the calendar.
    public override void OnClickItem()
    {
        base.OnClickItem();
        GameCalendarView.mInstance.ShowGameInfo(attrData);
    }

    void OnClickOpenForm()
    {
        foreach (GameGuiderData gg_data in Hero.MyHero.m_gg_data[0])
        {
            // Each matching entry in the first guide list pushes its own tips form.
            if (gg_data.mapType == attrData.modelid)
            {
                DailyTips tips = MainUILayer.Instance.PushForm("DailyQuestTips") as DailyTips;
                tips.SetItem(gg_data);
            }
        }
    }

}
