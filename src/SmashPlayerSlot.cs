/*
 * Shows one ranking row in a grid. The position is the slot index plus one (index 0 shows 1), the
 * head icon comes from data[3], the name from str[0] and the score from data[5].
 */
using ZalleVik;
using UnityEngine;

public class SmashPlayerSlot : UIItemSlot
{
    public UILabel num;
    public UISprite icon;
    public UILabel name;
    public UILabel score;
    private RankingItem data;
    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<RankingItem>();
        if (data != null)
        {
            num.text = (nIndex + 1).ToString();
            IconSet.Instance.SetPlayerHeadIconClass(icon, (PlayerClass)data.data[3]);
            name.text = data.str[0];
            score.text = data.data[5].ToString();
        }
    }
}
