/*
 * Shows one arena reward tier: a score-range title, an optional marker and a grid of the tier's
 * items and currency. The slot's AttrRandPair comes from AsyncArenaForm.RefreshRewardDetailData,
 * where id is the template id and curVal is the tier type being listed.
 */
using ZalleVik;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaRewardDetailSlot : UIItemSlot
{
    public UILabel name;
    public UIItemGrid rewardGrid;
    public GameObject canEnterSmash;

    protected override void OnReset()
    {
        base.OnReset();
        AttrRandPair itemData = base.GetItemData<AttrRandPair>();
        if (itemData != null)
        {
            // Template ids are used as 1-based positions: id-1 is this tier, and when id is below
            // the list count, id is the next tier. For example, needScore 10 and a next tier of 20
            // with type equal to curVal give the range format with 10 and 19. Adjacent scores such
            // as 10 and 11 give the single-score format.
            ArenaReward reward = ArenaReward.mTemplateList[(int)itemData.id - 1];
            if (((long)itemData.id) < ((long)ArenaReward.mTemplateList.Count))
            {
                ArenaReward nextReward = ArenaReward.mTemplateList[(int)itemData.id];
                if (reward.needScore == (nextReward.needScore - 1))
                {
                    this.name.text = string.Format(DataManager.GetStringLangById(510001556), reward.needScore);
                }
                else if (((int)nextReward.type) != itemData.curVal)
                {
                    this.name.text = string.Format(DataManager.GetStringLangById(510001557), reward.needScore);
                }
                else
                {
                    this.name.text = string.Format(DataManager.GetStringLangById(510001558), reward.needScore, nextReward.needScore - 1);
                }
            }
            else
            {
                this.name.text = string.Format(DataManager.GetStringLangById(510001557), reward.needScore);
            }
            if (this.canEnterSmash != null)
            {
                if (reward.needScore <= 50)
                {
                    this.canEnterSmash.SetActive(true);
                }
                else
                {
                    this.canEnterSmash.SetActive(false);
                }
            }
            List<UIItemData> dataProvider = new List<UIItemData>();
            // itemid and itemcount are read as parallel arrays by the same index, and items whose
            // data comes back null are skipped. Money is appended last, and only when it is
            // positive.
            for (int i = 0; i < reward.itemid.Length; i++)
            {
                UIGameItemData data = Item.CreateGameItemData((uint)reward.itemid[i], (uint)reward.itemcount[i]);
                if (data != null)
                {
                    dataProvider.Add(data);
                }
            }
            if (reward.money > 0)
            {
                UIGameItemData moneyData = new UIGameItemData {
                    currencyType = (CurrencyType)reward.moneytype,
                    number = reward.money
                };
                dataProvider.Add(moneyData);
            }
            this.rewardGrid.DataProvider = dataProvider;
        }
    }
}
