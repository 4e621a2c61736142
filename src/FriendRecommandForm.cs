/*
 * Runs the friend-recommendation window. It requests a recommendation list on Awake and again on
 * OnClickNextBtn. OnReset fills the grid from the hero's recommendation items, and the event
 * handler marks the form dirty on recommendation or friend updates. It also offers search by name
 * and a jump to the apply form, and mirrors the apply red hint while open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class FriendRecommandForm : TableForm
{
    public static FriendRecommandForm Instance;
    public UIItemGrid memGrid;
    public GameObject applyRedHint;
    /// <summary>
    /// Caps the rows shown; items past the fourth are skipped.
    /// </summary>
    const int Max_Num = 4;
    public UIInput m_inputFrendName;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialFriendRecommandList();
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        MPEventManager.Instance.onMPRedHintEvent += new MPEventManager.OnEventHandler(OnMPRedHintEvent);
        ShowRedHint();
    }
    protected override void OnClose()
    {
        base.OnClose();
        MPEventManager.Instance.onMPRedHintEvent -= new MPEventManager.OnEventHandler(OnMPRedHintEvent);
    }
    protected override void OnReset()
    {
        base.OnReset();
        List<UIItemData> dataList = new List<UIItemData>();
        for (int i = 0; i < Hero.MyHero.m_Social._recommandItems.Count; ++i)
        {
            if (i >= Max_Num)
                continue;
            dataList.Add(Hero.MyHero.m_Social._recommandItems[i]);
        }
        memGrid.DataProvider = dataList;
    }
    void OnClickSearchPlayer()
    {
        // An empty name shows a hint instead of sending a search.
        if (m_inputFrendName.value != string.Empty)
        {
            GameSession.Instance.m_ChatSocialHandler.SendSerachPlayer(m_inputFrendName.value);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000265u), true);
        }
    }
    void OnClickNextBtn()
    {
        Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialFriendRecommandList();
    }
    void OnClickApplyBtn()
    {
        // Closes this form before pushing the apply form.
        OnClickClose();
        ApplyFriendForm applyform = MainUILayer.Instance.PushForm("ApplyFriendForm") as ApplyFriendForm;        
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_REC;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }
    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_NEW_REC);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Uses activeSelf, unlike FriendForm's activeInHierarchy check.
        if (!gameObject.activeSelf)
            return;
        if (args.Type == MPETypes.NEW_REC_UPDATE || args.Type == MPETypes.NEW_FRIENDS_UPDATA)
        {
            Dirty(true);
        }
    }

    void ShowRedHint()
    {
        // OnMPRedHintEvent calls this again whenever the apply flag changes while the form is
        // open.
        NGUITools.SetActive(applyRedHint, RedHintPointMgr.GetRedHintFlags(MPETypes.HasApplyFriendRedTip));
    }

    protected void OnMPRedHintEvent(MPEventArgs args)
    {
        if (args.Type == MPETypes.HasApplyFriendRedTip)
        {
            ShowRedHint();
        }
    }
}
