/*
 * Item data for one day tab, plus the claim states that reward slots use.
 */
using ZalleVik;

public class TopDay : UIItemData
{
    public uint dayId;
    public string dayName;
    public enum SevenState
    {
        NotFinish = 0,
        Complete = 1,
        HadGet =2
    }
    public TopDay()
    {
    }
}
