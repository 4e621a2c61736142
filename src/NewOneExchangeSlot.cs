/*
 * Shows one single-cost exchange row from a Treasure record and drives a
 * choose-quantity-then-confirm exchange. OnReset fills the reward icon, name and amount, the
 * remaining-limit badge and the first applicable cost, and caches the activity state.
 * OnClickExchange checks state, level and limit, works out how many exchanges the hero can afford,
 * and opens ActivityUseForm with OneExchange as its callback. OneExchange stores the chosen amount
 * and asks for confirmation, and Exchange then sends that amount.
 */
using UnityEngine;
using ZalleVik;

public class NewOneExchangeSlot : UIItemSlot {
	public UISprite sp_icon_reward;
	public UISprite sp_quality_reward;
	public UILabel lbl_num_reward;
	public UILabel lbl_name_reward;
	
	public UISprite sp_icon_need;
	public UILabel lbl_num_need;
	
	public GameObject goLimit;
	public UILabel lbl_limitCount;
	public UILabel lbl_daily;
	
	public GameObject goRed;
	public GameObject goPurple;

	public Treasure data;

	private Activity _activity;
	private ACTIVTIY_STATE openState;

	/// <summary>
	/// Quantity chosen in ActivityUseForm; OneExchange writes it and Exchange reads it. It starts
	/// at 1.
	/// </summary>
	private uint exchangeNum = 1;

	protected override void OnReset()
	{
		base.OnReset();
		data = GetItemData<Treasure>();
		
		if(data == null)
		{
			gameObject.SetActive(false);
			return;
		}
		
		// The slot is hidden when the reward id yields no game item data. The name is set only
		// when that data carries an item.
		UIGameItemData uId = Item.CreateGameItemData(data.m_vecRewardItemId[0], 1);
		if (uId == null)
		{
			gameObject.SetActive(false);
			return;
		}
		if (uId.pItem != null)
		{
			uId.pItem.ShowUIName(lbl_name_reward);
		}

		// The badge shows remaining exchanges; for example, a limit of 5 with 2 used shows 3.
		// Daily rows show goPurple with one text, and other rows show goRed with another.
		if (data.m_unChangeTimesLimit > 0)
		{	
			lbl_limitCount.text = string.Format("{0}", (data.m_unChangeTimesLimit - data.m_unChangeTimes));
			goLimit.SetActive(true);
			if(data.m_isDaily == 1)
			{
				lbl_daily.text = DataManager.GetStringLangById(510001089);
				goPurple.SetActive(true);
				goRed.SetActive(false);
			}
			else
			{
				lbl_daily.text = DataManager.GetStringLangById(510001090);
				goPurple.SetActive(false);
				goRed.SetActive(true);
			}
		}
		else
		{
			goLimit.SetActive(false);
		}
		
		// Only one cost is displayed: a required item wins, then the currency fields in this
		// order. If none is set, the icon and label are left unchanged.
		if (data.m_unRequireItemCount != 0)
		{
			DataManager.GetItemIconPath(data.m_vecRequireItemId[0], sp_icon_need);
			lbl_num_need.text = string.Format("{0}", data.m_vecRequireItemNum[0]);
		}
		else if (data.m_unRequireGold != 0)
		{
			lbl_num_need.text = string.Format("{0}", data.m_unRequireGold);
			DataManager.GetIconPathByMoneyType(sp_icon_need, CurrencyType.eGold);
		}
		else if (data.m_unRequireBindGold != 0)
		{
			lbl_num_need.text = string.Format("{0}", data.m_unRequireBindGold);
			DataManager.GetIconPathByMoneyType(sp_icon_need, CurrencyType.eBindGold);
		}
		else if (data.m_unRequireGoldStock != 0)
		{
			lbl_num_need.text = string.Format("{0}", data.m_unRequireGoldStock);
			DataManager.GetIconPathByMoneyType(sp_icon_need, CurrencyType.eGoldStock);
		}
		else if (data.m_unRequireSilver != 0)
		{
			lbl_num_need.text = string.Format("{0}", data.m_unRequireSilver);
			DataManager.GetIconPathByMoneyType(sp_icon_need, CurrencyType.eSilver);
		}

		if ( data.m_vecRewardItemId[0] > 0)
		{
			DataManager.GetItemIconPath( data.m_vecRewardItemId[0], sp_icon_reward );
			DataManager.GetItemQualitySprite( data.m_vecRewardItemId[0], sp_quality_reward );
			lbl_num_reward.text = string.Format( "{0}", data.m_vecRewardItemNum[0] );
		}

		// openState is kept for OnClickExchange.
		if(NewExchangeView.Instance != null)
		{
			_activity = NewExchangeView.Instance.m_act;
		}
		openState = UnityHelper.GetActivityOpenState(_activity);
	}

	public override void OnClickItem()
	{
		base.OnClickItem();
		UIGameItemData itemData;
		
		itemData = Item.CreateGameItemData(data.m_vecRewardItemId[0], 1);

		// Without a pItem, the money tip is shown for the data's currencyType.
		if ( null != itemData.pItem )
		{
			GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
			form.SetItem(itemData.pItem, GameTipFormPriority.TOP_RIGHT, true);
		}
		else
		{
			GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
			form.SetMoney(itemData.currencyType);
		}
	}

	void OnClickExchange()
	{
		switch ( openState )
		{
		case ACTIVTIY_STATE.ACTIVTIY_STATE_NOT_START:
			{
				HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 500000229));
			}
			break;
		case ACTIVTIY_STATE.ACTIVTIY_STATE_END:
			{
				HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 500000226));
			}
			break;
		case ACTIVTIY_STATE.ACTIVTIY_STATE_RUNNING:
			{
				if (_activity != null && Hero.MyHero.Level < _activity.mLevelLimit)
				{
					HintUILayer.Instance.PopMsgBox( string.Format(DataManager.GetStringLangById(500000231),_activity.mLevelLimit));
					return;
				}	

				// A reached limit returns here, so where a limit exists, at least one exchange
				// remains below this point.
				if ( data.m_unChangeTimesLimit > 0 && data.m_unChangeTimes >= data.m_unChangeTimesLimit)
				{
					HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 500000228));
					return;
				}
				
				UIGameItemData rewardItem = Item.CreateGameItemData( data.m_vecRewardItemId[0], 1);
				if (data.m_vecRequireItemId[0] != 0)
				{
					Item item = Hero.MyHero.GetItemStorage().GetItemById(data.m_vecRequireItemId[0]);
					
					// The maximum number of exchanges the held items cover, then capped by the
					// remaining limit. Example: 10 held at 3 per exchange gives 3; with a limit of
					// 5 and 4 used, only 1 remains, so allCount becomes 1.
					uint allCount = Hero.MyHero.GetItemStorage().GetItemCount(data.m_vecRequireItemId[0],true) / data.m_vecRequireItemNum[0];
					if (data.m_unChangeTimesLimit > 0 && data.m_unChangeTimes < data.m_unChangeTimesLimit && allCount > (data.m_unChangeTimesLimit - data.m_unChangeTimes))
					{
						allCount = data.m_unChangeTimesLimit - data.m_unChangeTimes;
					}
					// Zero means the hero cannot cover even one exchange, so no quantity form
					// opens.
					if ( allCount == 0)
					{
						HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 400000525));
						return;
					}
					ActivityUseForm form = (ActivityUseForm)ZalleVik.MainUILayer.Instance.PushForm("ActivityUseForm");
					form.SetItem(rewardItem.pItem, allCount, OneExchange, DataManager.GetStringLangById(98335320), data.m_vecRewardItemNum[0]);
				}
				else
				{
					CurrencyType type = CurrencyType.eNotCurrency;
					// count starts at 1 so the division below has a nonzero divisor when no
					// currency field is set; the type then stays eNotCurrency.
					uint count = 1;
					// Picks the first nonzero currency cost, in the same order OnReset displays
					// it.
					if ( data.m_unRequireGold != 0)
					{
						type = CurrencyType.eGold;
						count = data.m_unRequireGold;
					}
					else if( data.m_unRequireBindGold != 0)
					{
						type = CurrencyType.eBindGold;
						count = data.m_unRequireBindGold;
					}
					else if( data.m_unRequireGoldStock != 0)
					{
						type = CurrencyType.eGoldStock;
						count = data.m_unRequireGoldStock;
					}
					else if( data.m_unRequireSilver != 0)
					{
						type = CurrencyType.eSilver;
						count = data.m_unRequireSilver;
					}
					// Same cap as the item branch; for example, 250 held at 100 each gives 2.
					uint allCount = (uint)(Hero.MyHero.GetMoney( (uint)type))/count;
					if (data.m_unChangeTimesLimit > 0 && data.m_unChangeTimes < data.m_unChangeTimesLimit && allCount > (data.m_unChangeTimesLimit - data.m_unChangeTimes))
					{
						allCount = data.m_unChangeTimesLimit - data.m_unChangeTimes;
					}
					if ( allCount == 0)
					{
						HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 400000525));
						return;
					}
					ActivityUseForm form = (ActivityUseForm)ZalleVik.MainUILayer.Instance.PushForm("ActivityUseForm");
					form.SetItem(rewardItem.pItem, allCount, OneExchange, DataManager.GetStringLangById(98335320), data.m_vecRewardItemNum[0]);
				}
			}
			break;
		}
	}

	private void Exchange(MessageBox messageBox)
	{
		GameSession.Instance.SendTreasureChange(data.m_unTreasureId, exchangeNum);
	}
	
	/// <summary>
	/// Callback for ActivityUseForm. The chosen num is stored before the confirmation box opens, so
	/// Exchange, wired as its OK response, sends that quantity only after confirmation.
	/// </summary>
	private void OneExchange( uint num)
	{
		exchangeNum = num;
		MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(510001091), DataManager.GetCommandName(CommandName.eOK), new Response(Exchange), DataManager.GetCommandName(CommandName.eCancel), null);
	}
}
