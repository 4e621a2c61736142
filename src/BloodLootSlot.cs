/*
 * Shows which player a blood-raid boss loot slot belongs to by formatting a localized template
 * with the player name from its BloodBossInfo data.
 */
using UnityEngine;
using ZalleVik;

public class BloodLootSlot : ZalleVik.UIItemSlot
{
    public UILabel BossInfo;

    protected override void OnReset()
    {
        base.OnReset();
        BloodBossInfo d = GetItemData<BloodBossInfo>();
        if(d != null)
        {
            BossInfo.text = string.Format(DataManager.GetStringLangById(510000562), d.playerName);
        }
    }
}
