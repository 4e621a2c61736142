/*
 * Shows an activity's title in a list slot, using the treasure's name for type 102 and the
 * activity name otherwise, and counts how many of its prizes can be claimed.
 */
using UnityEngine;
using ZalleVik;

public class ActivityItemSlot : UIItemSlot
{
    public UILabel m_lbl_activityname;
    public GameObject m_hint;
    public UILabel m_lbl_hintnum;
    public Activity mAct = new Activity();

    protected override void OnReset()
    {
        base.OnReset();
        mAct = GetItemData<Activity>();
        if (mAct != null)
        {
            // Type 102 reads the treasure field, which must be set for such activities.
            if (mAct.mActivityType == 102)
            {
                m_lbl_activityname.text = mAct.treasure.m_strName;
            }
            else
            {
                m_lbl_activityname.text = mAct.mName;
            }
        }
    }

    //计算满足条件奖励个数
    private int GetActivityPrizeNum(Activity act)
    {
        int claimableCount = 0;
        // Only real activities are counted; each prize entry is read as an ActPrize and counted
        // when its state is 2.
        if (act.IsRealActivity())
        {
            for (int i = 0; i < act.mPrizes.Count; i++)
            {
                if ((act.mPrizes[i] as ActPrize).mState == 2)
                {
                    claimableCount++;
                }
            }
        }
        return claimableCount;
    }
}
