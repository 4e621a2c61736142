/*
 * Shows the single recharge activity held in GameSession.m_Activity_rechargeOne and drives its
 * action button. OnReset reads the activity and fills the level, target, description and time
 * labels. If the activity has at least one prize, it uses the first one to fill the reward grid
 * from an item box, show the remaining quota, and set the button's text and sprite from the
 * activity state. OnClickGo acts on the state and prize stored by that last refresh: it shows a
 * message, sends a claim request, or opens the pay form. A one-second timer updates the remaining
 * time while the view is open, and an activity data event marks the view dirty so OnReset runs
 * again.
 */
using UnityEngine;
using System;
using ZalleVik;
using System.Collections.Generic;

public class RechargeOneView : TableForm
{
    public static RechargeOneView Instance;

    public UILabel lbllv;
    public UILabel lblTime;
    public UILabel lblTarget;
    public UILabel lbldes;
    public UIItemGrid gridReward;
    public UILabel lblGameTime;//活动时间
    public UILabel lblGameTime1;
    public UIButton m_get_button;
    /// <summary>
    /// These three fields are set by OnReset and read by OnClickGo, so a click always acts on the
    /// data from the most recent refresh.
    /// </summary>
    Activity m_act;
    ActPrize mActPrize;
    ACTIVTIY_STATE openState;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        // First call after one second, then every second, until OnClose cancels the timer by the
        // same method name.
        InvokeRepeating("ShowTime", 1, 1);
    }

    protected override void OnClose()
    {
        base.OnClose();
        CancelInvoke("ShowTime");
    }
    void ShowTime()
    {
        DateTime tEnd = UnityHelper.ConvertIntDatetime((uint)GameSession.Instance.m_Activity_rechargeOne.mTimeEnd);
        // Reads the activity directly from GameSession instead of the field, so it works even
        // before OnReset has stored m_act.
        lblGameTime1.text = UnityHelper.GetShowDiffTime(GameSession.Instance.m_Activity_rechargeOne);

    }
    void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        base.OnReset();
        // A reset of this view also flags the parent activity form dirty, if that form exists.
        if (NewActivityForm.Instance != null)
        {
            NewActivityForm.Instance.Dirty(true);
        }
        m_act = GameSession.Instance.m_Activity_rechargeOne;
        // Only a limit of exactly zero selects the no-limit text; any other value is formatted
        // into the level string.
        if (m_act.mLevelLimit == 0)
        {
            lbllv.text = DataManager.GetStringLangById(510001105);
        }
        else
        {
            lbllv.text = string.Format(DataManager.GetStringLangById(510001107), m_act.mLevelLimit);
        }
        lblTarget.text = string.Format(DataManager.GetStringLangById(510001108), m_act.mDesTarget);
         
        lbldes.text = string.Format(DataManager.GetStringLangById(510001109), m_act.mDes);
        DateTime tStart = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeStart);
        DateTime tEnd = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeEnd);
        lblGameTime.text = string.Format("{0}—{1}", tStart.ToString(DataManager.GetStringLangById(510001060)), tEnd.ToString(DataManager.GetStringLangById(510001060)));
        lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
 
        

        // If there are no prizes, the grid, quota label and button keep their previous content,
        // and openState and mActPrize keep their previous values.
        if (m_act.mPrizes.Count > 0)
        {
            // Only the first prize is used, and its item box id decides which items fill the
            // reward grid.
            mActPrize = (ActPrize)m_act.mPrizes[0];
            int itembox=(int)mActPrize.mItemBoxId;
            // The grid's current list is passed by ref and assigned back, so whatever list
            // GetItemBoxDataById leaves in the variable becomes the grid's data.
            List<UIItemData> itemlist=gridReward.DataProvider;
            DataManager.GetItemBoxDataById(ref itemlist, itembox);
            gridReward.DataProvider = itemlist;

            // limitTime serves as the recharge quota. The remaining amount is the quota minus
            // mCurVal, clamped at zero: a quota of 100 with 30 already counted shows 70 of 100.
            uint recharge_val = GameSession.Instance.m_Activity_rechargeOne.limitTime;
            lblTime.text = string.Format(DataManager.GetStringLangById(510001111), Mathf.Max(0f, (float)(recharge_val - m_act.mCurVal)), recharge_val);
            // Stored so that OnClickGo later follows the same state the button was drawn for.
            openState = UnityHelper.GetActivityOpenState(m_act);
            switch (openState)
            {
                case ACTIVTIY_STATE.ACTIVTIY_STATE_NOT_START:
                    {
                        UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001083), "AnNiu_2");
                    }
                    break;
                case ACTIVTIY_STATE.ACTIVTIY_STATE_END:
                    {
                        UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001084), "AnNiu_2");
                    }
                    break;
                case ACTIVTIY_STATE.ACTIVTIY_STATE_RUNNING:
                    {   //待领取
                        // While the activity is running, a used-up quota takes precedence over the
                        // prize state. Otherwise a claimable prize gets the AnNiu_1 sprite and any
                        // other prize state gets AnNiu(Da).
                        if (Mathf.Max(0f, (float)(recharge_val - m_act.mCurVal)) == 0f)
                        {   //额度没了
                            UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001095), "AnNiu_2");
                        }
                        else
                        {
                            if (mActPrize.mState == (uint)ACT_PRIZE_STATE.ACT_PRIZE_STATE_CANGET)
                            {
                                UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001094), "AnNiu_1");
                            }
                            else
                            {
                                UnityHelper.ShowOrHideBtn(m_get_button, true, DataManager.GetStringLangById(510001096), "AnNiu(Da)");
                            }
                        }
                    }
                    break;
                // Any other state leaves the button as it was.
                default:
                    break;
            }
        }
    }

    void OnClickGo()
    {
        // Uses the state stored by the last OnReset. Before any refresh, openState holds its
        // default enum value.
        switch (openState)
        {
            case ACTIVTIY_STATE.ACTIVTIY_STATE_NOT_START:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000229), true);
                }
                break;
            case ACTIVTIY_STATE.ACTIVTIY_STATE_END:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000226), true);
                }
                break;
            case ACTIVTIY_STATE.ACTIVTIY_STATE_RUNNING:
                {
                    // The level requirement is checked only while the activity is running, and
                    // before the quota.
                    if (m_act!=null && Hero.MyHero.Level < m_act.mLevelLimit)
                    {   //等级不足
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(500000231), m_act.mLevelLimit), true);
                        return;
                    }
                    uint recharge_val = GameSession.Instance.m_Activity_rechargeOne.limitTime;
                    // Repeats the quota test from OnReset, reading limitTime fresh from
                    // GameSession.
                    if (Mathf.Max(0f, (float)(recharge_val - m_act.mCurVal)) == 0f)
                    {   //额度没了
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000232), true);
                    }
                    else
                    {
                        if (mActPrize.mState == (uint)ACT_PRIZE_STATE.ACT_PRIZE_STATE_CANGET)
                        {//领取
                            // The claim request names both the activity id and the prize id of the
                            // first prize.
                            GameSession.Instance.SendGetActivityPrize(mActPrize.mActId, mActPrize.mId);
                        }
                        else
                        {   //去充值
                            // When nothing can be claimed yet, the pay form is pushed and its pay
                            // tab handler is called so the player can recharge.
                            NewPayForm payform = (NewPayForm)MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_NEW_PAY);
                            payform.OnClickPayTog();
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf) return;
        if(args.Type== MPETypes.GET_ACTIVITY_SUCC)
        {
            // Flags the view dirty so the refresh in OnReset runs again with the new activity
            // data.
            Dirty(true);
        }
    }
}
