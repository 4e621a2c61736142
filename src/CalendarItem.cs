/*
 * Calendar slot that skips the base reset while its index is -1.
 */
using ZalleVik;
using UnityEngine;

public class CalendarItem:UIItemSlot
{
    public UISprite icon;
    public UILabel lblName;

    void Start()
    {

    }

    void OnDestroy()
    {

    }

    protected override void OnReset()
    {
        if (nIndex== -1)
        {
            return;
        }
        base.OnReset();
    }
}
