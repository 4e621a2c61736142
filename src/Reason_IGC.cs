/// <summary>
/// Reason codes; the only one defined, GangBuild_QuestRefresh, has the value 8.
/// </summary>
public enum Reason_IGC
{
    GangBuild_QuestRefresh = 8,
}
