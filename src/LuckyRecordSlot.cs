/*
 * Slot that shows one gacha record as a localized line joining the player's name with the name
 * looked up for its item id.
 */
using UnityEngine;
using ZalleVik;

public class LuckyRecordSlot : UIItemSlot
{
    public UILabel display;

    private GachaRecord gr;

    protected override void OnReset()
    { 
        base.OnReset();

        gr = GetItemData<GachaRecord>();
        if (gr != null)
        {
            display.text = string.Format(DataManager.GetStringLangById(510000955), gr.name, DataManager.GetItemName(gr.itemid));
        }
    }

}
