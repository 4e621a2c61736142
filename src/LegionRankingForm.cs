/*
 * Lets the player pick one of eight guild groups and lists the ranked guilds of that group.
 * Opening resets the selection, subscribes to the group grid and requests the rank list. When
 * LEAGUE_RANKING_LIST arrives, the group grid is rebuilt with eight slots. A selection then
 * reaches OnSelectChange, which fills the ranking grid from the handler's rankList for the chosen
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class LegionRankingForm : TableForm
{
    public UIItemGrid groupLevelGrid;
    public UIItemGrid groupRankingGrid;

    private int groupLevel = -1;

    private void OnSelectChange(UIItemSlot select)
    {
        if (select == null)
            return;

        AudioController.Play("ui_45");

        // Only indexes 0–7 are accepted. Selecting the current group again does nothing, so the
        // list and its scroll position stay as they are.
        if (select.nIndex >= 0 && select.nIndex < 8 && select.nIndex != groupLevel)
        {
            groupLevel = select.nIndex;

            RefreshRankingGrid();
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        
        // Reset to -1 so that the first selection after opening always counts as a change.
        groupLevel = -1;
        groupLevelGrid.AutoSelect = true;
        groupLevelGrid._OnSelect += OnSelectChange;

        groupLevelGrid.DataProvider = null;
        groupRankingGrid.DataProvider = null;

        Hero.MyHero.GameServerSession.m_leagueHandler.SendLeagueRankList();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Removed on close because OnOpen adds the handler again at every opening.
        groupLevelGrid._OnSelect -= OnSelectChange;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
            return;

        if (args.Type == MPETypes.LEAGUE_RANKING_LIST)
        {
            groupLevelGrid.RefreshSlots(8);
        }
    }

    void RefreshRankingGrid()
    {
        if (groupLevel < 0 || groupLevel >= 8)
        {
            groupRankingGrid.DataProvider = null;
            return;
        }

        // A group that is missing from rankList, or that is empty, clears the grid.
        if (!Hero.MyHero.GameServerSession.m_leagueHandler.rankList.ContainsKey((uint)groupLevel) 
            || Hero.MyHero.GameServerSession.m_leagueHandler.rankList[(uint)groupLevel].Count == 0)
        {
            groupRankingGrid.DataProvider = null;
            return;
        }

        List<UIItemData> groupLevelList = new List<UIItemData>();
        Hero.MyHero.GameServerSession.m_leagueHandler.rankList[(uint)groupLevel].ForEach(delegate(LeagueRank i)
        {
            groupLevelList.Add(i);
        });
        groupRankingGrid.DataProvider = groupLevelList;

        // Scrolls back to the start so that a new list does not appear at the old offset.
        ResetViewPostion();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    private void ResetViewPostion()
    {
        UIScrollView parentSv = NGUITools.FindInParents<UIScrollView>(groupRankingGrid.gameObject);
        if (parentSv != null)
            parentSv.ResetPosition();
    }

}
