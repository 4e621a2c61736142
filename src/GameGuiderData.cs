using ZalleVik;

// One daily activity of the player: its table settings and the progress the server reports.
public class GameGuiderData : UIItemData
{
    public uint id;
    public uint ggtype;
    public uint levelminlimit;
    public uint condition1;
    public uint vitalitypoint;
    public string des3;
    public uint iconid;
    public uint iconQuality;
    public uint isgang;
    public string awardtype;
    public uint headflag;
    public uint isTeam;
    public uint awardCondtion;
    public uint rewardBoxId;
    public uint isNote;
    public uint configId;
    public uint mapType;
    public uint getId;
    public Struct_ModuleConfig struct_ModuleConfig;
    // Seconds until a timed activity opens; -1000000 until first counted.
    public float beginTime = -1000000;

    // Progress.
    public bool isfinish;
    public uint iProgress;
    public uint iPoint;
    // The row's box is taken once the day's taken gifts (the guide list's, and each claim's answer) hold its gift.
    public bool isHasGetBox { get { return Hero.MyHero.m_gg_giftGet[0].Contains(getId); } }
    public bool isOpen;
}
