/*
 * Plain data for one gang quest row in an item grid: id, star level, texts, state and reward
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class GangQuestSlotData : UIItemData
{
    public uint questId;
    public uint questStarLevel;
    public string questName;
    public string questDesc;
    public string questProgress;
    public uint questState;
    public List<UIItemData> rewardList = new List<UIItemData>();
}
