/*
 * Shows one prize row of an activity. OnReset finds the owning Activity in ServerDataCache by the
 * prize's activity id, then fills whichever optional widgets the prefab wires up. These cover
 * condition and payment labels, rank names for show types 15 and 16, a description split into text
 * and digit sprites, and a progress fraction. They also cover the claim button by prize state and
 * up to four reward icons from the item box. OnClickGet checks claimed state, time window and
 * level against the cached activity, then asks the server for the prize and closes the activity
 * form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using ZalleVik;

public class ActivityPrizeItemSlot : UIItemSlot
{
    public UIButton m_get_button;
    public UIItemGrid m_prize_item_grid;

    public UILabel lblpro;
    public UILabel m_actdes1;
    public UILabel m_actdes2;
    public UIItemGrid m_numgrid;

    public UILabel lbl_Des;
    public UILabel lbl_payNum;
    public UILabel lbl_Name;

    public GameObject yilingqu;  //已领取的标记

    //排行榜奖励特殊处理
    public UILabel rankNum;
    public UILabel playerName;
    public UILabel rankDes;

    public UISprite rankNumSpr;

    ActPrize mActPrize;

    /// <summary>
    /// Set only when a cached activity matches. It is not cleared at the start of OnReset, so a
    /// slot reused for an unmatched prize keeps the earlier activity.
    /// </summary>
    Activity _activity;

    protected override void OnReset()
    {
        base.OnReset();
        mActPrize = GetItemData<ActPrize>();
        if (mActPrize != null)
        {
            uint nowConditionVal = 0;
            //设置单个奖励
            if (rankNum != null)
                rankNum.text = (nIndex + 1).ToString();

            // The first cached activity with this id supplies the current progress used by the
            // labels and by the progress fraction below.
            for (int i = 0; i < ServerDataCache.Instance._activityCache.Count; i++)
            {
                Activity act = (Activity)ServerDataCache.Instance._activityCache[i];
                if (act.mId == mActPrize.mActId)
                {
                    _activity = act;
                    nowConditionVal = act.mCurVal;
                    if (lbl_Des != null)
                    {
                        lbl_Des.text = string.Format(DataManager.GetStringLangById(520000631), mActPrize.mConditionValue);
                    }
                    if (lbl_payNum != null)
                    {
                        lbl_payNum.text = string.Format(DataManager.GetStringLangById(520000632), nowConditionVal);
                    }
                    if (lbl_Name != null)
                    {
                        lbl_Name.text = act.mName;
                    }
                    break;
                }
            }
            if (playerName != null && _activity != null)
            {
                // Show type 15 reads rank list 13 and type 16 reads rank list 12. The top three
                // rows get the medal sprite with their rank number. The player name is appended
                // only when the list has an entry at this row's index.
                uint m_type = _activity.mShowType % 100;
                if (m_type == 15)
                {
                    if (nIndex < 3)
                    {
                        rankNumSpr.gameObject.SetActive(true);
                        rankNumSpr.spriteName = "mu_abattoir_" + (nIndex + 1);
                    }
                    else
                    {
                        rankNumSpr.gameObject.SetActive(false);
                    }
                    if (ServerDataCache.Instance._rankListCache[13] != null && ServerDataCache.Instance._rankListCache[13].Count > nIndex)
                        playerName.text = DataManager.GetStringLangById(520000702) + ((RankingItem)ServerDataCache.Instance._rankListCache[13][nIndex]).str[0];
                    else
                        playerName.text = DataManager.GetStringLangById(520000702);
                }
                else if (m_type == 16)
                {
                    if (nIndex < 3)
                    {
                        rankNumSpr.gameObject.SetActive(true);
                        rankNumSpr.spriteName = "mu_abattoir_" + (nIndex + 1);
                    }
                    else
                    {
                        rankNumSpr.gameObject.SetActive(false);
                    }
                    if (ServerDataCache.Instance._rankListCache[12] != null && ServerDataCache.Instance._rankListCache[12].Count > nIndex)
                        playerName.text = DataManager.GetStringLangById(520000702) + ((RankingItem)ServerDataCache.Instance._rankListCache[12][nIndex]).str[0];
                    else
                        playerName.text = DataManager.GetStringLangById(520000702);
                }
            }

            // The description is split into text and digit sprites only when all three widgets are
            // present.
            if (m_actdes1 != null && m_actdes2 != null && m_numgrid != null)
            {
                ResolverString(mActPrize.mDes);
            }
            if (rankDes != null)
            {
                // Turns the two-character sequence backslash-n in the server text into a real line
                // break.
                rankDes.text = mActPrize.mDes.Replace("\\n", "\n");
            }
            if (lblpro != null && _activity != null)
            {
                // Show type 4 has no progress text. Otherwise progress is capped at the target and
                // coloured with NGUI tags: current 7 against 5 gives a green "5/5", and current 3
                // gives a red "3/5".
                if (_activity.mShowType % 100 == 4)
                {
                    lblpro.text = string.Empty;
                }
                else
                {
                    nowConditionVal = nowConditionVal > mActPrize.mConditionValue ? mActPrize.mConditionValue : nowConditionVal;
                    string color = nowConditionVal == mActPrize.mConditionValue ? "00ff00" : "ff0000";
                    lblpro.text = string.Format("[{0}]{1}[-]/[3A3A3AFF]{2}", color, nowConditionVal, mActPrize.mConditionValue);
                }
            }


            // State 2 shows the claim button. State 3 shows the collected marker and hides the
            // button when the prefab has a marker, or shows a different button label when it does
            // not. Any other state shows a third label.
            if (m_get_button != null)
            {
                // 可以领取
                if (mActPrize.mState == 2)
                {
                    if (yilingqu != null)
                    {
                        yilingqu.SetActive(false);
                    }
                    UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510000486), "AnNiu_1");
                }
                else if (mActPrize.mState == 3)
                {
                    if (yilingqu != null)
                    {
                        yilingqu.SetActive(true);
                        m_get_button.gameObject.SetActive(false);
                    }
                    else
                        UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510000487), "AnNiu_2");
                }
                else
                {
                    UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510000488), "AnNiu_2");
                    if (yilingqu != null)
                    {
                        yilingqu.SetActive(false);
                    }
                }
            }

            // 没有奖品
            if (mActPrize.mItemBoxId == 0)
                return;

            // Rewards are capped at four entries, with currencies first. Money slots with a
            // positive amount become currency entries, then item slots 0 to 4 with a positive
            // count fill what is left. Two currencies therefore leave room for two items.
            ItemBoxDef itemD = mActPrize.mItemBox;
            if (itemD != null)
            {
                List<UIItemData> datalist = new List<UIItemData>();
                uint num = 0;
                for (uint i = 0; i < itemD.money.Length; ++i)
                {
                    if (datalist.Count >= 4)
                        break;

                    if (itemD.money[i] > 0)
                    {
                        UIGameItemData uiitemdata = new UIGameItemData();
                        CurrencyType type = (CurrencyType)itemD.moneyType[i];
                        uiitemdata.currencyType = type;
                        uiitemdata.number = itemD.money[i];
                        datalist.Add(uiitemdata);
                    }
                }
                for (int i = 0; i < 5 && num < 5; ++i)
                {
                    if (datalist.Count >= 4)
                        break;

                    if (itemD.itemnum[i] > 0)
                    {
                        UIGameItemData uiitemdata = Item.CreateGameItemData(itemD.itemid[i], itemD.itemnum[i]);
                        // Items whose display data cannot be created are skipped.
                        if (uiitemdata != null)
                            datalist.Add(uiitemdata);
                    }
                }


                m_prize_item_grid.DataProvider = datalist;
            }
        }
    }

    protected void OnMPEventHandler(MPEventArgs args)
    {
        if (!this.gameObject.activeSelf)
            return;
        MPETypes type = args.Type;
        switch (type)
        {
            case MPETypes.ACTIVITY_PRIZE_UPDATE_STATE:
                if (args.Params.Count > 0 && (uint)args.UID == mActPrize.mId)
                {
                }
                break;
        }

        if (args.Type == MPETypes.GET_ACTIVITY_SUCC)
        {
        }
    }

    void OnClickGet()
    {
        // Checks run in order, and each shows its own message and stops: already collected, a
        // show-type-4 activity outside its open window, not yet open, closed, then hero level
        // below the limit. Only a prize in state 2 is then requested, after which the activity
        // form closes and the main view's button is hidden.
        if (_activity == null)
            return;
        if (mActPrize.mState == 3)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000224), true);
            return;
        }

        if (_activity.mShowType % 100 == 4 && _activity.GetState() != Activity.State.OPEN)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000236), true);
            return;
        }

        if (_activity.GetState() == Activity.State.NOTOPEN)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000229), true);
            return;
        }
        if (_activity.GetState() == Activity.State.CLOSE)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000226), true);
            return;
        }

        if (_activity != null && Hero.MyHero.Level < _activity.mLevelLimit)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(500000231), _activity.mLevelLimit), true);
            return;
        }
        if (mActPrize.mState == 2)
        {
            GameSession.Instance.SendGetActivityPrize(mActPrize.mActId, mActPrize.mId);
            Form.SafeClose(FormType.FORM_TYPE_ACTIVITY);
            MainView.Instance.XianShiBtn.SetActive(false);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000223), true);
            return;
        }
    }

    public void ResolverString(string des)
    {
        // The split pattern captures the non-digit runs, so they stay in the result between the
        // digit runs. "Top 10 rank" gives "", "Top ", "10", " rank", "". Index 1 is the first text
        // run, and a result of length 3, as from "Reach level", means there is no number.
        string[] m_strResults = System.Text.RegularExpressions.Regex.Split(des, "([^0-9]+)");
        if (m_strResults != null)
        {
            if (m_strResults.Length > 1)
            {
                m_actdes1.text = m_strResults[1];
            }
            if (m_strResults.Length == 3) // 没有数字
            {
                m_actdes2.gameObject.SetActive(false);
                m_numgrid.gameObject.SetActive(false);
                return;
            }
            // Text entries go to the second label, so the last text run wins, and each digit run
            // is drawn as sprites. For "Top 10 rank", the second label ends as " rank" with "10"
            // drawn before it.
            for (int i = 1; i < m_strResults.Length - 1; i++)
            {
                int num;
                if (!int.TryParse(m_strResults[i], out num))
                {
                    m_actdes2.gameObject.SetActive(true);
                    m_actdes2.text = m_strResults[i];
                }
                else
                {
                    if (!m_numgrid.gameObject.activeSelf)
                    {
                        m_numgrid.gameObject.SetActive(true);
                    }
                    SetSprite(m_strResults[i]);
                }
            }
        }
    }

    public void SetSprite(string Count)
    {
        // Places the digit grid 15 units right of the first label's right edge and sizes it to one
        // slot per digit. It then sets each slot's digit sprite and anchors the second label to
        // the last digit; "10" gives slots "huodong_1" and "huodong_0".
        float mDistance = 15;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(m_actdes1.transform);
        Vector3 pos = Vector3.zero;
        pos = new Vector3(m_actdes1.transform.localPosition.x + b.max.x + mDistance, m_numgrid.transform.localPosition.y, 0);
        m_numgrid.transform.localPosition = pos;
        m_numgrid.RefreshSlots(Count.Length);
        m_actdes1.StartRefreshAnchors();

        List<ActivityPosValueItemSlot> tmpList = new List<ActivityPosValueItemSlot>();
        // Slots are collected from the grid's children, and the first Count.Length of them receive
        // digits, so the grid must provide at least that many.
        for (int i = 0; i < m_numgrid.transform.childCount; i++)
        {
            ActivityPosValueItemSlot itemslot = m_numgrid.transform.GetChild(i).GetComponent<ActivityPosValueItemSlot>();
            if (itemslot != null)
            {
                tmpList.Add(itemslot);
            }
        }
        for (int i = 0; i < Count.Length; ++i)
        {
            tmpList[i].SetSpriteNum(Count[i].ToString());
            tmpList[i].gameObject.SetActive(true);
        }

        m_numgrid.Reposition();
        m_actdes2.SetAnchor(tmpList[Count.Length - 1].transform);
        m_actdes2.StartRefreshAnchors();
    }
}
