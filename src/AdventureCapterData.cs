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
    // 0 not claimable yet, 1 claimable, 2 claimed.
    public int m_CamputeState = 1;
}
