/// <summary>
/// Team result codes: TeamErrorOK is zero, and the other values name reasons a team action fails.
/// </summary>
public enum TeamError
{
    TeamErrorOK = 0,
    PlayerStateAbnormal = 1,
    PlayerLevelLimit = 2,
    PlayerQuestLimit = 3,
    TeamMemberIsNotEnough = 4,
}
