// Team types as Team.m_teamType holds them (TeamDef.TEAMTYPE).
public static class TEAM_TYPE
{
    public const TeamDef.TEAMTYPE TEAM_NORMAL = TeamDef.TEAMTYPE.TEAM_TYPE_FREE;
}
