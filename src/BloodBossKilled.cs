/*
 * Fills a list slot's label with a ranking entry's two strings, second one first, through a
 * localized format; BloodBossInfo carries only a player name.
 */
using UnityEngine;
using ZalleVik;


public class BloodBossKilledSlot : UIItemSlot
{
    public UILabel KilledInfo;
    RankingItem ri;

    protected override void OnReset()
    {
        base.OnReset();
        ri = this.GetItemData<RankingItem>();
        if (ri != null)
        {
            KilledInfo.text = string.Format(DataManager.GetStringLangById(510000558), ri.str[1], ri.str[0]);
        }
    }
}

public class BloodBossInfo : UIItemData
{
    public string playerName;
}
