/*
 * Shows one rank tier in the reward viewer: its needScoreStr range in the title and a grid of its
 * items. itemid and itemcount are paired by index, and items for which CreateGameItemData returns
 * null are dropped.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class GangBuildBossRewardRankSlot : UIItemSlot
{
	public UILabel name;

	public UIItemGrid reward;

	private ArenaReward data;

	protected override void OnReset()
	{
		base.OnReset();
		this.data = this.GetItemData<ArenaReward>();
		if (this.data != null)
		{
			this.name.text = string.Format(DataManager.GetStringLangById(520000562u), this.data.needScoreStr);
			List<UIItemData> list = new List<UIItemData>();
			for (int i = 0; i < this.data.itemid.Length; i++)
			{
				UIGameItemData uIGameItemData = Item.CreateGameItemData(this.data.itemid[i], this.data.itemcount[i]);
				if (uIGameItemData != null)
				{
					list.Add(uIGameItemData);
				}
			}
			this.reward.DataProvider = list;
		}
	}
}
