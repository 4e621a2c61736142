/*
 * Fills one multi-requirement exchange row from a Treasure record and handles its exchange button.
 * OnReset turns the record's nonzero currency costs and required item ids into NewMulExData
 * entries. It checks those entries against the hero's holdings with CanExchange, appends the
 * reward entry, and hands the list to the grid, whose NewMulExItem cells render each one. It also
 * shows the remaining exchange count and caches the activity state in openState. OnClickGet relies
 * on openState, _activity and isCanExchange as left by the last OnReset.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;

public class NewMulExchangeSlot : UIItemSlot
{
	public UIItemGrid itemGrid;
	public UIButton getBtn;
	public UILabel lbl_limitCount;

	public Treasure data;
	/// <summary>
	/// Snapshot of CanExchange from the last OnReset; OnClickGet reads this value instead of
	/// rechecking holdings.
	/// </summary>
	bool isCanExchange ;
	private Activity _activity;
	private ACTIVTIY_STATE openState;

	protected override void OnReset()
	{
		base.OnReset();
		data = GetItemData<Treasure>();
		
		if(data == null)
		{
			gameObject.SetActive(false);
			return;
		}

		List<UIItemData> dataList = new List<UIItemData>();
		
		// Holds only nonzero required item ids. Its count decides which currency branch runs and
		// how many item entries follow.
		List<uint> list = new List<uint>();
		
		for (int i = 0; i < data.m_vecRequireItemId.Length; i++)
		{
			if (data.m_vecRequireItemId[i] != 0)
			{
				list.Add(data.m_vecRequireItemId[i]);
			}
		}
		
		// When item requirements exist, every nonzero currency cost becomes a money entry placed
		// before the items.
		if (list.Count != 0)
		{
			if (data.m_unRequireGold != 0)
			{
				NewMulExData itemData = new NewMulExData();
				itemData.itemId = 2;
				itemData.needNum = data.m_unRequireGold;
				itemData.lastReqFlag = false;
				itemData.isMoney = true;
				
				dataList.Add(itemData);
			}
			
			if (data.m_unRequireBindGold != 0)
			{
				NewMulExData itemData = new NewMulExData();
				itemData.itemId = 3;
				itemData.needNum = data.m_unRequireBindGold;
				itemData.lastReqFlag = false;
				itemData.isMoney = true;
				
				dataList.Add(itemData);
			}
			
			if (data.m_unRequireGoldStock != 0)
			{
				NewMulExData itemData = new NewMulExData();
				itemData.itemId = 6;
				itemData.needNum = data.m_unRequireGoldStock;
				itemData.lastReqFlag = false;
				itemData.isMoney = true;
				
				dataList.Add(itemData);
			}
			
			if (data.m_unRequireSilver != 0)
			{
				NewMulExData itemData = new NewMulExData();
				itemData.itemId = 1;
				itemData.needNum = data.m_unRequireSilver;
				itemData.lastReqFlag = false;
				itemData.isMoney = true;
				
				dataList.Add(itemData);
			}
		}
		else
		{
			// With no item requirements, count first holds the number of nonzero currency costs
			// and is decremented as each entry is built, so it reaches zero on the last one, whose
			// isMoney is then set false. Example: with gold and silver set, count is 2, the gold
			// entry leaves 1, and the silver entry reaches 0.
			int count = 0;
			if (data.m_unRequireGold != 0)
			{
				count++;
			}
			
			if (data.m_unRequireBindGold != 0)
			{
				count++;
			}
			
			if (data.m_unRequireGoldStock != 0)
			{
				count++;
			}
			if (data.m_unRequireSilver != 0)
			{
				count++;
			}
			
			if (data.m_unRequireGold != 0)
			{
				NewMulExData itemData = new NewMulExData();
				itemData.itemId = 2;
				itemData.needNum = data.m_unRequireGold;
				itemData.lastReqFlag = false;
				count--;
				itemData.isMoney = true;
				if (count == 0)
				{
					itemData.isMoney = false;
				}
				
				dataList.Add(itemData);
			}
			
			if (data.m_unRequireBindGold != 0)
			{
				NewMulExData itemData = new NewMulExData();
				itemData.itemId = 3;
				itemData.needNum = data.m_unRequireBindGold;
				itemData.lastReqFlag = false;
				count--;
				itemData.isMoney = true;
				if (count == 0)
				{
					itemData.isMoney = false;
				}
				
				dataList.Add(itemData);
			}
			
			if (data.m_unRequireGoldStock != 0)
			{
				NewMulExData itemData = new NewMulExData();
				itemData.itemId = 6;
				itemData.needNum = data.m_unRequireGoldStock;
				itemData.lastReqFlag = false;
				count--;
				itemData.isMoney = true;
				if (count == 0)
				{
					itemData.isMoney = false;
				}
				
				dataList.Add(itemData);
			}
			if (data.m_unRequireSilver != 0)
			{
				NewMulExData itemData = new NewMulExData();
				itemData.itemId = 1;
				itemData.needNum = data.m_unRequireSilver;
				itemData.lastReqFlag = false;
				count--;
				itemData.isMoney = true;
				if (count == 0)
				{
					itemData.isMoney = false;
				}
				
				dataList.Add(itemData);
			}
		}
		
		// Builds one entry per nonzero required item, reading the record's id and count arrays at
		// the same index. lastReqFlag marks the final entry so its cell shows the equals marker.
		for (int i = 0; i < list.Count; i++)
		{
			NewMulExData itemData = new NewMulExData();
			itemData.itemId = data.m_vecRequireItemId[i];
			itemData.needNum = data.m_vecRequireItemNum[i];
			itemData.lastReqFlag = (i == (list.Count-1));
			itemData.isMoney = false;
			
			dataList.Add(itemData);
		}

		// Checked before the reward is appended, so the reward entry is never compared against
		// holdings.
		isCanExchange = CanExchange( dataList);
		// Only the first reward slot is shown.
		if ( data.m_vecRewardItemId[0] > 0)
		{
			NewMulExData rewardData = new NewMulExData();
			rewardData.itemId = data.m_vecRewardItemId[0];
			rewardData.needNum = data.m_vecRewardItemNum[0];
			rewardData.rewardFlag = true;
			dataList.Add( rewardData);
		}
		
		itemGrid.DataProvider = dataList;
		
		// Shows remaining exchanges against the limit; for example, a limit of 5 with 2 used
		// formats 3 and 5. Daily and non-daily rows use different text ids, and a limit of 0 hides
		// the label.
		if (data.m_unChangeTimesLimit > 0)
		{
			if (data.m_isDaily == 1)
			{
				lbl_limitCount.text = string.Format(DataManager.GetStringLangById(510001081), (data.m_unChangeTimesLimit - data.m_unChangeTimes), data.m_unChangeTimesLimit);
			}
			else
			{
				lbl_limitCount.text = string.Format(DataManager.GetStringLangById(510001082), (data.m_unChangeTimesLimit - data.m_unChangeTimes), data.m_unChangeTimesLimit);
			}
			lbl_limitCount.gameObject.SetActive(true);
		}
		else
		{
			lbl_limitCount.gameObject.SetActive(false);
		}

		// If the view has no instance, _activity keeps its earlier value, which is null until
		// first set.
		if(NewMulExchangeView.Instance != null)
		{
			_activity = NewMulExchangeView.Instance.m_act;
		}
		// Saved for OnClickGet, which branches on the same state.
		openState = UnityHelper.GetActivityOpenState(_activity);
		switch (openState)
		{
		case ACTIVTIY_STATE.ACTIVTIY_STATE_NOT_START: // 活动未开始
		{
			UnityHelper.ShowOrHideBtn(getBtn, true, DataManager.GetStringLangById(510001083), "AnNiu_2");
		}
			break;
		case ACTIVTIY_STATE.ACTIVTIY_STATE_END: // 活动已结束
		{
			UnityHelper.ShowOrHideBtn(getBtn, true, DataManager.GetStringLangById(510001084), "AnNiu_2");
		}
			break;
		case ACTIVTIY_STATE.ACTIVTIY_STATE_RUNNING: // 活动已进行
		{
			// While the activity runs, a reached limit takes precedence over affordability.
			if (data.m_unChangeTimesLimit > 0 && data.m_unChangeTimes >= data.m_unChangeTimesLimit)
			{
				UnityHelper.ShowOrHideBtn(getBtn, true, DataManager.GetStringLangById(510001085), "AnNiu_2");
			}
			else
			{
				if (isCanExchange)
				{
					UnityHelper.ShowOrHideBtn(getBtn, true, DataManager.GetStringLangById(510001086), "AnNiu_1");
				}
				else
				{
					UnityHelper.ShowOrHideBtn(getBtn, true, DataManager.GetStringLangById(510001087), "AnNiu_2");
				}
			}
		}
			break;
		}
	}
	
	/// <summary>
	/// Returns false at the first entry whose held amount is below needNum, reading money through
	/// GetMoney and items through the storage count. An empty list returns true. It expects only
	/// NewMulExData entries, as built by OnReset.
	/// </summary>
	private bool CanExchange( List<UIItemData> dataList)
	{
		for (int i = 0; i < dataList.Count; i++)
		{
			NewMulExData itemData = dataList[i] as NewMulExData;

			if( itemData.isMoney)
			{
				int count = 0;
				count = Hero.MyHero.GetMoney(itemData.itemId);
				if (count < itemData.needNum)
				{
					return false;
				}
			}
			else
			{
				uint count = 0;
				count = Hero.MyHero.GetItemStorage().GetItemCount(itemData.itemId, false);
				if (count < itemData.needNum)
				{
					return false;
				}
			}		
		}
		return true;
	}

	/// <summary>
	/// Mirrors the button states set in OnReset. While running, it first compares the hero's level
	/// with the activity's level limit and stops if the level is too low. A reached limit shows a
	/// message. Otherwise an affordable row sends one exchange request for this treasure id, and an
	/// unaffordable row shows a message.
	/// </summary>
	void OnClickGet()
	{
		switch (openState)
		{
		case ACTIVTIY_STATE.ACTIVTIY_STATE_NOT_START:
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000229));
		}
			break;
		case ACTIVTIY_STATE.ACTIVTIY_STATE_END:
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000226));
		}
			break;
		case ACTIVTIY_STATE.ACTIVTIY_STATE_RUNNING:
		{
			if (_activity != null && Hero.MyHero.Level < _activity.mLevelLimit)
			{
				HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(500000231), _activity.mLevelLimit));
				return;
			}
			if (data.m_unChangeTimesLimit > 0 && data.m_unChangeTimes >= data.m_unChangeTimesLimit)
			{
				if (data.m_isDaily == 1)
				{
					HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000232));
				}
				else
				{
					HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000232));
				}
			}
			else
			{
				if (isCanExchange)
				{
					GameSession.Instance.SendTreasureChange(data.m_unTreasureId, 1);
				}
				else
				{
					HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000223));
				}
			}
		}
			break;
		}
	}
}
