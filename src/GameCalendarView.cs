/*
 * Builds a weekly game calendar screen. On open it records the server time as minutes since
 * midnight and groups calendar entries into seven day buckets ordered Monday to Sunday. Each day's
 * activities are sorted by how soon they end, and the buckets go to a grid. Selecting an activity
 * fills a detail panel with its icon, times, level requirement and reward box, and the Go button
 * opens the form that activity names. _nowmini must be set before ReadyData runs, because the sort
 * reads it.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;
using Random = System.Random;

public class GameCalendarView : TableForm
{
	public UIItemGrid gridWeekGame;
	public GameObject gbDetail;
	public UISprite icon;
	public UISprite iconqulity;
	public UILabel lblName;
	public UILabel lblNum;
	
	public UILabel lblopenTime;
	public UILabel lblTask;
	public UILabel lblNeedLv;
	public UILabel lbldes;

	public UIItemGrid gridReward;
	public static GameCalendarView mInstance;
	private Game_calendar_attri m_attri;
	public Color clryellow;
	public Color clrgreen;
	/// <summary>
	/// Server time at open as minutes since midnight, e.g. 14:30 gives 870; LstSort measures end
	/// times against it.
	/// </summary>
	private int _nowmini;

	private List<UIItemData> lstweekData = new List<UIItemData>();
	protected override void Awake()
	{
		base.Awake();
		mInstance = this;
	}

	public void OnDestroy()
	{
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_CAME_CALENDAR;
	}
	
	protected override void OnOpen()
	{
		base.OnOpen();
		DateTime nowTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
		_nowmini = nowTime.Hour*60+nowTime.Minute;
		ReadyData();
		RefreshCurrencyNum();
	}

	private void ReadyData()
	{
		lstweekData.Clear();
		// Days 1 to 6 are added, then 0, so Sunday is the last bucket; week numbers match
		// DayOfWeek values, where Sunday is 0.
		for (uint i = 1; i <= 6; i++)
		{
			lstweekData.Add(new GameCalendarData(i));
		}

		lstweekData.Add(new GameCalendarData(0));
		DateTime nowTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
		foreach (var VARIABLE in Game_calendar.mTemplateList)
		{
			foreach (var var in lstweekData)
			{
				 GameCalendarData gameData = (GameCalendarData)var;
				if (VARIABLE.Value.week == gameData.week)
				{
					gameData.bToday = nowTime.DayOfWeek == (DayOfWeek)gameData.week;
					// Sunday is never marked past: it is the last column even though its DayOfWeek
					// value is the lowest.
					if (gameData.week == 0)
					{
						gameData.bPastDay = false;
					}
					else if(gameData.week < (int)nowTime.DayOfWeek)
					{
						gameData.bPastDay = true;
					}
					else
					{
						gameData.bPastDay = false;
					}
					Game_calendar_attri game = null;
					// An entry whose detailId has no attribute template adds nothing to the day's
					// list.
					if (Game_calendar_attri.mTemplateList.TryGetValue((int)VARIABLE.Value.detailId,out game))
					{
						gameData.lst.Add(game);
					}
				}
			}
		}

		foreach (var VARIABLE in lstweekData)
		{
			GameCalendarData gameData = (GameCalendarData)VARIABLE;
			gameData.lst.Sort(LstSort);
		}
		gridWeekGame.DataProvider = lstweekData;
	}

	/// <summary>
	/// endTime is read as "HHmm" from its first four characters. An activity that has already ended
	/// today scores 1440, so it sorts after every one still running. For example, at 870 an end of
	/// "1500" scores 30 and "1200" scores 1440.
	/// </summary>
	public int LstSort(UIItemData ite,UIItemData ite1)
	{
		Game_calendar_attri a = (Game_calendar_attri)ite;
		Game_calendar_attri b = (Game_calendar_attri)ite1;
		int gamecontea = 0;
		int gamecwnteb = 0;
		int Ah = int.Parse(a.endTime.Substring(0, 2));
		int Am = int.Parse(a.endTime.Substring(2, 2));
		int Amint = Ah*60 + Am;

		int Bh = int.Parse(b.endTime.Substring(0, 2));
		int Bm = int.Parse(b.endTime.Substring(2, 2));
		int Bmint = Bh * 60 + Bm;

		int A = Amint - _nowmini;
		int B = Bmint - _nowmini;
		if (A < 0)
		{
			A = 1440;
		}
		if (B < 0)
		{
			B = 1440;
		}
		gamecontea += A;
		gamecwnteb += B;
		if (gamecontea < gamecwnteb)
		{
			return -1;
		}
		if (gamecontea > gamecwnteb)
		{
			return 1;
		}
		return 0;
	}

	public void ShowGameInfo(Game_calendar_attri attri)
	{
		m_attri = attri;
		gbDetail.SetActive(true);
		DataManager.GetIconPath(attri.iconid,icon, true);
		DataManager.GetItemPetQualitySprite(iconqulity, attri.quality);
		lblName.text = DataManager.GetStringLangById(attri.nameid);
		TimeAndMax timeMax = null;
		if (Hero.MyHero.m_MapInstanceTime.TryGetValue((int)attri.modelid, out timeMax))
		{
			lblNum.text = string.Format(DataManager.GetStringLangById(510000848u), timeMax._time, timeMax._maxTime);
		}
		else
		{
			lblNum.text = string.Empty;
		}
		lblopenTime.text = string.Format(DataManager.GetStringLangById(510000849u),
			attri.beginTime.Substring(0,2), attri.beginTime.Substring(2, 2), attri.endTime.Substring(0, 2), attri.endTime.Substring(2, 2));
		lblTask.text = string.Format(DataManager.GetStringLangById(510000850u), DataManager.GetStringLangById(attri.taskType));
		lblNeedLv.text = string.Format(DataManager.GetStringLangById(510000851u), attri.needLv);
		lbldes.text = DataManager.GetStringLangById(attri.desid);
		// The reward grid's current list is passed by ref so GetItemBoxDataById can refill or
		// replace it, and the result is assigned back.
		List<UIItemData> boxdata = gridReward.DataProvider;

		DataManager.GetItemBoxDataById(ref boxdata, (int)attri.boxid);

		gridReward.DataProvider = boxdata;
	}


	void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_CAME_CALENDAR);
		// Closing the calendar returns to the daily quest form.
		MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_DAILY_QUEST);
	}

	void OnClickCloseDetail()
	{
		gbDetail.SetActive(false);
	}

	private void OnClickGo()
	{
		// m_attri is the activity from the last ShowGameInfo call.
		if (!string.IsNullOrEmpty(m_attri.openForm))
		{
			Form form = MainUILayer.Instance.PushForm(m_attri.openForm);
			if (form != null && m_attri.functionName != string.Empty)
			{
				// Unity's Invoke calls the named method on the opened form 0.2 seconds later.
				form.Invoke(m_attri.functionName, 0.2f);
			}
		}
	}
}
