using System.Collections.Generic;
using ZalleVik;

// The quest tracking list of the main view (its "QuestTable" tab): the quests the hero has taken and
// their progress, rebuilt when it is marked dirty: when the quests change, and by MainView.
public class GameUIQuestTrack : DirtyNode
{
    public static GameUIQuestTrack Instance;

    public UIItemGrid questGrid;

    private List<UIItemData> m_quests = new List<UIItemData>();

    void Awake()
    {
        Instance = this;
        MPEventManager.Instance.onMPEvent += OnMPEventHandler;
    }

    void OnDestroy()
    {
        MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.QUEST_ACCEPT || args.Type == MPETypes.QUEST_ADD || args.Type == MPETypes.QUEST_COMPLETE || args.Type == MPETypes.QUEST_REMOVE || args.Type == MPETypes.QUEST_UPDATE)
        {
            Dirty();
        }
    }

    protected override void OnReset()
    {
        m_quests.Clear();
        for (int i = 0; i < Hero.MyHero.m_QuestLogs.Length; ++i)
        {
            if (Hero.MyHero.m_QuestLogs[i] != null && Hero.MyHero.m_QuestLogs[i].GetSlot() != Hero.MAX_QUEST_LOG)
            {
                m_quests.Add(Hero.MyHero.m_QuestLogs[i]);
            }
        }
        questGrid.DataProvider = m_quests;
    }
}
