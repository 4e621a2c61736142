// Categories of the team hall, 0 to 8; each is at the index TeamHallForm.OnClickFirst gives the goal (TeamTargetType) of
// its entries, and they index the hall's grids.
public enum Team_LeftType
{
    All = 0,
    Jehad = 1,
    GreatRiftret = 2,
    BiaoChe = 3,
    EvilPretend = 4,
    Blood = 5,
    Multiple_Tower = 6,
    MasterTask = 7,
    GuaJiInstance = 8,
}
