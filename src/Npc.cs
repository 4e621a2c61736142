// An NPC: a creature with an NPC prototype and the quest state it shows above its head.
public class Npc : Creature
{
    public NpcPrototype m_NpcPrototype;
    private QuestStatusAddType m_giverQuestStatus;

    public Npc()
        : base(ObjectDef.OBJECT_TYPE.TYPE_NPC)
    {
    }

    public override void ReadFromCreatePacket(NetPacket recvPacket)
    {
        base.ReadFromCreatePacket(recvPacket);
        if (!NpcPrototype.mTemplateList.TryGetValue(m_templateId, out m_NpcPrototype))
        {
            NpcPrototype.mTemplateList.TryGetValue(GuidLow, out m_NpcPrototype);
        }
        if (m_NpcPrototype != null && string.IsNullOrEmpty(m_Name))
        {
            m_Name = DataManager.GetNpcName(m_NpcPrototype.id);
        }
    }

    public QuestStatusAddType GetGiverQuestStatus()
    {
        return m_giverQuestStatus;
    }

    // The quest type in the high 16 bits, the status in the low 16.
    public void SetGiverQuestStatus(uint status)
    {
        m_giverQuestStatus.questType = (QUEST_TYPE)(status >> 16);
        m_giverQuestStatus.questStatus = (QUEST_STATUS)(status & 0xFFFF);
    }
}
