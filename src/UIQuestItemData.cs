/*
 * Grid item data that holds a quest id and its status and type value.
 */
using ZalleVik;

public class UIQuestItemData : UIItemData
{
    public uint questId;
    public QuestStatusAddType questStatusAndType;
}
