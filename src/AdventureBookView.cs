/*
 * Shows a scrollable list of adventure chapter slots built from the RiskPrototype templates and
 * the hero's packed adventure status attribute. OnOpen subscribes to attribute changes and does a
 * first refresh. That refresh collapses the chapter slots, scrolls to the current chapter and,
 * through a deferred call, opens it. Later attribute changes and quest update or completion events
 * rebuild the grid. ReadData and ShowRedPoint unpack the same status word: the low 16 bits hold a
 * chapter counter and the high 16 bits hold reward flags. The static riskId written by ReadData
 * drives the scroll, open and reward logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class AdventureBookView : TableForm
{
    public UIScrollView capterScoll;
    public UIItemGrid capterGrid;

    /// <summary>
    /// Index of the open slot, or -1 for none; reset to -1 in OnOpen.
    /// </summary>
    private int mSelectIndex;
    private List<UIItemSlot> selectSlots;
    /// <summary>
    /// Set by DirtyRefreshAll so the next RefreshAll schedules DirtyOpenSlot, then cleared.
    /// </summary>
    private bool dirtyOpenFlag;
    /// <summary>
    /// Chapter counter from the last ReadData call, shared by every instance and by the static
    /// methods.
    /// </summary>
    private static ushort riskId;

    private const uint CAPTER_QUEST = 1;
    private const uint ADVENTURE_QUEST_PAGE = 114;
    private const uint ADVENTURE_START_QUESTID = 10000;
    private const int FUNCTION_SWITCH_ADVENTURE = 42;

    public int openSlotIndex
    {
        get
        {
            return mSelectIndex;
        }
        set
        {
            // Out-of-range values are ignored, including the -1 that DirtyOpenSlot passes when
            // riskId is 0.
            if (value < 0 || value >= selectSlots.Count)
                return;

            AdventureCapterSlot slot = null;

            // Selecting the already open index calls ChangeIsOpen(true, false) on it; a new index
            // closes the old slot with (false, false) and opens the new one with (false, true).
            if (mSelectIndex == value)
            {
                slot = selectSlots[mSelectIndex] as AdventureCapterSlot;
                slot.ChangeIsOpen(true, false);
            }
            else
            {
                // The guard is needed because mSelectIndex is -1 right after OnOpen.
                if (mSelectIndex >= 0 && mSelectIndex < selectSlots.Count)
                {
                    slot = selectSlots[mSelectIndex] as AdventureCapterSlot;
                    slot.ChangeIsOpen(false, false);
                }
                mSelectIndex = value;
                slot = selectSlots[mSelectIndex] as AdventureCapterSlot;
                slot.ChangeIsOpen(false, true);
            }
        }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_AdventureBook;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();

        // Static handle so other code can reach the live view.
        AdventureBookView.Instance = this;
    }
   
    protected override void OnOpen()
    {
        base.OnOpen();

        mSelectIndex = -1;
        // Paired with the unsubscribe in OnClose, so that a closed view stops refreshing.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += OnDataChanged;
        RefreshAll(true);
        capterScoll.ResetPosition();
    }
    private void OnDataChanged(uint attrId)
    {
        //更新冒险径
        if (attrId == CAPTER_QUEST)
        {
            RefreshAll(false);
        }
    }        

    public void GetCapterReward(uint reRiskId)
    {
        // The slot is updated locally only when reRiskId equals the current chapter counter and
        // lies between 1 and the slot count minus one; the server request is sent in every case.
        if (reRiskId == riskId && reRiskId > 0 && reRiskId < selectSlots.Count)
        {
            AdventureCapterSlot slot = selectSlots[(int)reRiskId] as AdventureCapterSlot;
            slot.ActiveRisk();
        }
        Hero.MyHero.GameServerSession.m_AchievementHandler.SendGetCapterReward(reRiskId);
    }

    const float SLOT_SIZE = 240;
    const float SLOT_X = -39;
    const float SLOT_Y = -35;
    public void SetScollPos(int capterIndex, bool fast = false)
    {
        if (capterScoll != null && capterScoll.panel != null)
        {
            var selectSlotTransform = selectSlots[capterIndex].transform;
            // Slots are laid out 240 apart along x. For index 2, dis is 480 and offset is (-519,
            // -35, 0); the panel moves by the gap between the slot's position and that offset.
            float dis = capterIndex * SLOT_SIZE;
            Vector3 offset = new Vector3(SLOT_X - dis, SLOT_Y, 0);
            var panelTrans = capterScoll.panel.cachedTransform;
            var trueDis = (selectSlotTransform.position - offset);
            var endPos = panelTrans.position - trueDis;
            // A spring strength of 100 makes the jump near instant, while 13 gives a visible
            // glide.
            if (fast)
            {
                SpringPanel.Begin(capterScoll.panel.cachedGameObject, endPos, 100);
            }
            else
            {
                SpringPanel.Begin(capterScoll.panel.cachedGameObject, endPos, 13);
            }
        }
    }

    public void DirtyRefreshAll()
    {
        dirtyOpenFlag = true;
        RefreshAll(false);
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= OnDataChanged;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the view is inactive are dropped.
        if (!gameObject.activeInHierarchy)
            return;
        
        if (args.Type == MPETypes.QUEST_UPDATE || args.Type == MPETypes.QUEST_COMPLETE)
        {
            RefreshAll(false);
        }
    }

    void RefreshAll(bool isFirstRefresh = false)
    {
        capterGrid.DataProvider = ReadData();
        // Slots are collected again after each rebuild, because the data provider replaces the
        // grid contents.
        selectSlots = capterGrid.getComponentsInChildren();
        if (isFirstRefresh)
        {
            foreach (var slot in selectSlots)
            {
                AdventureCapterSlot s = slot as AdventureCapterSlot;
                if (s != null)
                {
                    // Zero x scale hides each chapter's quest panel until the slot is opened.
                    s.questObj.transform.localScale = new Vector3(0.0f,1.0f,1.0f);
                    s.isOpen = false;
                }
            }
            SetScollPos(riskId - 1, true);
            // A zero-delay Invoke defers the open to Unity's next invoke pass instead of running
            // it inline.
            Invoke("DirtyOpenSlot", 0f);
            // Cleared here so the block below does not schedule a second open.
            dirtyOpenFlag = false;
        }

        if (dirtyOpenFlag)
        {
            Invoke("DirtyOpenSlot", 0f);
            dirtyOpenFlag = false;
        }

    }

    public static List<UIItemData> ReadData()
    {
        // Adds one AdventureCapterData per template entry, in the dictionary's enumeration order.
        uint adventureStatus = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value(CAPTER_QUEST);
        riskId = (ushort)(adventureStatus);               // 每一位表示已完成的冒险径，如3，表示已完成第1，2冒险径
        ushort specialComId = (ushort)(adventureStatus >> 16); // 每一位表示是否已经领取了经验奖励

        List<UIItemData> capters = new List<UIItemData>();
        foreach (var item in RiskPrototype.mTemplateList)
        {
            AdventureCapterData data = new AdventureCapterData();
            data.capterNum = item.Value.id;
            data.currCapter = riskId;
            data.isQuestRewardNotGet = false;
            for (uint questId = item.Value.beginquest; questId <= item.Value.endquest; questId++)
            {
                // Quest log index is page plus the offset from the first adventure quest, so quest
                // 10003 maps to 114 + 3 = 117.
                if (Hero.MyHero.m_QuestLogs[ADVENTURE_QUEST_PAGE + questId - ADVENTURE_START_QUESTID] != null &&
                    Hero.MyHero.m_QuestLogs[ADVENTURE_QUEST_PAGE + questId - ADVENTURE_START_QUESTID].CanBeFinished)
                {
                    data.isQuestRewardNotGet = true;
                    break;
                }

            }
            // The flag for chapter n is bit n, tested as 2 << (n - 1): chapter 1 checks 2 and
            // chapter 3 checks 8. Bit 0 is never read.
            if ((specialComId & (2 << (int)(item.Value.id - 1))) != 0)
            {
                data.m_CamputeState = 2;
            }
            else if (item.Value.id > riskId)
            {
                data.m_CamputeState = 0;
            }
            else
            {
                // In a reached chapter, the state is set to 0 if any quest log in its range
                // exists; otherwise it keeps its default.
                for (uint questId = item.Value.beginquest; questId <= item.Value.endquest; questId++)
                {
                    if (Hero.MyHero.m_QuestLogs[ADVENTURE_QUEST_PAGE + questId - ADVENTURE_START_QUESTID] != null)
                    {
                        data.m_CamputeState = 0;
                        break;
                    }

                }
            }
            data.beginQuest = item.Value.beginquest;
            data.endQuest = item.Value.endquest;
            data.boxId = item.Value.demonscore;
            data.descStr = DataManager.GetStringLangById(item.Value.descid);

            capters.Add(data);
        }
        return capters;
    }

    void DirtyOpenSlot()
    {
        openSlotIndex = riskId - 1;
    }

    public static bool ShowRedPoint()
    {
        // Function switch 42 gates the red point entirely.
        if (!UnityHelper.CheckCanEnter(FUNCTION_SWITCH_ADVENTURE, false))
            return false;

        uint adventureStatus = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value(CAPTER_QUEST);
        ushort riskId = (ushort)(adventureStatus);               // 每一位表示已完成的冒险径，如3，表示已完成第1，2冒险径
        ushort specialComId = (ushort)(adventureStatus >> 16);   // 每一位表示是否已经领取了经验奖励
        if (Hero.MyHero.CalculateAdventureCapter(riskId) && riskId < 9)
        {
            // Calling ReadData here also overwrites the static riskId as a side effect.
            var datas = ReadData();
            // While CalculateAdventureCapter holds and riskId is below 9, the point shows unless a
            // third entry exists whose chapter number is not 1.
            if (datas.Count >= 3 && ((AdventureCapterData)datas[2]).capterNum != 1)
            {
                return false;
            }
            return true;
        }

        foreach (var capter in RiskPrototype.mTemplateList)
        {
            // For each reached chapter whose flag bit is still clear, the point shows if any of
            // its quests can be finished.
            if (capter.Value.id <= (int)riskId && (specialComId & (2 << (int)(capter.Value.id - 1))) == 0)
            {
                bool haveNoFinishQuest = true;
                for (uint questId = capter.Value.beginquest; questId <= capter.Value.endquest; questId++)
                {
                    if (Hero.MyHero.m_QuestLogs[ADVENTURE_QUEST_PAGE + questId - ADVENTURE_START_QUESTID] != null)
                    {
                        if (Hero.MyHero.m_QuestLogs[ADVENTURE_QUEST_PAGE + questId - ADVENTURE_START_QUESTID].CanBeFinished)
                        {
                            return true;
                        }
                        else
                        {
                            haveNoFinishQuest = false;
                        }
                    }

                }
                // The point also shows when none of the chapter's quests has a log entry.
                if (haveNoFinishQuest)
                {
                    return true;
                }
            }
        }            
        return false;
    }
          
    protected override void OnReset()
    {
        base.OnReset();
    }
    public static AdventureBookView Instance = null;
}
