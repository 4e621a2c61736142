using ZalleVik;

// One chapter of the adventure book.
public class AdventureCapterData : UIItemData
{
    public uint capterNum;
    public uint currCapter;
    public uint beginQuest;
    public uint endQuest;
    public uint boxId;
    public string descStr;
    public bool isQuestRewardNotGet;
    public int m_CamputeState;
}
