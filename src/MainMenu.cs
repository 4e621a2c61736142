/*
 * Drives the collapsible side menu of the main screen and the handlers of its buttons. Show
 * applies the static m_bShowMenu flag to every entry of gbMenu, then calls RefreshPayIcon and
 * RefreshActivityRedPoint, so any toggle or reset also refreshes the pay icon and the activity red
 * dot. Most OnClick handlers check a level, module or state condition and then either pop a hint
 * message or push a form through MainUILayer. OnClickTerritoryCombat scans the cross-server module
 * schedule for the coming week, stores the module it reaches in activeType, and picks the join
 * view or the info view from it.
 */
using UnityEngine;
using System.Collections;
using ZalleVik;
using System.Collections.Generic;
using System;


public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Menu entries toggled together by Show. Indices 4, 10 and 11 are addressed directly, so the
    /// array must hold at least twelve elements. The loop in Show skips null slots.
    /// </summary>
    public GameObject[] gbMenu;
    /// <summary>
    /// Static, so the expanded or collapsed state is shared by every instance and outlives any one
    /// object; ResetMenus sets it back to false.
    /// </summary>
    public static bool m_bShowMenu = false;

    public UISprite iconDir;
    public GameObject gbRdBenefit;
    public UISprite payBtnIcon;
    public GameObject gbRdFirstPay;

    public GameObject activityRedPoint;

    public GameObject sfx_58133;

    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static MainMenu mInstance;

    /// <summary>
    /// Written by the scan loop in OnClickTerritoryCombat and read back through ActiveType. It
    /// starts from CROSS_SIGNUP and can end one past CROSS_PVP.
    /// </summary>
    private Struct_ModuleConfig.EModule activeType;
    /// <summary>
    /// Set by OnClickTerritoryCombat: true when the module it stops on is between its start and end
    /// times, false when that module has not started yet, and left unchanged otherwise.
    /// </summary>
    public bool isActiveStart = false;

    public Struct_ModuleConfig.EModule ActiveType
    {
		get
		{
		    return activeType;
		}
    }

    void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// Activates the object and collapses the menu; Show then hides the entries and refreshes both
    /// icons.
    /// </summary>
    public void ResetMenus()
    {
        gameObject.SetActive(true);
        m_bShowMenu = false;
        Show();
    }

    public void RefreshActivityRedPoint() 
    {
        // Shows the activity red dot when any one of these sources is flagged. The exchange,
        // first-gacha and ranked-reward flags only count while their activity object exists.
        if ((GameSession.Instance.isActivityRed == true) || 
            (Hero.MyHero.GameServerSession.m_GachaHandler.isRed == true)  || 
            (Hero.MyHero.GameServerSession.m_InvestmentHandler.isRed == true)  || 
            (GameSession.Instance.isNewExchangeViewRedPoint == true && GameSession.Instance.m_ActivityExchange != null && ServerDataCache.Instance != null && ServerDataCache.Instance.isOne_treasureCache_RedPoint == true) || 
            (GameSession.Instance.NewMulExchangeViewRedPoint == true && GameSession.Instance.m_ActivityMulExchange != null && ServerDataCache.Instance != null && ServerDataCache.Instance.isMul_treasureCache_RedPoint == true) || 
            (Hero.MyHero.GameServerSession.m_GachaHandler.isFirstRed==true && GameSession.Instance.m_ActivityGacha != null) ||
            (GameSession.Instance.m_Activity_rechargeRewardRandAll != null && GameSession.Instance.isRechargeRewardRandAllRedPoint == true) ||
            (GameSession.Instance.m_Activity_consumeRewardRandAll != null && GameSession.Instance.isConsumeRewardRandAllRedPoint == true)
            ) {
            activityRedPoint.SetActive(true);
        } else {
            activityRedPoint.SetActive(false);
        }
    }

    public void RefreshPayIcon()
    {

        // A zero m_chargeBenefitTime gives the first-charge sprite with its effect on and no red
        // dot, without looking at the benefit list.
        if (Hero.MyHero.m_chargeBenefitTime == 0)
        {
            payBtnIcon.spriteName = "mu_sc";
            sfx_58133.SetActive(true);
            gbRdFirstPay.SetActive(false);
        }
        else 
        {
            foreach (var item in Hero.MyHero.m_firstChargeBenefits)
            {
                BenefitDef.BenefitDefInfo data = BenefitDef.BenefitDefInfo.mTemplateList[item.Value.Id];

                // A benefit applies only if its need_class bitmask shares a bit with the
                // SG_CHECK_VIP value. For example, need_class 6 with value 2 gives 2 and applies,
                // while need_class 6 with value 1 gives 0 and is skipped.
                if (data.need_class != 0 && (data.need_class & Hero.MyHero.GetI32Value((uint)EObjServicePropField.SG_CHECK_VIP)) > 0)
                {
                    // The first applicable benefit that has already been collected switches the
                    // button to the recharge sprite, turns off the effect and the red dot, and
                    // ends the scan.
                    if (item.Value.hadGet == true)
                    {
                        payBtnIcon.spriteName = "mu_cz";
                        sfx_58133.SetActive(false);
                        gbRdFirstPay.SetActive(false);
                        return;
                    }
                }
            }

            // No applicable benefit has been collected, so the first-charge sprite stays and the
            // red dot is shown. The effect object keeps whatever state it already had.
            payBtnIcon.spriteName = "mu_sc";
            gbRdFirstPay.SetActive(true);
        }
    }

    public void Show()
    {

        // Every entry follows the flag first; the checks below then override single entries.
        for(int i = 0; i < gbMenu.Length; i++)
        {
            if (gbMenu[i] != null)
            {
                gbMenu[i].SetActive(m_bShowMenu);
            }
        }

        // Entry 4 stays hidden whenever the plugin reports isFBShow as false, whether the menu is
        // open or not.
        if (AppGame.Instance.m_UnityPlugin.isFBShow == false)
            gbMenu[4].SetActive(false);

        // Entries 10 and 11 are shown only while their activity exists and its mTimeShowEnd is
        // later than the server time. When the menu is collapsed, the loop has already set them to
        // false.
        if (m_bShowMenu)
        {
            if(GameSession.Instance.m_Activity_UpgradeAwardRank != null)
            {
                if(GameSession.Instance.m_Activity_UpgradeAwardRank.mTimeShowEnd > Hero.MyHero.GameServerTime)
                {
                    gbMenu[10].SetActive(true);
                }
                else
                {
                    gbMenu[10].SetActive(false); 
                }
            }
            else
            { 
                 gbMenu[10].SetActive(false); 
            }

            if (GameSession.Instance.m_Activity_rechargeRewardRandAll != null)
            {
                if (GameSession.Instance.m_Activity_rechargeRewardRandAll.mTimeShowEnd > Hero.MyHero.GameServerTime)
                {
                    gbMenu[11].SetActive(true);
                }
                else
                {
                    gbMenu[11].SetActive(false);
                }
            }
            else
            {
                gbMenu[11].SetActive(false);
            }
        }

       


        // The direction arrow turns 180 degrees while the menu is open and returns to 0 when it is
        // closed.
        iconDir.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, m_bShowMenu ? 180 : 0));

        // Called on every Show, so the pay icon and red dot follow the latest hero and session
        // data.
        RefreshPayIcon();
        RefreshActivityRedPoint();
    }

    void OnClickRechargeFind()
    {

    }

    void OnClickActivity()
    {
        // With no cached activities, a hint message is shown instead of the activity form.
        if (ServerDataCache.Instance._activityCache.Count == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000229), true);
            return;
        }

        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_ACTIVITY);
    }

    void OnClickShop()
    {
        // The shop form is opened on its normal-shop tab.
        ShopGemView shopView = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SHOP_PVP_VIEW) as ShopGemView;
        shopView.OnClickNormalShop();
    }

    void OnClickBenefit()
    {
        BenefitView tmpform = (BenefitView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BENEFIT);
    }

    /// <summary>
    /// Opens the same benefit form as OnClickBenefit.
    /// </summary>
    void OnClickLot()
    {
        BenefitView tmpform = (BenefitView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BENEFIT);
    }


    void OnClickQuestion()
    {
        NewQuestionForm tmpform = (NewQuestionForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_QUESTION_FORM);
    }

    void OnClickDaily()
    {

		// When OFPF_KILLORIGHT equals 2, the daily quest form is refused with a hint message.
		if (Hero.MyHero.GetI32Value((uint)EObjFirstPropField.OFPF_KILLORIGHT) == 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000410), true);
            return;
        }

        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_DAILY_QUEST);
    }

    void OnClickShowHideMenu()
    {
        // Flips the shared flag; Show then applies it to all entries.
        m_bShowMenu = !m_bShowMenu;
        Show();
    }

    void CheckDMount()
    {
    }

    void OnClickFirstPay()
    {

        // Uses the same applicability test as RefreshPayIcon. The button opens the pay form on its
        // pay tab exactly when the icon shows the recharge sprite; otherwise the first-charge form
        // opens.
        if (Hero.MyHero.m_chargeBenefitTime != 0)
        {
            foreach (var item in Hero.MyHero.m_firstChargeBenefits)
            {
                BenefitDef.BenefitDefInfo data = BenefitDef.BenefitDefInfo.mTemplateList[item.Value.Id];
                if (data.need_class != 0 && (data.need_class & Hero.MyHero.GetI32Value((uint)EObjServicePropField.SG_CHECK_VIP)) > 0)
                {
                    if(item.Value.hadGet == true)
                    {
                        NewPayForm tmpform1 = (NewPayForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_PAY);
                        tmpform1.OnClickPayTog();
                        return;
                    }

                }

            }
        }



        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FIRSTCHARGEFORM);  
    }

    void OnClickUpgradeAward()
    {
        UpgradeAwardForm tmpform = (UpgradeAwardForm)MainUILayer.Instance.PushFormOne(FormType.FOEM_TYPE_UPGRADE_AWARD_FORM);
        tmpform.OnClickUpgradeAward();
    }
    
    void OnClickPayRank()
    {         
        MainUILayer.Instance.PushFormOne(FormType.FOEM_TYPE_PAY_RANK_VIEW);
    }


    /// <summary>
    /// Returns the seconds from nowDateTime's time of day to the configured time, ignoring the
    /// date. The integer part of configTime is hours and the first two decimals are minutes, so
    /// 20.5 means 20:50 and gives 72000 + 3000 = 75000. At 19:00:00 (68400) the result is 6600; a
    /// negative result means the time has already passed today.
    /// </summary>
    public int GetTimeDiff(float configTime, DateTime nowDateTime)
    {
        int configLeftSecTime = (int)configTime * 3600 + (int)((configTime - (int)configTime) * 100 * 60);
        int nowTime = nowDateTime.Hour * 3600 + nowDateTime.Minute * 60 + nowDateTime.Second;
        int diffTime = configLeftSecTime - nowTime;
        return diffTime;
    }

    void OnClickTerritoryCombat()
    {
        Struct_ModuleConfig _configInfo;
        // Module 182 gates the feature by minimum level. If that entry is missing, no level check
        // is made.
        if (Struct_ModuleConfig.mTemplateList.TryGetValue(182, out _configInfo))
        {
            if (Hero.MyHero.GetLevel() < (Int64)_configInfo.minLv)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000064), _configInfo.minLv), true);
                return;
            }
        }

        // Holds the seconds until a start (positive), the seconds until the current end once a
        // module has started (positive), or a negative value after a module has ended.
        int _min = 0;
        
        System.DateTime serverTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
        // Scans up to seven days, starting today. For each day it walks the modules from
        // CROSS_SIGNUP to CROSS_PVP in order, skipping any without a config or whose week bitmask
        // lacks the bit for that day (bit 0 is Sunday, as in DayOfWeek).
        for (int i = 0; i < 7; ++i)
        {
            int dayIndex = ((int)serverTime.DayOfWeek + i) % 7;
            for (activeType = Struct_ModuleConfig.EModule.CROSS_SIGNUP; activeType <= Struct_ModuleConfig.EModule.CROSS_PVP; ++activeType)
            {
                Struct_ModuleConfig moduleConfig;
                if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)activeType, out moduleConfig))
                {
                    //valid
                    if ((moduleConfig.week & (1 << dayIndex)) != 0)
                    {
                        // Always equals i, the number of days ahead. For example, today Friday (5)
                        // with i = 3 gives dayIndex 1 and an offset of 1 − 5 + 7 = 3.
                        int dayOffset = dayIndex - (int)serverTime.DayOfWeek;
                        if (dayOffset < 0)
                        {
                            dayOffset += 7;
                        }
                        // A positive value means the module opens later, so the scan stops on it
                        // with isActiveStart false.
                        _min = GetTimeDiff(moduleConfig.startOpenTime[0], serverTime) + 86400 * dayOffset;
                        if (_min > 0)//没开始
                        {
                            isActiveStart = false;
                            break;
                        }
                        else
                        {
                            // The module has already started. A positive time to close means it is
                            // running now. A negative value ends the inner loop, and a value of
                            // exactly zero moves on to the next module.
                            _min = GetTimeDiff(moduleConfig.endCloseTime[0], serverTime) + 86400 * dayOffset;
                            if (_min > 0)
                            {
                                isActiveStart = true;
                                break;//开始了
                            }
                            else if (_min < 0)
                            {
                                break;//没活动
                            }
                        }
                    }
                }
            }

            // A positive _min ends the week scan on the current module. A negative one moves
            // activeType to the module after the one that ended. Zero continues with the next day.
            if (_min > 0)
            {
                break;
            }
            else if (_min < 0)
            {
                activeType += 1;
                break;
            }
        }

        // The join view opens only when the scan stays on CROSS_SIGNUP. Every other outcome opens
        // the fight info view, including the case where no module is configured at all (activeType
        // then ends past CROSS_PVP).
        if (activeType == Struct_ModuleConfig.EModule.CROSS_SIGNUP)
        {
            TerritoryJoinView tmpform1 = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_TerritoryJoinView) as TerritoryJoinView;
        }
        else
        {
            StartCoroutine(ShowTerritoryInfoView());
        }
    }

    IEnumerator ShowTerritoryInfoView()
    {
        // The request is sent first, and the form is pushed after a fixed 0.2 second wait without
        // checking for a reply.
        Hero.MyHero.GameServerSession.m_GangHandler.SendRequestmanorGang();
        yield return new WaitForSeconds(0.2f);
        TerritoryFightInfoView tmpform1 = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_TerritoryFightInfoView) as TerritoryFightInfoView;
    }

    void OnClickTrade()
    {
        // UnityHelper.CheckCanEnter gates this entry and the ones below by module id; on false the
        // handler returns without opening anything.
        if (!UnityHelper.CheckCanEnter(116, true))
            return;

        TradeMainView tmpform = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_TradeMain) as TradeMainView;
        // The diamond shop tab is selected by name through Unity's Invoke with zero delay, rather
        // than by a direct call.
        tmpform.Invoke("OnClickDiamondShop", 0);
    }

    void OnClickStrong()
    {
        if (!UnityHelper.CheckCanEnter(113, true))
            return;
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_HELP_STRENGTH);
    }


    void OnClickRanking()
    {
        if (!UnityHelper.CheckCanEnter(114, true))
            return;
        RankingView tmpform = (RankingView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_RANK);
        // As in OnClickTrade, the fight ranking tab is selected by name through Invoke.
        tmpform.Invoke("OnClickFightRank", 0);
    }

    void OnClickAsyncArena()
    {
        if (!UnityHelper.CheckCanEnter(82, true))
            return;
        MainUILayer.Instance.PushForm(FormType.FORM_TYPE_ARENA);
    }

    public void OnClickRateUs()
    {
        // Passes the login id and the low part of the hero guid to the plugin, both as strings.
        AppGame.Instance.m_UnityPlugin.DoEvaluate(Hero.MyHero.GameServerSession.GsLoginId.ToString(), ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid).ToString());
    }

    public void OnClickFacebook()
    {
        // Takes the same arguments as OnClickRateUs.
        AppGame.Instance.m_UnityPlugin.DoFacebookActivity(Hero.MyHero.GameServerSession.GsLoginId.ToString(), ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid).ToString());
    }

    public void SetFaceBookBtn(bool bshow, bool bshowSfx)
    {

    }
}
