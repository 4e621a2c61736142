// Fixed quest-log slots (indexes of Hero.m_QuestLogs) for quests the server gives no slot of their own. The team quest's
// is the slot that QuestView shows as the team chapter and TeamHandler.QuiteTeam empties when the team goes; the
// apprentice's shared quest's is 108, which QuestView's apprentice chapter shows when 107, his own quest's, is empty.
public enum SLOT_DEFINE
{
    QUEST_AUTO = 29,
    QUEST_STUDENT_SHARE = 108,
    QUEST_TEAM = 109,
}
