/*
 * Browses league match records by group. Opening resets the selection, subscribes to the level
 * grid's select event and builds 8 group rows. Picking a different group index from 0 to 7
 * requests that group's match list. A LEAGUE_MATCH_LIST event rebuilds the record grid from the
 * handler's matchList, sorted, and scrolls back to the top.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class LegionFightRecordForm
	:	TableForm
{
	#region Var
	public UIItemGrid	groupLevelGrid;
	public UIItemGrid	groupRecordGrid;
	int groupLevel = -1;
	#endregion

	#region btn
	void OnSelectChange(UIItemSlot select)
	{
		AudioController.Play("ui_45");
		if (select == null)
		{
			return;
		}

		// Reselecting the current group sends nothing. Resetting groupLevel to -1 on open makes
		// the first selection always send.
		if (select.nIndex >= 0 && select.nIndex < 8
			&& select.nIndex != groupLevel)
		{
			groupLevel	= select.nIndex;
			Hero.MyHero.GameServerSession.m_leagueHandler.SendLeagueMatchList((uint)groupLevel);
		}
	}
	#endregion

	#region override
	protected override void OnOpen()
	{
		base.OnOpen();
		groupLevel			= -1;
		groupLevelGrid.AutoSelect = true;
		// The handler is removed in OnClose, so repeated opens do not stack subscriptions.
		groupLevelGrid._OnSelect += OnSelectChange;
		groupRecordGrid.DataProvider = null;

		groupLevelGrid.RefreshSlots(8);
	}

	protected override void OnClose()
	{
		base.OnClose();
		groupLevelGrid._OnSelect -= OnSelectChange;
	}
	protected override void OnMPEventHandler(MPEventArgs args)
	{
		if (gameObject.activeSelf == false)
		{
			return;
		}
		if (args.Type == MPETypes.LEAGUE_MATCH_LIST)
		{
			RefreshRecordGrid();
		}
	}

	#region grid
	void RefreshRecordGrid()
	{
		List<UIItemData> recordList = new List<UIItemData>();
		Hero.MyHero.GameServerSession.m_leagueHandler.matchList.ForEach(delegate(LeagueMatchResult i)
		{
			recordList.Add(i);
		});
		recordList.Sort(SortRecord);
		groupRecordGrid.DataProvider = recordList;
		ResetViewPostion();
	}

	/// <summary>
	/// Orders records by roundId descending, then by match index ascending. For example, round 2
	/// index 1 comes before round 1 index 0, which comes before round 1 index 3.
	/// </summary>
	int SortRecord(UIItemData data1, UIItemData data2)
	{
		LeagueMatchResult record1	= (LeagueMatchResult)data1;
		LeagueMatchResult record2	= (LeagueMatchResult)data2;
		if (record1._roundId < record2._roundId)
		{
			return 1;
		}
		else if (record1._roundId > record2._roundId)
		{
			return -1;
		}
		else
		{
			if (record1.GetMatchIdx() > record2.GetMatchIdx())
			{
				return 1;
			}
			else if (record1.GetMatchIdx() < record2.GetMatchIdx())
			{
				return -1;
			}
		}
		return 0;
	}
	#endregion
	#endregion

	#region system
	protected override void OnReset()
	{
		base.OnReset();
	}

	void ResetViewPostion()
	{
		UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(groupRecordGrid.gameObject);
		if (scrollView != null)
		{
			scrollView.ResetPosition();
		}
	}
	#endregion
}
