/// <summary>
/// Value type pairing a quest type with a quest status, copied on assignment.
/// </summary>
public struct QuestStatusAddType
{
    public QUEST_TYPE questType;
    public QUEST_STATUS questStatus;
}
