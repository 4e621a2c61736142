/*
 * Shows one vitality reward box: its item icon, the points it needs, and a state that runs from 0
 * (locked) through 1 (reached, effect on) to 2 (claimed, dimmed). Clicking in state 1 claims the
 * gift; the other states open an item tip.
 */
using UnityEngine;
using ZalleVik;

public class DailyActiveRewardSlot : UIItemSlot
{
	public UISprite m_spr_reward;
	
	public UILabel m_lbl_desc;
	
	public GameObject getFX;

	GG_EverydayMustDoGift reward;
	
	private uint rewardBoxState = 0;

	protected override void OnReset()
	{
		base.OnReset();
		gameObject.SetActive(true);
		
		
		reward = this.GetItemData<GG_EverydayMustDoGift>();
		if (reward != null)
		{
            if (m_spr_reward != null)
            {
				UIGameItemData itemdata = Item.CreateGameItemData(reward.itemid, 1);
				if (itemdata != null)
				{
				Item it = itemdata.pItem;
					if (it!=null)
					{
						DataManager.GetIconPath(it.m_pProto.iconId, m_spr_reward);
					}
				}
            }
			if (m_lbl_desc != null)
			{
				m_lbl_desc.text = string.Format("{0}",reward.needpoint);
			}

			m_spr_reward.alpha = 1.0f;
			getFX.SetActive(false);
			// State 2 overrides 1: a gift found by doGiftid in m_gg_giftGet[0] is dimmed to alpha
			// 80/255 (about 0.31) with the effect off, even when points still suffice.
			rewardBoxState = 0;
			if(Hero.MyHero.GetVitalityPoint() >= reward.needpoint)
			{
				m_spr_reward.alpha = 1.0f;
				getFX.SetActive(true);
				rewardBoxState = 1;
			}
			foreach(uint id in Hero.MyHero.m_gg_giftGet[0])
			{
				if(reward.doGiftid == id)
				{
					getFX.SetActive(false);
					m_spr_reward.alpha = 80/255.0f;
					rewardBoxState = 2;
					break;
				}
			}
		}
	}

	void ShowTip()
	{
		GameTipItem view = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
		UIGameItemData itemdata = Item.CreateGameItemData(reward.itemid, 1);
		view.SetItem(itemdata.pItem, (int)ItemTriggerType.ITEM_TRIGGER_SHOW_TIPS);
	}
	
	private void OnClickGetReward()
	{
		if (reward == null)
			return;
		switch(rewardBoxState)
		{
		case 0:
			ShowTip();
			break;
		case 1:
			// A full bag (used slots at or above capacity) shows a message and sends nothing.
			if(Hero.MyHero.GetItemStorage().GetUsedBagCapacity() >= Hero.MyHero.GetItemStorage().GetBagCapacity())
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335192), true);
				return;
			}
			GameSession.Instance.m_GameGuideHandler.SendGetGameGuideGift(0, (int)reward.doGiftid);
			break;
		case 2:
			ShowTip();
			break;
		}
	}
}
