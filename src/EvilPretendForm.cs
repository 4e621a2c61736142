/*
 * Drives the EvilPretend entry panel. On open it asks the team handler for play counts, then fills
 * the level, team, difficulty and reward labels from module config 89 and instance reward 590. A
 * once-per-second countdown started with InvokeRepeating tracks the next opening or closing
 * boundary of the configured daily windows, and sets isActiveOpen and the challenge button sprite.
 * An EVIL_PRETEND_TIMES event, handled only while the panel is active, refreshes the
 * remaining-count label. The find button shows a tips panel listing the matching maps, but only
 * while a window is open.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;
public class EvilPretendForm : TableForm
{
    public UILabel openLevel;
    public UILabel teamNum;
    public UILabel difficult;
    public UIItemGrid rewardGrid;
    public UILabel challengeNum;
    public UISprite btnChallengeSpr;
    public GameObject tips;
    const uint instanceId = 590;
    const int moduleConfigId = 89;
    /// <summary>
    /// Filled by TryGetValue in OnOpen; SetCurrentTimeState reads its startOpenTime and
    /// endCloseTime lists, so the config must be loaded before the countdown runs.
    /// </summary>
    Struct_ModuleConfig moduleConfig;
    /// <summary>
    /// True only while the current server time lies inside a configured window; OnClickFind refuses
    /// to show the map list otherwise.
    /// </summary>
    bool isActiveOpen;
    /// <summary>
    /// Seconds until the next window boundary, counted down by SetTime; it stays -1 until the first
    /// state computation.
    /// </summary>
    int _timeRemain = -1;
    public UIItemGrid mapGrid;
    protected override void OnOpen()
    {
        base.OnOpen();
        // RefreshTimes is not called here; the count label changes only when an EVIL_PRETEND_TIMES
        // event is handled.
        Hero.MyHero.GameServerSession.m_TeamHandler.SendGetEvilPretendTimes();

        tips.SetActive(false);

        // If module config 89 is missing, nothing below runs, and the labels, countdown and reward
        // grid keep their previous content.
        if (Struct_ModuleConfig.mTemplateList.TryGetValue(moduleConfigId,out moduleConfig))
        {
            SetCurrentTimeState();
            openLevel.text = string.Format(DataManager.GetStringLangById(510000790), moduleConfig.minLv);
            if (Hero.MyHero.m_Team == null)
            {
                teamNum.text = DataManager.GetStringLangById(510000791);
                difficult.text = DataManager.GetStringLangById(510000792);
            }
            else
            {
                teamNum.text = string.Format(DataManager.GetStringLangById(510000793), Hero.MyHero.m_Team.GetTeamMemberCount());
                // Starts at 255 so that any member's lastLevel replaces it, and the lowest level
                // in the team sets the shown difficulty. With members at levels 40 and 32, 32 is
                // shown; an empty member table leaves 255.
                byte temp = byte.MaxValue;
                foreach(KeyValuePair<ulong,Character_Info> itr in Hero.MyHero.m_Team.m_members)
                {
                    if (itr.Value.lastLevel < temp)
                    {
                        temp = itr.Value.lastLevel;
                    }
                }
                difficult.text = string.Format(DataManager.GetStringLangById(510000794), temp);
            }

            InstanceReward instanceReward;
            if (InstanceReward.mTemplateList.TryGetValue(instanceId, out instanceReward))
            {
                List<UIItemData> _datas = new List<UIItemData>();
                UIGameItemData silver = new UIGameItemData();
                silver.currencyType = CurrencyType.eSilver;
                silver.number = instanceReward.silver;
                _datas.Add(silver);

                UIGameItemData exp = new UIGameItemData();
                exp.currencyType = CurrencyType.eExp;
                exp.number = instanceReward.exp;
                _datas.Add(exp);

                // lootitemid and lootitemcount are read in parallel by index. Zero ids are
                // skipped, and items that CreateGameItemData cannot build are dropped.
                for (int j = 0; j < instanceReward.lootitemid.Length; j++)
                {
                    if (instanceReward.lootitemid[j] > 0)
                    {
                        UIGameItemData itemData = Item.CreateGameItemData(instanceReward.lootitemid[j], instanceReward.lootitemcount[j]);
                        if (itemData != null)
                        {
                            _datas.Add(itemData);
                        }
                    }
                }

                rewardGrid.DataProvider = _datas;
            }
        }
    }


    private void RefreshTimes()
    {
        // Shows the remaining attempts as limit minus used, next to the limit; with limit 3 and
        // used 1, the text is formatted with 2 and 3.
        challengeNum.text = string.Format(DataManager.GetStringLangById(510000795), Hero.MyHero.GameServerSession.m_TeamHandler.evilPretendlimitTimes - Hero.MyHero.GameServerSession.m_TeamHandler.evilPretendUseTimes, Hero.MyHero.GameServerSession.m_TeamHandler.evilPretendlimitTimes);
    }

    /// <summary>
    /// Called every second by InvokeRepeating. When the count reaches zero it recomputes the state,
    /// which cancels this repeat and starts a new one for the next boundary.
    /// </summary>
    void SetTime()
    {
        _timeRemain -= 1;
        if (_timeRemain <= 0)
        {
            SetCurrentTimeState();
        }
    }

    /// <summary>
    /// Walks the configured windows in order and stops at the first boundary still ahead of now. A
    /// start still ahead means closed until then; otherwise an end still ahead means open until
    /// then. Windows with a non-positive start or end are skipped.
    /// </summary>
    void SetCurrentTimeState()
    {
        // Cancelled first so that calls from SetTime never stack two repeating timers.
        CancelInvoke("SetTime");
        int secondsLeft = 0;
        System.DateTime nowDateTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
        for (int i = 0; i < moduleConfig.startOpenTime.Count; i++)
        {
            if (moduleConfig.startOpenTime[i] <= 0 || moduleConfig.endCloseTime[i] <= 0)
            {
                continue;
            }

            secondsLeft = GetTimeDiff(moduleConfig.startOpenTime[i], nowDateTime);
            if (secondsLeft > 0)
            {
                isActiveOpen = false;
                break;
            }
            secondsLeft = GetTimeDiff(moduleConfig.endCloseTime[i], nowDateTime);
            if (secondsLeft > 0)
            {
                isActiveOpen = true;
                break;
            }
        }
        // A negative value means the last examined boundary has passed, so the state is closed and
        // no timer restarts. Zero, which is what remains when every window was skipped, takes the
        // else branch and rechecks after one second.
        if (secondsLeft < 0)
        {
            isActiveOpen = false;
        }
        else
        {
            _timeRemain = secondsLeft;
            InvokeRepeating("SetTime", 1, 1);
        }

        btnChallengeSpr.spriteName = isActiveOpen ? "AnNiu_1" : "AnNiu_2";
    }


    /// <summary>
    /// Config times hold hours in the integer part and minutes as two decimals, so 20.5 means
    /// 20:50, giving 72000 + 0.5*100*60 = 75000 seconds. The current time of day in seconds is then
    /// subtracted, so the result is positive when the boundary is still ahead today.
    /// </summary>
    int GetTimeDiff(float configTime, System.DateTime nowDateTime)
    {
        return (int)configTime * 3600 + (int)((configTime - (int)configTime) * 100 * 60) - (nowDateTime.Hour * 3600 + nowDateTime.Minute * 60 + nowDateTime.Second);
    }
    /// <summary>
    /// Opens the tips panel and fills its map grid with the same map filter that
    /// EvilPretendFindForm uses.
    /// </summary>
    void RefreshTips()
    {
        tips.SetActive(true);

        List<UIItemData> _datas = new List<UIItemData>();
        foreach (KeyValuePair<uint, MapInfo> kv in MapInfo.mTemplateList)
        {
            if (kv.Value.maptype == (uint)MapDefine.EMapType.NpcFuncMap && kv.Value.subType == (uint)MapDefine.EMapSubType.EvilPretendPKMap)
            {
                _datas.Add(kv.Value);
            }
        }

        mapGrid.DataProvider = _datas;
    }
    #region function

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the panel is hidden, so the count label only updates while it
        // is visible.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (args.Type == MPETypes.EVIL_PRETEND_TIMES)
        {
            RefreshTimes();
        }
    }

    protected override void OnClose()
    {

        base.OnClose();
    }
    protected override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// 在线购买
    /// </summary>
    void OnClickAddTimes()
    {
        Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_MINE_REFRESH_BUY_ENTER_TIMES);
    }
    void OnClickFind()
    {
        // Outside an open window, a message box is shown instead of the map list.
        if (this.isActiveOpen == false)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000796), true);
            return;
        }

        RefreshTips();
    }

    void OnClickCloseFind()
    {
        tips.SetActive(false);
    }

    void OnClickOpenTeamHall()
    {
        // With a team, the player's own team form opens; otherwise the team hall opens on its
        // TeamInfoForm tab with a replaced title.
        if (Hero.MyHero.m_Team != null)
        {
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
        }
        else
        {
            TeamHallForm teamHall = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_TEAM_HALL) as TeamHallForm;
            if (teamHall != null)
            {
                teamHall.SetNextTable("TeamInfoForm",true);
                teamHall.lbl_title.text = DataManager.GetStringLangById(510000797);
            }
        }
    }
    #endregion
}
