// String-table ids of the gang quest-building texts.
public enum FontType
{
    GANGROOM_BUILD_POSTFIX = 0,
    GANG_BUILD_QUEST_LEVEL = 1,
    GANG_BUILD_QUEST_FINISH_NEED = 2,
    GANG_BUILD_QUEST_ADD = 3,
    GETMONEY_NOT_ENOUGH = 4,
    GANGQUEST_REFRESH_CONFIRM = 5,
}
