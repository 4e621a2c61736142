/*
 * Runs a lottery wheel form. It shows a ring of prize slots, a draw-count prize strip and a luck
 * meter built from the hero's gacha config, sends one- or ten-draw requests, and spins a highlight
 * pointer until the server's result arrives. Clicks go through OnGacha, which checks level,
 * currency and bag space, resets the speed fields and enters the rolling state; Update then
 * advances the pointer each frame and walks the state machine. GACHA_RESULT events reach
 * SetGachaResult, whose mResultData lets the wheel slow down onto the first result index. After a
 * short pause ShowGachaResult fills the one- or ten-item grid, and a coroutine animates it and
 * returns the state to E_STATE_NONE, which every click handler requires before acting.
 */
using ZalleVik;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// The wheel moves through these states in the order NONE, ROLLING_SPEEDUP, WAIT_RESULT,
/// ROLLING_SPEEDDOWN, WAIT_SHOW_RESULT, SHOW_RESULT, and back to NONE when the result animation
/// ends; the declaration order differs from that flow.
/// </summary>
public enum E_GACHA_STATE
{
    E_STATE_NONE,
    E_STATE_ROLLING_SPEEDUP,
    E_STATE_ROLLING_SPEEDDOWN,
    E_STATE_WAIT_RESULT,
    E_STATE_WAIT_SHOW_RESULT,
    E_STATE_SHOW_RESULT,
};

/// <summary>
/// Chooses which request is sent (0 for one draw, 1 for ten) and which result grid, price and
/// continue label are used.
/// </summary>
public enum E_GACHA_TYPE
{
    E_GACHA_ONE,
    E_GACHA_TEN,
};

public class GachaView : TableForm
{
    /// <summary>
    /// Number of slots on the wheel; the pointer index wraps modulo this value.
    /// </summary>
    static uint MAX_ITEM_SLOT = 14;
    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static GachaView mInstance = null;

    #region SerializeField
    public UIItemGrid mGachaItemGrid;
    public UILabel mDuringTime;
    public UILabel mRaminTime;
    public UILabel mLuckyValue;
    public UISprite mLuckyIcon;
    public GameObject mLuckySfx;
    public UILabel mBtnOneText;
    public UILabel mBtnOneValue;
    public UISprite mBtnOneIcon;
    public UISprite mBtnOneBg;
    public UILabel mBtnTenValue;
    public UISprite mBtnTenIcon;
    public UISprite mBtnTenBg;
    public UILabel mAddupTime;
    public UIItemGrid mTimePrizeGrid;
    //res
    public GameObject mGachaResultObj;
    public UILabel mLuckAddText;
    public UILabel mBtnContinueText;
    public UIItemGrid mOneResultGrid;
    public UIItemGrid mTenResultGrid;
    public GameObject mRareBgObj;
    public GameObject mOneShowSfx;
    public UILabel mBtnContinueValue;
    public UISprite mBtnContinueIcon;

    public UIPanel mButtonsPanel;
    #endregion

    /// <summary>
    /// Refreshed from the wheel grid's children in UpdateGachaItem; the mIndex setter highlights
    /// entries of this array.
    /// </summary>
    private UIItemSlot[] mGachaItemSlot;
    GachaConfigData mGachaConfigData = null;

    /// <summary>
    /// Step times in seconds per slot. The pointer starts at the slow 0.3 s, speeds up to 0.1 s,
    /// and slows back toward 0.3 s over RUN_CHANGE_SPEED_SLOT slots.
    /// </summary>
    float RUN_MAX_CHANGE_TIME = 0.3f;
    float RUN_MIN_CHANGE_TIME = 0.1f;
    uint RUN_CHANGE_SPEED_SLOT = 5;
    /// <summary>
    /// curSpeedTime is what the next slot step costs, changeSpeedTime is added to it after each
    /// step, and addupTime is accumulated real time not yet spent on steps.
    /// </summary>
    float curSpeedTime = 0.0f;
    float changeSpeedTime = 0.0f;
    float addupTime = 0.0f;
    uint curIndex = 0;
    E_GACHA_STATE curState = E_GACHA_STATE.E_STATE_NONE;
    E_GACHA_TYPE curGachaType = E_GACHA_TYPE.E_GACHA_ONE;
    /// <summary>
    /// Slots of the result grid currently being animated.
    /// </summary>
    List<UIItemSlot> resultItemSlot = null;
    /// <summary>
    /// Cleared when a draw starts; a non-empty list is what lets the wheel leave WAIT_RESULT.
    /// </summary>
    List<GachaResult> mResultData = new List<GachaResult>();
    /// <summary>
    /// Stage value from the result event. Above zero it marks the single-draw slot as selected and
    /// hides mOneShowSfx.
    /// </summary>
    uint resultStage = 0;
    /// <summary>
    /// Seconds each ten-draw item takes to fly into place, and the degrees of z-axis spin during
    /// that flight.
    /// </summary>
    float showSpeed = 0.2f;
    float rotationValue = 720;
    /// <summary>
    /// Activated when a draw is sent, and hidden again by CloseColliderBox after 4 s, on a failed
    /// result, or when the form opens.
    /// </summary>
    public GameObject bjObj;

    /// <summary>
    /// Setting the index wraps it: with 14 slots, 12 plus 3 steps gives 15 % 14 = 1. The slot is
    /// highlighted only once config data is loaded and the index fits the slot array, so InitState
    /// can set 0 before UpdateGachaItem has filled the grid.
    /// </summary>
    public uint mIndex
    {
        get { return curIndex; }
        set
        {
            if (value >= 0)
            {
                curIndex = value % MAX_ITEM_SLOT;
                if (mGachaConfigData != null)
                {
                    if(curIndex < mGachaItemSlot.Length)
                    {
                        mGachaItemGrid.SelectItemSlot(mGachaItemSlot[curIndex]);
                    }
                }
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    // Do this when an form was opened.
    protected override void OnOpen()
    {
        // Resetting first stops coroutines and returns the wheel to NONE, so a reopened form
        // starts idle. Item data is then requested from the server, and the remaining-time label
        // is refreshed once per second until OnClose cancels it.
        InitState();

        Hero.MyHero.GameServerSession.m_GachaHandler.SendGetGachaItems();

        InvokeRepeating("ShowTime", 1.0f, 1.0f);

        base.OnOpen();
        bjObj.SetActive(false);
    }

    // Do this when an form is closed.
    protected override void OnClose()
    {
        // Both the repeating and the delayed invoke are cancelled so neither fires on a closed
        // form.
        CancelInvoke("ShowTime");
        CancelInvoke("CloseColliderBox");
        base.OnClose();
    }

    // Do this when you need to update the form.
    protected override void OnReset()
    {
        base.OnReset();

        if (NewActivityForm.Instance != null)
        {
            NewActivityForm.Instance.Dirty();
        }

        UpdateGachaItem();
    }

    /// <summary>
    /// Rebuilds the static parts of the form from the hero's gacha config. With no config it
    /// returns and leaves the labels as they were.
    /// </summary>
    void UpdateGachaItem()
    {
        mGachaConfigData = Hero.MyHero.GetGachaConfigData();
        if (mGachaConfigData == null)
        {
            return;
        }

        DateTime startTime = UnityHelper.ConvertIntDatetime(mGachaConfigData.m_startTime);
        DateTime endTime = UnityHelper.ConvertIntDatetime(mGachaConfigData.m_endTime);
        // Both dates use the same localized format string passed to DateTime.ToString.
        mDuringTime.text = string.Format("{0}—{1}", startTime.ToString(DataManager.GetStringLangById(510000838)), endTime.ToString(DataManager.GetStringLangById(510000838)));

        ShowTime();

        // When a free draw is available, the one-draw button shows the free label and hides its
        // price. Otherwise it shows the one-draw price and currency icon.
        if(mGachaConfigData.CanFreeGacha())
        {
            mBtnOneText.text = DataManager.GetStringLangById(510000840);
            mBtnOneValue.gameObject.SetActive(false);
        }
        else
        {
            mBtnOneText.text = DataManager.GetStringLangById(510000841);
            mBtnOneValue.gameObject.SetActive(true);
            mBtnOneValue.text = mGachaConfigData.m_gachaOneGold.ToString();
            DataManager.GetIconPathByMoneyType(mBtnOneIcon, (CurrencyType)mGachaConfigData.m_gachaOneMoneyType);

        }

        mBtnTenValue.text = mGachaConfigData.m_gachaTenGold.ToString();
        DataManager.GetIconPathByMoneyType(mBtnTenIcon, (CurrencyType)mGachaConfigData.m_gachaTenMoneyType);

        // Button backgrounds are tinted white while the event is open and black otherwise. Clicks
        // still reach CheckCanGacha, which reports why a closed event can't be drawn.
        if (mGachaConfigData.IsOpened())
        {
            mBtnOneBg.color = Color.white;
            mBtnTenBg.color = Color.white;
        } else
        {
            mBtnOneBg.color = Color.black;
            mBtnTenBg.color = Color.black;
        }

        mGachaItemGrid.DataProvider = GetGachaItemList();
        // Read after the DataProvider assignment so the slot array follows the new item list.
        mGachaItemSlot = mGachaItemGrid.getComponentsInChildren().ToArray();
        mAddupTime.text = mGachaConfigData.m_times.ToString();
        mTimePrizeGrid.DataProvider = GetTimePrizeList();
        SetPrizeCenterOn();

        GachaLucky luckInfo = Hero.MyHero.GameServerSession.m_GachaHandler.gachaLucky;
        mLuckyValue.text = string.Format("{0}/{1}", mGachaConfigData.m_luckyPoint, luckInfo._luckyMax);
        // Fill is the point ratio: 30 points of a 100 maximum gives 0.3. The effect object shows
        // once points reach the _luckyBase threshold.
        mLuckyIcon.fillAmount = (float)mGachaConfigData.m_luckyPoint / (float)luckInfo._luckyMax;
        mLuckySfx.SetActive(mGachaConfigData.m_luckyPoint >= luckInfo._luckyBase);
    }

    /// <summary>
    /// Returns the wheel to idle. It hides the result panel, moves the pointer to slot 0, zeroes
    /// the speed fields and stops running result coroutines, so none of them later changes the
    /// state.
    /// </summary>
    void InitState()
    {
        mGachaResultObj.SetActive(false);
        mIndex = 0;
        curSpeedTime = 0.0f;
        addupTime = 0.0f;
        changeSpeedTime = 0;
        StopAllCoroutines();
        curState = E_GACHA_STATE.E_STATE_NONE;
    }

    /// <summary>
    /// Single-result reveal. The buttons are hidden, the slot appears after 0.3 s and fades in over
    /// 0.5 s. After another 0.5 s the state returns to NONE and the buttons fade back over 0.3 s.
    /// </summary>
    IEnumerator ShowOneGachaAnim()
    {
        mButtonsPanel.alpha = 0.0f;
        resultItemSlot[0].gameObject.SetActive(false);

        yield return new WaitForSeconds(0.3f);

        resultItemSlot[0].gameObject.SetActive(true);
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(resultItemSlot[0].gameObject, 0.5f);
        comp.from = 0.0f;
        comp.to = 1.0f;

        // A stage above zero marks the slot selected and hides the show effect; stage 0 shows the
        // effect instead.
        if (resultStage > 0)
        {
            resultItemSlot[0].IsSelected = true;
            mOneShowSfx.SetActive(false);
        } else
        {
            mOneShowSfx.SetActive(true);
        }

        yield return new WaitForSeconds(0.5f);

        curState = E_GACHA_STATE.E_STATE_NONE;
        TweenAlpha.Begin(mButtonsPanel.gameObject, 0.3f, 1.0f);
    }

    /// <summary>
    /// Shows the handler's lucky-grid item in the single-result grid over the rare background,
    /// using the single-item reveal. It does nothing for stage 0.
    /// </summary>
    void ShowLuckItem()
    {
        if(resultStage > 0)
        {
            mRareBgObj.SetActive(true);
            mOneResultGrid.gameObject.SetActive(true);
            mOneResultGrid.DataProvider = GetLuckyItemList();
            resultItemSlot = mOneResultGrid.getComponentsInChildren();
            if (resultItemSlot != null && resultItemSlot.Count > 0)
            {
                StartCoroutine(ShowOneGachaAnim());
            }
        }
    }

    IEnumerator ShowTenGachaAnim()
    {
        // Waiting to the end of the frame and calling Reposition first lets each slot's laid-out
        // localPosition be read as the target of its flight.
        yield return new WaitForEndOfFrame();
        mTenResultGrid.Reposition();
        mButtonsPanel.alpha = 0.0f;

        for (int i = 0; i < resultItemSlot.Count; ++i)
        {
            resultItemSlot[i].gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);

        // Slots appear one at a time every showSpeed seconds. Each flies from (340, 150, 0) back
        // to its grid position while spinning, so ten slots take about 10 × 0.2 = 2 s.
        for (int i = 0; i < resultItemSlot.Count; ++i)
        {
            resultItemSlot[i].gameObject.SetActive(true);
            Vector3 oldPosition = resultItemSlot[i].transform.localPosition;
            // Within each group of five, positions 0 and 1 spin +720 degrees and positions 2 to 4
            // spin −720. So slots 0, 1, 5 and 6 turn one way and the rest turn the other.
            Vector3 valRotation = new Vector3(0, 0, (i % 5) < 2 ? rotationValue : -rotationValue);
            resultItemSlot[i].transform.localPosition = new Vector3(340, 150, 0);
            TweenPosition.Begin(resultItemSlot[i].gameObject, showSpeed, oldPosition);
            TweenRotation.Begin(resultItemSlot[i].gameObject, showSpeed, valRotation);
            yield return new WaitForSeconds(showSpeed);
        }

        curState = E_GACHA_STATE.E_STATE_NONE;
        TweenAlpha.Begin(mButtonsPanel.gameObject, 0.3f, 1.0f);
    }

    void ShowGachaResult()
    {
        // Update calls this right after switching to SHOW_RESULT; the guard keeps the panel from
        // opening in any other state.
        if(curState != E_GACHA_STATE.E_STATE_SHOW_RESULT)
        {
            return;
        }
        mGachaResultObj.SetActive(true);
        // The continue button repeats the same draw type, so its label, price and currency icon
        // follow curGachaType.
        if (curGachaType == E_GACHA_TYPE.E_GACHA_ONE)
        {
            mBtnContinueText.text = DataManager.GetStringLangById(510000842);
            mBtnContinueValue.text = mGachaConfigData.m_gachaOneGold.ToString();
            DataManager.GetIconPathByMoneyType(mBtnContinueIcon, (CurrencyType)mGachaConfigData.m_gachaOneMoneyType);
        }
        else if (curGachaType == E_GACHA_TYPE.E_GACHA_TEN)
        {
            mBtnContinueText.text = DataManager.GetStringLangById(510000843);
            mBtnContinueValue.text = mGachaConfigData.m_gachaTenGold.ToString();
            DataManager.GetIconPathByMoneyType(mBtnContinueIcon, (CurrencyType)mGachaConfigData.m_gachaTenMoneyType);
        }
        // Both branches hide the rare background and rebuild the grid from mResultData. The state
        // stays SHOW_RESULT until the started coroutine sets it back to NONE.
        if (curGachaType == E_GACHA_TYPE.E_GACHA_ONE)
        {
            mOneResultGrid.gameObject.SetActive(true);
            mTenResultGrid.gameObject.SetActive(false);
            mRareBgObj.SetActive(false);
            mOneResultGrid.DataProvider = GetResultList();
            resultItemSlot = mOneResultGrid.getComponentsInChildren();
            if (resultItemSlot != null && resultItemSlot.Count > 0)
            {
                StartCoroutine(ShowOneGachaAnim());
            }
        }
        else if (curGachaType == E_GACHA_TYPE.E_GACHA_TEN)
        {
            mOneResultGrid.gameObject.SetActive(false);
            mTenResultGrid.gameObject.SetActive(true);
            mRareBgObj.SetActive(false);
            mTenResultGrid.DataProvider = GetResultList();
            resultItemSlot = mTenResultGrid.getComponentsInChildren();
            StartCoroutine("ShowTenGachaAnim");
        }
        Dirty(false);
    }

    void SetGachaResult(MPEventArgs args)
    {
        // Params[0] is a status. Null args or a non-zero status reset the wheel to idle, cancel
        // the delayed close and hide bjObj. On success, Params[2] is the stage, Params[3] the
        // result list, and Params[1] the value formatted into the luck text chosen by stage.
        mResultData.Clear();
        if (null == args || ((uint)args.Params[0]) != 0)
        {
            InitState();
            CancelInvoke("CloseColliderBox");
            bjObj.SetActive(false);
            return;
        }
        resultStage = (uint)args.Params[2];
        // A non-empty list here is what Update's WAIT_RESULT case waits for. If the event arrives
        // during speed-up, the wheel still finishes accelerating before it checks the list.
        mResultData = (List<GachaResult>)args.Params[3];

        uint textId = 0;
        switch(resultStage)
        {
            case 0:
                textId = 500000220;
                break;
            case 1:
                textId = 500000221;
                break;
            case 2:
                textId = 500000222;
                break;
        }
        mLuckAddText.text = string.Format(DataManager.GetStringLangById(textId), (uint)args.Params[1]);
    }

    /// <summary>
    /// Builds wheel items from the config list in order; entries for which CreateGameItemData
    /// returns null are dropped.
    /// </summary>
    List<UIItemData> GetGachaItemList()
    {
        if (mGachaConfigData == null)
        {
            return null;
        }
        List<UIItemData> dataProvider = new List<UIItemData>();

        for (int i = 0; i < mGachaConfigData.m_gachaItem.Count; ++i)
        {
            var item = Item.CreateGameItemData(mGachaConfigData.m_gachaItem[i].m_itemId, mGachaConfigData.m_gachaItem[i].m_count);
            if (item != null)
            {
                dataProvider.Add(item);
            }
        }

        return dataProvider;
    }

    /// <summary>
    /// Returns one entry per handler draw-count prize, in dictionary enumeration order; each
    /// GachaTimesPrize is itself added as grid data.
    /// </summary>
    public List<UIItemData> GetTimePrizeList()
    {
        if (mGachaConfigData == null)
        {
            return null;
        }
        List<UIItemData> dataProvider = new List<UIItemData>();

        System.Collections.Generic.Dictionary <uint, GachaTimesPrize> list = Hero.MyHero.GameServerSession.m_GachaHandler.gachaTimesPrize;

        foreach (KeyValuePair<uint, GachaTimesPrize> kvp in list)
            dataProvider.Add(kvp.Value);
        return dataProvider;
    }

    /// <summary>
    /// Returns a one-item list for the handler's lucky grid index, or an empty list when that index
    /// is outside the config item list.
    /// </summary>
    List<UIItemData> GetLuckyItemList()
    {
        if (mGachaConfigData == null)
        {
            return null;
        }
        List<UIItemData> dataProvider = new List<UIItemData>();

        int luckyGridId = (int)Hero.MyHero.GameServerSession.m_GachaHandler.gachaLucky._luckyGridId;
        if (luckyGridId < mGachaConfigData.m_gachaItem.Count && luckyGridId >= 0)
        {
            var item = Item.CreateGameItemData(mGachaConfigData.m_gachaItem[luckyGridId].m_itemId, mGachaConfigData.m_gachaItem[luckyGridId].m_count);
            if (item != null)
            {
                dataProvider.Add(item);
            }
        }

        return dataProvider;
    }

    /// <summary>
    /// Scrolls the prize strip toward the first prize that can be claimed or hasn't been claimed
    /// yet; if none matches, the search index stays 0.
    /// </summary>
    void SetPrizeCenterOn()
    {
        List<UIItemData> dataProvider = mTimePrizeGrid.DataProvider;
        uint centerIndex = 0;
        List<UIItemSlot> slotList = mTimePrizeGrid.getComponentsInChildren();
        UICenterOnChild centerOnChild = mTimePrizeGrid.GetComponent<UICenterOnChild>();
        if (centerOnChild == null)
        {
            centerOnChild = mTimePrizeGrid.gameObject.AddComponent<UICenterOnChild>();
        }
        for (int i = 0; i < dataProvider.Count; ++i)
        {
            GachaTimesPrize item = dataProvider[i] as GachaTimesPrize;
            if (item != null)
            {
                if (item.CanGet(mGachaConfigData) || !item.HasGet(mGachaConfigData))
                {
                    centerIndex = (uint)i;
                    break;
                }
            }
        }
        if (centerOnChild != null && dataProvider.Count > 0)
        {
            // Up to five prizes, the middle one is centred: 5 gives 2 and 3 gives 1. Longer strips
            // centre two past the found prize, but no further than count − 3: with 8 prizes, found
            // index 4 gives min(6, 5) = 5 and found index 0 gives 2.
            if (dataProvider.Count <= 5)
            {
                centerIndex = (uint)dataProvider.Count / 2;
            }else
            {
                centerIndex = Math.Min(2 + centerIndex, (uint)dataProvider.Count - 3);
            }
            centerOnChild.enabled = true;
            centerOnChild.CenterOn(slotList[(int)centerIndex].transform);
            // onFinished turns the centring component off once it finishes. When the centre index
            // is 2, it is turned off at once instead of waiting.
            centerOnChild.onFinished = uiCenterFinished;
            if (centerIndex == 2)
            {
                uiCenterFinished();
            }
        }

    }

    void uiCenterFinished()
    {
        UICenterOnChild centerOnChild = mTimePrizeGrid.GetComponent<UICenterOnChild>();
        if (centerOnChild != null)
        {
            centerOnChild.enabled = false;
        }
    }

    /// <summary>
    /// Maps each result's itemIdx to a wheel config item, treating a negative index as 0. Returns
    /// null when there are no results.
    /// </summary>
    List<UIItemData> GetResultList()
    {
        if (mResultData == null || mResultData.Count <= 0)
        {
            return null;
        }
        List<UIItemData> dataProvider = new List<UIItemData>();
        for (int i = 0; i < mResultData.Count; ++i)
        {
            GachaItem config = mGachaConfigData.m_gachaItem[Math.Max(mResultData[i].itemIdx, 0)];
            UIGameItemData item = Item.CreateGameItemData(config.m_itemId, config.m_count);
            if (item != null)
            {
                dataProvider.Add(item);
            }
        }
        return dataProvider;
    }

    /// <summary>
    /// Remaining time comes from the session's activity entry; nothing changes when that entry is
    /// absent.
    /// </summary>
    void ShowTime()
    {
        if (GameSession.Instance.m_ActivityGacha == null)
        {
            return;
        }
        else
        {
            mRaminTime.text = UnityHelper.GetShowDiffTime(GameSession.Instance.m_ActivityGacha);
        }
    }

    // Update
    protected override void Update()
    {
        base.Update();
        // Time accumulates in all four rolling and waiting states. WAIT_SHOW_RESULT uses it only
        // as a plain timer, without moving the pointer.
        if (curState == E_GACHA_STATE.E_STATE_ROLLING_SPEEDUP || curState == E_GACHA_STATE.E_STATE_ROLLING_SPEEDDOWN ||
            curState == E_GACHA_STATE.E_STATE_WAIT_RESULT || curState == E_GACHA_STATE.E_STATE_WAIT_SHOW_RESULT)
        {
            addupTime += RealTime.deltaTime;

            if (curState != E_GACHA_STATE.E_STATE_WAIT_SHOW_RESULT)
            {
                uint currentChange = 0;
                // Each pass of this loop moves the pointer one slot and spends curSpeedTime
                // seconds of accumulated time, then adds changeSpeedTime to the step length, which
                // never falls below RUN_MIN_CHANGE_TIME. A long frame can advance several slots at
                // once. The remainder carries over to the next frame.
                while (addupTime > curSpeedTime)
                {
                    addupTime -= curSpeedTime;
                    ++currentChange;
                    curSpeedTime = Math.Max(curSpeedTime + changeSpeedTime, RUN_MIN_CHANGE_TIME);
                }

                // The setter wraps the sum modulo 14 and highlights the new slot.
                mIndex += currentChange;
            }

            switch (curState)
            {
                case E_GACHA_STATE.E_STATE_WAIT_RESULT:
                    // Slowing starts five slots before the target. For itemIdx 3 it begins when
                    // the pointer is on 12, since (12 + 5) % 14 = 3, and the slowdown then covers
                    // 13, 0, 1, 2, 3.
                    if (mResultData.Count > 0)
                    {
                        if ((mIndex + RUN_CHANGE_SPEED_SLOT) % MAX_ITEM_SLOT == Math.Max(mResultData[0].itemIdx, 0))
                        {
                            // Adds 0.04 s per step, so the step time grows 0.1, 0.14, 0.18, 0.22,
                            // 0.26 and is 0.3 on arrival. Leftover time is dropped so the first
                            // slow step starts from zero.
                            changeSpeedTime = (RUN_MAX_CHANGE_TIME - RUN_MIN_CHANGE_TIME) / RUN_CHANGE_SPEED_SLOT;
                            addupTime = 0.0f;
                            curState = E_GACHA_STATE.E_STATE_ROLLING_SPEEDDOWN;
                        }
                    }
                    break;
                case E_GACHA_STATE.E_STATE_ROLLING_SPEEDUP:
                    // With the −0.04 s change set in OnGacha, the step time goes 0.3, 0.26, 0.22,
                    // 0.18, 0.14 and is clamped at 0.1 after five slots. It then stays at 0.1
                    // while the wheel waits for results.
                    if (curSpeedTime <= RUN_MIN_CHANGE_TIME)
                    {
                        curSpeedTime = RUN_MIN_CHANGE_TIME;
                        changeSpeedTime = 0.0f;
                        curState = E_GACHA_STATE.E_STATE_WAIT_RESULT;
                    }
                    break;
                case E_GACHA_STATE.E_STATE_ROLLING_SPEEDDOWN:
                    // Stops once the pointer sits on the result index while steps are slower than
                    // the minimum; after a five-slot slowdown it arrives with a 0.3 s step.
                    if (curSpeedTime > RUN_MIN_CHANGE_TIME)
                    {
                        if (mIndex == Math.Max(mResultData[0].itemIdx, 0))
                        {
                            addupTime = 0.0f;
                            changeSpeedTime = 0.0f;
                            curState = E_GACHA_STATE.E_STATE_WAIT_SHOW_RESULT;
                            break;
                        }
                    }
                    // Caps the step time at the 0.2 s midpoint if slowing runs past the maximum.
                    if (curSpeedTime > RUN_MAX_CHANGE_TIME)
                    {
                        curSpeedTime = (RUN_MAX_CHANGE_TIME + RUN_MIN_CHANGE_TIME) / 2;
                    }
                    break;
                case E_GACHA_STATE.E_STATE_WAIT_SHOW_RESULT:
                    // Holds on the result slot for 0.3 s before the panel appears.
                    if (addupTime >= 0.3f)
                    {
                        addupTime = 0.0f;

                        curState = E_GACHA_STATE.E_STATE_SHOW_RESULT;
                        ShowGachaResult();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 买钻石
    /// </summary>
    /// <param name="messageBox"></param>
    public void ToPayForm(MessageBox messageBox)
    {
        // Price defaults to gold at 1 until the current draw type supplies its own currency and
        // cost. Blue and bind currency open the buy form with that cost; gold calls
        // OnClickAddGold.
        uint moneyType = (uint)ItemDefine.E_SubCoin.E_SC_GOLD;
        uint money = 1;
        if (curGachaType == E_GACHA_TYPE.E_GACHA_ONE)
        {
            moneyType = mGachaConfigData.m_gachaOneMoneyType;
            money = mGachaConfigData.m_gachaOneGold;
        }
        else if (curGachaType == E_GACHA_TYPE.E_GACHA_TEN)
        {
            moneyType = mGachaConfigData.m_gachaTenMoneyType;
            money = mGachaConfigData.m_gachaTenGold;
        }
        switch (moneyType)
        {
            case (uint)ItemDefine.E_SubCoin.E_SC_BLUE:       //!< 钻石
                {
                    BuyForm form = (BuyForm)
                        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
                    form.Show((uint)ItemDefine.E_SubCoin.E_SC_BLUE, (byte)ToolTipFrom.TOOL_TIP_GACHA, money);
                }
                break;
            case (uint)ItemDefine.E_SubCoin.E_SC_BIND:   //!< 绑钻
                {
                    BuyForm form = (BuyForm)
                        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
                    form.Show((uint)ItemDefine.E_SubCoin.E_SC_BIND, (byte)ToolTipFrom.TOOL_TIP_GACHA, money);
                }
                break;

            case (uint)ItemDefine.E_SubCoin.E_SC_GOLD:
                OnClickAddGold();
                break;
        }
    }

    bool CheckCanGacha(E_GACHA_TYPE type)
    {
        // For an event that isn't open, the message depends on whether server time is before the
        // start or after the end; otherwise the handler's generic error is shown.
        if (!mGachaConfigData.IsOpened())
        {
            if(Hero.MyHero.GameServerTime < mGachaConfigData.m_startTime)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000229), true);
            }else if(Hero.MyHero.GameServerTime > mGachaConfigData.m_endTime)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000226), true);
            }
            else
            {
                GachaHandler.SwitchCaseGachaError(3); // 正确数据此分支不会走
            }
            return false;
        }
        if (Hero.MyHero.Level < mGachaConfigData.m_limitLevel)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(500000231), mGachaConfigData.m_limitLevel), true);
            return false;
        }

        uint unit = 0;
        // One draw needs one free bag slot and ten draws need ten. A free single draw skips the
        // currency check. When currency is short, a message box offers ToPayForm as its confirm
        // action.
        if (type == E_GACHA_TYPE.E_GACHA_ONE)
        {
            unit = 1;
            if (!mGachaConfigData.CanFreeGacha() && Hero.MyHero.GetMoney(mGachaConfigData.m_gachaOneMoneyType) - mGachaConfigData.m_gachaOneGold < 0)
            {
                var warnStr = string.Format(DataManager.GetStringLangById(500000225), DataManager.GetMoneyName(mGachaConfigData.m_gachaOneMoneyType));
                MessageManager.Instance.PopMsgBox(warnStr, DataManager.GetStringLangById(510000844),
                    null, DataManager.GetStringLangById(510000845), ToPayForm);
                
                return false;
            }
        }
        else if (type == E_GACHA_TYPE.E_GACHA_TEN)
        {
            unit = 10;
            if (Hero.MyHero.GetMoney(mGachaConfigData.m_gachaTenMoneyType) - mGachaConfigData.m_gachaTenGold < 0)
            {
                var warnStr = string.Format(DataManager.GetStringLangById(500000225), DataManager.GetMoneyName(mGachaConfigData.m_gachaTenMoneyType));
                MessageManager.Instance.PopMsgBox(warnStr, DataManager.GetStringLangById(510000844),
                    null, DataManager.GetStringLangById(510000845), ToPayForm);

                return false;
            }
        }
        if (Hero.MyHero.GetItemStorage().GetFreeBagNum() < unit)
        {
            GachaHandler.SwitchCaseGachaError(2);
            return false;
        }
        return true;
    }

    void OnGacha(E_GACHA_TYPE type)
    {
        if (curState != E_GACHA_STATE.E_STATE_NONE)
        {
            return;
        }
        if (!CheckCanGacha(type))
        {
            return;
        }

        // The wheel begins at the slow 0.3 s step with a −0.04 s change per slot, so it speeds up
        // over five slots while the request is in flight.
        curSpeedTime = RUN_MAX_CHANGE_TIME;
        changeSpeedTime = (RUN_MIN_CHANGE_TIME - RUN_MAX_CHANGE_TIME) / RUN_CHANGE_SPEED_SLOT;
        addupTime = 0.0f;

        // Results are cleared before rolling starts, so the wheel keeps spinning until
        // SetGachaResult stores a fresh server list.
        mResultData.Clear();
        curState = E_GACHA_STATE.E_STATE_ROLLING_SPEEDUP;

        if (type == E_GACHA_TYPE.E_GACHA_ONE)
        {
            curGachaType = E_GACHA_TYPE.E_GACHA_ONE;
            Hero.MyHero.GameServerSession.m_GachaHandler.SendPerformGacha(0);
            // Cancelling first means repeated draws restart the 4 s hide timer for bjObj instead
            // of stacking timers.
            CancelInvoke("CloseColliderBox");
            bjObj.SetActive(true);
            Invoke("CloseColliderBox", 4f);
        }
        else if (type == E_GACHA_TYPE.E_GACHA_TEN)
        {
            curGachaType = E_GACHA_TYPE.E_GACHA_TEN;
            Hero.MyHero.GameServerSession.m_GachaHandler.SendPerformGacha(1);
            CancelInvoke("CloseColliderBox");
            bjObj.SetActive(true);
            Invoke("CloseColliderBox", 4f);
        }
        else
        {
            InitState();
        }
    }

    void CloseColliderBox()
    {
        bjObj.SetActive(false);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form's object is inactive. GACHA_UPDATE marks the form
        // dirty, and GACHA_RESULT stores the draw result.
        if (!gameObject.activeSelf)
        {
            return;
        }
        MPETypes type = args.Type;
        switch (type)
        {
            case MPETypes.GACHA_UPDATE:
                Dirty(false);
                break;
            case MPETypes.GACHA_RESULT:
                SetGachaResult(args);
                break;
        }
    }

    void OnClickGachaOne()
    {
        if (curState != E_GACHA_STATE.E_STATE_NONE)
        {
            return;
        }

        OnGacha(E_GACHA_TYPE.E_GACHA_ONE);
    }

    void OnClickGachaTen()
    {
        if (curState != E_GACHA_STATE.E_STATE_NONE)
        {
            return;
        }
        OnGacha(E_GACHA_TYPE.E_GACHA_TEN);
    }

    void OnClickContinueGacha()
    {
        if (curState != E_GACHA_STATE.E_STATE_NONE)
        {
            return;
        }
        // Hides the result panel and repeats the last draw type; this is allowed only after the
        // result animation has set the state back to NONE.
        mGachaResultObj.SetActive(false);
        OnGacha(curGachaType);
    }

    void OnClickCloseResult()
    {
        if (curState != E_GACHA_STATE.E_STATE_NONE)
        {
            return;
        }
        mGachaResultObj.SetActive(false);
    }

    void OnCloseShowRare()
    {
        // Hides the rare background and single-result grid that ShowLuckItem turns on.
        mRareBgObj.SetActive(false);
        mOneResultGrid.gameObject.SetActive(false);
    }

    void OnClickFAQ()
    {
        FAQForm ff = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
        ff.ShowDATA(FAQTYPE.zhuang_pan);
    }
}
