/*
 * Renders one gang quest entry and handles its buttons. OnReset picks one of three panels from
 * questState (0 accept, 1 in progress, 2 finished) and reads progress from the hero's quest log
 * entry 106. When that entry is empty, it turns state 1 back into 0. OnClickAccept closes the gang
 * quest form and then accepts or finishes the quest through the quest handler; the other handlers
 * move the hero to the quest giver or abandon the quest.
 */
using UnityEngine;
using ZalleVik;

public class GangQuestSlot : UIItemSlot
{
    public UISprite questStarLevel;
    public UILabel questName;
    public UILabel questDesc;
    public UIItemGrid rewardGrid;
    public UILabel questProgress;
    public GameObject accept;
    public GameObject notFinish;
    public GameObject hasFinish;

    public UISprite BtnSpr;
    public UILabel BtnLbl;

    GangQuestSlotData gangQuestData;

    protected override void OnReset()
    {
        base.OnReset();
        gangQuestData = GetItemData<GangQuestSlotData>();
        if (gangQuestData != null)
        {
            DataManager.SetNumberArtFont((int)gangQuestData.questStarLevel, questStarLevel, 0);
            questName.text = gangQuestData.questName;
            questName.color = DataManager.SetGangStarLevelColor((int)gangQuestData.questStarLevel);
            questDesc.text = gangQuestData.questDesc;
            rewardGrid.DataProvider = gangQuestData.rewardList;

            QuestLog questLog = Hero.MyHero.m_QuestLogs[106];

            // Changes the shared data object, so a quest marked in progress that has no log entry
            // is shown and handled as one to accept.
            if (questLog == null && gangQuestData.questState == 1)
            {
                gangQuestData.questState = 0;
            }

            switch (gangQuestData.questState)
            {
                case 0:
                    accept.SetActive(true);
                    notFinish.SetActive(false);
                    hasFinish.SetActive(false);
                    BtnLbl.text = DataManager.GetStringLangById(510001384);
                    BtnSpr.spriteName = "AnNiu(Da)";
                    break;
                case 1:
                    if (questLog == null)
                        return;
                    hasFinish.SetActive(false);
                    accept.SetActive(false);
                    notFinish.SetActive(true);
                    // Progress shows as m_mobcount over condition_num, for example "3/10".
                    questProgress.text = questLog.m_mobcount + "/" + questLog.m_questProto.condition_num;
                    break;
                case 2:
                    accept.SetActive(false);
                    notFinish.SetActive(false);
                    hasFinish.SetActive(true);
                    break;
            }
        }
    }

    void OnClickAccept()
    {
        if (gangQuestData != null)
        {
            if (gangQuestData.questState == 0)
            {
                // Counts gang quests in progress plus finished ones. For example, one in progress
                // and two finished give 3, and accepting is refused once the count reaches
                // GangHandler.gangQuestCount.
                uint count = 0;
                for (int i = 0; i < Hero.MyHero.gangQuestList.Count; i++)
                {
                    if (Hero.MyHero.gangQuestList[i].state == 1)
                    {
                        count++;
                    }
                }
                count += Hero.MyHero.gangQuestFinishedCount;
                if (count >= GangHandler.gangQuestCount)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100550), true);
                    return;
                }
                // Accepting is also refused while log entry 106 is occupied.
                if (Hero.MyHero.m_QuestLogs[106] != null)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001385), true);
                    return;
                }
                // The quest form is closed before the request is sent, in both the accept branch
                // and the finish branch.
                Form.SafeClose(FormType.FORM_TYPE_GANG_QUEST);
                Hero.MyHero.GameServerSession.m_QuestHandler.AcceptQuest((ulong)DataManager.GetNpcGangBuildBySubType(4, 0), gangQuestData.questId, true);
            }
            else if (gangQuestData.questState == 1 &&
                Hero.MyHero.m_QuestLogs[106].CanBeFinished)
            {
                // Finishing needs state 1 and a log entry whose CanBeFinished is true; any other
                // state does nothing.
                Form.SafeClose(FormType.FORM_TYPE_GANG_QUEST);
                Hero.MyHero.GameServerSession.m_QuestHandler.FinishedQuest((ulong)DataManager.GetNpcGangBuildBySubType(4, 0), gangQuestData.questId, false);
            }
        }
    }

    void OnClickFindWay()
    {
        Hero.MyHero.GoToQuester(gangQuestData.questId);
        GangBuildQuestForm.mInstance.OnClickClose();
    }

    void OnClickGiveUp()
    {
        Hero.MyHero.GameServerSession.m_QuestHandler.SendDestroyQuest(gangQuestData.questId);
    }
}
