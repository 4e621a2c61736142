/*
 * Shows a reward tip. DisplayReward sets the title, resets the scroll view and passes the given
 * item list straight to the grid. Awake publishes this instance through the static Instance.
 */
using System.Collections.Generic;
using ZalleVik;

public class RewardGetTip : TableForm
{
    public UILabel m_title;
    public UIItemGrid m_rewardItemGrid;
    public UIScrollView rewardScoll;

    private static RewardGetTip mInstance;
    public static RewardGetTip Instance
    {
        get { return mInstance; }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_REWARD_GET;
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    // 显示奖励
    public void DisplayReward(string title, List<UIItemData> itemList, uint exp = 0, uint money = 0)
    {
        m_title.text = title;
        rewardScoll.ResetPosition ();
        m_rewardItemGrid.DataProvider = itemList;
    }

	#region button callback

	public void OnClickClose()
	{
        // Closing goes by form type rather than through this instance.
        Form.SafeClose (FormType.FORM_TYPE_REWARD_GET);
    }


    #endregion

}
