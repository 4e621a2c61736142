using ZalleVik;

// One opponent offered by the async arena, with whether it was fought and won.
public class FightRandItem : UIItemData
{
    public RankingItem rankItem = new RankingItem();
    public bool isFight;
    public bool isWin;
}
