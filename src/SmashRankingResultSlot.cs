/*
 * Fills one ranking row from ArenaSmashInfo; the rank is nIndex + 1, so the slot at index 0 shows
 * rank 1.
 */
using UnityEngine;
using ZalleVik;
public class SmashRankingResultSlot : UIItemSlot
{
    public UILabel num;
    public UILabel name;
    public UILabel score;
    ArenaSmashInfo data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<ArenaSmashInfo>();
        if (data != null)
        {
            num.text = string.Format(DataManager.GetStringLangById(510000685), nIndex+1);
            name.text = data.playername;
            score.text = data.score.ToString();
        }
    }
}
