public enum QUEST_STATUS
{
    QMGR_QUEST_NOT_AVAILABLE,
    QMGR_QUEST_AVAILABLELOW_LEVEL,
    QMGR_QUEST_NOT_FINISHED,
    QMGR_QUEST_AVAILABLE,
    QMGR_QUEST_FINISHED,
    QUEST_STATUS_GIVENUP,
    /// <summary>
    /// Equals 6, the number of statuses, so it must stay last.
    /// </summary>
    QMGR_QUEST_STATUS_COUNT
}
