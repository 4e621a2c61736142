// Team constants. A team's target (TeamTargetType) is also the instance map type of the team hall's entries (Team_InstanceType)
// and is what the server sends as the team type after an adjust, where 0 (all) is a free team.
public static class TeamDef
{
    public const int MAX_TEAM_MEMBER = (int)BaseCommanderInfo.TeamDef.TeamMemCount;

    public enum TeamTargetType
    {
        TTT_ALL = 0,
        TTT_RIFT_TRIAL = 1,
        TTT_GREAT_RIFT = 2,
        TTT_BIAO_CHE = 3,
        TTT_MINE_REFRESH = 4,
        TTT_BLOOD = 5,
        TTT_MUL_TOWER = 6,
        TTT_STUDENT_QUEST = 7,
        TTT_GUAJI_INSTANCE = 30,
    }

    public enum TEAMTYPE
    {
        TEAM_TYPE_FREE = 0,
        TEAM_TYPE_RAID = 1,
    }

    public static class TeamType
    {
        public const TEAMTYPE TT_TEMP = TEAMTYPE.TEAM_TYPE_FREE;
    }

    public enum TEAMCREATERES
    {
        TEAM_CREATE_REASON_CREATE = 0,
        TEAM_CREATE_REASON_QUIT = 1,
    }
}
