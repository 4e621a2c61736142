/*
 * Shows the results of a league battle as two sortable player lists, defenders from the blue list
 * and attackers from the red list, taken from the session's league handler. OnOpen does nothing
 * unless the hero is on the gang punish battle map. Otherwise it sets isMajor from the map
 * subtype, fills the title, and shows either live kill totals (when m_Result is zero) or a
 * win/lose sprite. It then sorts both lists by kills. The click handlers sort the handler's own
 * lists in place and hand them to the grids.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class LegionLeagueResultForm : TableForm
{
	public UILabel fightingTitle;
	public GameObject resultTitleObj;
	public UISprite isWin;
	public GameObject allKillNumsObj;
	public UILabel defendKillNum;
	public UILabel attackKillNum;
	public UIToggle[] toggleKillSort;
	public UILabel[] lblIsDestroyGuard;
	public GameObject[] objRewardContribute;
	

	public UIItemGrid defenderGrid;
	public UIItemGrid attackerGrid;

	/// <summary>
	/// Set in Awake and read through Instance; it stays null until the first Awake.
	/// </summary>
	private static LegionLeagueResultForm mInstance = null;
	
	/// <summary>
	/// Set on each open from the map subtype; it picks the guard label text and whether the third
	/// sort uses killArrowNum or crystalMine.
	/// </summary>
	private bool isMajor = true;

	public bool IsMajor
	{
		get {return isMajor; }
	}
	
	public static LegionLeagueResultForm Instance
	{
		get { return LegionLeagueResultForm.mInstance; }
	}
	
	void Awake ()
	{
		base.Awake ();
		LegionLeagueResultForm.mInstance = this;
	}
	
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_LEGIONLEAGUE_RESULT;
	}
	
	protected override void OnOpen()
	{
		base.OnOpen();
		// Returning early leaves every label, toggle and grid as an earlier open left it.
		if(Hero.MyHero.mapInfo == null ||Hero.MyHero.mapInfo.maptype != (uint)MapType.MAPTYPE_GANGPUNISHBATTLE)
		{
			return;
		}
		RefreshCurrencyNum();
		// Reward/contribution objects appear only once m_Result is nonzero.
		for(int i = 0 ;i<objRewardContribute.Length;i++)
		{
			if(Hero.MyHero.GameServerSession.m_leagueHandler.m_Result != 0)
			{
				objRewardContribute[i].SetActive(true);
			}
			else
			{
				objRewardContribute[i].SetActive(false);
			}
			
		}
		if(Hero.MyHero.mapInfo.subType == (uint)LEAGUE_AREA_SUBTYPE.AREA_CENTER)
		{
			isMajor = true;
			for(int i = 0 ;i<lblIsDestroyGuard.Length;i++)
			{
				lblIsDestroyGuard[i].text = DataManager.GetStringLangById(510001534);
			}
		}
		else
		{
			isMajor = false;
			for(int i = 0 ;i<lblIsDestroyGuard.Length;i++)
			{
				lblIsDestroyGuard[i].text = DataManager.GetStringLangById(510001535);
			}
		}
		if(Hero.MyHero.GameServerSession.m_leagueHandler.m_Result == 0)
		{
			fightingTitle.text = isMajor ? DataManager.GetStringLangById(510001536): DataManager.GetStringLangById(510001537);
			resultTitleObj.SetActive(false);
			allKillNumsObj.SetActive(true);
			defendKillNum.text = GameSession.Instance.m_leagueHandler.m_dkillCount.ToString();
			attackKillNum.text = GameSession.Instance.m_leagueHandler.m_akillCount.ToString();
		}
		else
		{
			fightingTitle.text =DataManager.GetStringLangById(520000553);
			resultTitleObj.SetActive(true);
			allKillNumsObj.SetActive(false);
			
			// m_Result is compared with the player's gang Id, so the success sprite shows only
			// when they are equal. A zero result never reaches this branch.
			if(Hero.MyHero.GameServerSession.m_leagueHandler.m_Result == Hero.MyHero.m_gang.m_gangInfo.Id)
			{
				isWin.spriteName = "lbl_success_2";
			}
			else
			{
				isWin.spriteName = "lbl_fail_4";
			}
		}
		// Every toggle is switched on, but both grids are then ordered by kills no matter which
		// toggle ends up selected.
		for(int i = 0;i < toggleKillSort.Length; ++i)
		{
			toggleKillSort[i].value = true;
		}
		OnClickKillSortL();
		OnClickKillSortR ();
	}
	
	protected override void OnReset()
	{
		base.OnReset();
	}
	
	protected override void OnClose()
	{
		base.OnClose();
	}
	/// <summary>
	/// Descending comparator: it returns 1 when the first item has fewer kills. With killNum 5 and
	/// 9, the item with 9 sorts first. Ties return 0, and List.Sort is not stable, so tied rows may
	/// change order. The cast throws if an item is not a LeagueResult. The four comparators below
	/// follow the same pattern on other fields.
	/// </summary>
	private int KillSort(UIItemData data1,UIItemData data2)
	{
		LeagueResult eData1 =  (LeagueResult)data1;
		LeagueResult eData2 =  (LeagueResult)data2;
		
		if(eData1.killNum < eData2.killNum)
		{
			return 1;
		}
		else if(eData1.killNum > eData2.killNum)
		{
			return -1;
		}
		return 0;
	}
	
	private int MaxKillSort(UIItemData data1,UIItemData data2)
	{
		LeagueResult eData1 =  (LeagueResult)data1;
		LeagueResult eData2 =  (LeagueResult)data2;
		
		if(eData1.maxkillPlayrenum < eData2.maxkillPlayrenum)
		{
			return 1;
		}
		else if(eData1.maxkillPlayrenum > eData2.maxkillPlayrenum)
		{
			return -1;
		}
		return 0;
	}
	private int DestroyGuardSort(UIItemData data1,UIItemData data2)
	{
		LeagueResult eData1 =  (LeagueResult)data1;
		LeagueResult eData2 =  (LeagueResult)data2;
		
		if(eData1.killArrowNum < eData2.killArrowNum)
		{
			return 1;
		}
		else if(eData1.killArrowNum > eData2.killArrowNum)
		{
			return -1;
		}
		return 0;
	}
	
	private int GetCrystalSort(UIItemData data1,UIItemData data2)
	{
		LeagueResult eData1 =  (LeagueResult)data1;
		LeagueResult eData2 =  (LeagueResult)data2;
		
		if(eData1.crystalMine < eData2.crystalMine)
		{
			return 1;
		}
		else if(eData1.crystalMine > eData2.crystalMine)
		{
			return -1;
		}
		return 0;
	}
	
	private int ContributeSort(UIItemData data1,UIItemData data2)
	{
		LeagueResult eData1 =  (LeagueResult)data1;
		LeagueResult eData2 =  (LeagueResult)data2;
		
		if(eData1.gangContribute < eData2.gangContribute)
		{
			return 1;
		}
		else if(eData1.gangContribute > eData2.gangContribute)
		{
			return -1;
		}
		return 0;
	}
	private void OnClickKillSortL()
	{
		// tmpList is the handler's list itself, not a copy, so Sort reorders the shared data
		// before it is assigned to the grid.
		List<UIItemData> tmpList = Hero.MyHero.GameServerSession.m_leagueHandler.m_lstResultBlue;
		tmpList.Sort(KillSort);
		defenderGrid.DataProvider = tmpList;
	}
	private void OnClickMaxKillSortL()
	{
		List<UIItemData> tmpList = Hero.MyHero.GameServerSession.m_leagueHandler.m_lstResultBlue;
		tmpList.Sort(MaxKillSort);
		defenderGrid.DataProvider = tmpList;
	}
	/// <summary>
	/// This sort uses isMajor, so it depends on OnOpen having set that value for the current map.
	/// </summary>
	private void OnClickDestroyGuardSortL()
	{
		List<UIItemData> tmpList = Hero.MyHero.GameServerSession.m_leagueHandler.m_lstResultBlue;
		if(isMajor)
		{
			tmpList.Sort(DestroyGuardSort);
		}
		else
		{
			tmpList.Sort(GetCrystalSort);
		}
		defenderGrid.DataProvider = tmpList;
	}
	private void OnClickContributeSortL()
	{
		List<UIItemData> tmpList = Hero.MyHero.GameServerSession.m_leagueHandler.m_lstResultBlue;
		tmpList.Sort(ContributeSort);
		defenderGrid.DataProvider = tmpList;
	}
	
	private void OnClickKillSortR()
	{
		// Mirrors the left-side handlers, using the red list and attackerGrid.
		List<UIItemData> tmpList = Hero.MyHero.GameServerSession.m_leagueHandler.m_lstResultRed;
		tmpList.Sort(KillSort);
		attackerGrid.DataProvider = tmpList;
	}
	private void OnClickMaxKillSortR()
	{
		List<UIItemData> tmpList = Hero.MyHero.GameServerSession.m_leagueHandler.m_lstResultRed;
		tmpList.Sort(MaxKillSort);
		attackerGrid.DataProvider = tmpList;
	}
	private void OnClickDestroyGuardSortR()
	{
		List<UIItemData> tmpList = Hero.MyHero.GameServerSession.m_leagueHandler.m_lstResultRed;
		if(isMajor)
		{
			tmpList.Sort(DestroyGuardSort);
		}
		else
		{
			tmpList.Sort(GetCrystalSort);
		}
		attackerGrid.DataProvider = tmpList;
	}
	private void OnClickContributeSortR()
	{
		List<UIItemData> tmpList = Hero.MyHero.GameServerSession.m_leagueHandler.m_lstResultRed;
		tmpList.Sort(ContributeSort);
		attackerGrid.DataProvider = tmpList;
	}
	
	void OnClickClose()
	{
		SafeClose ();
	}
}
