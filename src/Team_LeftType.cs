// Tabs of the team hall, 0 to 8, in the order of the hall's switch over them; they index the hall's grids.
public enum Team_LeftType
{
    All = 0,
    Jehad = 1,
    GreatRiftret = 2,
    Blood = 3,
    EvilPretend = 4,
    MasterTask = 5,
    BiaoChe = 6,
    Multiple_Tower = 7,
    GuaJiInstance = 8,
}
