/*
 * Shows a reward tip that lists boxes. DisplayReward turns each ItemBoxDef into an ItemBoxData
 * holding its currency and item entries, then hands the whole list to the grid in one assignment.
 * Awake stores this instance in a static field, so Instance returns null until the form has
 * awakened.
 */
using System;
using System.Collections.Generic;
using ZalleVik;

public class RewardBoxGetTip : TableForm
{
    public UILabel m_title;
    public UIItemGrid m_rewardBoxGrid;
    public UIScrollView rewardScoll;

    private static RewardBoxGetTip mInstance;
    public static RewardBoxGetTip Instance
    {
        get { return mInstance; }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_REWARD_BOX_GET;
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    // 显示奖励
    public void DisplayReward(string title, List<ItemBoxDef> boxs)
    {
		// A null title leaves the label's existing text unchanged.
		if (title != null) {
        	m_title.text = title;
		}
        rewardScoll.ResetPosition ();
		List<UIItemData> itemList = new List<UIItemData>();
		for(int i = 0; i < boxs.Count; i ++){
            ItemBoxData box = new ItemBoxData();
            // Only a lone box gets isMaskNum set; with two or more boxes each stays false.
            if (boxs.Count <= 1){
				box.isMaskNum = true;
			}
            // Boxes are numbered from 1, so the third box gets currNum 3.
            box.currNum = (uint)(i+1);
			// 获取金币数据
			for (int j = 0; j < boxs[i].money.Length; j++) {            
				// Zero amounts add no entry; moneyType is read at the same index as money.
				if (boxs[i].money [j] > 0) {
					UIGameItemData data = new UIGameItemData ();
					CurrencyType t = (CurrencyType)(int)boxs [i].moneyType [j];
					data.currencyType = t;
					data.number = boxs[i].money[j];
                    box.items.Add(data);
				}
			}
			//获取物品数据
			for (int j = 0; j < boxs[i].itemid.Length; j++) {
				// itemnum is indexed alongside itemid, and null results are skipped.
				UIGameItemData data = Item.CreateGameItemData (boxs[i].itemid[j], boxs[i].itemnum[j]);
				if (data != null) {
                    box.items.Add(data);
				}
			}
            itemList.Add(box);
		}
		m_rewardBoxGrid.DataProvider = itemList;
    }

	#region button callback

	public void OnClickClose()
	{
        Form.SafeClose (FormType.FORM_TYPE_REWARD_BOX_GET);
    }


    #endregion

}
