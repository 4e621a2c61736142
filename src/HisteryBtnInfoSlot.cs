/*
 * Button slot in the history list that fills its label with the round's blessNum through a
 * localized format, when its data is a BlessHistory.
 */
using UnityEngine;
using ZalleVik;

public class HisteryBtnInfoSlot : UIItemSlot
{
    public UILabel btnInfo;

    private BlessHistory his;

    protected override void OnReset()
    {
        base.OnReset();

        his = GetItemData<BlessHistory>();
        if (his != null)
        {
            btnInfo.text = string.Format(DataManager.GetStringLangById(510000941), his.blessNum);
        }

    }
}
