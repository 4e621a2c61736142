/*
 * List slot that writes the code of its BlessInfo data into the num label, and leaves the label
 * unchanged when GetItemData yields null.
 */
using UnityEngine;
using ZalleVik;

public class BlessInfoSlot : UIItemSlot
{
    public UILabel num;

    private BlessInfo bi;

    protected override void OnReset()
    {
        base.OnReset();

        bi = GetItemData<BlessInfo>();

        if (bi != null)
        {
            num.text = bi.code;
        }
    }
}
