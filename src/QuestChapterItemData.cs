using System.Collections.Generic;
using ZalleVik;

// One chapter of the quest log: a quest type and its quests (quest logs the player has, or
// prototypes of quests still to take).
public class QuestChapterItemData : UIItemData
{
    public QUEST_TYPE questType;
    public List<UIItemData> m_questAllList = new List<UIItemData>();
}
