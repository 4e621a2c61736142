/*
 * Drives the achievement window. It has a menu grid with one total entry and six achievement
 * types, a per-type grid of grouped achievements with a detail panel, and a score-reward widget.
 * Opening builds the menu with ReadMenuData. ShowTotalPro then fills the per-type progress rows by
 * loading each type in turn through ReadAchiveTypeData into m_lstAchiveMent and the achievement
 * grid. Choosing a menu entry either shows attribute totals or reloads that type into the same
 * shared list and grid, which the one-key claim and the claim check also read. Server replies
 * arrive through OnMPEventHandler, which rebuilds the score, the current type and the menu, in
 * that order.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;


/// <summary>
/// Menu entry for the main grid. Type 0 is the total entry and 1 to 6 are achievement types.
/// ReadMenuData sets bred when an achievement of that type meets its condition.
/// </summary>
public class AchieveMenu : UIItemData
{
    public string name;
    public uint id;
    public bool bred;
    public int type;
}

public class AchieveData : UIItemData
{
    public string name;
    public string info;
    public string reward;
    public string state;
    public uint pro;
    public uint proMax;
    public uint totalNum;
    public uint finishNum;

    private List<UIItemData> achieveList = new List<UIItemData>();
}

/// <summary>
/// Only the enabled instance is reachable through Instance; it is cleared again on disable.
/// </summary>
public class AchievementNewForm : TableForm
{

    public UIItemGrid mainClassGrid;
    public GameObject gbTotal;
    public GameObject gbPerDetail;

    public GameObject gbTotalAttri;

    public GameObject bgTotalPro;
    public UISlider[] sliderper;
    public UILabel[] lblperPro;
    public UILabel[] lblperName;

    public UISlider sliderPerAll;
    public UILabel lblPerAllNum;

    public UISlider totalPercent;
    public UILabel totalPercentLbl;

    public UISprite rewardSpr;
    public UISprite rewardQuality;
    public UILabel rewardNum;
    public GameObject rewardSfx;
    /// <summary>
    /// Reward tier id the claim button will request. A value of 0 means nothing can be claimed, and
    /// RefreshScore resets it to 0 on every call before deciding.
    /// </summary>
    private byte rewardCanGetId;

    public UIItemGrid attributeAdded;

    public UIItemGrid achievementGrid;
    public UIToggle achievementSort1;
    public GameObject achievementDetailBtn;
    public GameObject achievementDetail;
    public UILabel achieveName;
    public UILabel achieveDesc;
    public UILabel achieveProgress;
    public UILabel achieveScore;
    public UILabel achieveReward1;
    public UILabel achieveState1;
    public UILabel achieveReward2;
    public UILabel achieveState2;
    public GameObject achieveTitleBtn;

    public UIButton btnOneKeyGet;

    /// <summary>
    /// OnOpen sets these so that the first toggle is on and the second is off.
    /// </summary>
    public UIToggle[] ts;

    // 成就切换类型
    [HideInInspector]
    public uint selectAchievementType;

    /// <summary>
    /// Holds the data of selectAchievementSlot; it is null whenever no slot is selected.
    /// </summary>
    private AchievementSlot selectAchievementSlot;
    private Achievement selectAchievement;

    // 成就切换排序类型
    private AchievementSortType selectSortType;
    public enum AchievementSortType
    {
        ACHIEVEMENT_SORT_TYPE_ALL = 0,              // 显示所有成就
        ACHIEVEMENT_SORT_TYPE_ATTR = 1,             // 显示成就属性
        ACHIEVEMENT_SORT_TYPE_TITLE = 2,            // 显示成就称号
    }
    /// <summary>
    /// Setting a slot deselects the old one, selects the new one and loads its achievement. The
    /// detail button is shown, and an open detail panel is redrawn, only when that slot has data.
    /// Setting null only clears the old selection and leaves the detail widgets as they were.
    /// </summary>
    public AchievementSlot SelectAchievementSlot
    {
        set
        {
            if (selectAchievementSlot != null)
            {
                selectAchievementSlot.IsSelected = false;
            }

            selectAchievementSlot = value;

            if (selectAchievementSlot != null)
            {
                selectAchievementSlot.IsSelected = true;

                selectAchievement = selectAchievementSlot.GetAchievementData();
                if (selectAchievement != null)
                {
                    if (achievementDetailBtn.activeSelf == false)
                    {
                        achievementDetailBtn.SetActive(true);
                    }
                    if (achievementDetail.activeSelf)
                    {
                        RefreshDetail();
                    }
                }
            }

            return;
        }
    }

    public AchievementSortType SelectSortType
    {
        get { return selectSortType; }
    }

    static private AchievementNewForm mInstance = null;

    static public AchievementNewForm Instance
    {
        get { return mInstance; }
    }

    /// <summary>
    /// Returns true as soon as any of the hero's achievement records meets its condition, counting
    /// only records whose condition proto and achievement template are both found. Records missing
    /// either are skipped. It returns false outright when CheckCanEnter(115) fails.
    /// </summary>
    static public bool IsHasNewAchievement()
    {
        if (false == UnityHelper.CheckCanEnter(115))
        {
            return false;
        }

        AchievementProto tempAPT;
        foreach (KeyValuePair<uint, AchievementData> kvp in Hero.MyHero._achievements)
        {
            Achievement tempAC;
            if (AchievementProto.mTemplateList.TryGetValue(kvp.Value.conditionProtoId, out tempAPT) &&
                Achievement.mTemplateList.TryGetValue(kvp.Value.achievenemId, out tempAC))
            {
                // Condition type 80 is met when progress is at or below the target; every other
                // type is met when progress is at or above it. For example, with target 10, num 8
                // meets type 80 but not the others.
                if (tempAPT.conditiontype == 80)
                {
                    if (kvp.Value.num <= tempAC.conditionnum)
                    {
                        return true;
                    }
                }
                else
                {
                    if (kvp.Value.num >= tempAC.conditionnum)
                    {
                        return true;
                    }
                }
                
            }
        }

        return false;
    }

    /// <summary>
    /// Marks the form dirty only when attribute 16, 17 or 18 changes; other attribute ids are
    /// ignored.
    /// </summary>
    private void mySelfOnAtrDataChanged(uint attrId)
    {
        if (attrId == 16u ||
            attrId == 17u ||
            attrId == 18u)
        {
            this.Dirty(true);
        }
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEWACHIEVEMENT;
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    #region 界面初始化

    /// <summary>
    /// OnDisable removes exactly what is added here, so the two must stay in step, or handlers
    /// would pile up across enable cycles.
    /// </summary>
    private void OnEnable()
    {
        mInstance = this;

        mainClassGrid.AutoSelect = true;
        mainClassGrid._OnSelect += OnSelectMainType;


        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += this.mySelfOnAtrDataChanged;
    }

    private void OnDisable()
    {
        mInstance = null;
        mainClassGrid._OnSelect -= OnSelectMainType;

        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= this.mySelfOnAtrDataChanged;
    }


    // 刷新成就所有子类型
    private void RefreshSubTypeGrid()
    {
        // Any selection is dropped first and the detail button and panel are hidden, because the
        // slot they point at is about to be rebuilt.
        if(selectAchievementSlot != null)
        {
            selectAchievementSlot.IsSelected = false;
            selectAchievementSlot = null;
            selectAchievement = null;
            achievementDetailBtn.SetActive(false);
            achievementDetail.SetActive(false);
        }

        
        // 判断ID是否合法
        if (false == AchievementProto.achievementTypeDic.ContainsKey(selectAchievementType))
        {
            // An id missing from the table empties the grid instead of reaching the dictionary
            // index below.
            achievementGrid.DataProvider = null;
        }
        else
        {
            // One slot per condition group of the selected type; the scroll view is reset so the
            // list starts from its origin.
            achievementGrid.RefreshSlots(AchievementProto.achievementTypeDic[selectAchievementType].Count);
            achievementGrid.transform.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    void OnSelectMainType(UIItemSlot select)
    {
        // The slot is stored even when null, because the server-reply handler runs this method
        // again with it.
        m_selectMenuslot = select;
        if (select == null)
        {
            return;
        }
        m_selectMenu = select.GetItemData<AchieveMenu>();

        // Type 0 shows the attribute totals. Any other type loads its achievements into
        // m_lstAchiveMent, whose length then sets the slot count.
        if (m_selectMenu.type == 0)
        {
            gbTotal.SetActive(true);
            gbPerDetail.SetActive(false);
            RefreshAttributes();
        }
        else
        {
            gbTotal.SetActive(false);
            gbPerDetail.SetActive(true);

            int totalnum = 0;
            int pernum = 0;
            ReadAchiveTypeData((uint)m_selectMenu.type);
            achievementGrid.transform.GetComponent<UIScrollView>().ResetPosition();

            achievementGrid.RefreshSlots(m_lstAchiveMent.Count);

            // Counts are read from the built slots: each slot's num is summed against the length
            // of its lst. For example, slots with num 2, 1, 0 and lists of 3, 2, 4 show 3/9 and a
            // slider at about 0.33.
            AchievementSlot[] lstSlots = achievementGrid.GetComponentsInChildren<AchievementSlot>();

            for (int i = 0; i < lstSlots.Length; i++)
            {
                totalnum += lstSlots[i].num;
                pernum += lstSlots[i].lst.Count;
            }

            // 成就完成进度
            lblPerAllNum.text = string.Format("{0}/{1}", totalnum, pernum);
            sliderPerAll.value = (float)totalnum / (float)pernum;

            bool isCanGetRewards = false;

            // The break leaves only the inner loop, but the flag stays true, so the button is
            // enabled if any achievement of the type is claimable.
            foreach (List<UIItemData> tlst in m_lstAchiveMent)
            {
                foreach (UIItemData data in tlst)
                {
                    Achievement achieve = data as Achievement;
                    if (achieve.state == AchievementData.FinishedState.Can_Reward)
                    {
                        isCanGetRewards = true;
                        break;
                    }
                }
            }
            UnityHelper.SetBtn(btnOneKeyGet, isCanGetRewards);

            achievementGrid.onCustomSort = this.CustomSort;
        }
    }
    /// <summary>
    /// Compares two slots by their data state. Equal states give 0; otherwise the first slot comes
    /// first only when its state value is 4, and comes after in every other case.
    /// </summary>
    int CustomSort(Transform t1, Transform t2)
    {
        int d1 = (int)t1.gameObject.GetComponent<AchievementSlot>().nowData.state;
        int d2 = (int)t2.gameObject.GetComponent<AchievementSlot>().nowData.state;
        if (d1 == d2)
        {
            return 0;
        }
        else if (d1 == 4 )
        {
            return -1;
        }
        else
        {
            return 1;
        }

    }
    private AchieveMenu m_selectMenu;
    private UIItemSlot m_selectMenuslot;
    /// <summary>
    /// After ReadMenuData this holds one total entry followed by six type entries. ShowTotalPro
    /// indexes it from 1 to 6.
    /// </summary>
    private List<UIItemData> m_lstMenu = new List<UIItemData>();
    /// <summary>
    /// Achievements of the currently loaded type, one inner list per condition group that has any
    /// entries. Grid slot counts follow its length.
    /// </summary>
    public List<List<UIItemData>> m_lstAchiveMent = new List<List<UIItemData>>();
    /// <summary>
    /// Rebuilds m_lstAchiveMent for one type; an unknown type leaves it empty. For each condition
    /// proto, the achievements listed under its id in DataManager.ComAchievement are changed in
    /// place. Each gets the hero's record (null when the hero has none), the proto and a freshly
    /// computed state. These shared objects therefore carry this data wherever else they are held.
    /// Groups that end up with no entries are not added.
    /// </summary>
    private void ReadAchiveTypeData(uint type)
    {
        m_lstAchiveMent.Clear();

        Dictionary<uint, List<AchievementProto>> achievements;
        if (AchievementProto.achievementTypeDic.TryGetValue(type, out achievements))
        {
            foreach (KeyValuePair<uint, List<AchievementProto>> kvp in achievements)
            {
                List<UIItemData> lst = new List<UIItemData>();
                foreach (AchievementProto proto in kvp.Value)
                {
                    List<Achievement> temp;
                    if (DataManager.Instance.ComAchievement.TryGetValue(proto.id, out temp))
                    {
                        AchievementData data;
                        Hero.MyHero._achievements.TryGetValue(proto.id, out data);

                        for (int i = 0; i < temp.Count; i++)
                        {
                            temp[i]._data = data;
                            temp[i]._proto = proto;
                            temp[i].state = AchievementData.CanGetReward(temp[i]);
                            lst.Add(temp[i]);
                        }

                    }
                }
                if (lst.Count > 0)
                {
                    m_lstAchiveMent.Add(lst);
                }
            }
        }


    }

    /// <summary>
    /// Sends one request per achievement of the currently loaded type whose state is Can_Reward;
    /// nothing is sent when none qualifies.
    /// </summary>
    private void OnClickGetAll()
    {
        List<uint> lst = new List<uint>();
        foreach (List<UIItemData> tlst in m_lstAchiveMent)
        {
            foreach (UIItemData data in tlst)
            {
                Achievement achieve = data as Achievement;
                if (achieve.state == AchievementData.FinishedState.Can_Reward)
                {
                    lst.Add(achieve.id);
                }
            }
        }

        foreach (uint item in lst)
        {
            Hero.MyHero.GameServerSession.SendAchievementFinished(item);
        }
    }
    /// <summary>
    /// Switches the total panel from the progress rows to the attribute list.
    /// </summary>
    private void ShowTotalAttr()
    {
        AudioController.Play("ui_45");
        gbTotalAttri.SetActive(true);
        bgTotalPro.SetActive(false);
        RefreshAttributes();
    }
    /// <summary>
    /// Fills seven rows: rows 0 to 5 for types 1 to 6, and row 6 for the sum. sliderper and
    /// lblperPro therefore need seven entries, and m_lstMenu must already hold the six type
    /// entries. Each type is loaded into the shared list and grid in turn, so afterwards both hold
    /// the data of type 6.
    /// </summary>
    private void ShowTotalPro()
    {
        AudioController.Play("ui_45");
        gbTotalAttri.SetActive(false);
        bgTotalPro.SetActive(true);
        int totalnum = 0;
        int pernum = 0;
        for (int i = 1; i <= 6; i++)
        {
            int tempnum = 0;
            int temppernum = 0;

            // Uses the same loading and slot counting as OnSelectMainType, so each row matches
            // what that type's own view shows.
            ReadAchiveTypeData((uint)i);
            achievementGrid.RefreshSlots(m_lstAchiveMent.Count);

            AchievementSlot[] lstSlots = achievementGrid.GetComponentsInChildren<AchievementSlot>();

            for (int m = 0; m < lstSlots.Length; m++)
            {
                tempnum += lstSlots[m].num;
                temppernum += lstSlots[m].lst.Count;
            }

            // Menu index i matches type i because entry 0 is the total entry.
            AchieveMenu temp = m_lstMenu[i] as AchieveMenu;
            lblperName[i - 1].text = temp.name;
            lblperPro[i - 1].text = string.Format("{0}/{1}", tempnum, temppernum);
            sliderper[i - 1].value = (float)tempnum / (float)temppernum;
            totalnum += tempnum;
            pernum += temppernum;
        }

        lblperPro[6].text = string.Format("{0}/{1}", totalnum, pernum);
        sliderper[6].value = (float)totalnum / (float)pernum;

    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // 刷新成就主类型
        ReadMenuData();
        mainClassGrid.DataProvider = m_lstMenu;
        // The reward icon and quality frame are set for CurrencyType.eBindGold.
        DataManager.GetCurrencyQualitySprite(CurrencyType.eBindGold, rewardQuality);
        DataManager.GetIconPathByMoneyType(rewardSpr, CurrencyType.eBindGold, true);
        RefreshScore();

        ShowTotalPro();

        ts[0].value = true;
        ts[1].value = false;
    }


    /// <summary>
    /// Scans reward tiers in enumeration order. cb ends as the last tier the score reaches before
    /// the scan stops at next, the first tier it does not reach. With tiers 1, 2, 3 at 100, 200 and
    /// 300 and a score of 250, cb is tier 2 and the label reads 250/300. When rid is below cb.id
    /// and tier rid + 1 exists, that tier's money is shown with the effect and rewardCanGetId
    /// becomes rid + 1; for example, rid 1 gives 2.
    /// </summary>
    private void RefreshScore()
    {
        uint totalScore = Hero.MyHero.achievementScore;
        byte rid = (byte)Hero.MyHero.rewardachieveid;
        AchievementReward cb = null;
        AchievementReward next = null;
        foreach (KeyValuePair<uint, AchievementReward> tempcb in AchievementReward.mTemplateList)
        {
            if (totalScore >= tempcb.Value.sore)
            {
                cb = tempcb.Value;
            }
            else
            {
                next = tempcb.Value;
                break;
            }
        }
        rewardSfx.SetActive(false);
        rewardCanGetId = 0;
        // No tier reached yet: progress is shown toward the first tier and nothing can be claimed.
        if (cb == null && next != null)
        {
            totalPercentLbl.text = string.Format("{0}/{1}", totalScore, next.sore);
            rewardNum.text = next.rewardMoney.ToString();
        }
        else if (cb != null && next != null)
        {
            totalPercentLbl.text = string.Format("{0}/{1}", totalScore, next.sore);
            rewardNum.text = next.rewardMoney.ToString();
            if (rid < cb.id)
            {
                AchievementReward temp;
                if (AchievementReward.mTemplateList.TryGetValue(rid + 1u, out temp))
                {
                    rewardNum.text = temp.rewardMoney.ToString();
                    rewardSfx.SetActive(true);
                    rewardCanGetId = (byte)(rid + 1);
                }
            }
        }
        else if (cb != null && next == null)
        {
            // Every tier has been reached, so the top tier's score is shown as the target.
            totalPercentLbl.text = string.Format("{0}/{1}", totalScore, cb.sore);
            rewardNum.text = cb.rewardMoney.ToString();
            if (rid < cb.id)
            {
                AchievementReward temp;
                if (AchievementReward.mTemplateList.TryGetValue(rid + 1u, out temp))
                {
                    rewardNum.text = temp.rewardMoney.ToString();
                    rewardSfx.SetActive(true);
                    rewardCanGetId = (byte)(rid + 1);
                }
            }
        }
        else
        {
            // Neither tier found means the reward table has no entries.
            UnityEngine.Debug.LogError("no data in table!");
        }

    }
    /// <summary>
    /// One row per slot of achievementAttr; Hero.ToAttrId maps each slot index to the attribute id
    /// the row shows.
    /// </summary>
    private void RefreshAttributes()
    {
        List<UIItemData> lst = new List<UIItemData>();
        for (uint aIdx = 0; aIdx < Hero.MyHero.achievementAttr.Length; ++aIdx)
        {
            AttrRandPair prop = new AttrRandPair();
            prop.id = Hero.ToAttrId[aIdx];
            prop.curVal = Hero.MyHero.achievementAttr[aIdx];
            lst.Add(prop);
        }
        attributeAdded.DataProvider = lst;
    }

    #endregion

    #region 消息处理

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Replies are ignored while the form's object is inactive.
        if (false == gameObject.activeSelf)
        {
            return;
        }

        switch (args.Type)
        {
            // After a claim, the score is refreshed and the current type view is rebuilt. The menu
            // entries are then rebuilt so their bred flags follow the new states, and the stored
            // menu slot is marked and clicked again so it redraws.
            case MPETypes.ACHIEVEMENT_GET_BACK:
                RefreshScore();
                OnSelectMainType(m_selectMenuslot);
                RefreshScore();

                ReadMenuData();
                m_selectMenuslot.Dirty(true);
                m_selectMenuslot.OnClickItem();
                break;
            case MPETypes.ACHIEVEMENT_REWARD_GET_BACK:
                RefreshScore();
                break;
            default:
                break;
        }
    }

    #endregion

    #region 界面操作

    /// <summary>
    /// 当窗体被关闭时将调用
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();

    }

    /// <summary>
    /// 刷新成就详细信息面板
    /// </summary>
    private void RefreshDetail()
    {
        // Needs a selected achievement; both callers check this first. Progress uses 0 when the
        // hero has no record for it.
        achieveName.text = string.Empty;
        achieveProgress.text = string.Empty;

        achieveDesc.text = AchievementData.GetAchievementDesc(selectAchievement);

        achieveProgress.text = AchievementData.GetAchievementProgress(selectAchievement,
            selectAchievement._data != null ? selectAchievement._data.num : 0);
        achieveScore.text = string.Format(DataManager.GetStringLangById(510000481u)
            , selectAchievement.score);

        achieveTitleBtn.SetActive(false);

        achieveReward1.text = AchievementData.GetAttrDesc(selectAchievement);
        achieveReward2.text = AchievementData.GetTitleDesc(selectAchievement);
        // The title button appears only when the achievement yields a title description.
        if (!string.IsNullOrEmpty(achieveReward2.text))
        {
            achieveTitleBtn.SetActive(true);
        }
        else
        {
            achieveTitleBtn.SetActive(false);
        }

        AchievementData.FinishedState stateCache = AchievementData.CanGetReward(selectAchievement);
    }

    private void OnClickGetReward()
    {
        // With nothing claimable, the button opens the money tips for CurrencyType.eBindGold
        // instead of sending a request.
        if (rewardCanGetId <= 0)
        {
            GameTipMoney moneyTips = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
            moneyTips.SetMoney(CurrencyType.eBindGold);
        }
        else
        {
            Hero.MyHero.GameServerSession.SendAchievementReward(rewardCanGetId);
        }
    }

    private void OnClickSortAll()
    {
        // Each sort handler stores its type, readable through SelectSortType, before rebuilding
        // the grid.
        selectSortType = AchievementSortType.ACHIEVEMENT_SORT_TYPE_ALL;
        RefreshSubTypeGrid();
    }

    private void OnClickSortAttr()
    {
        selectSortType = AchievementSortType.ACHIEVEMENT_SORT_TYPE_ATTR;
        RefreshSubTypeGrid();
    }

    private void OnClickSortTitle()
    {
        selectSortType = AchievementSortType.ACHIEVEMENT_SORT_TYPE_TITLE;
        RefreshSubTypeGrid();
    }

    private void OnClickDetail()
    {
        // Toggles the detail panel, redrawing it only when opening; it does nothing while no
        // achievement is selected.
        if (selectAchievement == null)
        {
            return;
        }

        if (achievementDetail.activeSelf)
        {
            achievementDetail.SetActive(false);
        }
        else
        {
            achievementDetail.SetActive(true);
            RefreshDetail();
        }
    }

    private void OnClickCheckTitle()
    {
        if (selectAchievement == null)
        {
            return;
        }

        // A reward title id of 0 means the achievement grants no title, so the designation form is
        // not opened.
        if (selectAchievement.rewardtitleid == 0)
        {
            return;
        }

        DesignationNewForm form = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_NEWDESIGNATION) as DesignationNewForm;
        form.SetTitle(selectAchievement.rewardtitleid);
    }

    private void OnClickClose()
    {
        SafeClose();
    }

    /// <summary>
    /// Rebuilds m_lstMenu as one total entry (type 0) plus one entry for each type 1 to 6, seven in
    /// all. Each type's name and type come from the first proto found. A type missing from the
    /// table keeps a null name and type 0.
    /// </summary>
    void ReadMenuData()
    {
        AchieveMenu menu = new AchieveMenu();
        menu.name = DataManager.GetStringLangById(98335107);
        menu.type = 0;
        menu.bred = false;

        m_lstMenu.Clear();
        m_lstMenu.Add(menu);

        for (int i = 0; i < 6; i++)
        {
            menu = new AchieveMenu();
            menu.bred = false;
            Dictionary<uint, List<AchievementProto>>  tempDic;
            if (AchievementProto.achievementTypeDic.TryGetValue((uint)(1 + i), out tempDic))
            {
                bool isInit = false;
                foreach (var item2 in tempDic)
                {
                    foreach (var rr in item2.Value)
                    {
                        if (isInit == false)
                        {
                            isInit = true;
                            menu.name = DataManager.GetStringLangById(rr.mainclassid);
                            menu.type = i + 1;
                        }
                        AchievementData m = null;
                        Achievement temp;
                        if (Hero.MyHero._achievements.TryGetValue(rr.id, out m))
                        {
                            if (Achievement.mTemplateList.TryGetValue(m.achievenemId, out temp))
                            {
                                //此处修改 不显示可刷新的状态
                                if (temp.limitDay == 0)
                                {
                                    // Uses the same met-condition rule as IsHasNewAchievement. The
                                    // break leaves only the inner loop, and bred stays true once
                                    // set.
                                    if (rr.conditiontype == 80)
                                    {
                                        if (m.num <= temp.conditionnum)
                                        {
                                            menu.bred = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (m.num >= temp.conditionnum)
                                        {
                                            menu.bred = true;
                                            break;
                                        }
                                    }
                                    
                                }
                            }
                        }
                        
                    }
                }
            }
            m_lstMenu.Add(menu);
        }
    }
    void ShowTaltolPro()
    {
        
        
    }
    #endregion
}
