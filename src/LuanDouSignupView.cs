/*
 * Signup window for the smash arena: it shows a reward box, a countdown to today's closing time,
 * and one button whose action and label follow the handler's m_smashSigh state. On open the state
 * is reset to eNone and ShowTime starts running every second. ShowTime updates the countdown and
 * closes the form when time runs out. While the state is eCanIn, it counts m_num down and sends
 * the ready request at zero. SmashSignUpData events mark the form dirty so OnReset relabels the
 * button.
 */
using static Hero;
using ZalleVik;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LuanDouSignupView : TableForm
{
    public UIItemGrid gridReward;
    public UILabel lblTime;
    public UIButton btn;
    public UILabel btnName;
    private bool m_isStart;
    private int m_num;
    private Struct_ModuleConfig moduleConfig;
    private float timestart;
    private float timeend;
    private DateTime endTime;

    protected override void Awake()
    {
        base.Awake();
    }

    public void OnDestroy()
    {
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LuandouSignView;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    private void OnClickClose()
    {
        // Closing while the state is not eNone asks for confirmation, and the confirm callback
        // leaves the queue before closing.
        if (GameSession.Instance.m_ArenaHandler.m_smashSigh != SmashSign.eNone)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98323014), DataManager.GetCommandName(CommandName.eOK), new Response(delegate (MessageBox box) {
                GameSession.Instance.m_ArenaHandler.SendQuitArenaQueue(ArenaType.eSmash);
                Form.SafeClose(FormType.FORM_TYPE_LuandouSignView);
            }), DataManager.GetCommandName(CommandName.eCancel), null);
        }
        else
        {
            Form.SafeClose(FormType.FORM_TYPE_LuandouSignView);
        }
    }

    private void OnClickSign()
    {
        if (MyHero.GetU32Value(0x18) != 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001469), true);
        }
        else
        {
            if (MyHero.m_Team != null)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100678), true);
            }
            else if (GameSession.Instance.m_ArenaHandler.m_smashSigh == SmashSign.eNone)
            {
                TimeAndMax max = null;
                // The entry record under key 40 blocks signup only when it exists and reads 0; a
                // missing record lets the join go through.
                if (MyHero.m_MapInstanceTime.TryGetValue(40, out max))
                {
                    if (max._time == 0)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98312012), true);
                        return;
                    }
                }
                // The button acts by state: eNone joins, eWait leaves the queue and eCanIn
                // confirms ready.
                GameSession.Instance.m_ArenaHandler.SendJoinArena(0L, ArenaType.eSmash, false);
            }
            else if (GameSession.Instance.m_ArenaHandler.m_smashSigh == SmashSign.eWait)
            {
                GameSession.Instance.m_ArenaHandler.SendQuitArenaQueue(ArenaType.eSmash);
            }
            else if (GameSession.Instance.m_ArenaHandler.m_smashSigh == SmashSign.eCanIn)
            {
                MyHero.GameServerSession.m_ArenaHandler.SendArenaSmash_Ready();
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        // The string must match the method name used with InvokeRepeating in OnOpen, or the timer
        // keeps firing after close.
        base.CancelInvoke("ShowTime");
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (base.gameObject.activeSelf)
        {
            if (args.Type == MPETypes.SmashSignUpData)
            {
                base.Dirty(true);
            }
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Struct_ModuleConfig.mTemplateList.TryGetValue(0x10, out this.moduleConfig);
        UnityHelper.GetNextTime(ref this.moduleConfig.startOpenTime, ref this.moduleConfig.endCloseTime, out this.timestart, out this.timeend);
        DateTime time = UnityHelper.ConvertIntDatetime(MyHero.GameServerTime);
        // timeend holds the hour in its integer part and minutes as hundredths, so 21.30 gives
        // 21:30 on today's server date. The -0.5 followed by Ceil rounds to the nearest minute, so
        // 0.2999 still yields 30.
        this.endTime = new DateTime(time.Year, time.Month, time.Day, (int) this.timeend, (int) Mathf.Ceil(((this.timeend - ((int) this.timeend)) * 100f) - 0.5f), 0);
        GameSession.Instance.m_ArenaHandler.m_smashSigh = SmashSign.eNone;
        // The current provider list is passed by ref with the box id of entry 13, then assigned
        // back to the grid.
        List<UIItemData> rewardData = this.gridReward.DataProvider;
        DataManager.GetItemBoxDataById(ref rewardData, (int) GG_EverydayMustDo.mTemplateList[13].datailBoxId);
        this.gridReward.DataProvider = rewardData;
        base.InvokeRepeating("ShowTime", 0f, 1f);
        this.m_num = 10;
        if (MyHero.m_AsyncSmash == null)
        {
            MyHero.GameServerSession.m_ArenaHandler.SendGetAsyncArenaInfo();
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        if (GameSession.Instance.m_ArenaHandler.m_smashSigh == SmashSign.eNone)
        {
            this.btnName.text = DataManager.GetStringLangById(98323006);
        }
        else if (GameSession.Instance.m_ArenaHandler.m_smashSigh == SmashSign.eWait)
        {
            this.btnName.text = DataManager.GetStringLangById(98323015);
        }
        else if (GameSession.Instance.m_ArenaHandler.m_smashSigh == SmashSign.eCanIn)
        {
            this.btnName.text = DataManager.GetStringLangById(98335182);
            this.m_num = 10;
        }
    }

    private void ShowTime()
    {
        TimeSpan span = this.endTime - UnityHelper.ConvertIntDatetime(MyHero.GameServerTime);
        if (span.TotalSeconds > 0.0)
        {
            NGUITools.SetActive(this.lblTime.gameObject, true);
            // Only the Minutes and Seconds components of the span are formatted, each padded to
            // two digits.
            this.lblTime.text = DataManager.GetStringLangById(98323005) + string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
            this.m_isStart = true;
        }
        else
        {
            this.m_isStart = false;
            Form.SafeClose(FormType.FORM_TYPE_LuandouSignView);
        }
        if (GameSession.Instance.m_ArenaHandler.m_smashSigh == SmashSign.eCanIn)
        {
            // m_num is set to 10 by OnOpen and by OnReset in eCanIn, so the ready request goes out
            // after about ten ticks. Once m_num is at or below zero, each further tick in eCanIn
            // repeats this branch until OnReset sets it back to 10.
            this.m_num--;
            if (this.m_num <= 0)
            {
                if (MyHero.m_Team != null)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100678), true);
                }
                else
                {
                    MyHero.GameServerSession.m_ArenaHandler.SendArenaSmash_Ready();
                }
            }
            else
            {
                this.btnName.text = DataManager.GetStringLangById(98335182) + string.Format("({0})", this.m_num);
            }
        }
    }
}
