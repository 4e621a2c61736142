/*
 * Builds the daily quest list for the selected reward-type tab and the vitality reward row. A tab
 * handler sets curQuestAwardType, whose setter refilters tempList and syncs the left toggles;
 * OnReset then sorts tempList into the quest grid and fills the reward grid. The static
 * redPointList is shared with each DailyActiveQuestSlot, and the static helpers compute red-dot
 * flags without an open view.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;
using System;
public class DailyActiveQuestView : TableForm
{
	/// <summary>
	/// Maps quest id to whether its red dot shows. Being static, it outlives each opening;
	/// isHaveRedPointOpen writes it and slot clicks clear single ids.
	/// </summary>
	public static Dictionary<UInt32, bool> redPointList = new Dictionary<UInt32, bool>();

	public UIProgressBar m_pb_vibranay;
	
	public UILabel m_lbl_vibranay;

	public UIItemGrid m_grid_dailyitem;

	public UIItemGrid m_grid_reward;

    public GameObject  mContentObj;
    public GameObject  mLeftButtonGrid;

	private GG_EverydayMustDo.AwardType  m_quest_award_type;
    /// <summary>
    /// Setting a different type fades the content from alpha 0.1 to 1 over 0.3 seconds. Every set,
    /// even of the same value, rebuilds tempList and the toggles, which OnReset relies on by
    /// assigning the field to itself.
    /// </summary>
    public GG_EverydayMustDo.AwardType curQuestAwardType
    {
        get{
            return m_quest_award_type;
        }
        set{

            if (m_quest_award_type != value)
            {
                UIPanel parentUIPanel = mContentObj.GetComponent<UIPanel>();
                if (parentUIPanel != null)
                    parentUIPanel.alpha = 0.1f;
                TweenAlpha.Begin(mContentObj, 0.3f, 1.0f);
            }

            m_quest_award_type = value;
            ChangeQuestList (m_quest_award_type);
            ChangeLeftButtonTog();
        }
    }

	List<UIItemData> m_list_daily = new List<UIItemData>();

	List<UIItemData> m_list_reward = new List<UIItemData>();

	public UIPanel scPanel;

	/// <summary>
	/// The grid handler is attached before base.OnOpen; OnClose detaches both handlers, so the two
	/// must stay paired.
	/// </summary>
	protected override void OnOpen()
	{

		m_grid_dailyitem._OnSelect += OnSelectDailyItem;
		m_grid_dailyitem.InitPos(true);
		base.OnOpen();
		OnClickShowAll();
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
		
		OnAnimBegin();
		Hero.MyHero.GameServerSession.SendDailayMaxTimes();
	}

	public override bool ReOpen()
	{
		return true;
	}
	
	void OnAnimBegin()
	{

	}
	public void OnAinmEnd()
	{
		scPanel.clipping = UIDrawCall.Clipping.SoftClip;
	}
	
	protected override void OnMPEventHandler(MPEventArgs args)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		if(args.Type == MPETypes.GAMEGUIDE_GET_REWARD || args.Type == MPETypes.GANG_GOODS_UPDATE || args.Type == MPETypes.GAMEGUIDE_GET_BOX
			||  args.Type == MPETypes.DAILYQUEST_MAX_NUM)
		{
			Dirty(false);
		}
	}

	private void OnSelectDailyItem(UIItemSlot selectItem)
	{

	}
	protected override void OnClose()
	{
		base.OnClose();
		m_grid_dailyitem._OnSelect -= OnSelectDailyItem;
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
	}

	#region Toggle Function

	/// <summary>
	/// Each type maps to a child toggle named Btn (n), and an unknown type selects Btn (0). The
	/// named children must exist, since Find's result is used without a check.
	/// </summary>
	void ChangeLeftButtonTog()
	{ 
		switch (m_quest_award_type)
		{
		case GG_EverydayMustDo.AwardType.GIVE_ALL:
			mLeftButtonGrid.transform.Find("Btn (0)").GetComponent<UIToggle>().value = true;
			break;
		case GG_EverydayMustDo.AwardType.GIVE_EXP:
			mLeftButtonGrid.transform.Find("Btn (1)").GetComponent<UIToggle>().value = true;
            break;
		case GG_EverydayMustDo.AwardType.GIVE_EQUIP:
			mLeftButtonGrid.transform.Find("Btn (2)").GetComponent<UIToggle>().value = true;
            break;
		case GG_EverydayMustDo.AwardType.GIVE_CONTRIBUTION:
			mLeftButtonGrid.transform.Find("Btn (3)").GetComponent<UIToggle>().value = true;
			break;
		default:
			mLeftButtonGrid.transform.Find("Btn (0)").GetComponent<UIToggle>().value = true;
			break;
		}
	}

	/// <summary>
	/// Quests with configId 0 are always kept and a configId missing from the table drops the
	/// quest. Week 0 means every day; otherwise week is a bitmask over DayOfWeek with Sunday as bit
	/// 0, so on Wednesday (3) 1&lt;&lt;3 = 8 matches week 10 (8|2).
	/// </summary>
	void ChangeQuestList(GG_EverydayMustDo.AwardType awardType)
	{
		tempList.Clear();
		List<UIItemData> gg = GetDailyQuestListByAwardType(awardType);
		Struct_ModuleConfig config = null;
		foreach(GameGuiderData ggData in gg)
		{
			if(ggData.configId == 0)
			{
				tempList.Add(ggData);
			}
			else
			{
				if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)ggData.configId, out config))
				{
					if(config.week==0)
					{
						tempList.Add(ggData);
					}
					else
					{
						DateTime now = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
						int dayOfWeek = (int)now.DayOfWeek;
						if((1<<dayOfWeek&config.week)!=0)
						{
							tempList.Add(ggData);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// True when any gift with funcId 0 is affordable and unclaimed, e.g. vitality 60, needpoint 50
	/// and a doGiftid absent from m_gg_giftGet[0]. ShowDailyQuestPoint does the same over all
	/// gifts.
	/// </summary>
	public static bool isHaveRedPointBox()
	{
		UInt32 vitalityPoint=Hero.MyHero.GetVitalityPoint();
		foreach (KeyValuePair<uint, GG_EverydayMustDoGift> kvp in GG_EverydayMustDoGift.mTemplateList)
		{
			if(kvp.Value.funcId!=0)
				continue;
			if(kvp.Value.needpoint <= vitalityPoint)
			{
				bool isNotHaveSave = true;
				foreach(uint id in Hero.MyHero.m_gg_giftGet[0])
				{
					if(id == kvp.Value.doGiftid)
					{
						isNotHaveSave = false;
						break;
					}
				}
				if(isNotHaveSave)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Refreshes redPointList from every quest list and returns true if any entry is true,
	/// including entries from earlier calls. Only quests above levelminlimit with a found config, a
	/// nonzero final close and a begin time not above 0 can turn on; quests at or below the limit
	/// are set false.
	/// </summary>
	public static bool isHaveRedPointOpen(List<GameGuiderData>[] m_gg_data)
	{
		foreach(List<GameGuiderData> ggs in m_gg_data)
		{
			foreach(GameGuiderData ggData in ggs)
			{
				Struct_ModuleConfig config = null;
				if (Hero.MyHero.GetLevel() > ggData.levelminlimit)
				{
					if(ggData.configId == 0)
						continue;
					if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)ggData.configId, out config))
					{
						float endTime = config.endCloseTime[config.endCloseTime.Count - 1];
						if(endTime == 0)
							continue;
					}
					if(config == null)
						continue;
					float startShowTime = UnityHelper.GetModuleConfigBeginTimeFloat(config);
					if(startShowTime>0)
					{
						continue;
					}
					// An existing key is left as it is, so a dot cleared by a click stays off; a
					// claimable box below overrides that.
					if (DataManager.CheckCanDaily(ggData) && !ggData.isfinish && !redPointList.ContainsKey(ggData.id))
					{
						redPointList[ggData.id] = true;
					}
					int rewardBoxState = 0;
					if(ggData.awardCondtion > 0 && ggData.iProgress >= ggData.awardCondtion)
					{
						rewardBoxState = 1;
					}
					if(ggData.isHasGetBox)
					{
						rewardBoxState = 2;
					}
					if(rewardBoxState == 1)
					{
						if(redPointList.ContainsKey(ggData.id))
						{
							redPointList[ggData.id] = true;
						}
						else
						{
							redPointList.Add(ggData.id, true);
						}
					}
				}
				else
				{
					if(redPointList.ContainsKey(ggData.id))
					{
						redPointList[ggData.id] =false;
					}
					else
					{
						redPointList.Add(ggData.id, false);
					}
				}
			}
		}
		foreach(KeyValuePair<uint, bool> kvp in redPointList)
		{
			if(kvp.Value)
				return true;
		}
		return false;
	}
	#endregion
	List<GameGuiderData> tempList = new List<GameGuiderData>();
	protected override void OnReset()
	{
		base.OnReset();
		m_lbl_vibranay.text = Hero.MyHero.GetVitalityPoint().ToString();
		// The bar fill is vitality over GG_EverydayMustDoGift.MaxPoint, e.g. 60 of 120 gives 0.5.
		m_pb_vibranay.value = (float)Hero.MyHero.GetVitalityPoint() / (float)GG_EverydayMustDoGift.MaxPoint;
        curQuestAwardType = m_quest_award_type;
        m_list_daily.Clear();
		// isOpen is written onto the shared GameGuiderData objects. The list is then ordered open
		// unfinished, open finished, then closed, keeping table order within each group: A open
		// unfinished, B closed, C open finished gives A, C, B.
		for(int i = 0;i<tempList.Count;i++)
		{
			if(DataManager.CheckCanDaily(tempList[i]))
			{
				tempList[i].isOpen = true;
			}
			else
			{
				tempList[i].isOpen = false;
			}
		}
		for(int i = 0;i<tempList.Count;i++)
		{
			if(!tempList[i].isfinish&&tempList[i].isOpen)
			{
				m_list_daily.Add(tempList[i]);
			}
		}
		for(int i = 0;i<tempList.Count;i++)
		{
			if(tempList[i].isfinish&&tempList[i].isOpen)
			{
				m_list_daily.Add(tempList[i]);
			}
		}
		for(int i = 0;i<tempList.Count;i++)
		{
			if(!tempList[i].isOpen)
			{
				m_list_daily.Add(tempList[i]);
			}
		}
		m_grid_dailyitem.DataProvider = m_list_daily;
		m_list_reward = DataManager.GetEverydayMustDoReward();
		m_grid_reward.DataProvider = m_list_reward;

		RefreshCurrencyNum();

		ResetViewPostion ();
	}	
	
	void myOnAtrDataChanged(uint attrId)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		// Only these three currency attributes refresh the currency display; inactive views ignore
		// all changes.
		if (attrId == (uint)enumBaseAttribute.CURRENCY_MONEY || attrId == (uint)enumBaseAttribute.CURRENCY_BANG_CONTRIBUTION ||  attrId == (uint)enumBaseAttribute.CURRENCY_RMB)
		{
		    RefreshCurrencyNum();
		}
	}

	/// <summary>
	/// Reads only list 0 of m_gg_data. awardtype is a '|'-separated list of numbers, each tested
	/// against the type as a bit flag, so a piece of 6 matches a type of value 4; the break adds
	/// each quest once. uint.Parse throws on an empty or non-numeric piece.
	/// </summary>
	public static List<UIItemData> GetDailyQuestListByAwardType(GG_EverydayMustDo.AwardType awardType)
	{
		List<UIItemData> listDailyItem = new List<UIItemData>();
        foreach(GameGuiderData ggData in Hero.MyHero.m_gg_data[0])
        {
	        if (awardType == GG_EverydayMustDo.AwardType.GIVE_ALL)
	        {
				listDailyItem.Add(ggData);
	        }
	        else
	        {
	            string[] awards = ggData.awardtype.Split('|');
	            for (int i = 0; i < awards.Length; i++)
	            {
					if ((uint.Parse(awards[i]) & (uint)awardType) != 0)
	                {
						listDailyItem.Add(ggData);
	                    break;
	                }
	            }
	        }
        }
		return listDailyItem;
	}
	void ResetViewPostion()
	{
		UIScrollView uiScrollView = NGUITools.FindInParents<UIScrollView>(m_grid_dailyitem.gameObject);
		if (uiScrollView != null)
			uiScrollView.ResetPosition();
	}
	
	public static bool ShowDailyQuestPoint()
	{
		UInt32 vitalityPoint=Hero.MyHero.GetVitalityPoint();
		foreach (KeyValuePair<uint, GG_EverydayMustDoGift> kvp in GG_EverydayMustDoGift.mTemplateList)
		{
			if(kvp.Value.needpoint <= vitalityPoint)
			{
				bool isNotHaveSave = true;
				foreach(uint id in Hero.MyHero.m_gg_giftGet[0])
				{
					if(id == kvp.Value.doGiftid)
					{
						isNotHaveSave = false;
						break;
					}
				}
				if(isNotHaveSave)
					return true;
			}
		}
		return false;
	}
	
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_DAILY_QUEST;
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_DAILY_QUEST);
	}
	
	void OnClickGameCalendar()
	{
		MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CAME_CALENDAR);
	}
	
	void OnClickCallNote()
	{
		MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CALL_NOTE);
	}

	void OnClickShowAll()
	{
		SetNextTable("ContentObj0", true);
		curQuestAwardType = GG_EverydayMustDo.AwardType.GIVE_ALL;
		Dirty(true);
	}

	/// <summary>
	/// Unlike the other tab handlers, this one also turns tag1 off and tag2 on.
	/// </summary>
	public void OnClickNeedExp()
	{
		AudioController.Play("ui_45");

        tag1.value = false;
        tag2.value = true;
		curQuestAwardType = GG_EverydayMustDo.AwardType.GIVE_EXP;
		Dirty(true);
	}
	void OnClickNeedEquip()
	{
		AudioController.Play("ui_45");
		curQuestAwardType = GG_EverydayMustDo.AwardType.GIVE_EQUIP;
		Dirty(true);
	}

	void OnClickNeedContribution()
	{
		AudioController.Play("ui_45");
		curQuestAwardType = GG_EverydayMustDo.AwardType.GIVE_CONTRIBUTION;
		Dirty(true);
	}

	public override bool IsShowCamera3DScene()
	{
		return false;
	}
	public UIToggle tag1;
	public UIToggle tag2;
}
