/*
 * Lists one boss difficulty in the reward viewer, labelled with its diff value; a click asks the
 * open boss form, if any, to show that difficulty's rewards.
 */
using ZalleVik;
using UnityEngine;

public class GangBuildBossRewardDiffSlot : UIItemSlot
{
	public UILabel name;

	private GangBossReward data;

	protected override void OnReset()
	{
		base.OnReset();
		this.data = this.GetItemData<GangBossReward>();
		if (this.data != null)
		{
			this.name.text = string.Format(DataManager.GetStringLangById(520000558u), this.data.diff);
		}
	}

	public override void OnClickItem()
	{
		if (this.data == null)
		{
			return;
		}
		base.OnClickItem();
		if (GangBuildBossForm.Instance != null)
		{
			GangBuildBossForm.Instance.ResetRewards(this.data.diff);
		}
	}
}
