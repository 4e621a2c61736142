/*
 * Drives a tabbed benefits panel. Each left-hand toggle swaps in a sub-table by name through
 * SetNextTable, and six red-dot sprites in iconTis mark tabs with something to claim. Opening the
 * panel asks the server for benefit info, decides whether the seven-day tab stays visible and
 * selects the sign-in tab. Server events and currency attribute changes only act while the panel
 * is active; events call Dirty(), and OnReset recomputes the dots, the currency labels and the
 * grid layout. Update keeps checking level benefits each frame, so the level dot can light before
 * the server reports a reward as claimable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZalleVik;
public class BenefitView : TableForm
{
    public static BenefitView mInstance;
    public UILabel lblGold;
    public UILabel lblSilver;
    public UILabel lblBindGold;
    /// <summary>
    /// Index 0 is the sign-in tab and index 1 the seven-day tab, as OnClickSign, OnClickSevenReward
    /// and ShowSevenDayTog use them.
    /// </summary>
    public UIToggle[] toggles;
    public UIGrid leftGrid;
    /// <summary>
    /// Filled by ShowBenefitPoint: 0 sign-in, 1 level, 2 online, 4 activity and 5 seven-day, while
    /// 3 is only switched off here.
    /// </summary>
    public UISprite[] iconTis = new UISprite[6];
    /// <summary>
    /// When the seven-day toggle is hidden, the active toggles are restacked with no gap, each one
    /// cellHeight below the last. With cellHeight 80 and toggles 0, 2 and 3 active, they land at y
    /// 0, -80 and -160.
    /// </summary>
    public void ShowSevenDayTog(bool isShow)
    {
        toggles[1].gameObject.SetActive(isShow);
        if (!isShow)
        {
            int index = 0;
            for (int i = 0; i < toggles.Length; ++i)
            {
                if (toggles[i].gameObject.activeSelf)
                {
                    toggles[i].transform.localPosition = new Vector3(0,-index * leftGrid.cellHeight,0);
                    index++;
                }
            }
        }
        
        leftGrid.Reposition();
    }
    /// <summary>
    /// Registered in Awake; it refreshes currency labels only for gold, money and bound money, and
    /// only while the panel is active.
    /// </summary>
    private void myOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (attrId == (uint)enAttrType.eatGold ||
            attrId == (uint)enAttrType.eatMoney ||
            attrId == (uint)enAttrType.eatBindMoney)
            showMoney();
    }

    private void showMoney()
    {
        RefreshCurrencyNum();
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
    }

    protected override void Start()
    {
        base.Start();
     
    }

    protected override void OnOpen()
    {
        GameSession.Instance.m_BenefitHandler.SendGetBenefitInfo();
        base.OnOpen();
        // The deadline is eight days after the hero's creation time, and its Unix timestamp is
        // turned into a display string by GetShowCommonDiffTime.
        uint startTime = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((uint)enAttrType.eatCreateTime);
        DateTime createDay = UnityHelper.ConvertIntDatetime(startTime);
        DateTime nextLoginTime = createDay.AddDays(8);
        uint backTime = UnityHelper.DateTimeToUnixTimestamp(nextLoginTime);
        string timeShow = UnityHelper.GetShowCommonDiffTime(backTime);
        // The tab is hidden only when that string equals localized text 510000503; any other
        // result keeps it visible.
        if (timeShow == DataManager.GetStringLangById(510000503))
        {
            ShowSevenDayTog(false);
        }
        else
        {
            ShowSevenDayTog(true);
        }
        OnClickSign();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
        ShowBenefitPoint();
        showMoney();
        leftGrid.Reposition();
    }

    /// <summary>
    /// While the level dot is off, scans the level benefits the hero holds that fit the hero's
    /// class (need_class 0 means any class). A benefit not yet taken or claimable whose level
    /// condition is met turns the dot on, which stops the scan until ShowBenefitPoint clears it.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (iconTis[1].gameObject.activeSelf == false)
        {
            Hero.benefitinfo benefitInfo;
            for (int i = 0; i < Hero.MyHero.benefitDefInfoList.Count; ++i)
            {
                BenefitDef.BenefitDefInfo info = Hero.MyHero.benefitDefInfoList[i];
                if (!Hero.MyHero.m_benefits.TryGetValue(info.id, out benefitInfo))
                {
                    continue;
                }
                if (((info.need_class != 0 && info.need_class == (uint)Hero.MyHero.Class) || info.need_class == 0) &&
                    info.type == (uint)Hero.benefit_type.level)
                {
                    if (!benefitInfo.hadGet && !benefitInfo.CanGet)
                    {
                        // The reward is treated as due once the hero's level reaches the
                        // condition, even before the server sets CanGet.
                        if (info.condition <= Hero.MyHero.Level)
                        {
                            iconTis[1].gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each benefit loop breaks at its first claimable, untaken match. Dot 0 can be lit either by
    /// DataManager.HaveSignBenefit or by the day-window loop at the end.
    /// </summary>
    void ShowBenefitPoint()
    {
        iconTis[0].gameObject.SetActive(DataManager.HaveSignBenefit());
        iconTis[1].gameObject.SetActive(false);
        iconTis[2].gameObject.SetActive(false);
        iconTis[3].gameObject.SetActive(false);
        iconTis[4].gameObject.SetActive(ActivityView.GetActivity() != null);
        iconTis[5].gameObject.SetActive(DataManager.CanSevenRedTip());
        Hero.benefitinfo benefitInfo;
        foreach (KeyValuePair<uint, BenefitDef.BenefitDefInfo> kp in BenefitDef.BenefitDefInfo.mTemplateList)
        {
            if (!Hero.MyHero.m_benefits.TryGetValue(kp.Value.id, out benefitInfo))
            {
                continue;
            }
            if (((kp.Value.need_class != 0 && kp.Value.need_class == (uint)Hero.MyHero.Class) || kp.Value.need_class == 0) &&
                kp.Value.type == (uint)Hero.benefit_type.level)
            {
                if (!benefitInfo.hadGet && benefitInfo.CanGet)
                {
                    iconTis[1].gameObject.SetActive(true);
                    break;
                }
            }
        }

        foreach (KeyValuePair<uint, BenefitDef.BenefitDefInfo> kp in BenefitDef.BenefitDefInfo.mTemplateList)
        {
            if (!Hero.MyHero.m_benefits.TryGetValue(kp.Value.id, out benefitInfo))
            {
                continue;
            }
            if (((kp.Value.need_class != 0 && kp.Value.need_class == (uint)Hero.MyHero.Class) || kp.Value.need_class == 0) &&
                kp.Value.type == (uint)Hero.benefit_type.online)
            {
                if (!benefitInfo.hadGet && benefitInfo.CanGet)
                {
                    iconTis[2].gameObject.SetActive(true);
                    break;
                }
            }
        }
        // The day count is folded into a repeating 90-day cycle of three 30-day blocks, and only
        // type-3 rewards in the current block count. For 65 days the window is (60, 90]; 95 days
        // becomes 5, giving (0, 30].
        uint continuousDay = Hero.MyHero.m_continuousdays;
        if (continuousDay >= 90)
        {
            continuousDay %= 90;
        }
        uint curMonth = continuousDay / 30;
        uint upLimit = (curMonth + 1) * 30;
        uint downLimit = 30 * curMonth;
        foreach (KeyValuePair<uint, Hero.benefitinfo> kp in Hero.MyHero.m_benefits)
        {
            if (kp.Value.condition > downLimit && kp.Value.condition <= upLimit && kp.Value.type == 3)
            {
                if (kp.Value.CanGet && !kp.Value.hadGet)
                {
                    iconTis[0].gameObject.SetActive(true);
                    break;
                }
            }
            else if (kp.Value.type == 4)
            {
                if (kp.Value.CanGet && !kp.Value.hadGet)
                {
                    iconTis[0].gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Runs the same day-window test as ShowBenefitPoint and returns true on the first claimable
    /// match. It returns false when nothing matches, including when the hero has no benefits.
    /// </summary>
    public static bool HaveSignBenefit()
    {
        uint continuousDay = Hero.MyHero.m_continuousdays;
        if (continuousDay >= 90)
        {
            continuousDay %= 90;
        }
        uint curMonth = continuousDay / 30;
        uint upLimit = (curMonth + 1) * 30;
        uint downLimit = 30 * curMonth;
        foreach (KeyValuePair<uint, Hero.benefitinfo> kp in Hero.MyHero.m_benefits)
        {
            if (kp.Value.condition > downLimit && kp.Value.condition <= upLimit && kp.Value.type == 3)
            {
                if (kp.Value.CanGet && !kp.Value.hadGet)
                {
                    return true;
                }
            }
            else if (kp.Value.type == 4)
            {
                if (kp.Value.CanGet && !kp.Value.hadGet)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Groups achievements by limitDay 1 to 7. An achievement counts when its progress reaches
    /// conditionnum, the hero is at least limitDay days old, and bit j of achievementFlag[limitDay
    /// - 1] is clear. Here j is the achievement's position within its day's group, in template
    /// enumeration order.
    /// </summary>
    bool CanSevenRedTip()
    {
        uint[] markList = new uint[7];
        Dictionary<int, List<UIItemData>> mTemplateSevenList = new Dictionary<int, List<UIItemData>>();
        for (int i = 1; i <= 7; i++)
        {
            mTemplateSevenList[i] = new List<UIItemData>();
            foreach (KeyValuePair<uint, Achievement> kp in Achievement.mTemplateList)
            {
                if (kp.Value.limitDay == i)
                {
                    mTemplateSevenList[i].Add(kp.Value);
                }
            }
        }
        for (int i = 1; i <= 7; i++)
        {
            for (int j = 0; j < mTemplateSevenList[i].Count; j++)
            {
                Achievement achievement = mTemplateSevenList[i][j] as Achievement;
                AchievementData achievementData;
                if (Hero.MyHero._achievements.TryGetValue(achievement.conditionid, out achievementData))
                {
                    if (achievementData.num < achievement.conditionnum)
                    {
                        continue;
                    }
                    if (Hero.MyHero.GetCreateDay() < achievement.limitDay)
                    {
                        continue;
                    }
                    // For the third achievement of day 2, j = 2, so the mask is 4, and the
                    // achievement counts while achievementFlag[1] & 4 is 0.
                    if (((uint)Hero.MyHero.achievementFlag[achievement.limitDay - 1] & (1 << j)) == 0)
                    {
                        markList[i - 1] = 1;
                    }
                }
            }
        }
        for (int i = 0; i < markList.Length; i++)
        {
            if (markList[i] == 1)
                return true;
        }
        return false;
    }

       /// <summary>
       /// Lights the icon and returns true only for a claimable, untaken benefit; otherwise it
       /// leaves the icon as it is.
       /// </summary>
       bool CanGet(Hero.benefitinfo benefitInfo,UISprite icon)
    {
        bool hadGet = false;
        if (!benefitInfo.hadGet && benefitInfo.CanGet)
        {
            hadGet = true;
            icon.gameObject.SetActive(true);
        }
        return hadGet;
    }

    void OnDestroy()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
        mInstance = null;
    }


    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_BENEFIT);
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BENEFIT;
    }

    /// <summary>
    /// Setting the toggle keeps the highlight in step when this is called from code, as OnOpen
    /// does.
    /// </summary>
    public void OnClickSign()
    {
        SetNextTable("SignBenefit",true);
        toggles[0].value = true;
    }

    public void OnClickSevenReward()
    {
        SetNextTable("SevenRewardView",true);
        toggles[1].value = true;
    }

    void OnClickOnline()
    {
        SetNextTable("OnlineBenefit",true);
        AudioController.Play("ui_13");
    }
    public void OnClickLotView()
    {
        SetNextTable("LotteryView",true);
        AudioController.Play("ui_13");
    }

    void OnClickLv()
    {
        SetNextTable("UIBenefitLv",true);
    }

    public void OnClickActiveCode() 
    {
        SetNextTable("ActiveCodeView", true);
    }

    public void OnClickBeliefExchange()
    {
        SetNextTable("BeliefExchangeView", true);
    }

    /// <summary>
    /// Opens only when ActivityView reports an activity; otherwise it pops localized message
    /// 510000504.
    /// </summary>
    public void OnClickLvBenefit()
    {
        if (ActivityView.GetActivity() != null)
        {
            SetNextTable("LevelBenifitView", true);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000504), true);
        }
    }

    /// <summary>
    /// Benefit claims, benefit updates and achievement replies call Dirty(); other event types are
    /// ignored.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!this.gameObject.activeSelf)
            return;

        MPETypes code = args.Type;
        switch (code)
        {
            case MPETypes.BENEFITGET:
            case MPETypes.BENEFIT_UPDATE:
            case MPETypes.ACHIEVEMENT_GET_BACK:
            case MPETypes.ACHIEVEMENT_REWARD_GET_BACK:
                Dirty();
                break;
        }
    }

    public override bool IsShowCamera3DScene()
    {
        return false;
    }


}
