/*
 * Shows the guild's and the player's league statistics and the guild's past matches. Opening
 * clears the match grid and sends two requests through the league handler. The answers arrive
 * later as LEAGUE_GANG_MATCH_INFO and LEAGUE_PLAYER_MATCH_INFO events. Each event re-reads its
 * record from the handler and fills its half of the form, so the two halves refresh independently
 * and in either order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class LegionProgressForm : TableForm
{
    public UILabel myGangMatchNum;
    public UILabel myGangMatchWins;
    public UILabel myGangMatchWinRate;
    public UILabel myGangCurrentRank;
    public UILabel myGangMaxRank;
    
    public UILabel mineMatchNum;
    public UILabel mineMatchWins;
    public UILabel mineMatchWinRate;
    public UILabel mineKillEnemy;
    public UILabel mineKillGuard;
    public UILabel mineGetCrystal;
    
    public UIItemGrid myGangProgressGrid;

    LeagueMatchRecord gangMatchRecord;
    PlayerLeagueRecord playerMatchRecord;

    protected override void OnOpen()
    {
        base.OnOpen();
        // Cleared so that matches from an earlier opening are not shown until the new record
        // arrives.
        myGangProgressGrid.DataProvider = null;

        Hero.MyHero.GameServerSession.m_leagueHandler.SendLeagueRecord();
        Hero.MyHero.GameServerSession.m_leagueHandler.SendPlayerLeagueRecord();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is inactive are dropped; the data is requested again
        // on the next opening.
        if (gameObject.activeSelf == false)
            return;

        if (args.Type == MPETypes.LEAGUE_GANG_MATCH_INFO)
        {
            RefreshGangMatchInfo();
        }

        if (args.Type == MPETypes.LEAGUE_PLAYER_MATCH_INFO)
        {
            RefreshPlayerMatchInfo();
        }
    }

    void RefreshGangMatchInfo()
    {
        gangMatchRecord = Hero.MyHero.GameServerSession.m_leagueHandler.gangMatchRecord;
        myGangMatchNum.text = string.Format(DataManager.GetStringLangById(510001539), gangMatchRecord._gangLeagueRecord._sum);
        myGangMatchWins.text = string.Format(DataManager.GetStringLangById(510001540), gangMatchRecord._gangLeagueRecord._win, gangMatchRecord._gangLeagueRecord._sum - gangMatchRecord._gangLeagueRecord._win);
        // A zero match count gets a fixed text instead of a rate, which also avoids dividing by
        // zero.
        if (gangMatchRecord._gangLeagueRecord._sum == 0)
        {
            myGangMatchWinRate.text = DataManager.GetStringLangById(510001541);
        }
        else
        {
            // The rate is clamped to 0–1 and then scaled to a percentage: 3 wins of 4 matches
            // gives 0.75 × 100 = 75.
            myGangMatchWinRate.text = string.Format(DataManager.GetStringLangById(510001542), Mathf.Clamp01((float)gangMatchRecord._gangLeagueRecord._win / gangMatchRecord._gangLeagueRecord._sum) * 100);
        }
        string legionLevelName = string.Empty;
        // A _rankIdx of -1 means no current rank; otherwise it is 0-based and splits into grades
        // of 8 steps each.
        if (gangMatchRecord._rankIdx == -1)
        {
            myGangCurrentRank.text = DataManager.GetStringLangById(510001543);
        }
        else
        {
            // The grade is rankIdx / 8 and the step is rankIdx % 8 + 1, so rankIdx 10 gives grade
            // 1, step 3. A grade beyond the table leaves the name empty instead of throwing.
            if (UnitDef.LeagueGradeStr.Length > gangMatchRecord._rankIdx / 8)
            {
                legionLevelName = UnitDef.LeagueGradeStr[gangMatchRecord._rankIdx / 8];
            }
            myGangCurrentRank.text = string.Format(DataManager.GetStringLangById(510001544), legionLevelName, gangMatchRecord._rankIdx % 8 + 1);
        }
        legionLevelName = string.Empty;
        // _topestRank is 1-based, with 0 meaning none, so one is subtracted before the same split:
        // 9 gives grade 1, step 1.
        if (gangMatchRecord._gangLeagueRecord._topestRank == 0)
        {
            myGangMaxRank.text = DataManager.GetStringLangById(510001545);
        }
        else
        {
            if (UnitDef.LeagueGradeStr.Length > (gangMatchRecord._gangLeagueRecord._topestRank - 1) / 8)
            {
                legionLevelName = UnitDef.LeagueGradeStr[(gangMatchRecord._gangLeagueRecord._topestRank - 1) / 8];
            }
            myGangMaxRank.text = string.Format(DataManager.GetStringLangById(510001546), legionLevelName, (gangMatchRecord._gangLeagueRecord._topestRank - 1) % 8 + 1);
        }

        List<UIItemData> myGangProgressList = new List<UIItemData>();
        gangMatchRecord._matchList.ForEach(delegate(LeagueMatchResult i)
        {
            myGangProgressList.Add(i);
        });
        // Newest match first; see SortProgressList.
        myGangProgressList.Sort(SortProgressList);
        myGangProgressGrid.DataProvider = myGangProgressList;
    }

    /// <summary>
    /// Comparison for List.Sort that orders by _time descending. When b is later than a it returns
    /// 1, so b goes before a. Both items must be LeagueMatchResult or the casts throw.
    /// </summary>
    private int SortProgressList(UIItemData data1, UIItemData data2)
    {
        LeagueMatchResult a = (LeagueMatchResult)data1;
        LeagueMatchResult b = (LeagueMatchResult)data2;

        if (b._time > a._time)
            return 1;
        else if (b._time < a._time)
            return -1;
        return 0;
    }

    /// <summary>
    /// Same layout as the guild half, filled from the player's record and extended with enemy kill,
    /// guard kill and crystal totals.
    /// </summary>
    void RefreshPlayerMatchInfo()
    {
        playerMatchRecord = Hero.MyHero.GameServerSession.m_leagueHandler.playerMatchRecord;
        mineMatchNum.text = string.Format(DataManager.GetStringLangById(510001539), playerMatchRecord._sum);
        mineMatchWins.text = string.Format(DataManager.GetStringLangById(510001540), playerMatchRecord._win, playerMatchRecord._sum - playerMatchRecord._win);
        if (playerMatchRecord._sum == 0)
        {
            mineMatchWinRate.text = DataManager.GetStringLangById(510001541);
        }
        else
        {
            mineMatchWinRate.text = string.Format(DataManager.GetStringLangById(510001542), Mathf.Clamp01((float)playerMatchRecord._win / playerMatchRecord._sum) * 100);
        }
        mineKillEnemy.text = string.Format(DataManager.GetStringLangById(510001559), playerMatchRecord._killPlayerNum);
        mineKillGuard.text = string.Format(DataManager.GetStringLangById(510001560), playerMatchRecord._killArrowNum);
        mineGetCrystal.text = string.Format(DataManager.GetStringLangById(510001561), playerMatchRecord._mineCrystal);
    }

    protected override void OnReset()
    {
        base.OnReset();
    }
    
}
