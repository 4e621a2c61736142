/*
 * Drives a gang territory battle window: a grid of every manor, a detail panel and a bid panel for
 * the chosen manor, plus battle-start, battle-result and commander-choice panels that hide mainObj
 * while they are open. Opening the form resets the selection and asks the gang handler for manor
 * data. A GANG_MANOR_LIST event then either clears the schedule or runs SetCurrentTimeState. That
 * method finds the current or next scheduled phase, starts the one-second SetTime countdown and
 * redraws the map. SetTime rescans when the countdown reaches zero, and a GANG_MANOR_DETAIL event
 * redraws the bid panel.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

/// <summary>
/// Exposes the most recently awakened form through the static Instance, which Awake sets.
/// </summary>
public class GangTerritoryFightForm : TableForm
{
	public UILabel timeRemain;

	public UIItemGrid mapGrid;

	[HideInInspector]
	public uint selectManorId;

	[HideInInspector]
	public ManorConfig selectManorInfo;

	public GameObject mapInfo;

	public UISprite selectMapLevel;

	public UILabel selectMapName;

	public UILabel selectMapOutputNum;

	public UILabel selectMapOutputNum1;

	public GameObject baseInfoObj;

	public GameObject priceInfoObj;

	public UILabel rewardGangMoney;

	public GameObject luckyRewardObj;

	public UILabel defenderInfo;

	public UILabel attackerInfo;

	public UILabel fightTime;

	public GameObject commanderInfoObj;

	public UISprite commanderIcon;

	public UILabel commanderName;

	public UILabel commanderSetTips;

	/// <summary>
	/// Set to true by RefreshBaseData only when the form was opened with isOpenInNpc true and the
	/// player is gang master; OnClickChangeCommander does nothing without it.
	/// </summary>
	private bool isMineCanChangeCommander;

	public GameObject toPriceBtnObj;

	public GameObject toNpcBtnObj;

	public UIItemGrid selectMapBuyGrid;

	public GameObject selectMapNoBuyObj;

	public GameObject hasSelectMoneyObj;

	public UILabel hasSelectMoney;

	public GameObject selectMoneyObj;

	public UIInput selectMoney;

	/// <summary>
	/// Bid amount in units of 10000: OnClickEnsureMoney sends selectMoneyNum * 10000, so 5 sends
	/// 50000.
	/// </summary>
	private uint selectMoneyNum;

	public UISprite ensureSelectMoneyBtnSpr;

	public UILabel ensureSelectMoneyBtnLbl;

	public GameObject fightStartObj;

	public UILabel fightStartTitle;

	public GameObject fightStartSfx;

	public UILabel attackerName;

	public UILabel attackerCommander;

	public UILabel defencerName;

	public UILabel defencerCommander;

	public UILabel fightStartTime;

	public UISprite fightBtnSpr;

	public UILabel fightBtnLbl;

	public GameObject leftArrow;

	public GameObject rightArrow;

	/// <summary>
	/// Manor shown on the battle-start panel, kept apart from selectManorId so the arrow buttons
	/// can browse battles without changing the map selection.
	/// </summary>
	private uint selectFightManor;

	public GameObject fightResultObj;

	public UIItemGrid fightResultGrid;

	public GameObject fightNoResultObj;

	public GameObject commanderSetObj;

	public UIItemGrid commanderSetGrid;

	public GameObject mainObj;

	/// <summary>
	/// True after OnOpen, which calls InitData(isOpenInNpc: true), and false when InitData runs
	/// with its default; it decides between the bid and go-to-NPC buttons and sets the commander
	/// tip text.
	/// </summary>
	private bool isOpenInNpc;

	private static GangTerritoryFightForm mInstance;

	/// <summary>
	/// Module id of the phase the countdown refers to, set by the scan in SetCurrentTimeState; a
	/// battle belongs to the current phase when its _battleTimeIdx + 66 equals this value.
	/// </summary>
	private Struct_ModuleConfig.EModule activeType;

	/// <summary>
	/// False while waiting for the phase in activeType to start, true while it is running (between
	/// its start and end times).
	/// </summary>
	private bool isActiveStart;

	/// <summary>
	/// Seconds until the next phase boundary; SetTime decrements it once per tick.
	/// </summary>
	private int _timeRemain;

	/// <summary>
	/// When a pending battle phase (ids 66 to 71) is exactly 300 seconds from its start, SetTime
	/// redraws the map once.
	/// </summary>
	public static int COUNT_DOWN_TIME = 300;

	private GangTerritoryMapItemSlot m_gangTerritoryMapItemSlot;

	[HideInInspector]
	public List<ManorBid> hasBuyList = new List<ManorBid>();

	/// <summary>
	/// -1 when the player's gang is not a side in the selected manor's battle, 0 when that side has
	/// no commander, otherwise the commander's player id.
	/// </summary>
	private int commanderId = -1;

	/// <summary>
	/// Time.time of the last enter request; OnClickFight ignores presses within 3 seconds of it.
	/// </summary>
	private float m_lastSendTime;

	public Struct_ModuleConfig.EModule ActiveType => activeType;

	public bool IsActiveStart => isActiveStart;

	public int _TimeRemain => _timeRemain;

	public int CommanderId => commanderId;

	public bool IsOpenInNpc => isOpenInNpc;

	public static GangTerritoryFightForm Instance => mInstance;

	protected override void Awake()
	{
		base.Awake();
		mInstance = this;
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_GANG_TERRITORY_FIGHT;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		// The map's scroll view is under mainObj, which a battle's panel hides and which stays hidden when the form
		// closes on that panel (a map change closes it): an inactive scroll view is not found.
		mainObj.SetActive(true);
		mapGrid.GetComponentInParent<UIScrollView>().ResetPosition();
		// Clears the slot reference so SetMapInfo does not reset the alpha of a slot from a
		// previous opening.
		m_gangTerritoryMapItemSlot = null;
		selectManorId = 0u;
		selectManorInfo = null;
		mapInfo.SetActive(false);
		baseInfoObj.SetActive(false);
		priceInfoObj.SetActive(false);
		commanderSetObj.SetActive(false);
		fightStartObj.SetActive(false);
		fightResultObj.SetActive(false);
		// The reply arrives as a GANG_MANOR_LIST event, which starts the countdown in
		// OnMPEventHandler.
		InitData(isOpenInNpc: true);
	}

	public void InitData(bool isOpenInNpc = false)
	{
		this.isOpenInNpc = isOpenInNpc;
		Hero.MyHero.GameServerSession.m_GangHandler.SendRequestmanorGang();
	}

	protected override void OnClose()
	{
		base.OnClose();
		// Stops the tick started by SetCurrentTimeState; the next opening restarts it once the
		// manor list arrives.
		CancelInvoke("SetTime");
	}

	public GangTerritoryMapItemSlot SetMapInfo
	{
		set
		{
			// Works as a toggle: while the detail panel is open, any assignment, including null,
			// only closes it, and the next assignment makes the new selection.
			if (mapInfo.activeSelf)
			{
				OnClickCloseDetail();
			}
			else
			{
				if (value == null)
				{
					return;
				}
				if (m_gangTerritoryMapItemSlot != null)
				{
					// Dims the previously highlighted slot back to the shared background alpha
					// before highlighting the new one.
					m_gangTerritoryMapItemSlot.mapBg.alpha = GangTerritoryMapItemSlot.bgAlpha;
				}
				m_gangTerritoryMapItemSlot = value;
				m_gangTerritoryMapItemSlot.mapBg.alpha = 1f;
				// A slot without dataConfig keeps the previous selectManorId and selectManorInfo.
				if (m_gangTerritoryMapItemSlot.dataConfig != null)
				{
					selectManorId = m_gangTerritoryMapItemSlot.dataConfig._id;
					selectManorInfo = m_gangTerritoryMapItemSlot.dataConfig;
				}
				// A slot showing its current-fight flag opens the battle-start panel instead of
				// the detail panel.
				if (m_gangTerritoryMapItemSlot.currFightFlag.gameObject.activeSelf)
				{
					selectFightManor = selectManorId;
					RefreshFightStartData();
				}
				else
				{
					RefreshBaseData();
				}
			}
		}
	}

	private void RefreshFightStartData()
	{
		// Without a battle entry for selectFightManor the panel is left unchanged.
		if (!Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic.TryGetValue(selectFightManor, out var value))
		{
			return;
		}
		if (!fightStartObj.activeSelf)
		{
			mainObj.SetActive(false);
			fightStartObj.SetActive(true);
		}
		if (ManorConfig.mTemplateList.TryGetValue(selectFightManor, out var value2))
		{
			fightStartTitle.text = DataManager.GetStringLangById(value2._nameId);
		}
		// Deactivating first means the effect object is enabled again on every refresh, even when
		// it was already showing.
		if (fightStartSfx.activeSelf)
		{
			fightStartSfx.SetActive(false);
		}
		fightStartSfx.SetActive(true);
		// Fills the shared name format with the gang's server id and gang name; the defender line
		// below uses the same format.
		attackerName.text = string.Format(DataManager.GetStringLangById(510001386u), value._attacker._globalGangId._gsId, value._attacker._gangName);
		if (string.IsNullOrEmpty(value._vsData._attackLeader._playerName))
		{
			attackerCommander.text = DataManager.GetStringLangById(510001371u);
		}
		else
		{
			attackerCommander.text = value._vsData._attackLeader._playerName;
		}
		defencerName.text = string.Format(DataManager.GetStringLangById(510001386u), value._defender._globalGangId._gsId, value._defender._gangName);
		if (string.IsNullOrEmpty(value._vsData._defenderLeader._playerName))
		{
			defencerCommander.text = DataManager.GetStringLangById(510001371u);
		}
		else
		{
			defencerCommander.text = value._vsData._defenderLeader._playerName;
		}
		fightStartTime.text = string.Empty;
		fightBtnLbl.text = DataManager.GetStringLangById(510001387u);
		fightBtnSpr.spriteName = "AnNiu_2";
		// The join button is lit only during a running phase and only for a side that belongs to
		// the player's gang; it shows that side's online count against the cap of 20 that
		// OnClickFight enforces.
		if (Hero.MyHero.m_gang != null && isActiveStart)
		{
			if ((long)value._attacker._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && value._attacker._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
			{
				fightBtnLbl.text = string.Format(DataManager.GetStringLangById(510001388u), value._vsData._attackOnlineCount, 20);
				fightBtnSpr.spriteName = "AnNiu_1";
			}
			else if ((long)value._defender._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && value._defender._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
			{
				fightBtnLbl.text = string.Format(DataManager.GetStringLangById(510001388u), value._vsData._defenderOnlineCount, 20);
				fightBtnSpr.spriteName = "AnNiu_1";
			}
		}
		// Shows an arrow only if some other battle in the current phase still has no winner and
		// has both sides set, with a lower manor id for the left arrow and a higher one for the
		// right; these are the same filters OnClickLeftFight and OnClickRightFight use.
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
		foreach (KeyValuePair<uint, ManorBattleVS> item in Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic)
		{
			if (item.Value._battleTimeIdx + 66 == (uint)activeType && item.Value._result._winner._gsId == 0 && item.Value._result._winner._gangId == 0 && item.Value._attacker._globalGangId._gsId != 0 && item.Value._attacker._globalGangId._gangId != 0 && item.Value._defender._globalGangId._gsId != 0 && item.Value._defender._globalGangId._gangId != 0)
			{
				if (item.Key < selectFightManor)
				{
					if (!leftArrow.activeSelf)
					{
						leftArrow.SetActive(true);
					}
				}
				else if (item.Key > selectFightManor && !rightArrow.activeSelf)
				{
					rightArrow.SetActive(true);
				}
			}
		}
	}

	private void RefreshBaseData()
	{
		// Needs a selected slot; after a deselect nothing is redrawn.
		if (!(m_gangTerritoryMapItemSlot == null))
		{
			mapInfo.SetActive(true);
			baseInfoObj.SetActive(true);
			priceInfoObj.SetActive(false);
			selectMapName.text = DataManager.GetStringLangById(m_gangTerritoryMapItemSlot.dataConfig._nameId);
			// The badge sprite name comes from the manor level, so level 3 gives "zd_city3"; the
			// widget is then resized to the sprite's atlas size.
			selectMapLevel.spriteName = "zd_city" + m_gangTerritoryMapItemSlot.dataConfig._level;
			if (selectMapLevel.GetAtlasSprite() != null)
			{
				selectMapLevel.SetDimensions(selectMapLevel.GetAtlasSprite().width, selectMapLevel.GetAtlasSprite().height);
			}
			selectMapOutputNum.text = string.Format(DataManager.GetStringLangById(510001389u), m_gangTerritoryMapItemSlot.dataConfig._corpsmoney);
			selectMapOutputNum1.text = string.Format(DataManager.GetStringLangById(510001389u), m_gangTerritoryMapItemSlot.dataConfig._gangMoneyerverday);
			// Without a selected id or config, only the name, badge and output lines are updated
			// and the rest keeps its old text.
			if (selectManorId == 0 || selectManorInfo == null)
			{
				return;
			}
			// The reward is rounded and then divided by 10000 in integer arithmetic, so 125000
			// shows as 12.
			rewardGangMoney.text = string.Format(DataManager.GetStringLangById(510001390u), Mathf.RoundToInt(selectManorInfo._winnerRewardMoney) / 10000);
			// The lucky-reward mark appears only during the event week and only for manors in the
			// prize box list.
			if (Hero.MyHero.GameServerSession.m_GangHandler.isInWeek == 1 && Hero.MyHero.GameServerSession.m_GangHandler.prizeBox._prizeManorIds.Contains(selectManorId))
			{
				luckyRewardObj.SetActive(true);
			}
			else
			{
				luckyRewardObj.SetActive(false);
			}
			// dataTemp is the manor's current holder; without one, a placeholder text replaces the
			// defender line.
			if (m_gangTerritoryMapItemSlot.dataTemp != null)
			{
				defenderInfo.text = string.Format(DataManager.GetStringLangById(510001391u), m_gangTerritoryMapItemSlot.dataTemp._globalGangId._gsId, m_gangTerritoryMapItemSlot.dataTemp._gangName);
			}
			else
			{
				defenderInfo.text = DataManager.GetStringLangById(510001392u);
			}
			if (Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic.TryGetValue(selectManorId, out var value))
			{
				if (value._attacker != null && value._attacker._globalGangId._gsId != 0 && value._attacker._globalGangId._gangId != 0)
				{
					attackerInfo.text = string.Format(DataManager.GetStringLangById(510001393u), value._attacker._globalGangId._gsId, value._attacker._gangName);
					// The battle's schedule template is found by _battleTimeIdx + 66, the same
					// mapping used for activeType.
					if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)value._battleTimeIdx + 66, out var value2))
					{
						int i;
						// Finds the lowest set bit of the week mask, with bit 0 for Sunday, which
						// is the first scheduled weekday shown.
						for (i = 0; i < 7 && (value2.week & (1 << i)) == 0; i++)
						{
						}
						// startOpenTime stores hours as the integer part and minutes as the
						// hundredths, so 21.5 is shown as 21 and 50.
						fightTime.text = string.Format(DataManager.GetStringLangById(510001394u), DataManager.GetWeekStr((WeekName)i), (int)value2.startOpenTime[0], (int)((value2.startOpenTime[0] - (float)(int)value2.startOpenTime[0]) * 100f));
					}
					// Reset before recomputing so a gang that is no side in this battle hides the
					// commander block.
					commanderId = -1;
					isMineCanChangeCommander = false;
					if (Hero.MyHero.m_gang != null)
					{
						if ((long)value._attacker._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && value._attacker._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
						{
							commanderId = (int)value._vsData._attackLeader._player;
						}
						else if ((long)value._defender._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && value._defender._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
						{
							commanderId = (int)value._vsData._defenderLeader._player;
						}
					}
					if (Hero.MyHero.m_gang != null && commanderId != -1)
					{
						commanderInfoObj.SetActive(true);
						// A commander id of 0 means none is set, so the icon and name are blanked
						// instead of looked up.
						if (commanderId == 0)
						{
							commanderIcon.spriteName = string.Empty;
							commanderName.text = string.Empty;
						}
						else if (Hero.MyHero.m_gang.m_members.TryGetValue((uint)commanderId, out var value3))
						{
							IconSet.Instance.SetPlayerHeadIconClass(commanderIcon, (PlayerClass)value3.cls);
							commanderName.text = value3.playerName;
						}
						// Outside NPC mode a fixed tip is shown; in NPC mode only the gang master
						// gets the change option.
						if (!isOpenInNpc)
						{
							commanderSetTips.text = DataManager.GetStringLangById(510001395u);
						}
						else if (Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_MASTER)
						{
							isMineCanChangeCommander = true;
							commanderSetTips.text = DataManager.GetStringLangById(510001396u);
						}
						else
						{
							commanderSetTips.text = string.Empty;
						}
					}
					else
					{
						commanderInfoObj.SetActive(false);
					}
				}
				else
				{
					attackerInfo.text = string.Empty;
					fightTime.text = string.Empty;
					commanderInfoObj.SetActive(false);
				}
			}
			else
			{
				attackerInfo.text = string.Empty;
				fightTime.text = string.Empty;
				commanderInfoObj.SetActive(false);
			}
			// The bid button appears only when opened through the NPC, otherwise a button to walk
			// there.
			toPriceBtnObj.SetActive(isOpenInNpc);
			toNpcBtnObj.SetActive(!isOpenInNpc);
		}
	}

	private void RefreshPriceData()
	{
		mapInfo.SetActive(true);
		baseInfoObj.SetActive(false);
		priceInfoObj.SetActive(true);
		// Outside the event week, or with no bids, the grid is emptied and the no-bid placeholder
		// shown.
		if (Hero.MyHero.GameServerSession.m_GangHandler.isInWeek == 0 || Hero.MyHero.GameServerSession.m_GangHandler.manorBidList.Count <= 0)
		{
			selectMapBuyGrid.DataProvider = null;
			selectMapNoBuyObj.SetActive(value: true);
		}
		else
		{
			// Copies the bids into a list for the grid, sorted with the highest bid first and, for
			// equal amounts, the earlier _time first.
			List<UIItemData> list = new List<UIItemData>();
			Hero.MyHero.GameServerSession.m_GangHandler.manorBidList.ForEach(delegate(ManorBid i)
			{
				list.Add(i);
			});
			list.Sort(SortManorBidList);
			selectMapBuyGrid.DataProvider = list;
			selectMapNoBuyObj.SetActive(value: false);
			if (Hero.MyHero.m_gang != null)
			{
				foreach (ManorBid manorBid in Hero.MyHero.GameServerSession.m_GangHandler.manorBidList)
				{
					// If the player's gang has already bid, its amount is shown with a greyed
					// button and the method returns before the bid-entry block below.
					if ((long)manorBid._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && manorBid._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
					{
						selectMoneyObj.SetActive(value: false);
						hasSelectMoneyObj.SetActive(value: true);
						hasSelectMoney.text = string.Format(DataManager.GetStringLangById(510001390u), manorBid._money / 10000);
						ensureSelectMoneyBtnSpr.spriteName = "AnNiu_2";
						ensureSelectMoneyBtnLbl.text = DataManager.GetStringLangById(510001397u);
						return;
					}
				}
			}
		}
		// Bid entry opens only while sign-up is running, the gang holds no bought manor and the
		// selected slot's can-buy flag is visible; the input resets to 1, which is 10000.
		if (activeType == Struct_ModuleConfig.EModule.CROSS_SIGNUP && isActiveStart && Hero.MyHero.GameServerSession.m_GangHandler.hasBuyManor._manorId == 0 && m_gangTerritoryMapItemSlot.flagCanBuy.activeSelf)
		{
			selectMoneyObj.SetActive(value: true);
			hasSelectMoneyObj.SetActive(value: false);
			selectMoney.value = "1";
			selectMoneyNum = 1u;
			ensureSelectMoneyBtnSpr.spriteName = "AnNiu_1";
			ensureSelectMoneyBtnLbl.text = DataManager.GetStringLangById(510001398u);
		}
		else
		{
			selectMoneyObj.SetActive(value: false);
			hasSelectMoneyObj.SetActive(value: false);
			ensureSelectMoneyBtnSpr.spriteName = "AnNiu_2";
			ensureSelectMoneyBtnLbl.text = DataManager.GetStringLangById(510001399u);
		}
	}

	/// <summary>
	/// Runs once a second; the hour, minute and second parts come from integer division, so 3725
	/// seconds gives 1, 2 and 5.
	/// </summary>
	private void SetTime()
	{
		if (fightStartObj.activeSelf)
		{
			if (isActiveStart)
			{
				// While a phase runs, the battle panel counts toward its end and lights the join
				// button; before that it counts toward the start.
				fightStartTime.text = string.Format(DataManager.GetStringLangById(510001400u), _timeRemain / 3600, _timeRemain % 3600 / 60, _timeRemain % 60);
				fightBtnSpr.spriteName = "AnNiu_1";
			}
			else
			{
				fightStartTime.text = string.Format(DataManager.GetStringLangById(510001401u), _timeRemain / 3600, _timeRemain % 3600 / 60, _timeRemain % 60);
			}
		}
		if (isActiveStart)
		{
			if (activeType == Struct_ModuleConfig.EModule.CROSS_SIGNUP)
			{
				timeRemain.text = string.Format(DataManager.GetStringLangById(510001402u), _timeRemain / 3600, _timeRemain % 3600 / 60, _timeRemain % 60);
			}
			else
			{
				timeRemain.text = string.Format(DataManager.GetStringLangById(510001400u), _timeRemain / 3600, _timeRemain % 3600 / 60, _timeRemain % 60);
			}
		}
		// Decremented after display, so the label shows the value from before this tick.
		_timeRemain--;
		// Triggers only on the exact second the remaining time equals COUNT_DOWN_TIME before a
		// battle phase starts.
		if (_timeRemain == COUNT_DOWN_TIME && (int)activeType >= 66 && (int)activeType <= 71 && !isActiveStart)
		{
			RefreshMapData();
		}
		// At zero, an open battle panel is redrawn if its phase was pending and closed if it was
		// running, and the scan then picks the next phase.
		if (_timeRemain <= 0)
		{
			if ((int)activeType >= 66 && (int)activeType <= 71 && fightStartObj.activeSelf)
			{
				if (!isActiveStart)
				{
					RefreshFightStartData();
				}
				else
				{
					mainObj.SetActive(true);
					fightStartObj.SetActive(false);
				}
			}
			SetCurrentTimeState();
		}
	}

	private void SetCurrentTimeState()
	{
		// Cancels the old tick first so at most one SetTime repeat runs after the restart below.
		CancelInvoke("SetTime");
		int secondsLeft = 0;
		DateTime dateTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
		// Tries today and the six following days, and on each day every module id from
		// CROSS_SIGNUP to 71 in order. The first one scheduled that weekday whose start is still
		// ahead gives a pending phase; otherwise, if its end is still ahead, a running one.
		for (int i = 0; i < 7; i++)
		{
			// Example: on a Tuesday (2) with i = 1 the weekday is 3 and dayOffset is 1; a start of
			// 20.0 at 21:00 gives 72000 - 75600 + 86400 = 82800 seconds.
			int weekday = ((int)dateTime.DayOfWeek + i) % 7;
			// The loop variable is activeType itself, so after the break it stays on the phase
			// that was found.
			for (activeType = Struct_ModuleConfig.EModule.CROSS_SIGNUP; (int)activeType <= 71; activeType++)
			{
				if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)activeType, out var value) && (value.week & (1 << weekday)) != 0)
				{
					int dayOffset = weekday - (int)dateTime.DayOfWeek;
					if (dayOffset < 0)
					{
						dayOffset += 7;
					}
					secondsLeft = GetTimeDiff(value.startOpenTime[0], dateTime) + 86400 * dayOffset;
					if (secondsLeft > 0)
					{
						isActiveStart = false;
						break;
					}
					secondsLeft = GetTimeDiff(value.endCloseTime[0], dateTime) + 86400 * dayOffset;
					if (secondsLeft > 0)
					{
						isActiveStart = true;
						break;
					}
				}
			}
			if (secondsLeft > 0)
			{
				break;
			}
		}
		// While waiting, the label names the first weekday in the mask and the start time, with
		// different text for sign-up and for battle phases.
		if (!isActiveStart && Struct_ModuleConfig.mTemplateList.TryGetValue((int)activeType, out var value2))
		{
			int j;
			for (j = 0; j < 7 && (value2.week & (1 << j)) == 0; j++)
			{
			}
			if (activeType == Struct_ModuleConfig.EModule.CROSS_SIGNUP)
			{
				timeRemain.text = string.Format(DataManager.GetStringLangById(510001403u), DataManager.GetWeekStr((WeekName)j), (int)value2.startOpenTime[0], (int)((value2.startOpenTime[0] - (float)(int)value2.startOpenTime[0]) * 100f));
			}
			else
			{
				timeRemain.text = string.Format(DataManager.GetStringLangById(510001404u), DataManager.GetWeekStr((WeekName)j), (int)value2.startOpenTime[0], (int)((value2.startOpenTime[0] - (float)(int)value2.startOpenTime[0]) * 100f));
			}
		}
		// If no phase was found, secondsLeft is zero or negative, so the next tick reaches zero again and
		// repeats this scan.
		_timeRemain = secondsLeft;
		// Zero delay draws the label at once, then it repeats every second.
		InvokeRepeating("SetTime", 0f, 1f);
		RefreshMapData();
	}

	private int GetTimeDiff(float configTime, DateTime nowDateTime)
	{
		// Seconds from now until configTime today, negative once it has passed; for example, 8.5
		// is 8:50, so 28800 + 3000 - 28800 at 08:00:00 gives 3000.
		return (int)configTime * 3600 + (int)((configTime - (float)(int)configTime) * 100f * 60f) - (nowDateTime.Hour * 3600 + nowDateTime.Minute * 60 + nowDateTime.Second);
	}

	private void RefreshMapData()
	{
		List<UIItemData> list = new List<UIItemData>();
		// Rebuilds the grid from every configured manor, using the gang's holding entry where one
		// exists, and collects the entries held by the player's gang into hasBuyList.
		hasBuyList.Clear();
		foreach (KeyValuePair<uint, ManorConfig> mTemplate in ManorConfig.mTemplateList)
		{
			if (Hero.MyHero.GameServerSession.m_GangHandler.gangManorDic.TryGetValue(mTemplate.Key, out var value))
			{
				if (Hero.MyHero.m_gang != null && (long)value._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && value._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
				{
					hasBuyList.Add(value);
				}
				list.Add(value);
			}
			else
			{
				list.Add(mTemplate.Value);
			}
		}
		mapGrid.DataProvider = list;
		// Keeps the selected slot at full alpha after the grid is refilled.
		if (m_gangTerritoryMapItemSlot != null)
		{
			m_gangTerritoryMapItemSlot.mapBg.alpha = 1f;
		}
		// Redraws whichever panel of the detail view is visible so it shows the new data.
		if (mapInfo.activeSelf)
		{
			if (baseInfoObj.activeSelf)
			{
				RefreshBaseData();
			}
			else if (priceInfoObj.activeSelf)
			{
				RefreshPriceData();
			}
		}
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events are ignored while the form's object is inactive.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (args.Type == MPETypes.GANG_MANOR_LIST)
		{
			// Outside the event week there is no schedule: the countdown value and label are
			// cleared and only the map is drawn.
			if (Hero.MyHero.GameServerSession.m_GangHandler.isInWeek == 0)
			{
				activeType = Struct_ModuleConfig.EModule.CROSS_SIGNUP;
				isActiveStart = false;
				_timeRemain = 0;
				timeRemain.text = string.Empty;
				RefreshMapData();
			}
			else
			{
				SetCurrentTimeState();
			}
		}
		if (args.Type == MPETypes.GANG_MANOR_DETAIL)
		{
			RefreshPriceData();
		}
	}

	private int SortManorBidList(UIItemData data1, UIItemData data2)
	{
		ManorBid manorBid = (ManorBid)data1;
		ManorBid manorBid2 = (ManorBid)data2;
		if (manorBid._money < manorBid2._money)
		{
			return 1;
		}
		if (manorBid._money > manorBid2._money)
		{
			return -1;
		}
		if (manorBid._money == manorBid2._money)
		{
			if (manorBid._time < manorBid2._time)
			{
				return -1;
			}
			if (manorBid._time > manorBid2._time)
			{
				return 1;
			}
			return 1;
		}
		return 0;
	}

	private int SortResultList(UIItemData data1, UIItemData data2)
	{
		ManorBattleVS manorBattleVS = (ManorBattleVS)data1;
		ManorBattleVS manorBattleVS2 = (ManorBattleVS)data2;
		if (manorBattleVS._battleTimeIdx < manorBattleVS2._battleTimeIdx)
		{
			return 1;
		}
		if (manorBattleVS._battleTimeIdx > manorBattleVS2._battleTimeIdx)
		{
			return -1;
		}
		if (manorBattleVS._manorId > manorBattleVS2._manorId)
		{
			return 1;
		}
		if (manorBattleVS._manorId < manorBattleVS2._manorId)
		{
			return -1;
		}
		return 0;
	}

	private void OnClickFightResult()
	{
		mainObj.SetActive(false);
		fightResultObj.SetActive(true);
		List<UIItemData> list = new List<UIItemData>();
		foreach (KeyValuePair<uint, ManorBattleVS> manorBattle in Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic)
		{
			// Keeps battles that have at least one side set and a winner set.
			if (((manorBattle.Value._attacker._globalGangId._gsId != 0 && manorBattle.Value._attacker._globalGangId._gangId != 0) || (manorBattle.Value._defender._globalGangId._gsId != 0 && manorBattle.Value._defender._globalGangId._gangId != 0)) && manorBattle.Value._result._winner != null && manorBattle.Value._result._winner._gsId != 0 && manorBattle.Value._result._winner._gangId != 0)
			{
				list.Add(manorBattle.Value);
			}
		}
		if (list.Count == 0)
		{
			fightNoResultObj.SetActive(value: true);
			fightResultGrid.DataProvider = null;
		}
		else
		{
			fightNoResultObj.SetActive(value: false);
			list.Sort(SortResultList);
			fightResultGrid.DataProvider = list;
		}
	}

	private void OnClickCloseFightResult()
	{
		mainObj.SetActive(true);
		fightResultObj.SetActive(false);
	}

	private void OnClickLeftFight()
	{
		// Finds the nearest lower manor id among battles that pass the arrow filters; 0 serves as
		// the none-found value.
		uint manorId = 0u;
		foreach (KeyValuePair<uint, ManorBattleVS> manorBattle in Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic)
		{
			if (manorBattle.Value._battleTimeIdx + 66 == (uint)activeType && manorBattle.Value._result._winner._gsId == 0 && manorBattle.Value._result._winner._gangId == 0 && manorBattle.Value._attacker._globalGangId._gsId != 0 && manorBattle.Value._attacker._globalGangId._gangId != 0 && manorBattle.Value._defender._globalGangId._gsId != 0 && manorBattle.Value._defender._globalGangId._gangId != 0 && manorBattle.Key < selectFightManor && manorBattle.Key > manorId)
			{
				manorId = manorBattle.Key;
			}
		}
		if (manorId == 0)
		{
			return;
		}
		selectFightManor = manorId;
		RefreshFightStartData();
	}

	private void OnClickRightFight()
	{
		// Finds the nearest higher manor id among the same battles; 65535 serves as the none-found
		// value.
		uint manorId = 65535u;
		foreach (KeyValuePair<uint, ManorBattleVS> manorBattle in Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic)
		{
			if (manorBattle.Value._battleTimeIdx + 66 == (uint)activeType && manorBattle.Value._result._winner._gsId == 0 && manorBattle.Value._result._winner._gangId == 0 && manorBattle.Value._attacker._globalGangId._gsId != 0 && manorBattle.Value._attacker._globalGangId._gangId != 0 && manorBattle.Value._defender._globalGangId._gsId != 0 && manorBattle.Value._defender._globalGangId._gangId != 0 && manorBattle.Key > selectFightManor && manorBattle.Key < manorId)
			{
				manorId = manorBattle.Key;
			}
		}
		if (manorId == 65535)
		{
			return;
		}
		selectFightManor = manorId;
		RefreshFightStartData();
	}

	private void OnClickFight()
	{
		// Checks in order: the player has a gang, the phase is running, the battle exists
		// (silently ignored otherwise), and the player's gang is one side. Each side then checks
		// the cap of 20 online members and a team, and sends at most one request per 3 seconds.
		if (Hero.MyHero.m_gang == null)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001405u), yesOrNo: true);
		}
		else if (!isActiveStart)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001406u), yesOrNo: true);
		}
		else if (!Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic.TryGetValue(selectFightManor, out var value))
		{
		}
		else if ((long)value._attacker._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && value._attacker._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
		{
			if (value._vsData._attackOnlineCount >= 20)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001407u), yesOrNo: true);
			}
			else if (Hero.MyHero.m_Team != null)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100678u), yesOrNo: true);
			}
			else
			{
				float time = Time.time;
				if (time - m_lastSendTime < 3f)
				{
					return;
				}
				m_lastSendTime = time;
				Hero.MyHero.GameServerSession.m_GangHandler.SendEnterManor(selectFightManor);
			}
		}
		else if ((long)value._defender._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && value._defender._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
		{
			if (value._vsData._defenderOnlineCount >= 20)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001407u), yesOrNo: true);
			}
			else if (Hero.MyHero.m_Team != null)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100678u), yesOrNo: true);
			}
			else
			{
				float time2 = Time.time;
				if (time2 - m_lastSendTime < 3f)
				{
					return;
				}
				m_lastSendTime = time2;
				Hero.MyHero.GameServerSession.m_GangHandler.SendEnterManor(selectFightManor);
				Debug.Log("SendEnterManor");
			}
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001408u), yesOrNo: true);
		}
	}

	private void OnClickCloseFight()
	{
		mainObj.SetActive(true);
		fightStartObj.SetActive(false);
	}

	private void OnClickCloseDetail()
	{
		// Dims and forgets the slot, so the next SetMapInfo assignment selects fresh.
		if (m_gangTerritoryMapItemSlot != null)
		{
			m_gangTerritoryMapItemSlot.mapBg.alpha = GangTerritoryMapItemSlot.bgAlpha;
			m_gangTerritoryMapItemSlot = null;
		}
		mapInfo.SetActive(false);
		baseInfoObj.SetActive(false);
		priceInfoObj.SetActive(false);
	}

	private void OnClickChangeCommander()
	{
		if (Hero.MyHero.m_gang != null && isMineCanChangeCommander)
		{
			mainObj.SetActive(false);
			commanderSetObj.SetActive(true);
			List<UIItemData> list = new List<UIItemData>();
			// Lists the current commander first, followed by the other members; commanderId -1 or
			// 0 matches no member key.
			if (commanderId > 0 && Hero.MyHero.m_gang.m_members.TryGetValue((uint)commanderId, out var value))
			{
				list.Add(value);
			}
			foreach (KeyValuePair<uint, GangMember> member in Hero.MyHero.m_gang.m_members)
			{
				if (member.Key != commanderId)
				{
					list.Add(member.Value);
				}
			}
			commanderSetGrid.DataProvider = list;
		}
	}

	public void OnClickCloseCommanderChange()
	{
		mainObj.SetActive(true);
		commanderSetObj.SetActive(false);
	}

	private void OnClickOpenPriceDetail()
	{
		// The panel itself is drawn by RefreshPriceData when the GANG_MANOR_DETAIL event arrives.
		if (selectManorId != 0)
		{
			Hero.MyHero.GameServerSession.m_GangHandler.SendManorBidList(selectManorId);
		}
	}

	private void OnClickGotoNpc()
	{
		// A result of 0 means no NPC has the manor sign-up flag, so nothing happens.
		int npcIdByFunction = DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MANOR_SIGN);
		if (npcIdByFunction != 0)
		{
			Hero.MyHero.AutoWayToNpc((uint)npcIdByFunction, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0u);
			// After the player starts walking, forms are popped down to the main view.
			MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
		}
	}

	private void OnClickOpenBaseDetail()
	{
		RefreshBaseData();
	}

	public void OnClickAddMoney()
	{
		selectMoneyNum++;
		selectMoney.value = selectMoneyNum.ToString();
	}

	public void OnClickReduceMoney()
	{
		// The minimum is 1 (10000); trying to go lower shows a message and keeps the value.
		if (selectMoneyNum > 1)
		{
			selectMoneyNum--;
			selectMoney.value = selectMoneyNum.ToString();
		}
		else if (selectMoneyNum <= 1)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100639u), yesOrNo: true);
		}
	}

	public void OnInputMoneyChanged()
	{
		// A failed parse leaves result at 0, which is accepted here and rejected later by
		// CheckMoneyLimitErr; a negative entry resets the input to 10.
		int.TryParse(selectMoney.value.Trim(), out var result);
		if (result < 0)
		{
			selectMoneyNum = 10u;
			selectMoney.value = selectMoneyNum.ToString();
		}
		else
		{
			selectMoneyNum = (uint)result;
		}
	}

	private void OnClickEnsureMoney()
	{
		// Checks in order: the player has a gang, sign-up is running, the gang has bought no
		// manor, the slot can be bought, and the player is master. Only then are the limits
		// checked and the bid sent, with 12 sent as 120000.
		if (Hero.MyHero.m_gang == null)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001405u), yesOrNo: true);
		}
		else if (activeType != Struct_ModuleConfig.EModule.CROSS_SIGNUP || (activeType == Struct_ModuleConfig.EModule.CROSS_SIGNUP && !isActiveStart))
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001409u), yesOrNo: true);
		}
		else if (Hero.MyHero.GameServerSession.m_GangHandler.hasBuyManor._manorId != 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001410u), yesOrNo: true);
		}
		else if (!m_gangTerritoryMapItemSlot.flagCanBuy.activeSelf)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001411u), yesOrNo: true);
		}
		else if (Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_MASTER)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100379u), yesOrNo: true);
		}
		else if (!CheckMoneyLimitErr())
		{
			Hero.MyHero.GameServerSession.m_GangHandler.SendManorBid((int)selectMoneyNum * 10000, selectManorId);
		}
	}

	/// <summary>
	/// Returns true after showing a message when the bid times 10000 is below _bidMin, above
	/// _bidMax or above the gang's money, or when the manor has no config; returns false when the
	/// bid may be sent.
	/// </summary>
	private bool CheckMoneyLimitErr()
	{
		ManorConfig data = ManorConfig.GetData(selectManorId);
		if (data != null)
		{
			if (selectMoneyNum * 10000 < data._bidMin)
			{
				HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100639u), data._bidMin / 10000), yesOrNo: true);
				return true;
			}
			if (selectMoneyNum * 10000 > data._bidMax)
			{
				HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100640u), data._bidMax / 10000), yesOrNo: true);
				return true;
			}
			if (selectMoneyNum * 10000 > Hero.MyHero.m_gang.m_gangInfo.money)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001412u), yesOrNo: true);
				return true;
			}
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001413u), yesOrNo: true);
			return true;
		}
		return false;
	}

	private void OnClickClose()
	{
		AudioController.Play("ui_44");
		Form.SafeClose(FormType.FORM_TYPE_GANG_TERRITORY_FIGHT);
	}

	private void OnClickMoneyDes1()
	{
		// Opens the currency tip form for the gang gold currency.
		GameTipMoney gameTipMoney = (MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney);
		gameTipMoney.SetMoney(CurrencyType.eGangGold);
	}
}
