using ZalleVik;

// One quest of a list: its name and objective, and for a quest taken (QuestLog) its progress, "3/5".
public class QuestItemSlot : UIItemSlot
{
    public UILabel lblName;
    public UILabel lblTarget;

    protected override void OnReset()
    {
        base.OnReset();
        QuestLog questLog = GetItemData<QuestLog>();
        QuestPrototype questProto = questLog != null ? questLog.m_questProto : GetItemData<QuestPrototype>();
        if (questProto == null)
        {
            return;
        }
        StringQuest strQuest;
        lblName.text = StringQuest.mTemplateList.TryGetValue(questProto.Id, out strQuest) ? strQuest.strName : string.Empty;
        lblTarget.text = QuestLog.GetQuestObjective(questProto);
        if (questLog != null)
        {
            lblTarget.text += string.Format(" {0}/{1}", questLog.m_mobcount, questProto.condition_num);
        }
    }
}
