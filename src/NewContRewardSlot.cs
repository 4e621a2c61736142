/*
 * Labels one arena score-reward tier with its score range and its experience reward.
 */
using ZalleVik;

public class NewContRewardSlot : UIItemSlot
{
    public UILabel lbl_name;
    public UILabel lbl_num;
    public ArenaReward cur_reward;

    protected override void OnReset()
    {
        base.OnReset();
        cur_reward = this.GetItemData<ArenaReward>();
        // The last row gets an open-ended label built from its own score.
        if (nIndex == NewContRewardForm.Instance.rewardData.Count - 1)
        {
            lbl_name.text = string.Format(DataManager.GetStringLangById(510001425), cur_reward.needScore);
        }
        else
        {
            // The template keyed by this reward's id is used as the following tier.
            int next_id = (int)cur_reward.id;
            ArenaReward next_reward = ArenaReward.mTemplateList[next_id];
            // Adjacent scores give a single-score label; otherwise the range runs to one below the
            // next tier, so scores 10 and 20 give 10 to 19.
            if (cur_reward.needScore == next_reward.needScore - 1)
            {
                lbl_name.text = string.Format(DataManager.GetStringLangById(510001426), cur_reward.needScore);
            }
            else
            {
                lbl_name.text = string.Format(DataManager.GetStringLangById(510001427), cur_reward.needScore, next_reward.needScore - 1);
            }
        }
        lbl_num.text = cur_reward.exp.ToString();
    }
}
