/*
 * Shows one ranked guild: its name, its fight value and its position. The position is the slot
 * index plus one, so the grid order is the ranking order.
 */
using ZalleVik;

public class LegionRankingSlot : UIItemSlot
{
    public UILabel gangRank;
    public UILabel gangName;
    public UILabel gangFight;

    private LeagueRank data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<LeagueRank>();
        if (data != null)
        {
            gangRank.text = (nIndex + 1).ToString();
            gangName.text = data._gangName;
            gangFight.text = data._gangFight.ToString();
        }
    }

}
