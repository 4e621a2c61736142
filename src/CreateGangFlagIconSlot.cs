/*
 * Grid slot that shows a gang flag icon picked by its slot index and passes that index to
 * CreateGangView when clicked.
 */
using ZalleVik;
using UnityEngine;

public class CreateGangFlagIconSlot : UIItemSlot
{
    public UISprite icon;

    protected override void OnReset()
    {
        if (nIndex == -1)
            return;
        DataManager.SetGangIconByIndex((uint)nIndex, icon);
    }

    public override void OnClickItem()
    {
        CreateGangView.Instance.SetGangFlag(nIndex);
        base.OnClickItem();
    }
}
