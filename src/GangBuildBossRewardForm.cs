/*
 * Shows the player's rank and rank reward after a gang boss fight. SetGangBuildBossRewardData
 * stores the result in a static field and pushes the form, but only on map type 5 and when the
 * hero is not in another gang. OnReset then reads that field and fills the rank label and reward
 * grid for the gang's current boss difficulty, and OnClose clears it.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class GangBuildBossRewardForm : TableForm
{
	public UILabel hurtRank;

	public UIItemGrid rankReward;

	public GameObject sucObj;

	public GameObject defObj;

	public static GangBuildBossRewardData gangBuildBossRewardData;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnClose()
	{
		base.OnClose();
		GangBuildBossRewardForm.gangBuildBossRewardData = null;
	}

	public void ClosePanel()
	{
		Form.SafeClose(FormType.FORM_TYPE_GANGREWARD);
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_GANGREWARD;
	}

	protected override void OnReset()
	{
		base.OnReset();
		if (GangBuildBossRewardForm.gangBuildBossRewardData != null)
		{
			this.hurtRank.text = GangBuildBossRewardForm.gangBuildBossRewardData.rank.ToString();
			this.ResetRewards(Hero.MyHero.m_gang.m_gangInfo.bossDiff);
		}
	}

	private int ArenaSmashSort(UIItemData smash1_1, UIItemData smash2_1)
	{
		ArenaReward arenaReward = smash1_1 as ArenaReward;
		ArenaReward arenaReward2 = smash2_1 as ArenaReward;
		if (arenaReward.needScore <= arenaReward2.needScore)
		{
			return -1;
		}
		return 1;
	}

	public void ResetRewards(uint diffId)
	{
		GangBossReward gangBossReward;
		if (GangBossReward.mTemplateList.TryGetValue(diffId, out gangBossReward))
		{
			// Success and failure only switch which of the two panels is visible.
			if (GangBuildBossRewardForm.gangBuildBossRewardData.isSuc)
			{
				this.sucObj.SetActive(true);
				this.defObj.SetActive(false);
				List<UIItemData> killRewards = new List<UIItemData>();
				UIGameItemData killReward = Item.CreateGameItemData(gangBossReward.killReward, 1u);
				if (killReward != null)
				{
					killRewards.Add(killReward);
				}
			}
			else
			{
				this.sucObj.SetActive(false);
				this.defObj.SetActive(true);
				List<UIItemData> killRewards = new List<UIItemData>();
				UIGameItemData killReward = Item.CreateGameItemData(gangBossReward.killReward, 1u);
				if (killReward != null)
				{
					killRewards.Add(killReward);
				}
			}
			List<ArenaReward> tiers = new List<ArenaReward>();
			List<UIItemData> rankRewards = new List<UIItemData>();
			int rankRewardType = 0;
			// Rank tiers for a difficulty use ArenaReward type 100 plus its id; for example,
			// difficulty 2 reads type 102.
			rankRewardType = 100 + (int)((ulong)diffId);
			for (int i = 0; i < ArenaReward.mTemplateList.Count; i++)
			{
				if ((long)ArenaReward.mTemplateList[i].type == (long)rankRewardType)
				{
					tiers.Add(ArenaReward.mTemplateList[i]);
				}
			}
			// Ascending needScore lets the loop below stop at the smallest tier that covers the
			// rank.
			tiers.Sort(new Comparison<ArenaReward>(this.ArenaSmashSort));
			ArenaReward arenaReward = null;
			for (int j = 0; j < tiers.Count; j++)
			{
				// Picks the first tier whose needScore is at least the rank; with tiers 1, 3, 10
				// and rank 5, the 10 tier is chosen.
				if ((long)tiers[j].needScore >= GangBuildBossRewardForm.gangBuildBossRewardData.rank)
				{
					arenaReward = tiers[j];
					break;
				}
			}
			// A rank beyond every tier shows an empty grid.
			if (arenaReward == null)
			{
				this.rankReward.DataProvider = rankRewards;
				return;
			}
			// The tier's currency reward comes first, then its items; items for which
			// CreateGameItemData returns null are dropped.
			UIGameItemData moneyReward = new UIGameItemData();
			moneyReward.currencyType = (CurrencyType)arenaReward.moneytype;
			moneyReward.number = arenaReward.money;
			rankRewards.Add(moneyReward);
			for (int k = 0; k < arenaReward.itemid.Length; k++)
			{
				UIGameItemData itemReward = Item.CreateGameItemData(arenaReward.itemid[k], arenaReward.itemcount[k]);
				if (itemReward != null)
				{
					rankRewards.Add(itemReward);
				}
			}
			this.rankReward.DataProvider = rankRewards;
		}
	}

	public static void SetGangBuildBossRewardData(GangBuildBossRewardData gangBuildBossRewardData_temp)
	{
		// Results outside map type 5, or while the hero is in another gang, are dropped without
		// opening the form.
		if (Hero.MyHero.mapInfo.maptype != 5 || Hero.MyHero.IsInOtherGang)
		{
			return;
		}
		// Stored before the push because OnReset reads this field.
		GangBuildBossRewardForm.gangBuildBossRewardData = gangBuildBossRewardData_temp;
		MainUILayer.Instance.PushForm(FormType.FORM_TYPE_GANGREWARD);
	}
}
