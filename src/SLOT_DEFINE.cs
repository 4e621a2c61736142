// Fixed quest-log slots (indexes of Hero.m_QuestLogs) for quests the server gives no slot of their own. They sit at the top of a
// 32-slot log, away from the server's slots, which start at 0 (slot 0 holds the main quest).
public enum SLOT_DEFINE
{
    QUEST_AUTO = 29,
    QUEST_STUDENT_SHARE = 30,
    QUEST_TEAM = 31,
}
