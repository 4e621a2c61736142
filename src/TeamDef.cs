// Team constants. A team's target (TeamTargetType) is the goal of the team hall's entries (TeamHallForm.ReadyData: 2 the
// whole list, 0 the trial, 1 the master quests, 30 the idle dungeons, else the instance map type of Team_InstanceType), in
// the order of the hall's categories (TeamHallForm.OnClickFirst); it is what the server sends as the team type.
public static class TeamDef
{
    public const int MAX_TEAM_MEMBER = (int)BaseCommanderInfo.TeamDef.TeamMemCount;

    public enum TeamTargetType
    {
        TTT_ALL = 2,
        TTT_RIFT_TRIAL = 0,
        TTT_GREAT_RIFT = 33,
        TTT_BIAO_CHE = 39,
        TTT_MINE_REFRESH = 37,
        TTT_BLOOD = 24,
        TTT_MUL_TOWER = 38,
        TTT_STUDENT_QUEST = 1,
        TTT_GUAJI_INSTANCE = 30,
    }

    public enum TEAMTYPE
    {
        TEAM_TYPE_FREE = 0,
        TEAM_TYPE_RAID = 1,
    }

    public static class TeamType
    {
        public const TEAMTYPE TT_TEMP = TEAMTYPE.TEAM_TYPE_RAID;
    }

    public enum TEAMCREATERES
    {
        TEAM_CREATE_REASON_CREATE = 0,
        TEAM_CREATE_REASON_QUIT = 1,
    }
}
