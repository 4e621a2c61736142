using ZalleVik;

// One entry of a daily activity's reward box: an item or money id and its count.
public class GameGuideItemBox : UIItemData
{
    public int id;
    public int count;
}
