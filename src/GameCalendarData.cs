/*
 * Holds one weekday entry, its today and past flags, and the item data listed under it.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;

public class GameCalendarData : UIItemData
{
    public uint week;
    public bool bToday;
    public bool bPastDay;
    public List<UIItemData> lst = new List<UIItemData>();
    public GameCalendarData(uint uWeek)
    {
        week = uWeek;
    }
}
