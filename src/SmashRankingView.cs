/*
 * Builds the smash ranking list when the form opens. It takes the type 3 arena reward templates
 * and matches each cached smash entry's rank position to one of them. It then fills that entry's
 * reward list with item data and gives all entries to the rank grid.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class SmashRankingView : TableForm
{
    public UIItemGrid gridrank;

    public UILabel num;

    public UILabel lblname;

    public UILabel lbllv;

    public UILabel lblfight;

    public UILabel score;

    public UISprite icon;

    public UIItemGrid gridreward;
    public static SmashRankingView mInstance;

    public SmashRankingView() : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    public void OnDestroy()
    {
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SmashRankingView;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    // Logic Code
    protected override void OnOpen()
    {
        base.OnOpen();
        // Keeps template order; the rank lookup below relies on consecutive entries having rising
        // needScore thresholds.
        List<ArenaReward> temp = new List<ArenaReward>();
        for (int i = 0; i < ArenaReward.mTemplateList.Count; i++)
        {
            if (ArenaReward.mTemplateList[i].type == 3)
            {
                temp.Add(ArenaReward.mTemplateList[i]);
            }
        }
        List<UIItemData> rankinglist = new List<UIItemData>();
        long count = ServerDataCache.Instance._ArenaSmashInfos.Count;
        for (int i = 0; i < count; i++)
        {
            ArenaSmashInfo tempdata = ServerDataCache.Instance._ArenaSmashInfos[i];
            ArenaReward reward = null;
            // The rank is i + 1 and matches entry j when it lies in [needScore of j, needScore of
            // j + 1). With thresholds 1, 4 and 11, rank 3 gets the first entry and rank 15 matches
            // none.
            for (int j = 0; j < temp.Count - 1; j++)
            {
                if (i + 1 >= (long)temp[j].needScore && i + 1 < (long)temp[j + 1].needScore)
                {
                    reward = temp[j];
                    break;
                }

            }
            // Any rank outside every pair of consecutive thresholds, including ranks past the last
            // one, takes the last template entry.
            if (reward == null)
            {
                reward = temp[temp.Count - 1];
            }
            // Cleared first so that opening the form again rebuilds the rewards instead of
            // appending a second copy.
            tempdata.reward.Clear();
            // There are three reward slots, and a slot with a zero item id or a zero count is
            // skipped.
            for (int j = 0; j < 3; j++)
            {
                if (reward.itemid[j] != 0 && reward.itemcount[j] != 0)
                {
                    tempdata.reward.Add(Item.CreateGameItemData(reward.itemid[j], reward.itemcount[j]));
                }
            }
            rankinglist.Add(ServerDataCache.Instance._ArenaSmashInfos[i]);
        }
        gridrank.DataProvider = rankinglist;
    }

    protected override void OnReset()
    {
        base.OnReset();
        this.RefreshCurrencyNum();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    private void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SmashRankingView);
    }

}
