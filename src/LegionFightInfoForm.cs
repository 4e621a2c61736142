/*
 * Shows the player's gang league status. Opening clears the panel and sends a league info request.
 * When a LEAGUE_INFO event arrives, RefreshLegionInfo fills rank, round, start time, commander and
 * the two entry labels from the league handler's cached leagueInfo. That refresh also stores state
 * the buttons depend on: myGangCommanderId, which LegionCommanderSlot reads through the static
 * Instance, and isFull, which blocks entry to the major or minor side. The gang master can open a
 * commander picker before the match starts. Each enter button runs a chain of checks and throttles
 * its own request to one per 10 seconds.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class LegionFightInfoForm
	:	TableForm
{
	#region Var
	public UISprite		gangIcon;
	public UILabel		gangName;
	public UILabel		lastRank;
	public UILabel		round;
	public UILabel		time;
	public GameObject	commanderObj;
	public UISprite		commanderIcon;
	public UILabel		commanderName;
	public GameObject	commanderSetObj;
	public UIItemGrid	commanderSetGrid;
	public GameObject	majorBtn;
	public UILabel		majorBtnLbl;
	public GameObject	minorBtn;
	public UILabel		minorBtnLbl;

	/// <summary>
	/// Index 0 is the major side and index 1 is the minor side. They are set only by
	/// RefreshLegionInfo after the match has started, so before that both stay false.
	/// </summary>
	bool[] isFull = new bool[2]{false, false};
	/// <summary>
	/// A side counts as full once its online count reaches this value (&gt;=, so exactly 25 is
	/// full). It is also the second number shown in the started-match button labels.
	/// </summary>
	private const uint	MAX_ENTER_NUM = 25;

	/// <summary>
	/// 0 means no commander is set. RefreshLegionInfo copies leaderA or leaderB into it, depending
	/// on which side our gang is on.
	/// </summary>
	uint myGangCommanderId = 0;
	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened form. Slots call back into the
	/// form through it.
	/// </summary>
	static LegionFightInfoForm mInstance;
	/// <summary>
	/// Time.time of the last accepted main-entry request. Because it starts at 0, a click before
	/// Time.time reaches 10 seconds is ignored.
	/// </summary>
	float m_lastSendTime1 = 0f;
	float m_lastSendTime2 = 0f;
	#endregion

	public uint MyGangCommanderId { get { return myGangCommanderId; } }
	public static LegionFightInfoForm Instance { get { return mInstance; } }

	void Awake()
	{
		mInstance = this;
	}

	#region override
	protected override void OnOpen()
	{
		base.OnOpen();
		// Without a gang, the panel keeps its previous contents and no request is sent.
		if (Hero.MyHero.m_gang == null)
		{
			return;
		}
		// Everything is blanked so old values are not shown until the next LEAGUE_INFO event
		// refills the panel.
		commanderObj.SetActive(false);
		commanderSetObj.SetActive(false);
		DataManager.SetGangIconByIndex(Hero.MyHero.m_gang.m_gangInfo.gangicon, gangIcon);
		gangName.text	= string.Format(DataManager.GetStringLangById(510001520), Hero.MyHero.m_gang.m_gangInfo.name);
		lastRank.text	= string.Empty;
		round.text		= string.Empty;
		time.text		= string.Empty;
		majorBtn.SetActive(false);
		minorBtn.SetActive(false);

		Hero.MyHero.GameServerSession.m_leagueHandler.SendLeagueInfo();
	}
	protected override void OnClose()
	{
		base.OnClose();
	}
	protected override void OnReset()
	{
		base.OnReset();
	}
	#endregion

	#region system
	void RefreshLegionInfo()
	{
		//上轮排名
		int rankStr	= Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._rankIdx;
		if(rankStr == -1)
		{
			lastRank.text	= DataManager.GetStringLangById(510001521);
		}
		else
		{
			string temp = string.Empty;
			// rankIdx packs grade and place: grade = rankIdx/8 and place = rankIdx%8+1. For
			// example, 19 gives grade index 2 and place 4. A grade past the table leaves the grade
			// text empty.
			if (UnitDef.LeagueGradeStr.Length > rankStr/8)
			{
				temp = UnitDef.LeagueGradeStr[rankStr/8];
			}
			lastRank.text	= string.Format(DataManager.GetStringLangById(510001522), temp, rankStr%8 + 1);
		}

		//比赛
		if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._matchId == 0)
		{
			round.text	= DataManager.GetStringLangById(510001523);
			time.text	= string.Empty;
			commanderObj.SetActive(false);
			majorBtn.SetActive(false);
			minorBtn.SetActive(false);
		}
		else
		{
			round.text	= string.Format(DataManager.GetStringLangById(510001524),
				Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._roundId + 1);
			System.DateTime date	= UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._startTime);
			time.text	= string.Format(DataManager.GetStringLangById(510001525), DataManager.GetWeekStr((WeekName)date.DayOfWeek), date.Hour, date.Minute);
			// The match has started once server time reaches _startTime. This flag picks the
			// commander placeholder text and decides whether online counts are checked.
			bool isStart = Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._startTime <= Hero.MyHero.GameServerTime;
			commanderObj.SetActive(true);
			majorBtn.SetActive(true);
			minorBtn.SetActive(true);
			//统帅
			if(Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._matchA	== Hero.MyHero.m_gang.m_gangInfo.Id)
			{
				myGangCommanderId	=  Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._leaderA;
				if(myGangCommanderId == 0)
				{
					commanderIcon.spriteName	= string.Empty;
					commanderName.text			= isStart ? DataManager.GetStringLangById(510001526) : DataManager.GetStringLangById(510001527);
				}
				else
				{
					IconSet.Instance.SetPlayerHeadIconClass(commanderIcon,
						(PlayerClass)Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._leaderACls);
					commanderName.text			= Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._leaderAName;
				}

				// Both flags are cleared on every refresh, so a side that dropped below the cap
				// becomes enterable again. Before the start they stay false.
				isFull[0] = false;
				isFull[1] = false;
				if (isStart == false)
				{
					majorBtnLbl.text		= DataManager.GetStringLangById(510001528);
					minorBtnLbl.text		= DataManager.GetStringLangById(510001529);
				}
				else
				{
					//人数
					if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._majorOnlineCountA >= MAX_ENTER_NUM)
					{
						isFull[0] = true;
					}
					if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._minorOnlineCountA >= MAX_ENTER_NUM)
					{
						isFull[1] = true;
					}
					majorBtnLbl.text		= string.Format(DataManager.GetStringLangById(510001530),
						Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._majorOnlineCountA,
						MAX_ENTER_NUM);
					minorBtnLbl.text		= string.Format(DataManager.GetStringLangById(510001531),
						Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._minorOnlineCountA,
						MAX_ENTER_NUM);
				}
			}
			else
			{
				// Mirror of the side-A branch, using the B leader and B online counts.
				myGangCommanderId	=  Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._leaderB;
				if(myGangCommanderId == 0)
				{
					commanderIcon.spriteName	= string.Empty;
					commanderName.text			= isStart ? DataManager.GetStringLangById(510001526) : DataManager.GetStringLangById(510001527);
				}
				else
				{
					IconSet.Instance.SetPlayerHeadIconClass(commanderIcon,
						(PlayerClass)Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._leaderBCls);
					commanderName.text			= Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._leaderBName;
				}

				isFull[0] = false;
				isFull[1] = false;
				if (isStart == false)
				{
					majorBtnLbl.text		= DataManager.GetStringLangById(510001528);
					minorBtnLbl.text		= DataManager.GetStringLangById(510001529);
				}
				else
				{
					//人数
					if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._majorOnlineCountB >= MAX_ENTER_NUM)
					{
						isFull[0] = true;
					}
					if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._minorOnlineCountB >= MAX_ENTER_NUM)
					{
						isFull[1] = true;
					}
					majorBtnLbl.text		= string.Format(DataManager.GetStringLangById(510001530),
						Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._majorOnlineCountB,
						MAX_ENTER_NUM);
					minorBtnLbl.text		= string.Format(DataManager.GetStringLangById(510001531),
						Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._minorOnlineCountB,
						MAX_ENTER_NUM);
				}
			}
		}
	}
	#endregion

	#region event
	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events are ignored while the panel is inactive. OnOpen sends a fresh request the next
		// time it is shown.
		if (gameObject.activeSelf == false)
		{
			return;
		}
		if (args.Type == MPETypes.LEAGUE_INFO)
		{
			RefreshLegionInfo();
		}
	}
	#endregion
	#region btn
	void RefreshCommanderData()
	{
		if (Hero.MyHero.m_gang == null)
		{
			return;
		}
		// The current commander is listed first, if found among the members. The rest follow in
		// dictionary order, skipping the commander's key so it does not appear twice.
		commanderSetObj.SetActive(true);
		List<UIItemData> memberList = new List<UIItemData>();
		GangMember member;
		if (myGangCommanderId > 0)
		{
			if(Hero.MyHero.m_gang.m_members.TryGetValue(myGangCommanderId, out member))
			{
				memberList.Add(member);
			}
		}
		foreach (KeyValuePair<uint, GangMember> i in Hero.MyHero.m_gang.m_members)
		{
			if(i.Key == myGangCommanderId)
			{
				continue;
			}
			memberList.Add(i.Value);
		}
		commanderSetGrid.DataProvider = memberList;
	}

	void OnClickChangeCommander()
	{
		// Only the gang master may change the commander, and only before _startTime. After that
		// the picker is not opened.
		if (Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_MASTER)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001532), true);
			return;
		}
		if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._startTime <= Hero.MyHero.GameServerTime)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001533), true);
			return;
		}
		RefreshCommanderData();
	}
	
	/// <summary>
	/// Public so LegionCommanderSlot can close the picker after sending the change.
	/// </summary>
	public void OnClickCloseCommanderChange()
	{
		commanderSetObj.SetActive(false);
	}

	/// <summary>
	/// Check order: no match returns silently; not yet started shows a message; not found among
	/// gang members by GuidLow returns silently; main side full shows a message; either side id 0
	/// shows a message; the throttle applies last.
	/// </summary>
	void OnClickEnterMain()
	{
		if(Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._matchId == 0)
		{
			return;
		}
		if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._startTime >
			Hero.MyHero.GameServerTime)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98309013), true);
			return;
		}
		GangMember member;
		if (Hero.MyHero.m_gang.m_members.TryGetValue(Hero.MyHero.GuidLow, out member) == false)
		{
			return;
		}
		//主城人数
		if(isFull[0])
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(983090014), true);
			return;
		}
		if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._matchA == 0 ||
			Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._matchB == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98309002), true);
			return;
		}
		// The timestamp is updated only when the request is actually sent, so rejected clicks do
		// not restart the wait. For example, with a send at 12.0, a click at 20.5 is dropped and
		// one at 22.0 is sent.
		float	tempTime = UnityEngine.Time.time;
		if (tempTime - m_lastSendTime1 < 10.0f)
		{
			return;
		}
		m_lastSendTime1 = tempTime;
		// The first argument is 1 for the main side; OnClickEnterSub passes 0.
		Hero.MyHero.GameServerSession.m_leagueHandler.SendEnterLeague(1,
			Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs.GetWarId());
	}

	/// <summary>
	/// Same check chain as OnClickEnterMain, but uses isFull[1], its own timer m_lastSendTime2, and
	/// side argument 0.
	/// </summary>
	void OnClickEnterSub()
	{
		if(Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._matchId == 0)
		{
			return;
		}
		if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._startTime >
			Hero.MyHero.GameServerTime)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98309013), true);
			return;
		}
		GangMember member;
		if (Hero.MyHero.m_gang.m_members.TryGetValue(Hero.MyHero.GuidLow, out member) == false)
		{
			return;
		}
		//民居人数
		if(isFull[1])
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(983090014), true);
			return;
		}
		if (Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._matchA == 0 ||
			Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs._matchB == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98309002), true);
			return;
		}
		float	tempTime = UnityEngine.Time.time;
		if (tempTime - m_lastSendTime2 < 10.0f)
		{
			return;
		}
		m_lastSendTime2 = tempTime;
		Hero.MyHero.GameServerSession.m_leagueHandler.SendEnterLeague(0,
			Hero.MyHero.GameServerSession.m_leagueHandler.leagueInfo._matchVs.GetWarId());
	}
	#endregion
}
