/*
 * Shows one activity prize row: progress toward the prize condition, up to four reward icons, and
 * a claim button set by the activity's open state and the prize's state. OnReset stores openState,
 * and OnClickGet reads it to choose a warning, a prize request or the pay form. ResolverString
 * splits the prize description into text and digit runs, and SetSprite draws each number as digit
 * sprites between the two labels.
 */
using ZalleVik;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Assertions;

public class NewRechargeSlot : UIItemSlot
{
	public UILabel m_lbl_des;
	public UIButton m_get_button;
	public UIItemGrid m_prize_item_grid;
	public UILabel lblpro;
	public UILabel m_actdes1;
	public UILabel m_actdes2;
	public UIItemGrid m_numgrid;
	public GameObject yilingqu;

	ActPrize mActPrize;
	Activity _activity;
	ACTIVTIY_STATE openState;
	protected override void OnReset()
	{
		base.OnReset();
		mActPrize = GetItemData<ActPrize>();
		if (mActPrize != null)
		{
			uint curVal= 0;
			// Linear search of the activity cache for this prize's activity; if none matches,
			// _activity and curVal keep their earlier values.
			for (int i = 0; i < ServerDataCache.Instance._activityCache.Count; i++)
			{
				var activity = ServerDataCache.Instance._activityCache[i] as Activity;
				if (activity.mId == mActPrize.mActId)
				{
					_activity = activity;
					curVal = activity.mCurVal;
					break;
				}
			}
			ResolverString(mActPrize.mDes);
			if(lblpro!=null && _activity!=null)
			{
				if (_activity.mId == 12)
				{
					lblpro.text = string.Empty;
				}
				else
				{
					// Progress is capped at the goal and shown in NGUI colour markup, green only
					// once the goal is reached: with goal 5, a value of 7 shows as green 5/5 and a
					// value of 3 as red 3/5.
					curVal = (curVal > mActPrize.mConditionValue ? mActPrize.mConditionValue : curVal);
					string colorStr = curVal == mActPrize.mConditionValue ? "00ff00" : "ff0000";
					lblpro.text = string.Format("[{0}]{1}[-]/{2}",colorStr, curVal, mActPrize.mConditionValue);
				}
			}
			
			// A prize with no item box returns here, before the reward grid, openState and the
			// button are set.
			if (mActPrize.mItemBoxId == 0)
			{
				return;
			}

			ItemBoxDef itemBoxDef = mActPrize.mItemBox;
			if (itemBoxDef != null)
			{
				List<UIItemData> itemList = new List<UIItemData>();
				uint capaCount = 0;
				// Currency rewards come first and only non-zero amounts count; together with the
				// items below, the list never exceeds four entries.
				for (uint i = 0; i < itemBoxDef.money.Length; i++)
				{
					if (itemList.Count >= 4)
					{
						break;
					}
					if (itemBoxDef.money[i] > 0)
					{
						UIGameItemData moneyItem = new UIGameItemData();
						CurrencyType currencyType = (CurrencyType)(int)itemBoxDef.moneyType[i];
						moneyItem.currencyType = currencyType;
						moneyItem.number = itemBoxDef.money[i];
						itemList.Add(moneyItem);
					}
				}

				// Reads item slots 0 to 4, so itemid and itemnum need at least five entries; slots
				// with a zero count, or whose item data cannot be created, are left out.
				for (int i = 0; i < 5 && capaCount < 5; i++)
				{
					if (itemList.Count >= 4)
					{
						break;
					}
					if (itemBoxDef.itemnum[i] > 0)
					{
						UIGameItemData itemData = Item.CreateGameItemData(itemBoxDef.itemid[i], itemBoxDef.itemnum[i]);
						if (itemData != null)
						{
							itemList.Add(itemData);						
						}
					}
				}
				m_prize_item_grid.DataProvider = itemList;
			}
			openState = UnityHelper.GetActivityOpenState(_activity);
			switch (openState)
			{
				case ACTIVTIY_STATE.ACTIVTIY_STATE_NOT_START:
				UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001083), "AnNiu_2");                     
                    break;
				case ACTIVTIY_STATE.ACTIVTIY_STATE_END:
                    UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001084), "AnNiu_2");		
                    break;
				case ACTIVTIY_STATE.ACTIVTIY_STATE_RUNNING:
					{	
						// While the activity is running, prize state 2 shows the claim button, and
						// state 3 shows the yilingqu object and hides the button when that object
						// exists. Any other state shows the third button style.
						if (mActPrize.mState == 2)
						{
							if (yilingqu!=null)
							{
								yilingqu.SetActive(false);
							}
							UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001094), "AnNiu_1");		
						}
						else if (mActPrize.mState == 3)
						{
							if (yilingqu != null)
							{
								yilingqu.SetActive(true);

								m_get_button.gameObject.SetActive(false);
							}
							else {
								UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001095), "AnNiu_2");
							}
						}
						else
						{
							if (yilingqu != null)
							{
								yilingqu.SetActive(false);
							}
							UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001096), "AnNiu(Da)");		
						}
					}
					break;
			}
		}
	}

    protected void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
            return;

        var type = args.Type;
        if (type == MPETypes.ACTIVITY_PRIZE_UPDATE_STATE)
        {
            if (args.Params.Count > 0)
            {
                if (args.UID == mActPrize.mId)
                {
                }
            }

        }
        if (args.Type == MPETypes.GET_ACTIVITY_SUCC)
        {           
        }
    }
    private void OnClickGet()
	{
        // Uses the openState saved by the last OnReset, so a click follows the state the button
        // shows.
        switch (openState)
		{
			case ACTIVTIY_STATE.ACTIVTIY_STATE_NOT_START:
				{
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000229), true);
                    break;
				}
			case ACTIVTIY_STATE.ACTIVTIY_STATE_END:
				{
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000226), true);
					break;
				}
			case ACTIVTIY_STATE.ACTIVTIY_STATE_RUNNING:
				{
					// The level limit is checked before any prize state, so a low-level player
					// only sees the level message.
					if (_activity != null && Hero.MyHero.Level< _activity.mLevelLimit)
					{
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(500000231), _activity.mLevelLimit), true);
						return;
					}
					if (mActPrize.mState == 2)
					{
						GameSession.Instance.SendGetActivityPrize(mActPrize.mActId, mActPrize.mId);
					}
					else if(mActPrize.mState == 3)
					{							
						HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001095), true);							
					}
					else
					{
                        // For prize states other than 2 and 3, clicking opens the pay form and
                        // switches it to its pay tab.
                        NewPayForm rechargeForm = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_PAY) as NewPayForm;
                        rechargeForm.OnClickPayTog();
					}
					break;
				}
		}
	}

	public void ResolverString(string des)
	{
		// The capturing group keeps the non-digit runs in the result. For example, "Pay 100 gems"
		// splits into "", "Pay ", "100", " gems" and "".
		string[] arry = Regex.Split(des, @"([^0-9]+)");
		if (arry != null)
		{
			m_actdes1.text = arry[1];
			// The first and last elements are skipped. In the example, "Pay " and then " gems" are
			// written to m_actdes2, so the last text run wins, and "100" is passed to SetSprite.
			for (int i = 1; i < arry.Length-1; i++)
			{
				int judge;
                if (!int.TryParse(arry[i],out judge))
                {
					m_actdes2.text = arry[i];
					continue;
				}
                SetSprite(arry[i]);
            }                
		}
	}

	public void SetSprite(string Count)
	{
		float offsetX = 25;
		// The number grid is placed 25 units to the right of m_actdes1's measured right edge, at
		// the grid's current height.
		Bounds bd = NGUIMath.CalculateRelativeWidgetBounds(m_actdes1.transform);
		
		Vector3 weizhi = Vector3.zero;
		weizhi = new Vector3(m_actdes1.transform.localPosition.x + (bd.max.x) + offsetX , m_numgrid.transform.localPosition.y, 0);
		m_numgrid.transform.localPosition = weizhi;

		// One slot is made per digit, so "100" gives three slots showing "1", "0" and "0".
		m_numgrid.RefreshSlots(Count.Length);
		m_actdes1.StartRefreshAnchors();

		List<ActivityPosValueItemSlot> mslots = new List<ActivityPosValueItemSlot>();
		for (int i = 0; i < m_numgrid.transform.childCount; i++)
		{
            ActivityPosValueItemSlot it_slot = m_numgrid.transform.GetChild(i).GetComponent<ActivityPosValueItemSlot>();
			if (it_slot != null)
			{
				mslots.Add(it_slot);
			}
		}
        for (int i = 0; i < Count.Length; i++)
        {
            mslots[i].SetSpriteNum(Count[i].ToString());
            mslots[i].gameObject.SetActive(true);
        }

		m_numgrid.Reposition();
		// m_actdes2 is anchored to the last digit slot, so the trailing text follows the number's
		// width.
		m_actdes2.SetAnchor(mslots[Count.Length-1].transform);
		m_actdes2.StartRefreshAnchors();
	}
}
