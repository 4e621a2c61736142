using ZalleVik;

// A row of the quest log (QuestView): a quest type and its quests, taken (QuestLog) or to take
// (QuestPrototype).
public class QuestChapterItemSlot : UIItemSlot
{
    public UILabel lblType;
    public UIItemGrid questGrid;

    protected override void OnReset()
    {
        base.OnReset();
        QuestChapterItemData data = GetItemData<QuestChapterItemData>();
        if (data == null)
        {
            return;
        }
        lblType.text = DataManager.GetQuestTypeNamebyId(data.questType);
        questGrid.DataProvider = data.m_questAllList;
    }
}
