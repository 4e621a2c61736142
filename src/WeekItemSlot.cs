/*
 * Shows one calendar day: the label text DataManager produces from its week value, its entries in
 * a nested grid, and the today marker.
 */
using ZalleVik;
using UnityEngine;

public class WeekItemSlot : UIItemSlot
{
    public UILabel lblweek;
    public UIItemGrid gridGame;
    public GameCalendarData attrData;
    public GameObject check;

    protected override void OnReset()
    {
        base.OnReset();

        attrData = GetItemData<GameCalendarData>();
        lblweek.text = DataManager.GetWeekNum((int)attrData.week);
        gridGame.DataProvider = attrData.lst;

        // 今日任务背景
        check.SetActive(attrData.bToday);
    }
}
