/*
 * List slot for one day tab that copies the day's id and name from its TopDay data; null data
 * leaves the previous values.
 */
using UnityEngine;
using ZalleVik;

public class SevenDaySlot : UIItemSlot
{
    public TopDay data;
    public UILabel lbl_name;
    public uint m_dayId;
    public GameObject goRedTip;

    protected override void OnReset()
    {
        base.OnReset();
        data = this.GetItemData<TopDay>();
        if (data == null)
        {
            return;
        }
        m_dayId = data.dayId;
        lbl_name.text = data.dayName;
    }
    public override void OnClickItem()
    {
        base.OnClickItem();

    }


}
